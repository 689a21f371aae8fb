/*
 * Stores per-environment rules for whether the assistant runs statements directly or asks first,
 * and a list of connections allowed to read rows. It also builds the prompt text and the short
 * labels sent to the assistant. AssistantPolicy keeps its values in module settings and an app
 * store. A change to Direct needs an encrypted confirmation record written alongside it.
 * AssistantContext holds editor and connection details and picks which script text goes into a
 * prompt, capped at 20000 characters. AssistantPrompts assembles the system prompt, the context
 * block, the per-action requests and the labels from StringTable fragments. StepLabels turns a
 * tool name and its JSON input into a short step label.
 */
using App.Strings;
using System.Linq;
using System.Text;
namespace TalnoTo.App.Assistant;
public sealed class AssistantPolicy
{
private readonly TalnoTo.App.Modules.ModuleSettingsService settings;


/// <param name="hub"></param>
public AssistantPolicy(TalnoTo.App.Modules.HostServiceHub hub)
{
// The settings service is resolved once and reused by every read and write.
settings = AssistantSettings.ServiceFor(hub);
}

/// <param name="environment"></param>
public StatementPolicy Select(TalnoTo.Models.EnvironmentType environment)
{
// When nothing is stored, the fallback maps to Direct; only the value that SetSelect writes for
// Ask yields Ask.
return ReadSetting(AssistantSettings.SelectKey(environment), StringTable.Text341()) == StringTable.Text342()
? StatementPolicy.Ask
: StatementPolicy.Direct;
}

/// <param name="environment"></param>
public StatementPolicy Change(TalnoTo.Models.EnvironmentType environment)
{
// The fallback is Ask. Direct needs both the stored Direct value and a valid confirmation, so a
// Direct value written without SetChange still yields Ask.
return ReadSetting(AssistantSettings.ChangeKey(environment), StringTable.Text342()) == StringTable.Text341() && HasChangeConfirmation(environment)
? StatementPolicy.Direct
: StatementPolicy.Ask;
}

/// <param name="environment"></param>
public StatementPolicy StoredChange(TalnoTo.Models.EnvironmentType environment)
{
// This reads only the stored value and ignores the confirmation record.
return ReadSetting(AssistantSettings.ChangeKey(environment), StringTable.Text342()) == StringTable.Text341()
? StatementPolicy.Direct
: StatementPolicy.Ask;
}

/// <param name="environment"></param>
public bool HasChangeConfirmation(TalnoTo.Models.EnvironmentType environment)
{
try
{
string value = settings.AppStore.Get<string>(ConfirmationKey(environment), null);
string decrypted;
// The record must decrypt and start with the prefix built from this environment's key, so a record
// made under another key does not count.
return !string.IsNullOrEmpty(value)
&& TalnoTo.CommonCode.SecretProtector
.TryUnprotect(value, out decrypted)
&& decrypted.StartsWith(
StringTable.TM() + EnvironmentKey(environment) + StringTable.Text276(),
System.StringComparison.Ordinal);
}
catch (System.Exception)
{
// Any read or decrypt failure counts as no confirmation, which makes Change return Ask.
return false;
}
}

/// <param name="environment"></param>
/// <param name="policy"></param>
/// <param name="userConfirmedTheWarning"></param>
public bool SetChange(
TalnoTo.Models.EnvironmentType environment,
StatementPolicy policy,
bool userConfirmedTheWarning)
{
if (policy == StatementPolicy.Direct)
{
// Direct without a confirmed warning returns false and stores nothing.
if (!userConfirmedTheWarning)
{
return false;
}
// The confirmation holds the prefix, the environment key, a separator and a UTC timestamp,
// encrypted before it is stored.
settings.AppStore.Set(
ConfirmationKey(environment),
TalnoTo.CommonCode.SecretProtector.Protect(
StringTable.TM() + EnvironmentKey(environment) + StringTable.Text276()
+ System.DateTime.UtcNow.ToString(StringTable.StringEntry608())));
settings.Set(
AssistantSettings.ChangeKey(environment),
StringTable.Text341(), null);
return true;
}
settings.Set(
AssistantSettings.ChangeKey(environment),
StringTable.Text342(), null);
// Dropping back to Ask deletes the confirmation, so a later switch to Direct needs a fresh one.
settings.AppStore.Remove(ConfirmationKey(environment));
return true;
}

/// <summary>
/// Store the SELECT policy.
/// </summary>
///
/// <param name="environment"></param>
/// <param name="policy"></param>
public void SetSelect(
TalnoTo.Models.EnvironmentType environment,
StatementPolicy policy)
{
// Only Ask stores the Ask value; any other policy is stored as Direct.
settings.Set(
AssistantSettings.SelectKey(environment),
policy == StatementPolicy.Ask
? StringTable.Text342()
: StringTable.Text341(), null);
}

public bool RowReadingAllowed(System.Guid connectionId)
{
// IDs are compared case-insensitively and formatted the same way as in SetRowReading.
return System.Linq.Enumerable.Contains(
LoadRowReadingIds(), connectionId.ToString(StringTable.CachedString854()),
System.StringComparer.OrdinalIgnoreCase);
}


/// <param name="connectionId"></param>
/// <param name="allowed"></param>
public void SetRowReading(System.Guid connectionId, bool allowed)
{
string value = connectionId.ToString(StringTable.CachedString854());
System.Collections.Generic.List<string> ids = LoadRowReadingIds();


// Every existing match is removed first, so repeated allows leave one entry and a disallow leaves
// none.
ids.RemoveAll(i => string.Equals(
i, value, System.StringComparison.OrdinalIgnoreCase));
if (allowed)
{
ids.Add(value);
}
settings.AppStore.Set(StringTable.Tm(), ids);
}

private System.Collections.Generic.List<string> LoadRowReadingIds()
{
try
{
// A missing or unreadable list becomes empty, so row reading defaults to not allowed.
return settings.AppStore.Get<System.Collections.Generic.List<string>>(
StringTable.Tm(), null) ?? new System.Collections.Generic.List<string>();
}
catch (System.Exception)
{
return new System.Collections.Generic.List<string>();
}
}

/// <summary>
/// Read one value.
/// </summary>
///
/// <param name="key"></param>
/// <param name="fallback"></param>
private string ReadSetting(string key, string fallback)
{
try
{
// Both a missing value and a read exception return the fallback.
return settings.Get<string>(
key, null) ?? fallback;
}
catch (System.Exception)
{
return fallback;
}
}

private static string ConfirmationKey(TalnoTo.Models.EnvironmentType
environment)
{
// Confirmation records live in the app store under a key per environment.
return StringTable.TN()
+ EnvironmentKey(environment);
}

private static string EnvironmentKey(
TalnoTo.Models.EnvironmentType environment)
{
switch (environment)
{
case TalnoTo.Models.EnvironmentType.Production:
return StringTable.StringEntry439();
case TalnoTo.Models.EnvironmentType.UAT:
return StringTable.StringEntry374();
// Every environment other than Production and UAT shares this key.
default:
return StringTable.StringEntry424();
}
}
}

