-- DB2 (z/OS) sample: keywords, strings, comments, numbers and a foldable block
/* pay a bonus to one department */
CREATE PROCEDURE PAYROLL.BONUS (IN P_DEPT CHAR(3), IN P_RATE DECIMAL(5, 2))
LANGUAGE SQL
BEGIN
  UPDATE PAYROLL.EMP
     SET BONUS = SALARY * P_RATE, NOTE = 'bonus paid'
   WHERE WORKDEPT = P_DEPT
     AND HIREDATE < CURRENT DATE - 1 YEAR;
END
