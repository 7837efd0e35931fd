using System;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace NETCommon.DataAccess
{
    /// <summary>
    /// Connection manager. DbConnectionManager encapsulates work with
    /// Sql and Oracle connections. Use it to get an active connection.
    /// </summary>
    public class DbConnectionManager : IDisposable
    {
        /// <summary>
        /// The manager owns this connection and disposes it in Dispose.
        /// </summary>
        private DbConnection connection;

        /// <summary>
        /// Constructs instance of DbConnectionManager.
        /// </summary>
        /// <param name="connection">Database connection to manage.</param>
        public DbConnectionManager(DbConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Gets connection.
        /// </summary>
        /// <param name="open">True to open connection before return.</param>
        /// <returns>Connection.</returns>
        public DbConnection GetConnection(bool open)
        {
            if (connection == null)
                return null;
            // The connection is opened lazily and reused. The same instance is returned each time.
            if (open && connection.State != ConnectionState.Open)
                connection.Open();
            return connection;
        }

        /// <summary>
        /// Creates execution command. Wrapper for existing connection.
        /// </summary>
        /// <returns>Execution command.</returns>
        public DbExecuteCommand CreateDbExecuteCommand()
        {
            // The command shares this manager's connection, so it must not be used after the
            // manager is disposed.
            return new DbExecuteCommand(this.GetConnection(true));
        }

        #region IDisposable Members

        /// <summary>
        /// Releases resources occupied by connection.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (connection != null)
                {
                    // Close errors are swallowed so Dispose always runs in the finally block.
                    if (connection.State != ConnectionState.Closed)
                        connection.Close();
                }
            }
            catch
            {

            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
        }

        /// <summary>
        /// Creates the DbConnectionManager wrapper for connection to SqlServer database.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database name.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateSQLServer(
            string server, string initialCatalog)
        {
            return CreateSQLServer(server, initialCatalog,
                true, null, null);
        }

        /// <summary>
        /// Creates the DbConnectionManager wrapper for connection to SqlServer database.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database name.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateSQLServer(
            string server, string initialCatalog, string userName, string password)
        {
            return CreateSQLServer(server, initialCatalog,
                false, userName, password);
        }

        /// <summary>
        /// Creates the DbConnectionManager wrapper for connection to SqlServer database.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database name.</param>
        /// <param name="integratedSecurity">True to use Windows authentication.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateSQLServer(
            string server, string initialCatalog, bool integratedSecurity,
            string userName, string password)
        {            
            SqlConnectionStringBuilder scb = new SqlConnectionStringBuilder();
            scb.DataSource = server;
            scb.InitialCatalog = initialCatalog;
            scb.IntegratedSecurity = integratedSecurity;
            if (!scb.IntegratedSecurity)
            {
                scb.UserID = userName;
                scb.Password = password;
            }

            SqlConnection connection =
                new SqlConnection(scb.ToString());
            return new DbConnectionManager(connection);
        }

        /// <summary>
        /// Creates the DbConnectionManager wrapper for connection to Oracle database.
        /// </summary>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database name.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateOracle(
            string server, string initialCatalog,
            string userName, string password)
        {
            // The port is fixed at 1521 and the catalog is used as SERVICE_NAME. The values are
            // inserted as they are, so a ';' or ')' in them changes the string.
            string cstring = String.Format(@"Data Source=(DESCRIPTION=
                         (ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT=1521)))
                         (CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={1})));
                         User Id={2};Password={3};",
                         server, initialCatalog, userName, password);

            OracleConnection connection = 
                new OracleConnection(cstring);
            return new DbConnectionManager(connection);
        }

        /// <summary>
        /// Creates connection.
        /// </summary>
        /// <param name="connectionType">Connection type.</param>
        /// <param name="server">Server.</param>
        /// <param name="initialCatalog">Database name.</param>
        /// <param name="integratedSecurity">True to use windows authentication.</param>
        /// <param name="userName">User name.</param>
        /// <param name="password">Password.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateConnection(
            ConnectionType connectionType,
            string server, string initialCatalog, bool integratedSecurity,
            string userName, string password)
        {
            if (connectionType == ConnectionType.SQLServer)
                return CreateSQLServer(server, initialCatalog, integratedSecurity,
                    userName, password);
            else if (connectionType == ConnectionType.Oracle)
                return CreateOracle(server, initialCatalog, userName, password);
            else
                return null;
        }

        /// <summary>
        /// Creates the DbConnectionManager wrapper for connection.
        /// </summary>
        /// <param name="connectionConfig">DbConnectionConfig instance.</param>
        /// <returns>DbConnectionManager instance.</returns>
        public static DbConnectionManager CreateConnection(DbConnectionConfig connectionConfig)
        {
            return CreateConnection(connectionConfig.ConnectionType, connectionConfig.Server,
                connectionConfig.Database, connectionConfig.IntegratedSecurity,
                connectionConfig.UserName, connectionConfig.Password);
        }
        #endregion
    }
}
