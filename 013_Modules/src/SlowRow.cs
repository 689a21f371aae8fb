/*
 * Plain data holder with five settable auto-properties and no validation; unassigned Id, Name and
 * Connection stay null, Ms stays zero and Start stays DateTime.MinValue.
 */
using System;
using System.Windows.Forms;
using TalnoTo.CustomControls.Tables;
using TalnoTo.History;

namespace TalnoTo.Modules.QueryHistoric
{
    public sealed class SlowRow
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Connection { get; set; }
        public long Ms { get; set; }
        public DateTime Start { get; set; }
    }
}
