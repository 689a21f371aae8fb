namespace TalnoTo.Providers.Oracle
{
    using System;
    using System.Data.Common;
    using System.Text.RegularExpressions;
    using global::Oracle.ManagedDataAccess.Client;

    /// <summary>
    /// The structural values of an Oracle connection, free of any UI type.
    /// </summary>
    public sealed class OracleConnectionFields
    {
        /// <summary>Host name or IP address.</summary>
        public string Host { get; set; }

        /// <summary>TCP port.</summary>
        public int Port { get; set; }

        /// <summary>Service name or SID, depending on <see cref="IsSid"/>.</summary>
        public string Identifier { get; set; }

        /// <summary>True when the identifier is a SID rather than a service name.</summary>
        public bool IsSid { get; set; }

        /// <summary>Login user name.</summary>
        public string User { get; set; }

        /// <summary>Login password.</summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// Builds and parses Oracle connection strings.
    /// </summary>
    public static class OracleConnectionString
    {
        /// <summary>The default TCP port.</summary>
        public const int DefaultPort = 1521;

        private static readonly Regex DescriptorRegex = new Regex(
            Messages.Bt(),
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex EasyConnectRegex = new Regex(Messages.BU(), RegexOptions.CultureInvariant);

        /// <summary>Builds the Data Source portion for a host, port, identifier and kind.</summary>
        public static string DataSource(string host, int port, string identifier, bool isSid)
        {
            // The host is wrapped only when it contains the separator and is not already wrapped,
            // so wrapping twice cannot happen. Only the service-name form uses the wrapped host;
            // the SID form always takes the host as given.
            var folded = host.Contains(Messages.Bi()) && host.StartsWith(Messages.BJ()) == false ? Messages.BJ() + host + Messages.Bj() : host;
            return isSid
                ? Messages.Bk() + host + Messages.BL() + port.ToString() + Messages.Bl() + identifier + Messages.BM()
                : Messages.BK() + folded + Messages.Bi() + port.ToString() + Messages.F() + identifier;
        }

        /// <summary>Builds a complete connection string.</summary>
        public static string Build(OracleConnectionFields fields)
        {
            var builder = new DbConnectionStringBuilder();
            // A null host or identifier becomes empty, and both are trimmed before formatting.
            builder[Messages.Bm()] = DataSource((fields.Host ?? string.Empty).Trim(), fields.Port, (fields.Identifier ?? string.Empty).Trim(), fields.IsSid);
            builder[Messages.BN()] = (fields.User ?? string.Empty).Trim();
            // The password is never trimmed, so leading and trailing spaces are kept.
            builder[Messages.Bn()] = fields.Password ?? string.Empty;
            return builder.ConnectionString;
        }

        /// <summary>Parses a connection string back into structural fields.</summary>
        public static OracleConnectionFields Parse(string connectionString)
        {
            var builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = connectionString ?? string.Empty;
            }
            catch (ArgumentException)
            {
                // A malformed string throws ArgumentException. Clearing the builder makes Parse
                // return the defaults (empty host and identifier, DefaultPort) instead of failing.
                builder.Clear();
            }

            var fields = new OracleConnectionFields
            {
                Host = string.Empty,
                Port = DefaultPort,
                Identifier = string.Empty,
                User = FirstOf(builder, Messages.BN(), Messages.BO(), Messages.Bo(), Messages.BP()),
                Password = FirstOf(builder, Messages.Bn(), Messages.Bp())
            };

            // The keys are tried in order, and the first one present supplies the data source.
            var dataSource = FirstOf(builder, Messages.Bm(), Messages.BQ(), Messages.Bq());
            var descriptor = DescriptorRegex.Match(dataSource);
            var easy = EasyConnectRegex.Match(dataSource);
            // The descriptor form is checked before the easy-connect form. When neither matches,
            // the host and identifier stay empty and the port stays DefaultPort.
            if (descriptor.Success)
            {
                fields.Host = descriptor.Groups[Messages.BR()].Value;
                // The captured port goes through int.Parse, so a value outside the Int32 range
                // throws out of Parse.
                fields.Port = int.Parse(descriptor.Groups[Messages.Br()].Value);
                fields.Identifier = descriptor.Groups[Messages.BS()].Value;
                fields.IsSid = descriptor.Groups[Messages.Bs()].Value.Equals(Messages.BT(), StringComparison.OrdinalIgnoreCase);
            }
            else if (easy.Success)
            {
                fields.Host = easy.Groups[Messages.BR()].Value;
                // The easy-connect port is optional and falls back to DefaultPort. IsSid stays
                // false in this branch.
                fields.Port = easy.Groups[Messages.Br()].Success ? int.Parse(easy.Groups[Messages.Br()].Value) : DefaultPort;
                fields.Identifier = easy.Groups[Messages.BS()].Value;
            }

            return fields;
        }

        /// <summary>Returns a connection string with timeouts applied.</summary>
        public static string WithTimeouts(string connectionString, int connectSeconds)
        {
            var builder = new OracleConnectionStringBuilder(connectionString); // uses its own typed builder
            // Zero or a negative value leaves any timeout already in the string unchanged.
            if (connectSeconds > 0) builder.ConnectionTimeout = connectSeconds;
            return builder.ConnectionString;
        }

        private static string FirstOf(DbConnectionStringBuilder builder, params string[] keys)
        {
            foreach (var key in keys)
            {
                object value;
                // The first key present with a non-null value wins. When no key matches, the
                // result is empty rather than null.
                if (builder.TryGetValue(key, out value) && value != null) return Convert.ToString(value);
            }
            return string.Empty;
        }
    }
}
