using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalnoTo.Contracts;
using TalnoTo.Models;

namespace TalnoTo.App.Assistant;

/// <summary>Presentation model for one pending approval card: the connection it targets, the
/// reason it needs approval, and the exact script/file operation to review before running.</summary>
public sealed class ApprovalCardModel
{
    /// <summary>Stable card id, used to resolve the card.</summary>
    public Guid Id { get; } = Guid.NewGuid();

    /// <summary>Card heading, e.g. an enforcement rule title.</summary>
    public string Title { get; set; }

    /// <summary>Connection label shown on the card.</summary>
    public string ConnectionText { get; set; }

    /// <summary>Target connection's environment, for the tinted badge.</summary>
    public EnvironmentType Environment { get; set; }

    /// <summary>Why approval is required.</summary>
    public string Reason { get; set; }

    /// <summary>SQL approvals: the script that would run.</summary>
    public string Script { get; set; }

    /// <summary>Number of statements in <see cref="Script"/> for the "N statements" badge.</summary>
    public int StatementCount { get; set; }

    /// <summary>Non-SQL details, e.g. connection profile values.</summary>
    public string Details { get; set; }

    /// <summary>File approvals: the path being written (null for SQL approvals).</summary>
    public string TargetPath { get; set; }

    /// <summary>File approvals: the full content that would be written.</summary>
    public string Content { get; set; }

    /// <summary>File approvals: caveat shown in the card.</summary>
    public string Warning { get; set; }

    /// <summary>True for file-write approvals.</summary>
    public bool IsFile => TargetPath != null;

    /// <summary>True when the script is a single read-only SELECT.</summary>
    public bool IsSelect { get; set; }

    /// <summary>Worst statement risk in the script for the heuristic badge.</summary>
    public RiskLevel Risk { get; set; }

    /// <summary>When the card was raised.</summary>
    public DateTime Created { get; } = DateTime.Now;

    /// <summary>Resolution the broker settled this card with.</summary>
    public ApprovalState State { get; internal set; }

    /// <summary>Assistant dialect identity for the target engine; null for file approvals or
    /// unknown engines.</summary>
    public string DialectId { get; set; }

    /// <summary>Single-line excerpt of the script for the collapsed chip label.</summary>
    public string Excerpt
    {
        get
        {
            // Text source order is Script, then Content only for file cards, then Details, then
            // empty. Line breaks become spaces and runs of spaces collapse to one.
            string text = (Script ?? (IsFile ? Content : null) ?? Details ?? string.Empty)
                .Replace("\r\n", " ").Replace('\n', ' ').Trim();
            while (text.Contains("  ")) text = text.Replace("  ", " ");
            // Caps the chip at 140 characters. A 200-character script gives its first 137
            // characters plus "...", exactly 140.
            return text.Length <= 140 ? text : text.Substring(0, 137) + "...";
        }
    }
}

/// <summary>Holds approval requests until an attached surface resolves them. Each request awaits
/// a card resolution, falling back to NoAnswer at the broker timeout so a request can never hang.</summary>
public sealed class ApprovalBroker
{
    private sealed class PendingEntry
    {
        public ApprovalCardModel Card;
        public System.Threading.Tasks.TaskCompletionSource<ApprovalState> Completion;
        public System.Threading.Timer Timer;
    }

    private readonly object gate = new object();
    private readonly List<PendingEntry> pending = new List<PendingEntry>();
    private int surfaces;

    public ApprovalBroker() { Timeout = TimeSpan.FromMinutes(10); }

    /// <summary>How long a card waits before settling NoAnswer. Default 10 minutes.</summary>
    public TimeSpan Timeout { get; set; }

    /// <summary>Fired on a request thread when a card should appear; the surface marshals to UI.</summary>
    public event Action<ApprovalCardModel> CardAdded;

    /// <summary>Fired on the resolving thread when a card should disappear.</summary>
    public event Action<ApprovalCardModel> CardResolved;