public sealed class AssistantContext
{
/// <summary>
/// The limit is counted in characters, not lines.
/// </summary>
public const int ScriptCap = 20000;


public string Engine { get; set; }

public string ConnectionName { get; set; }

public string DatabaseName { get; set; }

public string Environment { get; set; }

public string ProjectName { get; set; }

public bool IncludeScript { get; set; }

public bool IncludeSchema { get; set; }

public bool ScriptIsInTheMessage { get; set; }

public string ScriptTitle { get; set; }


public string ScriptText { get; set; }


public string Selection { get; set; }


public string StatementAtCaret { get; set; }

/// <summary>
/// The order is: no script when IncludeScript is off; then a non-blank selection, capped; then the
/// whole script if it fits; otherwise the statement at the caret (itself capped) or the script's
/// first 20000 characters. For example, a 25000-character script with a 300-character caret
/// statement returns those 300 characters with cut set to true.
/// </summary>
public string ScriptForPrompt(out string what, out bool cut)
{
cut = false;
what = null;
if (!IncludeScript)
{
return null;
}
if (!string.IsNullOrWhiteSpace(Selection))
{
what = StringTable.Tn();
string s = Selection;
if (s.Length > ScriptCap)
{
cut = true;
s = s.Substring(0, ScriptCap);
}
return s;
}
string text = ScriptText ?? string.Empty;
if (text.Length == 0)
{
return null;
}
// A script of exactly 20000 characters fits and is not marked as cut.
if (text.Length <= ScriptCap)
{
what = StringTable.TO();
return text;
}
cut = true;
if (!string.IsNullOrWhiteSpace(StatementAtCaret))
{
what = StringTable.To() + ScriptCap.ToString(StringTable.TP()) + StringTable.Tp();
return StatementAtCaret.Length <= ScriptCap
? StatementAtCaret
: StatementAtCaret.Substring(0, ScriptCap);
}
what = StringTable.TQ() + ScriptCap.ToString(StringTable.TP()) + StringTable.Tq();
return text.Substring(0, ScriptCap);
}
}
public static class AssistantPrompts
{
public static string SystemPrompt()
{
return string.Join(
StringTable.nb(), StringTable.TR(),
StringTable.kp(),
StringTable.Tr(),
StringTable.TS(),
StringTable.Ts(),
StringTable.TT(),
StringTable.Tt(),
StringTable.TU(),
StringTable.Tu(),
StringTable.TV());
}

/// <param name="context"></param>
public static string ContextBlock(AssistantContext context)
{
// An empty block tells UserTurn to send the user text alone.
if (context == null)
{
return string.Empty;
}
var builder = new StringBuilder();
builder.AppendLine(
StringTable.Tv());
if (!string.IsNullOrWhiteSpace(context.ProjectName))
{
builder.AppendLine(
StringTable.MJ() + context.ProjectName);
}
if (!string.IsNullOrWhiteSpace(context.ConnectionName))
{
builder.AppendLine(
StringTable.TW() + context.ConnectionName
+ (string.IsNullOrWhiteSpace(context.Environment)
? string.Empty
: StringTable.Text123() + context.Environment + StringTable.Text124())
+ (string.IsNullOrWhiteSpace(context.Engine)
? string.Empty
: StringTable.Tw()
+ context.Engine)
+ (string.IsNullOrWhiteSpace(context.DatabaseName)
? string.Empty
: StringTable.TX()
+ context.DatabaseName));
}
else
{
builder.AppendLine(
StringTable.Tx());
}
if (context.IncludeSchema)
{
builder.AppendLine(
StringTable.TY());
}
else
{
builder.AppendLine(
StringTable.Ty());
}
string scriptNote;
bool scriptCut;
string scriptText = context.ScriptForPrompt(out scriptNote, out scriptCut);
// When IncludeScript is on but no text was chosen, no script line or note is added.
if (scriptText != null)
{
builder.AppendLine(
StringTable.Pr()
+ (string.IsNullOrWhiteSpace(context.ScriptTitle)
? string.Empty
: StringTable.TZ()
+ context.ScriptTitle + StringTable.Text168())
+ StringTable.Text247() + scriptNote + StringTable.Text171());
builder.AppendLine(StringTable.Tz());
builder.AppendLine(scriptText);
builder.AppendLine(StringTable.Qw());
}
else if (!context.IncludeScript && !context.ScriptIsInTheMessage)
{
builder.AppendLine(StringTable.tA());
}
builder.AppendLine(StringTable.ta());
return builder.ToString();
}

public static string UserTurn(AssistantContext context, string userText)
{
string block = ContextBlock(context);
// The context block and the user text are joined with the same separator SystemPrompt uses.
return block.Length == 0 ? userText : block + StringTable.nb() + userText;
}

public static string CutNote(AssistantContext context)
{
string what;
bool cut;
// A note is produced only when a script was chosen and it was truncated.
if (context == null || context.ScriptForPrompt(out what, out cut) == null || !cut)
{
return string.Empty;
}
return StringTable.tB() + what
+ StringTable.Text306();
}

private static string EngineName(AssistantContext context)
{
// The fallback name covers a null context as well as a blank engine.
return string.IsNullOrWhiteSpace(context?.Engine)
? StringTable.tb()
: context.Engine;
}

/// <summary>
/// The buttons' questions.
/// </summary>
///
public static string Explain(AssistantContext context, string sql)
{
return StringTable.tC()
+ EngineName(context)
+ StringTable.tc()
+ sql + StringTable.tD();
}


public static string Fix(AssistantContext context, string sql, string errorText, int? errorLine)
{
return StringTable.td()
+ EngineName(context)
+ StringTable.tE()
+ (errorLine.HasValue ? StringTable.te() + errorLine.Value.ToString() : string.Empty)
+ StringTable.tF()
+ errorText
+ StringTable.tf()
+ sql
+ StringTable.tD();
}

public static string Optimise(AssistantContext context, string sql)
{
return StringTable.tG()
+ EngineName(context)
+ StringTable.tg()
+ sql
+ StringTable.tD();
}

public static string AddComments(AssistantContext context, string sql)
{
return StringTable.tH()
+ EngineName(context)
+ StringTable.th()
+ sql
+ StringTable.tD();
}

public static string Ask(AssistantContext context, string sql, string question)
{
return question + StringTable.tI()
+ EngineName(context) + StringTable.ti() + sql + StringTable.tD();
}

public static string For(TalnoTo.Contracts.AssistantRequest request, AssistantContext context)
{
switch (request.Action)
{
case TalnoTo.Contracts.AssistantAction.Explain:
return Explain(context, request.Sql);
case TalnoTo.Contracts.AssistantAction.Fix:
return Fix(context, request.Sql, request.ErrorText ?? string.Empty, request.ErrorLine);
case TalnoTo.Contracts.AssistantAction.Optimise:
return Optimise(context, request.Sql);
case TalnoTo.Contracts.AssistantAction.AddComments:
return AddComments(context, request.Sql);
// Only four actions have prompts; any other action throws, whereas Label falls back to a generic
// label.
default:
throw new System.ArgumentException(
StringTable.tJ() + request.Action.ToString());
}
}

public static string Label(TalnoTo.Contracts.AssistantRequest request)
{
// This counts raw '\n' pieces, so a trailing newline adds one. For example, "a\nb\n" gives 3 here
// but 2 with LineCount.
string size = request.Sql == null
? string.Empty
: StringTable.Text123() + request.Sql.Split('\n').Length.ToString()
+ (request.Sql.Split('\n').Length == 1
? StringTable.tj() : StringTable.TH())
+ StringTable.Text124();
switch (request.Action)
{
case TalnoTo.Contracts.AssistantAction.Explain:
return StringTable.tK() + size;
case TalnoTo.Contracts.AssistantAction.Fix:
return StringTable.Qm()
+ (request.ErrorLine.HasValue ? StringTable.te()
+ request.ErrorLine.Value.ToString() : string.Empty)
+ size + StringTable.Text9()
+ FirstLine(request.ErrorText);
case TalnoTo.Contracts.AssistantAction.Optimise:
return StringTable.tk() + size;
case TalnoTo.Contracts.AssistantAction.AddComments:
return StringTable.tL() + size;
default:
return StringTable.tl() + size;
}
}

public static string About(
TalnoTo.Contracts.AssistantAction action,
TalnoTo.Contracts.AssistantRange range,
string sql)
{
string origin;
// A null range is treated as the statement at the cursor.
switch (range == null ? TalnoTo.Contracts.AssistantRangeOrigin.CursorStatement : range.Origin)
{
case TalnoTo.Contracts.AssistantRangeOrigin.Selection:
origin = StringTable.tM();
break;
case TalnoTo.Contracts.AssistantRangeOrigin.LibrarySample:
origin = StringTable.TO();
break;
default:
origin = action == TalnoTo.Contracts.AssistantAction.Fix
? StringTable.tN() : StringTable.tm();
break;
}
int lines = LineCount(sql);
return origin + StringTable.Text123() + lines.ToString()
+ (lines == 1 ? StringTable.tO() : StringTable.tn());
}

/// <param name="scriptTitle"></param>
/// <param name="action"></param>
/// <param name="range"></param>
/// <param name="sql"></param>
public static string Source(
string scriptTitle,
TalnoTo.Contracts.AssistantAction action,
TalnoTo.Contracts.AssistantRange range,
string sql)
{
var parts = new System.Collections.Generic.List<string>();
if (!string.IsNullOrWhiteSpace(scriptTitle))
{
parts.Add(scriptTitle.Trim());
}
// The start line is listed only when it is positive.
if (range != null && range.StartLine > 0)
{
parts.Add(
StringTable.to() + range.StartLine.ToString());
}
parts.Add((range == null ? TalnoTo.Contracts.AssistantRangeOrigin.CursorStatement : range.Origin)
switch
{
TalnoTo.Contracts.AssistantRangeOrigin.LibrarySample => StringTable.TO(),
TalnoTo.Contracts.AssistantRangeOrigin.Selection => StringTable.tM(),
_ => action == TalnoTo.Contracts.AssistantAction.Fix ? StringTable.tN() : StringTable.tP()
});
int lines = LineCount(sql);
// The line count is listed only for multi-line code.
if (lines > 1)
{
parts.Add(lines.ToString()
+ StringTable.TH());
}
return string.Join(StringTable.Text139(), parts);
}

/// <param name="selection"></param>
/// <param name="statement"></param>
public static string ChipText(string selection, string statement)
{
string code = !string.IsNullOrWhiteSpace(selection) ? selection : statement;
if (string.IsNullOrWhiteSpace(code))
{
return StringTable.PP();
}
int lines = LineCount(code);
return (!string.IsNullOrWhiteSpace(selection) ? StringTable.Te() : StringTable.tp()) + StringTable.Text139()
+ lines.ToString()
+ (lines == 1 ? StringTable.tj() : StringTable.TH());
}

public static int LineCount(string sql)
{
// Trailing CR and LF characters are trimmed before splitting, so "a\nb\r\n" gives 2; null, empty
// or newline-only text gives 1.
return string.IsNullOrEmpty(sql) ? 1 : sql.TrimEnd('\r', '\n').Split('\n').Length;
}

/// <param name="text"></param>
private static string FirstLine(string text)
{
// The first line is trimmed, and a line over 160 characters keeps 157 of them plus a suffix.
string flat = (text ?? string.Empty).Replace(StringTable.nB(), string.Empty)
.Split('\n')[0].Trim();
return flat.Length <= 160
? flat
: flat.Substring(0, 157) + StringTable.StringEntry647();
}
}
public static class StepLabels
{
public const string ToolPrefix = "mcp__ezsql__";


public static string For(string toolName, Newtonsoft.Json.Linq.JObject input)
{
// A known prefix is stripped, and a null tool name becomes a fixed fallback.
string name = toolName != null && toolName.StartsWith(
StringTable.tQ(), System.StringComparison.Ordinal)
? toolName.Substring(StringTable.tQ().Length)
: toolName ?? StringTable.qe();
// With an empty object, every ReadShortValue lookup finds nothing and returns null.
input = input ?? new Newtonsoft.Json.Linq.JObject();
if (name == StringTable.Oo())
{
return StringTable.tq();
}
if (name == StringTable.OQ())
{
return StringTable.tR();
}
if (name == StringTable.Or())
{
return StringTable.tr();
}
if (name == StringTable.OT())
{
string objectName = ReadShortValue(input, StringTable.CachedString862());
string schema = ReadShortValue(input, StringTable.OX());
return StringTable.tS()
+ (objectName != null ? StringTable.pB() + objectName : string.Empty)
+ (schema != null ? StringTable.ts() + schema + StringTable.tT() : string.Empty);
}
if (name == StringTable.oc())
{
string owner = ReadShortValue(input, StringTable.CachedString862());
string column = ReadShortValue(input, StringTable.od());
return StringTable.tt()
+ (column == null
? StringTable.tU()
: (owner != null ? owner + StringTable.Text306() : string.Empty) + column);
}
if (name == StringTable.oG())
{
return StringTable.tu();
}
if (name == StringTable.oh())
{
return StringTable.tV();
}
if (name == StringTable.oj())
{
return StringTable.tv();
}
// For an unlisted tool, the label joins the name's underscore-separated words; a name with no
// words, such as "___", gets a fixed label.
string[] words = name.Split(
new[] { '_' },
System.StringSplitOptions.RemoveEmptyEntries);
return words.Length == 0
? StringTable.tw()
: StringTable.tW()
+ string.Join(StringTable.Text26(), words);
}

private static string ReadShortValue(Newtonsoft.Json.Linq.JObject input, string key)
{
string value = (string)input[key];
// Values that are blank or longer than 40 characters are left out of the label.
if (string.IsNullOrWhiteSpace(value) || value.Length > 40)
{
return null;
}
// Only letters, digits, dots, underscores, hyphens and spaces are accepted; anything else drops
// the value.
return value.All(a => char.IsLetterOrDigit(a) || a == '.' || a == '_' || a == '-' || a == ' ')
? value.Trim()
: null;
}
}
