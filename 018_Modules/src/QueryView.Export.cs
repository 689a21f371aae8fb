using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using App.Strings;
using TalnoTo.Contracts;

namespace TalnoTo.Modules.QueryExecutor
{
    /// <summary>Export of the result sets (the results tabs' menu): one to a file, or each to a file of its own in a
    /// folder, in the format, header row, separator, Excel style and column width the export settings give.</summary>
    public partial class QueryView
    {
        private ContextMenuStrip ExportMenu()
        {
            var menu = new ContextMenuStrip();
            ToolStripItem one = menu.Items.Add("Export result...", null, (s, e) => ExportResult(resultTabs.SelectedTab?.Tag as ResultGrid));
            ToolStripItem all = menu.Items.Add("Export all results to a folder...", null, (s, e) => ExportAllResults());
            menu.Opening += (s, e) =>
            {
                one.Enabled = resultTabs.SelectedTab?.Tag is ResultGrid;
                all.Enabled = ResultGrids.Count > 0;
            };
            return menu;
        }

        /// <summary>The export options the settings give (for the window's connection).</summary>
        private ExportOptions ExportSettings()
        {
            var options = new ExportOptions();
            try
            {
                string format = services.Settings.Get<string>(QuerySettings.ExportFormatSetting, Connection);
                options.Format = format == StringTable.LoadString446() ? ExportFormat.Csv : format == StringTable.LoadString448() ? ExportFormat.Pipe : ExportFormat.Excel;
                options.WriteHeaders = services.Settings.Get<bool>(QuerySettings.ExportWriteHeaders, Connection);
                options.Separator = services.Settings.Get<string>(QuerySettings.ExportSeparator, Connection) ?? string.Empty;
                options.Style = services.Settings.Get<string>(QuerySettings.ExportExcelStyle, Connection) == StringTable.Text278() ? ExcelStyle.Simple : ExcelStyle.Style1;
                int width = Array.IndexOf(new[] { StringTable.GetString1068(), StringTable.GetString1069(), StringTable.GetString1070(), StringTable.GetString1071(), StringTable.GetString1072() },
                    services.Settings.Get<string>(QuerySettings.ExportColumnWidth, Connection));
                options.Width = width < 0 ? WidthMode.ByHeaders : (WidthMode)width;
            }
            catch (Exception) { }
            return options;
        }

        /// <summary>The result's name: its tab's text without the row count.</summary>
        private static string ResultName(ResultTab tab)
        {
            int cut = tab.Text.LastIndexOf(" (", StringComparison.Ordinal);
            return cut > 0 ? tab.Text.Substring(0, cut) : tab.Text;
        }

        /// <summary>Writes the grid's result set to a file (asked for when <paramref name="path"/> is null); the file
        /// written, or null.</summary>
        public string ExportResult(ResultGrid grid, string path = null)
        {
            ResultTab tab = resultTabs.Tabs.FirstOrDefault(t => grid != null && ReferenceEquals(t.Tag, grid));
            if (tab == null || grid.Table == null) return null;
            ExportOptions options = ExportSettings();
            string name = ResultName(tab);
            if (path == null)
            {
                string filter = options.Format == ExportFormat.Excel ? "Excel workbooks (*.xlsx)|*.xlsx" : "CSV files (*.csv)|*.csv";
                using (var dialog = new SaveFileDialog { Filter = filter + "|All files (*.*)|*.*", DefaultExt = options.Extension.TrimStart('.'), FileName = ExportResultFileName.Suggest(owner.Title, ResultGrids.Count > 1 ? name : null) + options.Extension })
                {
                    if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return null;
                    path = dialog.FileName;
                }
            }
            try
            {
                ResultExporter.ExportFile(path, new[] { new ExportTable { Name = name, Table = grid.Table } }, options);
            }
            catch (Exception ex)
            {
                services.Ui.ShowMessage("The result could not be exported: " + ex.Message, MessageKind.Error);
                return null;
            }
            services.Ui.ShowToast("The result was exported to " + path + ".");
            return path;
        }

        /// <summary>Writes every result set to a file of its own in the folder (asked for when <paramref name="folder"/>
        /// is null); the files written.</summary>
        public List<string> ExportAllResults(string folder = null)
        {
            List<ExportTable> tables = resultTabs.Tabs.Where(t => t.Tag is ResultGrid grid && grid.Table != null)
                .Select(t => new ExportTable { Name = ResultName(t), Table = ((ResultGrid)t.Tag).Table }).ToList();
            if (tables.Count == 0) return new List<string>();
            if (folder == null)
            {
                using (var dialog = new FolderBrowserDialog { Description = "The folder the results are exported to" })
                {
                    if (dialog.ShowDialog(FindForm()) != DialogResult.OK) return new List<string>();
                    folder = dialog.SelectedPath;
                }
            }
            List<string> written;
            try
            {
                written = ResultExporter.ExportFolder(folder, ExportResultFileName.Suggest(owner.Title, null), tables, ExportSettings());
            }
            catch (Exception ex)
            {
                services.Ui.ShowMessage("The results could not be exported: " + ex.Message, MessageKind.Error);
                return new List<string>();
            }
            services.Ui.ShowToast(written.Count + " results were exported to " + folder + ".");
            return written;
        }
    }
}