    private static void Raise(Action<ApprovalCardModel> handler, ApprovalCardModel card)
    {
        // Handler exceptions are logged and swallowed, so a faulty surface cannot stop a request
        // from being tracked or settled. A throwing subscriber still skips any later subscribers
        // of the same event.
        if (handler == null) return;
        try { handler(card); }
        catch (Exception ex) { AppLog.Error("Assistant-Broker", "approval surface handler", ex); }
    }

    /// <summary>True while a surface is attached (cards can be shown and answered).</summary>
    public bool HasSurface => Volatile.Read(ref surfaces) > 0;

    /// <summary>A surface announces itself; disposing the token clears it.</summary>
    public IDisposable AttachSurface()
    {
        // A counter rather than a flag, so several surfaces may attach at once. HasSurface stays
        // true until every token is disposed.
        Interlocked.Increment(ref surfaces);
        return new SurfaceToken(this);
    }

    private sealed class SurfaceToken : IDisposable
    {
        private ApprovalBroker owner;
        public SurfaceToken(ApprovalBroker owner) { this.owner = owner; }
        public void Dispose()
        {
            // The exchange makes Dispose idempotent: a second call finds null and never decrements
            // twice.
            ApprovalBroker current = Interlocked.Exchange(ref owner, null);
            if (current != null) Interlocked.Decrement(ref current.surfaces);
        }
    }

    /// <summary>Snapshot of pending cards for the surface.</summary>
    public IReadOnlyList<ApprovalCardModel> Pending
    {
        get { lock (gate) return pending.Select(p => p.Card).ToList(); }
    }

    /// <summary>Request approval for the card's script/file. Settles Approved, Denied, Cancelled
    /// or NoAnswer.</summary>
    public System.Threading.Tasks.Task<ApprovalState> RequestAsync(ApprovalCardModel model)
    {
        // Continuations run asynchronously, so the awaiting request never resumes inline inside
        // Settle on the timer or UI thread.
        var item = new PendingEntry
        {
            Card = model,
            Completion = new System.Threading.Tasks.TaskCompletionSource<ApprovalState>(
                System.Threading.Tasks.TaskCreationOptions.RunContinuationsAsynchronously)
        };
        lock (gate)
        {
            pending.Add(item);
            // The timer is created and stored under the lock. Even a near-zero Timeout that fires
            // at once blocks in Settle until Timer is assigned, then disposes it.
            item.Timer = new System.Threading.Timer(_ => Settle(item, ApprovalState.NoAnswer),
                null, Timeout, System.Threading.Timeout.InfiniteTimeSpan);
        }
        // Raised outside the lock. The card may already be settled, for example by a very short
        // Timeout, before CardAdded handlers run.
        Raise(CardAdded, model);
        return item.Completion.Task;
    }

    /// <summary>User answered a card from the surface.</summary>
    public bool Resolve(Guid id, bool approved)
    {
        PendingEntry hit;
        // Lookup only; Settle re-checks membership. If an answer races the timeout, exactly one
        // settles and the loser returns false.
        lock (gate) hit = pending.FirstOrDefault(p => p.Card.Id == id);
        return hit != null && Settle(hit, approved ? ApprovalState.Approved : ApprovalState.Denied);
    }

    /// <summary>Settles every pending card Cancelled.</summary>
    public int CancelAll()
    {
        List<PendingEntry> snapshot;
        // Works on a snapshot because Settle takes the lock for each entry and removes it from the
        // list.
        lock (gate) snapshot = pending.ToList();
        int count = 0;
        foreach (PendingEntry p in snapshot)
            if (Settle(p, ApprovalState.Cancelled)) count++;
        return count;
    }

    private bool Settle(PendingEntry item, ApprovalState state)
    {
        lock (gate)
        {
            // Removal is the single arbiter: only the first settler of an entry wins. A later
            // timer tick, answer or cancel is a no-op returning false.
            if (!pending.Remove(item)) return false;
            if (item.Timer != null) { item.Timer.Dispose(); item.Timer = null; }
            item.Card.State = state;
        }
        // CardResolved fires before the awaiting request observes the result.
        Raise(CardResolved, item.Card);
        item.Completion.TrySetResult(state);
        return true;
    }
}

