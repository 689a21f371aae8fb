/*
 * Plain data holder with five public auto-properties and no logic; unset strings stay null, Runs
 * and TotalMs stay zero, and Last stays DateTime.MinValue.
 */
using System;
using System.Windows.Forms;
using TalnoTo.CustomControls.Tables;
using TalnoTo.History;
namespace TalnoTo.Modules.QueryHistoric
{
    public sealed class RerunRow
    {
        public string Hash { get; set; }
        public string Name { get; set; }
        public int Runs { get; set; }
        public long TotalMs { get; set; }
        public DateTime Last { get; set; }
    }
}
