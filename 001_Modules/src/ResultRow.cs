/*
 * Wraps search hits and column descriptions as flat rows for grid binding: ResultRow reads every
 * value through from its SearchHit on each access, while ColumnRow is a plain holder of settable
 * values.
 */
using System.Drawing;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Search
{
    /// A search hit for the results grid; the kind cell carries a letter badge (see <see cref="SearchIcons"/>).
    public sealed class ResultRow
    {
        public ResultRow(SearchHit hit)
        {
            Hit = hit;
        }

        public SearchHit Hit { get; private set; }

        /// <summary>
        /// The badge comes from the shared SearchIcons cache on every read, so a row holds no image
        /// of its own and must never dispose the one it returns.
        /// </summary>
        public Image Icon { get { return SearchIcons.For(Hit.Kind); } }
        public string Display { get { return Hit.Display; } }
        /// <summary>
        /// System objects get a trailing bullet, e.g. a kind text of Table becomes Table• when
        /// IsSystem is true.
        /// </summary>
        public string KindText { get { return Hit.IsSystem ? Hit.KindText + "•" : Hit.KindText; } }
        public string MatchedIn { get { return Hit.MatchedIn; } }
        public string MatchText { get { return Hit.MatchText; } }
    }

    public sealed class ColumnRow
    {
        public string Marker { get; set; }
        public string Name { get; set; }
        public string Datatype { get; set; }
        public string Length { get; set; }
        public string Nullable { get; set; }
        public string PKey { get; set; }
        public string FKey { get; set; }
        public string Computed { get; set; }
        public string Formula { get; set; }
        public string Default { get; set; }
        public bool Matches { get; set; }
    }
}
