/*
 * Builds a rich HTML tooltip that describes one saved connection and the project that owns it,
 * plus a fallback tooltip for when there is nothing to describe. Build finds the project and
 * connection named by the reference, then adds rows in a fixed order: title and icon, connection
 * details, connection settings, a note summary, project details and caller-supplied extra lines.
 * Because the tooltip renders HTML, every piece of user data goes through Esc. Markup is added
 * only around values built here, such as the bold wrapper, the environment badge and the color
 * swatch.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using App.Strings;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using TalnoTo.App.Projects;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Shell
{
	/// <summary>
	/// Both entry points return a fresh SuperToolTip, and the class keeps no state between calls.
	/// </summary>
	public static class ConnectionTooltipBuilder
	{
		/// <summary>
		/// Upper bound, in characters, on the note summary row that LastWork produces.
		/// </summary>
		private const int NoteSummaryMaxLength = 400;

		/// <summary>
		/// Returns null in three cases: the reference is null, no available loaded project has its
		/// ProjectId, or that project has no connection with its ConnectionId. Callers must treat
		/// null as "no tooltip".
		/// </summary>
		public static SuperToolTip Build(ProjectService service, ConnectionRef reference, string title, string moduleLine, IEnumerable<string> extraLines)
		{
			if (reference == null)
			{
				return null;
			}
			// Projects that are loaded but not available are skipped, so a reference into one
			// yields null rather than stale details.
			LoadedProject loadedProject = service.Projects.FirstOrDefault((LoadedProject p) => p.IsAvailable && p.Info.Id == reference.ProjectId);
			if (loadedProject == null)
			{
				return null;
			}
			ConnectionInfo connectionInfo = loadedProject.Info.Connections.FirstOrDefault((ConnectionInfo c) => c.Id == reference.ConnectionId);
			if (connectionInfo == null)
			{
				return null;
			}
			SuperToolTip superToolTip = new SuperToolTip
			{
				AllowHtmlText = DefaultBoolean.True
			};
			superToolTip.MaxWidth = 420;
			// An unparsable or empty connection color falls back to gray, so the swatch row always
			// has a value.
			Color color = EnvironmentColors.Parse(connectionInfo.Color, Color.Gray);
			ToolTipTitleItem toolTipTitleItem = new ToolTipTitleItem
			{
				Text = ConnectionTooltipBuilder.Esc(title)
			};
			Image image = null;
			// A failed icon load is ignored, and the title is then shown without an image.
			try
			{
				image = service.Store.LoadIcon(loadedProject.Info);
			}
			catch (System.Exception)
			{
			}
			if (image != null)
			{
				// The project icon is redrawn at 20x20 so that icons of any size fit the title
				// row.
				toolTipTitleItem.ImageOptions.Image = new Bitmap(image, new Size(20, 20));
			}
			superToolTip.Items.Add(toolTipTitleItem);
			if (!string.IsNullOrEmpty(moduleLine))
			{
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item(moduleLine));
			}
			superToolTip.Items.AddSeparator();
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1011(), ConnectionTooltipBuilder.Esc(loadedProject.Info.Name) + StringTable.Text164() + ConnectionTooltipBuilder.Esc(connectionInfo.Name), true));
			superToolTip.Items.AddSeparator();
			ToolTipItem toolTipItem = new ToolTipItem
			{
				Text = StringTable.Text26()
			};
			// The engine logo is drawn at 32 pixels against the current skin's window color, so it
			// matches the tooltip background.
			toolTipItem.ImageOptions.Image = new Bitmap(EngineLogos.Get(connectionInfo.Type, 32, ConnectionTooltipBuilder.HintBackground()));
			superToolTip.Items.Add(toolTipItem);
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1012(), ConnectionTooltipBuilder.Esc(ConnectionTypeNames.Display(connectionInfo.Type)), true));
			// The server row's label depends on the engine: Oracle connections get a different
			// label from all other types.
			if (!string.IsNullOrEmpty(reference.ServerName))
			{
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item((connectionInfo.Type == ConnectionType.Oracle) ? StringTable.CachedString1014() : StringTable.CachedString1013(), ConnectionTooltipBuilder.Esc(reference.ServerName), true));
			}
			// The database row is left out for Oracle even when the reference carries a database
			// name.
			if (!string.IsNullOrEmpty(reference.DatabaseName) && connectionInfo.Type != ConnectionType.Oracle)
			{
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1015(), ConnectionTooltipBuilder.Esc(reference.DatabaseName), true));
			}
			// The environment value is raw markup built from a suggested color and a badge, so it
			// is passed with emphasize false and is not escaped again.
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1016(), StringTable.CachedString1017() + ConnectionTooltipBuilder.Css(EnvironmentColors.Suggested(connectionInfo.Environment)) + StringTable.CachedString1018() + ConnectionTypeNames.Badge(connectionInfo.Environment) + StringTable.CachedString1019(), false));
			superToolTip.Items.AddSeparator();
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1020(), ConnectionTooltipBuilder.Esc(connectionInfo.Name), true));
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1021(), StringTable.CachedString1022() + ConnectionTooltipBuilder.Css(color) + StringTable.CachedString1023(), false));
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1024(), connectionInfo.IsDefault ? StringTable.CachedString1026() : StringTable.CachedString1025(), false));
			string connectionNotes = ConnectionTooltipBuilder.LastWork(service, loadedProject.Info, connectionInfo.Name);
			if (connectionNotes.Length > 0)
			{
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.Text198(), ConnectionTooltipBuilder.Esc(connectionNotes), false));
			}
			superToolTip.Items.AddSeparator();
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.Text190(), ConnectionTooltipBuilder.Esc(loadedProject.Info.Name) + (loadedProject.Info.IsFavorite ? StringTable.CachedString1027() : string.Empty), true));
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.CachedString1028(), loadedProject.Info.IsFavorite ? StringTable.CachedString1026() : StringTable.CachedString1025(), false));
			if (!string.IsNullOrWhiteSpace(loadedProject.Info.Description))
			{
				// The description is trimmed first and then cut to 200 characters, so a
				// 300-character description becomes 199 characters plus the ellipsis suffix.
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.Text194(), ConnectionTooltipBuilder.Esc(ConnectionTooltipBuilder.Truncate(loadedProject.Info.Description.Trim(), 200)), false));
			}
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.Text196(), ConnectionTooltipBuilder.Esc(loadedProject.Info.FolderPath), false));
			string projectNotes = ConnectionTooltipBuilder.LastWork(service, loadedProject.Info, null);
			if (projectNotes.Length > 0)
			{
				superToolTip.Items.Add(ConnectionTooltipBuilder.Item(StringTable.Text157(), ConnectionTooltipBuilder.Esc(projectNotes), false));
			}
			List<string> extras = (extraLines == null) ? new List<string>() : extraLines.Where((string l) => !string.IsNullOrWhiteSpace(l)).ToList<string>();
			if (extras.Count > 0)
			{
				superToolTip.Items.AddSeparator();
				foreach (string line in extras)
				{
					superToolTip.Items.Add(ConnectionTooltipBuilder.Item(ConnectionTooltipBuilder.Esc(line)));
				}
			}
			return superToolTip;
		}

		/// <summary>
		/// Fallback tooltip with a fixed title and the given text, HTML-escaped. A null text shows
		/// as an empty line.
		/// </summary>
		public static SuperToolTip BuildEmpty(string text)
		{
			SuperToolTip superToolTip = new SuperToolTip
			{
				AllowHtmlText = DefaultBoolean.True
			};
			superToolTip.Items.Add(new ToolTipTitleItem
			{
				Text = StringTable.CachedString1029()
			});
			superToolTip.Items.Add(ConnectionTooltipBuilder.Item(ConnectionTooltipBuilder.Esc(text)));
			return superToolTip;
		}

		/// <summary>
		/// Window color of the current look-and-feel skin, used as the background when rendering
		/// engine logos.
		/// </summary>
		private static Color HintBackground()
		{
			return LookAndFeelHelper.GetSystemColor(UserLookAndFeel.Default, SystemColors.Window);
		}

		/// <summary>
		/// Escapes the label but not the value, so callers must escape user data themselves; this
		/// lets them pass ready-made markup. With emphasize true, the value is wrapped in the
		/// string-table markers.
		/// </summary>
		private static ToolTipItem Item(string label, string value, bool emphasize)
		{
			return new ToolTipItem
			{
				Text = ConnectionTooltipBuilder.Esc(label) + StringTable.Text9() + (emphasize ? StringTable.CachedString1030() + value + StringTable.CachedString1031() : value)
			};
		}

		/// <summary>
		/// Adds the text as is, with no escaping, so callers pass text that is already escaped.
		/// </summary>
		private static ToolTipItem Item(string text)
		{
			return new ToolTipItem
			{
				Text = text
			};
		}

		/// <summary>
		/// With connectionName null it reads the project's notes root, otherwise that connection's
		/// folder. It returns the note count, a singular or plural word, and the first listed
		/// note's title, capped at NoteSummaryMaxLength. Any failure, or zero notes, gives an empty
		/// string, so callers test Length and never null.
		/// </summary>
		private static string LastWork(ProjectService service, ProjectInfo project, string connectionName)
		{
			try
			{
				string path = ((connectionName == null) ? service.Notes.NotesRoot(project) : service.Notes.ConnectionFolder(project, connectionName));
				List<Note> list = service.Notes.List(path);
				if (list.Count == 0)
				{
					return string.Empty;
				}
				return ConnectionTooltipBuilder.Truncate(list.Count.ToString() + ((list.Count == 1) ? StringTable.CachedString1033() : StringTable.CachedString1032()) + list[0].Title, NoteSummaryMaxLength);
			}
			catch (System.Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Text longer than maxLength keeps maxLength - 1 characters plus a suffix, so the result
		/// is exactly maxLength long only if the suffix is one character. Text must not be null.
		/// </summary>
		private static string Truncate(string text, int maxLength)
		{
			if (text.Length <= maxLength)
			{
				return text;
			}
			return text.Substring(0, maxLength - 1) + StringTable.CachedString1034();
		}

		/// <summary>
		/// Joins a prefix with the red, green and blue bytes, each formatted with the same format
		/// string.
		/// </summary>
		private static string Css(Color color)
		{
			return StringTable.Text96() + color.R.ToString(StringTable.Text97()) + color.G.ToString(StringTable.Text97()) + color.B.ToString(StringTable.Text97());
		}

		/// <summary>
		/// Null becomes an empty string before HTML encoding, so no row ever receives null.
		/// </summary>
		private static string Esc(string text)
		{
			return WebUtility.HtmlEncode(text ?? string.Empty);
		}
	}
}
