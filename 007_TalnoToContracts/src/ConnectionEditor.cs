using System;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows.Forms;
using TalnoTo.Models;

namespace TalnoTo.Contracts
{
    /// <summary>
    /// The per-database controls in a connection profile: which engine this one is,
    /// and how to turn fields into a connection string and back.
    ///
    /// A control raises FieldsEdited by calling RaiseFieldsEdited().
    /// </summary>
    public abstract class ConnectionEditor : UserControl
    {
        public abstract ConnectionType EngineType { get; }

        /// <summary>
        /// The name to suggest for a new profile from this database, or empty to keep the current name.
        /// </summary>
        public virtual string SuggestedName => string.Empty;

        /// <summary>
        /// The selected database. The default is SuggestedName, for engines whose
        /// SuggestedName is already the database.
        /// </summary>
        public virtual string DatabaseName => SuggestedName;

        /// <summary>
        /// Turns the current fields into one connection string. LoadConnectionString reads such a
        /// string back into the fields.
        /// </summary>
        public abstract string BuildConnectionString();

        public abstract void LoadConnectionString(string connectionString);

        /// <summary>Returns null when valid, otherwise the message to show.</summary>
        public abstract string ValidateFields();

        /// <summary>Restore this database's per-engine defaults (port, timeouts, ...).</summary>
        public abstract void ApplyDefaults();

        public event EventHandler FieldsEdited;

        /// <summary>Whether this engine can open the live connection behind Test Connection.</summary>
        public virtual bool SupportsTest => false;

        /// <summary>Open the live connection and close it again. Completes to a short description
        /// of what answered, or to a message naming the failure.</summary>
        public virtual Task<string> TestConnectionAsync() =>
            Task.FromResult("Testing is not available for this database type yet.");

        /// <summary>
        /// With no subscribers this does nothing.
        /// </summary>
        protected void RaiseFieldsEdited() => FieldsEdited?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Parse a connection string; a string that cannot be parsed yields an empty builder.
        /// </summary>
        protected static DbConnectionStringBuilder Parse(string connectionString)
        {
            // A null connection string is read as empty, which gives an empty builder.
            var builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = connectionString ?? string.Empty;
            }
            catch (ArgumentException)
            {
                // The setter throws ArgumentException on malformed text. Clearing makes sure
                // nothing from the failed parse survives.
                builder.Clear();
            }
            return builder;
        }

        /// <summary>First of several accepted names for a keyword, as text.</summary>
        protected static string Get(DbConnectionStringBuilder builder, params string[] keys)
        {
            // Keys are tried in the order given, and a key that is present but holds null is
            // skipped. Keyword lookup in DbConnectionStringBuilder ignores case.
            foreach (var key in keys)
            {
                if (builder.TryGetValue(key, out var value) && value != null)
                    return Convert.ToString(value);
            }
            // Returns empty, never null, when no key matches, so callers can test Length.
            return string.Empty;
        }

        /// <summary>First of several accepted names for a keyword, read as a yes/no answer —
        /// "True", "yes", "sspi" and "1" all count as yes.</summary>
        protected static bool GetBool(DbConnectionStringBuilder builder, bool defaultValue, params string[] keys)
        {
            var text = Get(builder, keys);
            // A missing or empty keyword gives defaultValue. Any other text not listed below, such
            // as "no" or "2", reads as false.
            if (text.Length == 0)
                return defaultValue;
            // bool.TryParse accepts "true" and "false" in any case.
            if (bool.TryParse(text, out var flag))
                return flag;
            return text.Equals("yes", StringComparison.OrdinalIgnoreCase)
                || text.Equals("sspi", StringComparison.OrdinalIgnoreCase)
                || text == "1";
        }

        /// <summary>First of several accepted names for a keyword, read as a whole number.</summary>
        protected static int GetInt(DbConnectionStringBuilder builder, int defaultValue, params string[] keys) =>
            int.TryParse(Get(builder, keys), out var number) ? number : defaultValue;
    }
}
