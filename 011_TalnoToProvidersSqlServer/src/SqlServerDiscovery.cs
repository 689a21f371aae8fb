using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Win32;
using TalnoTo.CommonCode;

namespace TalnoTo.Providers.SqlServer
{
    /// <summary>
    /// What the connection editor finds for its lists: the instances installed on this machine, the
    /// servers that answer the SQL Browser broadcast, and the databases a login may open.
    /// </summary>
    internal static class SqlServerDiscovery
    {
        private const string InstanceNamesKey = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\SQL";
        private const string DefaultInstance = "MSSQLSERVER";

        /// <summary>The instances registered on this machine (a quick registry read); empty where there are none.</summary>
        public static List<string> FindLocalInstances()
        {
            var found = new List<string>();
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (RegistryKey root = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (RegistryKey names = root.OpenSubKey(InstanceNamesKey))
                    {
                        if (names == null)
                            continue;
                        foreach (string instance in names.GetValueNames())
                            found.Add(instance.Equals(DefaultInstance, StringComparison.OrdinalIgnoreCase)
                                ? Environment.MachineName
                                : Environment.MachineName + "\\" + instance);
                    }
                }
            }
            catch (Exception)
            {
                // no registry to read: nothing installed here that we can see
            }
            return found.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The local instances and every server that answers on the network; slow, run it off the UI thread.</summary>
        public static List<string> FindServers()
        {
            var found = FindLocalInstances();
            try
            {
                DataTable sources = SqlDataSourceEnumerator.Instance.GetDataSources();
                foreach (DataRow row in sources.Rows)
                {
                    string server = Convert.ToString(row["ServerName"]);
                    string instance = row["InstanceName"] is DBNull ? null : Convert.ToString(row["InstanceName"]);
                    if (!string.IsNullOrEmpty(server))
                        found.Add(string.IsNullOrEmpty(instance) ? server : server + "\\" + instance);
                }
            }
            catch (Exception)
            {
                // the browser search is not available here; the local list stands
            }
            return found.Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>A connection to the server's master database, used only to list the databases.</summary>
        public static string BuildListingConnectionString(string server, int port, bool windowsAuthentication,
            string login, string password, bool encrypt, bool trustServerCertificate)
        {
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = port > 0 ? server + "," + port : server,
                InitialCatalog = "master",
                Encrypt = encrypt,
                TrustServerCertificate = trustServerCertificate,
                ConnectTimeout = Math.Max(1, AppTimeouts.Connection)
            };
            if (windowsAuthentication)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                builder.UserID = login;
                builder.Password = password;
            }
            return builder.ConnectionString;
        }

        /// <summary>The user databases the login can open, by name.</summary>
        public static List<string> ListDatabases(string connectionString)
        {
            var databases = new List<string>();
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                using (SqlCommand command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT name FROM sys.databases WHERE database_id > 4 AND HAS_DBACCESS(name) = 1 ORDER BY name";
                    command.CommandTimeout = Math.Max(1, AppTimeouts.Command);
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            databases.Add(reader.GetString(0));
                    }
                }
            }
            return databases;
        }
    }
}
