/*
 * Builds database connection details from the application settings "DatabaseServer" and
 * "DatabaseName", reading them each time Default is read. DBSession.OpenNew wraps those details
 * and ignores its context argument. DataAccess and its factory hold no resources, and Dispose does
 * nothing.
 */
using System;
using System.Configuration;

namespace BrariVan.Core.DataAccess
{
    /// <summary>
    /// The data access component of the client.
    /// </summary>
    public class DataAccess : IDisposable
    {
        /// <summary>
        /// The data access settings of the program's configuration.
        /// </summary>
        public static class ConfigurationManager
        {
            /// <summary>
            /// One shared instance; it stores nothing itself, so every read of Default goes back to
            /// the settings.
            /// </summary>
            private static readonly ConnectionInformationConfiguration _connectionInformation = new ConnectionInformationConfiguration();

            public static ConnectionInformationConfiguration ConnectionInformationConfiguration
            {
                get { return _connectionInformation; }
            }
        }

        /// <summary>
        /// Empty, so wrapping a DataAccess in a using block has no effect.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public static class DataAccessFactory
    {
        public static DataAccess GetInstance()
        {
            // A new instance on every call.
            return new DataAccess();
        }
    }

    public class ConnectionInformationConfiguration
    {
        /// <summary>
        /// The connection of the configuration's <c>DatabaseServer</c> and <c>DatabaseName</c>.
        /// </summary>
        public ConnectionInformation Default
        {
            get
            {
                // A missing key gives null from AppSettings, so the connection then carries a null
                // server or database and no error is raised here.
                return new ConnectionInformation(System.Configuration.ConfigurationManager.AppSettings["DatabaseServer"],
                    System.Configuration.ConfigurationManager.AppSettings["DatabaseName"]);
            }
        }
    }

    public class ConnectionInformation
    {
        public ConnectionInformation(string server, string database)
        {
            Server = server;
            Database = database;
        }

        public string Server { get; private set; }
        public string Database { get; private set; }
    }

    /// <summary>
    /// A database session on the default connection.
    /// </summary>
    public class DBSession
    {
        private DBSession(ConnectionInformation connection)
        {
            Connection = connection;
        }

        public ConnectionInformation Connection { get; private set; }

        public static DBSession OpenNew(object context)
        {
            // The context is not used; every session gets the default connection.
            return new DBSession(DataAccess.ConfigurationManager.ConnectionInformationConfiguration.Default);
        }
    }
}
