/*
 * Supplies the SQLite parts of the provider layer. SqliteDialect answers quoting, keyword and
 * statement-classification questions about SQL text. SqliteEditor is a WinForms user control in
 * which a single file-path box drives every connection value. The editor writes that path as the
 * only key of a connection string, reads it back from one of three keys, and validates it before a
 * test. It delegates the test itself to SqliteProvider under a timeout token. The dialect's plan
 * prefix is the same text SqlitePlan prepends when it fetches a plan.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using TalnoTo.CommonCode;
using TalnoTo.Contracts;
using TalnoTo.Models;
using SQLitePCL;

namespace TalnoTo.Providers.SQLite
{
	/// <summary>Dialect SQLite.</summary>
	public sealed class SqliteDialect : ISqlDialect
	{
		/// <summary>
		/// Exposed directly by Keywords and indexed by KeywordSet. Static initializers run in
		/// declaration order, so this field must stay above KeywordSet, or the set would be built
		/// from null and type initialization would fail.
		/// </summary>
		private static readonly string[] SqliteKeywords = new string[]
		{
			StringTable.StringResources.GetString11(), StringTable.StringResources.GetString12(), StringTable.StringResources.GetString13(), StringTable.StringResources.GetString14(),
			StringTable.StringResources.GetString15(), StringTable.StringResources.GetString16(), StringTable.StringResources.GetString17(), StringTable.StringResources.GetString18(),
			StringTable.StringResources.GetString19(), StringTable.StringResources.GetString20(), StringTable.StringResources.GetString21(), StringTable.StringResources.GetString8(),
			StringTable.StringResources.GetString22(), StringTable.StringResources.GetString23(), StringTable.StringResources.GetString24(), StringTable.StringResources.GetString25(),
			StringTable.StringResources.GetString26(), StringTable.StringResources.GetString27(), StringTable.StringResources.GetString28(), StringTable.StringResources.GetString29(),
			StringTable.StringResources.GetString30(), StringTable.StringResources.GetString31(), StringTable.StringResources.GetString32(), StringTable.StringResources.GetString33(),
			StringTable.StringResources.GetString34(), StringTable.StringResources.GetString35(), StringTable.StringResources.GetString36(), StringTable.StringResources.GetString37(),
			StringTable.StringResources.GetString38(), StringTable.StringResources.GetString39(), StringTable.StringResources.GetString40(), StringTable.StringResources.GetString41(),
			StringTable.StringResources.GetString42(), StringTable.StringResources.GetString43(), StringTable.StringResources.GetString44(), StringTable.StringResources.GetString45(),
			StringTable.StringResources.GetString46(), StringTable.StringResources.GetString47(), StringTable.StringResources.GetString9(), StringTable.StringResources.GetString48(),
			StringTable.StringResources.GetString49(), StringTable.StringResources.GetString50(), StringTable.StringResources.GetString51(), StringTable.StringResources.GetString52(),
			StringTable.StringResources.GetString53(), StringTable.StringResources.GetString54(), StringTable.StringResources.GetString55(), StringTable.StringResources.GetString56(),
			StringTable.StringResources.GetString57(), StringTable.StringResources.GetString58(), StringTable.StringResources.GetString59(), StringTable.StringResources.GetString60(),
			StringTable.StringResources.GetString61(), StringTable.StringResources.GetString62(), StringTable.StringResources.GetString63(), StringTable.StringResources.GetString64(),
			StringTable.StringResources.GetString65(), StringTable.StringResources.GetString66(), StringTable.StringResources.GetString67(), StringTable.StringResources.GetString68(),
			StringTable.StringResources.GetString69(), StringTable.StringResources.GetString70(), StringTable.StringResources.GetString71(), StringTable.StringResources.GetString72(),
			StringTable.StringResources.GetString73(), StringTable.StringResources.GetString74(), StringTable.StringResources.GetString75(), StringTable.StringResources.GetString76(),
			StringTable.StringResources.GetString77(), StringTable.StringResources.GetString78(), StringTable.StringResources.GetString79(), StringTable.StringResources.GetString80(),
			StringTable.StringResources.GetString81(), StringTable.StringResources.GetString82(), StringTable.StringResources.GetString83(), StringTable.StringResources.GetString84(),
			StringTable.StringResources.GetString85(), StringTable.StringResources.GetString86(), StringTable.StringResources.GetString87(), StringTable.StringResources.GetString88(),
			StringTable.StringResources.GetString89(), StringTable.StringResources.GetString90(), StringTable.StringResources.GetString91(), StringTable.StringResources.GetString92(),
			StringTable.StringResources.GetString93(), StringTable.StringResources.GetString94(), StringTable.StringResources.GetString95(), StringTable.StringResources.GetString96(),
			StringTable.StringResources.GetString97(), StringTable.StringResources.GetString98(), StringTable.StringResources.GetString99(), StringTable.StringResources.GetString7(),
			StringTable.StringResources.GetString100(), StringTable.StringResources.GetString101(), StringTable.StringResources.GetString102(), StringTable.StringResources.GetString103(),
			StringTable.StringResources.GetString104(), StringTable.StringResources.GetString105(), StringTable.StringResources.GetString106(), StringTable.StringResources.GetString107(),
			StringTable.StringResources.GetString108(), StringTable.StringResources.GetString109(), StringTable.StringResources.GetString110(), StringTable.StringResources.GetString111(),
			StringTable.StringResources.GetString112(), StringTable.StringResources.GetString113(), StringTable.StringResources.GetString114(), StringTable.StringResources.GetString115(),
			StringTable.StringResources.GetString116(), StringTable.StringResources.GetString117(), StringTable.StringResources.GetString118(), StringTable.StringResources.GetString119(),
			StringTable.StringResources.GetString120(), StringTable.StringResources.GetString121(), StringTable.StringResources.GetString122(), StringTable.StringResources.GetString123(),
			StringTable.StringResources.GetString124(), StringTable.StringResources.GetString125(), StringTable.StringResources.GetString126(), StringTable.StringResources.GetString127(),
			StringTable.StringResources.GetString128(), StringTable.StringResources.GetString129(), StringTable.StringResources.GetString130(), StringTable.StringResources.GetString131(),
			StringTable.StringResources.GetString132(), StringTable.StringResources.GetString133(), StringTable.StringResources.GetString134(), StringTable.StringResources.GetString135(),
			StringTable.StringResources.GetString136(), StringTable.StringResources.GetString137(), StringTable.StringResources.GetString138(), StringTable.StringResources.GetString139(),
			StringTable.StringResources.GetString140(), StringTable.StringResources.GetString141(), StringTable.StringResources.GetString142(), StringTable.StringResources.GetString143(),
			StringTable.StringResources.GetString144(), StringTable.StringResources.GetString145(), StringTable.StringResources.GetString146(), StringTable.StringResources.GetString147(),
			StringTable.StringResources.GetString148(), StringTable.StringResources.GetString149(), StringTable.StringResources.GetString150(), StringTable.StringResources.GetString151(),
			StringTable.StringResources.GetString152(), StringTable.StringResources.GetString153(), StringTable.StringResources.GetString154()
		};
		/// <summary>
		/// Ordinal and case-insensitive, so any casing of a listed word counts as a keyword.
		/// </summary>
		private static readonly HashSet<string> KeywordSet = new HashSet<string>(SqliteDialect.SqliteKeywords, StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Wraps the name in a delimiter table string after replacing each occurrence of that
		/// delimiter inside it with a second table string. Null throws, while an empty name yields
		/// just the two delimiters.
		/// </summary>
		public string QuoteIdentifier(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException(StringTable.StringResources.GetString0());
			}
			return StringTable.StringResources.GetString1() + name.Replace(StringTable.StringResources.GetString1(), StringTable.StringResources.GetString2()) + StringTable.StringResources.GetString1();
		}

		/// <summary>
		/// Throws on a null reference before the name is touched. A non-empty Catalog is quoted the
		/// same way and joined to the name with a separator string; a null or empty Catalog gives
		/// the bare quoted name.
		/// </summary>
		public string QuoteName(ObjectRef reference)
		{
			if (reference == null)
			{
				throw new ArgumentNullException(StringTable.StringResources.GetString3());
			}
			string quotedName = this.QuoteIdentifier(reference.Name);
			if (!string.IsNullOrEmpty(reference.Catalog))
			{
				return this.QuoteIdentifier(reference.Catalog) + StringTable.StringResources.GetString4() + quotedName;
			}
			return quotedName;
		}

		/// <summary>
		/// Null maps to a fixed table string instead of a quoted literal. Otherwise each inner
		/// quote string is replaced and the value is wrapped in the quote string.
		/// </summary>
		public string StringLiteral(string value)
		{
			if (value == null)
			{
				return StringTable.StringResources.GetString7();
			}
			return StringTable.StringResources.GetString5() + value.Replace(StringTable.StringResources.GetString5(), StringTable.StringResources.GetString6()) + StringTable.StringResources.GetString5();
		}

		public IReadOnlyCollection<string> Keywords
		{
			get
			{
				return SqliteDialect.SqliteKeywords;
			}
		}

		/// <summary>
		/// Null and empty words return false without consulting the set.
		/// </summary>
		public bool IsKeyword(string word)
		{
			return !string.IsNullOrEmpty(word) && SqliteDialect.KeywordSet.Contains(word);
		}

		/// <summary>
		/// Builds a fresh array on each read, so callers cannot change what later reads return;
		/// both entries also appear in the keyword list.
		/// </summary>
		public IReadOnlyList<string> ForbiddenStatements
		{
			get
			{
				return new string[] { StringTable.StringResources.GetString8(), StringTable.StringResources.GetString9() };
			}
		}

		/// <summary>
		/// Null: this dialect declares no batch separator.
		/// </summary>
		public string BatchSeparator
		{
			get
			{
				return null;
			}
		}

		/// <summary>Préfixe du plan d'exécution.</summary>
		public PlanSyntax Plan
		{
			// Builds a new PlanSyntax on each read, carrying the same prefix that
			// SqlitePlan.GetAsync puts in front of the query.
			get
			{
				return new PlanSyntax
				{
					Prefix = StringTable.StringResources.GetString10()
				};
			}
		}

		/// <summary>
		/// True when the text starts with any of SchemaChangePrefixes; SqlText.StartsWithAny
		/// decides how leading whitespace or comments are handled.
		/// </summary>
		public bool IsSchemaChange(string sql)
		{
			return SqlText.StartsWithAny(sql, SqliteDialect.SchemaChangePrefixes);
		}

		/// <summary>
		/// Three prefixes, each also present in the keyword list.
		/// </summary>
		private static readonly string[] SchemaChangePrefixes = new string[] { StringTable.StringResources.GetString36(), StringTable.StringResources.GetString16(), StringTable.StringResources.GetString50() };
	}

	/// <summary>Éditeur de connexion : fichier de base de données ou mémoire.</summary>
	public class SqliteEditor : ConnectionEditor
	{
		public SqliteEditor()
		{
			this.InitializeComponent();
		}

		public override ConnectionType EngineType
		{
			get
			{
				return ConnectionType.SQLite;
			}
		}

		/// <summary>
		/// Gives the file name without extension, so data\shop.db yields shop; a blank box gives an
		/// empty string rather than null.
		/// </summary>
		public override string SuggestedName
		{
			get
			{
				string path = this.m_FilePath.Text.Trim();
				if (path.Length != 0)
				{
					return Path.GetFileNameWithoutExtension(path);
				}
				return string.Empty;
			}
		}

		public override bool SupportsTest
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Field validation runs first, and its message is returned without touching the database.
		/// </summary>
		public override async Task<string> TestConnectionAsync()
		{
			string problem = this.ValidateFields();
			string result;
			if (problem != null)
			{
				result = problem;
			}
			else
			{
				ProviderConnection connection = new ProviderConnection
				{
					ConnectionString = this.BuildConnectionString(),
					ConnectTimeoutSeconds = AppTimeouts.Connection,
					CommandTimeoutSeconds = AppTimeouts.Command
				};
				// The token fires after the connection timeout. Math.Max keeps it at least one
				// second, so a zero or negative setting still allows one second.
				using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(Math.Max(1, AppTimeouts.Connection))))
				{
					result = await new SqliteProvider().TestConnectionAsync(connection, cts.Token);
				}
			}
			return result;
		}

		/// <summary>Nom de base (fichier en SQLite).</summary>
		public override string DatabaseName
		{
			// Unlike SuggestedName this keeps the extension: data\shop.db yields shop.db.
			get
			{
				string path = this.m_FilePath.Text.Trim();
				if (path.Length != 0)
				{
					return Path.GetFileName(path);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// The dialog opens on the current text, and only an OK result replaces it. That change
		/// raises EditValueChanged and so RaiseFieldsEdited.
		/// </summary>
		private void OnFilePathButtonClick(object sender, ButtonPressedEventArgs e)
		{
			this.m_OpenFileDialog.FileName = this.m_FilePath.Text;
			if (this.m_OpenFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				this.m_FilePath.Text = this.m_OpenFileDialog.FileName;
			}
		}

		/// <summary>
		/// Every edit, typed or picked from the dialog, notifies the host through
		/// RaiseFieldsEdited.
		/// </summary>
		private void OnFilePathChanged(object sender, EventArgs e)
		{
			base.RaiseFieldsEdited();
		}

		/// <summary>
		/// The trimmed path is the only key written. DbConnectionStringBuilder quotes the value
		/// when it holds characters such as a semicolon.
		/// </summary>
		public override string BuildConnectionString()
		{
			return new DbConnectionStringBuilder
			{
				[StringTable.StringResources.GetString155()] = this.m_FilePath.Text.Trim()
			}.ConnectionString;
		}

		public override void LoadConnectionString(string connectionString)
		{
			// Looks up the path under three candidate keys, the first being the key
			// BuildConnectionString writes, so a string built here loads back into the box.
			// ConnectionEditor.Get decides which value wins when several keys are present.
			this.m_FilePath.Text = ConnectionEditor.Get(ConnectionEditor.Parse(connectionString), new string[] { StringTable.StringResources.GetString155(), StringTable.StringResources.GetString156(), StringTable.StringResources.GetString157() });
		}

		/// <summary>
		/// Returns a user message on failure and null when the fields are valid.
		/// </summary>
		public override string ValidateFields()
		{
			string path = this.m_FilePath.Text.Trim();
			if (path.Length == 0)
			{
				return StringTable.StringResources.GetString158();
			}
			// A path equal to one special table string skips the folder check. Any other path must
			// have an existing parent folder once made absolute, though the file itself may be
			// missing. A root such as C:\ has no parent, so Directory.Exists gets null and the
			// check fails.
			if (path != StringTable.StringResources.GetString159() && !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
			{
				return StringTable.StringResources.GetString160();
			}
			return null;
		}

		/// <summary>
		/// Sets no defaults, because the only field is the path and it is left as entered.
		/// </summary>
		public override void ApplyDefaults()
		{
		}

		protected override void Dispose(bool disposing)
		{
			// components is released only on an explicit dispose; the base class then disposes the
			// child controls.
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The ButtonEdit properties are configured between BeginInit and EndInit, and layout stays
		/// suspended until all controls are added. AutoScaleMode.Dpi with a 96 dpi base scales the
		/// fixed pixel sizes on other screen densities.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_Label = new LabelControl();
			this.m_FilePath = new ButtonEdit();
			this.m_OpenFileDialog = new OpenFileDialog();
			((ISupportInitialize)this.m_FilePath.Properties).BeginInit();
			base.SuspendLayout();
			this.m_Label.Location = new Point(0, 7);
			this.m_Label.Name = StringTable.StringResources.GetString161();
			this.m_Label.Text = StringTable.StringResources.GetString162();
			this.m_FilePath.Location = new Point(140, 4);
			this.m_FilePath.Name = StringTable.StringResources.GetString163();
			this.m_FilePath.Properties.NullValuePrompt = StringTable.StringResources.GetString164();
			this.m_FilePath.Properties.NullValuePromptShowForEmptyValue = true;
			this.m_FilePath.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Ellipsis) });
			this.m_FilePath.Size = new Size(340, 20);
			this.m_FilePath.TabIndex = 0;
			this.m_FilePath.ButtonClick += new ButtonPressedEventHandler(this.OnFilePathButtonClick);
			this.m_FilePath.EditValueChanged += new EventHandler(this.OnFilePathChanged);
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.Controls.Add(this.m_FilePath);
			base.Controls.Add(this.m_Label);
			base.Name = StringTable.StringResources.GetString165();
			base.Size = new Size(490, 70);
			((ISupportInitialize)this.m_FilePath.Properties).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private IContainer components;
		private LabelControl m_Label;
		/// <summary>
		/// The single input; every value the editor reports or builds is read from its trimmed
		/// text.
		/// </summary>
		private ButtonEdit m_FilePath;
		private OpenFileDialog m_OpenFileDialog;
	}
}
