-- ANSI SQL sample: keywords, strings, comments, numbers and a foldable block
/* departments above the average salary */
SELECT d.name, AVG(e.salary) AS average, COUNT(*) AS staff
FROM departments d
JOIN employees e ON e.department_id = d.id
WHERE e.status = 'active'
  AND e.salary > 1000.50
GROUP BY d.name
HAVING COUNT(*) >= 3
ORDER BY average DESC;
