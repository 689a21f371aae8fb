using TalnoTo.Models;

namespace TalnoTo.NavigatorModel.Tests
{
    /// <summary>The catalog objects the tests act on.</summary>
    internal static class Objects
    {
        public static DbTable Orders()
        {
            var table = new DbTable { Schema = "dbo", Name = "Orders" };
            table.Columns.Add(new DbColumn { Name = "Id", Ordinal = 1, NativeType = "int", IsPrimaryKey = true, IsIdentity = true, IsNullable = false });
            table.Columns.Add(new DbColumn { Name = "Customer", Ordinal = 2, NativeType = "nvarchar(50)" });
            table.Columns.Add(new DbColumn { Name = "Total", Ordinal = 3, NativeType = "money", IsComputed = true });
            return table;
        }

        public static DbRoutine Procedure()
        {
            var routine = new DbRoutine(ObjectKind.StoredProcedure) { Schema = "dbo", Name = "Ship" };
            routine.Parameters.Add(new DbParameter { Name = "@order", Position = 1, NativeType = "int" });
            routine.Parameters.Add(new DbParameter { Name = "@when", Position = 2, NativeType = "date", Direction = ParameterMode.Out });
            return routine;
        }

        public static DbTrigger Trigger(bool disabled = false) =>
            new DbTrigger { Schema = "public", Name = "audit", ParentName = "orders", ParentKind = ObjectKind.Table, IsDisabled = disabled };
    }
}
