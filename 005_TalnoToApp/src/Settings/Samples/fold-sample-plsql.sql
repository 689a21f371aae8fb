-- PL/SQL sample: keywords, strings, comments, numbers and a foldable block
/* raise the price of one product */
CREATE OR REPLACE PROCEDURE raise_price (p_id IN NUMBER, p_rate IN NUMBER DEFAULT 0.05) AS
  v_price NUMBER(10, 2);
BEGIN
  SELECT price INTO v_price FROM products WHERE id = p_id;
  UPDATE products SET price = v_price * (1 + p_rate), note = 'raised' WHERE id = p_id;
  DBMS_OUTPUT.PUT_LINE('New price: ' || TO_CHAR(v_price * 1.05));
END raise_price;
/
