-- PostgreSQL sample: keywords, strings, comments, numbers and a foldable block
/* customers with their order count */
CREATE OR REPLACE FUNCTION order_count(p_customer integer)
RETURNS bigint
LANGUAGE plpgsql AS $$
BEGIN
    RETURN (SELECT count(*) FROM orders WHERE customer_id = p_customer AND status <> 'cancelled');
END;
$$;

SELECT id, name, order_count(id) AS orders, 42.5::numeric AS rate
FROM customers
WHERE created_at > now() - interval '30 days';
