-- T-SQL sample: keywords, strings, comments, numbers and a foldable block
/* orders placed this year */
CREATE PROCEDURE dbo.RecentOrders @Days INT = 30
AS
BEGIN
    SET NOCOUNT ON;
    SELECT o.Id, o.Total * 1.21 AS Gross, N'open' AS State
    FROM dbo.Orders AS o
    WHERE o.PlacedAt >= DATEADD(day, -@Days, GETDATE())
      AND o.Customer <> 'O''Brien';
END
GO
