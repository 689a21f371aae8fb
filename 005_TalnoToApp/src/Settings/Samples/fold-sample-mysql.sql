-- MySQL sample: keywords, strings, comments, numbers and a foldable block
# hash comments work too
DELIMITER //
CREATE PROCEDURE recent_orders(IN days INT)
BEGIN
    SELECT `id`, total * 1.21 AS gross, "open" AS state
    FROM orders
    WHERE placed_at >= NOW() - INTERVAL days DAY
    LIMIT 100;
END //
DELIMITER ;
