using System.Collections.Generic;

namespace TalnoTo.App.Assistant;

/// <summary>The texts of the approval service, by key: the lines written to the log and shown on
/// an approval card. A decision (what ApprovalOutcome.Because takes) is one short word or two: it
/// is the Approval column of the activity log, which flags "rejected" and "timed out".</summary>
public static class AssistantText
{
    private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
    {
        ["APPROVAL_OUTCOME_0045"] = "not asked",
        ["APPROVAL_OUTCOME_0046"] = "report",
        ["APPROVAL_OUTCOME_0047"] = "The script holds no statement to run.",
        ["APPROVAL_OUTCOME_0048"] = "nothing to run",
        ["APPROVAL_OUTCOME_0049"] = "Approval",
        ["APPROVAL_OUTCOME_0050"] = "read",
        ["APPROVAL_OUTCOME_0051"] = "change",
        ["APPROVAL_OUTCOME_0052"] = ", policy ",
        ["APPROVAL_OUTCOME_0053"] = ", ",
        ["APPROVAL_OUTCOME_0054"] = "policy",
        ["APPROVAL_OUTCOME_0055"] = "approved",
        ["APPROVAL_OUTCOME_0056"] = "No answer came within ",
        ["APPROVAL_OUTCOME_0057"] = "; the request was refused.",
        ["APPROVAL_OUTCOME_0058"] = "timed out",
        ["APPROVAL_OUTCOME_0059"] = "The request was cancelled.",
        ["APPROVAL_OUTCOME_0060"] = "cancelled",
        ["APPROVAL_OUTCOME_0061"] = "You refused the request.",
        ["APPROVAL_OUTCOME_0062"] = "rejected",
        ["APPROVAL_OUTCOME_0064"] = "Approved",
        ["APPROVAL_OUTCOME_0065"] = "Refused",
        ["APPROVAL_OUTCOME_0066"] = " (",
        ["APPROVAL_OUTCOME_0070"] = "tsql",
        ["APPROVAL_OUTCOME_0073"] = "\nConnection: ",
        ["APPROVAL_OUTCOME_0074"] = " (",
        ["APPROVAL_OUTCOME_0075"] = ")",
        ["APPROVAL_OUTCOME_0076"] = "\n\n",
        ["APPROVAL_OUTCOME_0079"] = " minutes",
        ["APPROVAL_OUTCOME_0080"] = " minute",
        ["APPROVAL_OUTCOME_0081"] = " seconds",
        ["APPROVAL_OUTCOME_0082"] = "File: ",
        ["APPROVAL_OUTCOME_0083"] = "\nWarning: ",
        ["APPROVAL_OUTCOME_0084"] = "Ran without asking (",
        ["APPROVAL_OUTCOME_0085"] = "): ",
        ["APPROVAL_OUTCOME_0086"] = "No connection",
        ["APPROVAL_OUTCOME_0087"] = " (",
        ["APPROVAL_OUTCOME_0088"] = ")",
        ["APPROVAL_OUTCOME_0089"] = "Run this query?",
        ["APPROVAL_OUTCOME_0090"] = "Run this change?",
    };

    /// <summary>The text of the key; the key itself when it has none.</summary>
    public static string Get(string key)
    {
        return key != null && Texts.TryGetValue(key, out string text) ? text : key;
    }
}