/// <summary>One-shot approval grants: a grant covers a single later call of the exact tool AND
/// argument set, then dies (expiry or first use).</summary>
public sealed class ApprovalGrants
{
    private struct GrantEntry
    {
        public DateTime Expiry;
        public bool ReadOnly;
        public string Target;
    }

    private readonly Func<DateTime> now;
    private readonly object gate = new object();
    private readonly Dictionary<string, GrantEntry> grants
        = new Dictionary<string, GrantEntry>(StringComparer.Ordinal);

    public ApprovalGrants(Func<DateTime> now = null)
    {
        // Expiries and sweeps use this one clock, so an injected clock must be consistent across
        // calls.
        this.now = now ?? (() => DateTime.UtcNow);
        Lifetime = TimeSpan.FromSeconds(60);
    }

    /// <summary>Maximum time a grant waits to be used; short, the turn is milliseconds.</summary>
    public TimeSpan Lifetime { get; set; }

    public void Put(string tool, Newtonsoft.Json.Linq.JToken arguments,
        bool readOnly = false, string target = null)
    {
        string key = BuildKey(tool, arguments);
        lock (gate)
        {
            Sweep();
            // Replaces any grant with the same key and restarts its expiry. Grants do not stack:
            // two Puts still allow a single use.
            grants[key] = new GrantEntry { Expiry = now() + Lifetime, ReadOnly = readOnly, Target = target };
        }
    }

    /// <summary>Consumes a grant once. True when one was live for this exact tool+arguments.</summary>
    public bool TryConsume(string tool, Newtonsoft.Json.Linq.JToken arguments, out bool readOnly)
    {
        string ignored;
        return TryConsume(tool, arguments, out readOnly, out ignored);
    }

    public bool TryConsume(string tool, Newtonsoft.Json.Linq.JToken arguments,
        out bool readOnly, out string target)
    {
        string key = BuildKey(tool, arguments);
        lock (gate)
        {
            Sweep();
            readOnly = false;
            target = null;
            // Sweep has already dropped expired grants. Expiry uses strict "<", so a grant exactly
            // at its expiry is still consumable. A hit is removed, so a second call returns false.
            if (!grants.TryGetValue(key, out var grant)) return false;
            grants.Remove(key);
            readOnly = grant.ReadOnly;
            target = grant.Target;
            return true;
        }
    }

    /// <summary>
    /// Sweeps first so expired grants are not counted.
    /// </summary>
    public int Count { get { lock (gate) { Sweep(); return grants.Count; } } }

    private void Sweep()
    {
        DateTime current = now();
        foreach (string key in grants.Where(kv => kv.Value.Expiry < current).Select(kv => kv.Key).ToList())
            grants.Remove(key);
    }

    internal static string BuildKey(string tool, Newtonsoft.Json.Linq.JToken arguments)
    {
        // Null arguments hash as an empty object, so null and {} share a key.
        string canon = Canonical(arguments ?? new Newtonsoft.Json.Linq.JObject());
        // Key is the tool name, compared ordinally and case-sensitively, plus the Base64 SHA-256
        // of the canonical arguments.
        using (var sha = System.Security.Cryptography.SHA256.Create())
            return tool + "|" + Convert.ToBase64String(
                sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(canon)));
    }

    /// <summary>Whitespace-free canonical form with sorted object keys, so {"a":1,"b":2} and
    /// {"b":2,"a":1} hash identically while any semantic change does not.</summary>
    private static string Canonical(Newtonsoft.Json.Linq.JToken t)
    {
        if (t is Newtonsoft.Json.Linq.JObject o)
            return "{" + string.Join(",", o.Properties().OrderBy(p => p.Name, StringComparer.Ordinal)
                .Select(p => Newtonsoft.Json.JsonConvert.ToString(p.Name) + ":" + Canonical(p.Value))) + "}";
        // Array order is kept, so [1,2] and [2,1] yield different keys.
        if (t is Newtonsoft.Json.Linq.JArray a)
            return "[" + string.Join(",", a.Select(Canonical)) + "]";
        // Scalars render compactly, so 1 and "1" stay distinct.
        return t.ToString(Newtonsoft.Json.Formatting.None);
    }
}
