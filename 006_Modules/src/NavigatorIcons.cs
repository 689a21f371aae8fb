using System.IO;
using System.Text;
using DevExpress.Utils;
using DevExpress.Utils.Svg;
using TalnoTo.NavigatorModel;

namespace TalnoTo.Modules.Navigator
{
    /// <summary>
    /// One icon per node kind. Kept in an array whose order is fixed - hosts
    /// resolve an icon by the index <see cref="IndexOf"/> returns, so this list
    /// and that method must change together.
    /// </summary>
    public static class NavigatorIcons
    {
        private static readonly string[] PerNode =
        {
            Svg.Connection,
            Svg.Table,
            Svg.External,
            Svg.View,
            Svg.Sequence,
            Svg.Synonym,
            Svg.Package,
            Svg.Procedure,
            Svg.Function,
            Svg.Trigger,
            Svg.Folder,
            Svg.Database,
            Svg.Schema,
            Svg.Index,
            Svg.Column,
            Svg.Parameter
        };

        private const string A = "<svg xmlns='http://www.w3.org/2000/svg' viewBox='0 0 16 16'>";

        /// <summary>Fills <paramref name="collection"/> with one icon per node kind, in library order.</summary>
        public static void Fill(SvgImageCollection collection)
        {
            collection.Clear();

            foreach (string svg in PerNode)
            {
                using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(svg)))
                {
                    collection.Add(SvgImage.FromStream(stream));
                }
            }
        }

        /// <summary>The refresh icon.</summary>
        public static SvgImage Refresh()
        {
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(Svg.Refresh)))
            {
                return SvgImage.FromStream(stream);
            }
        }

        public static int Count
        {
            get { return PerNode.Length; }
        }

        /// <summary>The library index of the icon a node is drawn with. A package
        /// and its body share one icon, as do the first two node kinds; a node
        /// kind with no icon of its own falls back to index 2.</summary>
        public static int IndexOf(NavNode node)
        {
            switch (node.Kind)
            {
                case NavKind.Connection: return 0;
                case NavKind.Server: return 0;
                case NavKind.Table: return 1;
                case NavKind.ForeignTable: return 2;
                case NavKind.View: return 3;
                case NavKind.Sequence: return 4;
                case NavKind.Synonym: return 5;
                case NavKind.Package:
                case NavKind.PackageBody: return 6;
                case NavKind.Procedure: return 7;
                case NavKind.Function:
                case NavKind.TableFunction: return 8;
                case NavKind.Trigger: return 9;
                case NavKind.Folder: return 10;
                case NavKind.Database: return 11;
                case NavKind.Schema: return 12;
                case NavKind.Index: return 13;
                case NavKind.Column: return 14;
                case NavKind.Parameter: return 15;

                default: return 2;
            }
        }
    }
}
