/*
 * Holds the data that opening a document needs and the rules that match an intent to a handler.
 * IntentHandlerDescriptor filters an intent by id, object kind and action, and its ToOpenRequest
 * property holds a conversion from an intent to an OpenRequest. GetArgument then reads that
 * request's arguments as strings. ActionDisposable wraps a callback that runs at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    public sealed class OpenRequest
    {
        /// <summary>The argument that names the object a request opens.</summary>
        public const string TargetArgument = "Table";

        public ConnectionRef Connection { get; set; }
        public OpenedBy OpenedBy { get; set; }

        public IDictionary<string, object> Arguments { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Returns null when the dictionary is null, the key is absent or the stored value is null.
        /// Otherwise it returns the value's ToString, so a boxed 5 gives "5". The lookup uses the
        /// dictionary's own comparer, which is case-sensitive for the default dictionary.
        /// </summary>
        public string GetArgument(string key)
        {
            object value;
            return Arguments != null && Arguments.TryGetValue(key, out value) && value != null
                ? value.ToString()
                : null;
        }
    }

    public sealed class ActionDisposable : IDisposable
    {
        private Action _action;

        public ActionDisposable(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            // Swapping null in atomically means a second or concurrent Dispose finds null, so the
            // action runs once.
            var action = System.Threading.Interlocked.Exchange(ref _action, null);
            if (action != null) action();
        }
    }

    public sealed class IntentHandlerDescriptor
    {
        public string IntentId { get; set; }

        public string Label { get; set; }

        public int Priority { get; set; }

        public IList<ObjectKind> ObjectKinds { get; set; } = new List<ObjectKind>();

        public IList<string> Actions { get; set; } = new List<string>();

        public Func<Intent, OpenRequest> ToOpenRequest { get; set; }

        /// <summary>
        /// The id match ignores case. An empty ObjectKinds or Actions list puts no limit on that
        /// dimension.
        /// </summary>
        public bool Handles(Intent intent)
        {
            if (intent == null) return false;
            if (!string.Equals(intent.Id, IntentId, StringComparison.OrdinalIgnoreCase)) return false;

            // Once kinds are listed, an intent without a target cannot match.
            if (ObjectKinds.Count > 0
                && (intent.Target == null
                    || !ObjectKinds.Contains(intent.Target.Kind)))
            {
                return false;
            }

            // A null Action is compared as the empty string, so it passes only when Actions holds
            // "".
            if (Actions.Count > 0
                && !Actions.Contains(intent.Action ?? string.Empty, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }
    }

    public sealed class IntentResult
    {
        public bool Handled { get; set; }

        public string ModuleId { get; set; }

        public string Message { get; set; }

        public IModuleDocument Document { get; set; }
    }

    public sealed class IntentHandlerInfo
    {
        public string ModuleId { get; set; }

        public string ModuleName { get; set; }

        public string Label { get; set; }

        public string Action { get; set; }

        public int Priority { get; set; }
    }
}
