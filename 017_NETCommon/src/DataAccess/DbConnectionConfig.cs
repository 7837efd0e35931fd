using System;
using System.Xml;
using System.Text;

using System.Data.SqlClient;
using System.Data.OracleClient;

namespace NETCommon.DataAccess
{
    /// <summary>
    /// Provides database connection configuration.
    /// </summary>
    public class DbConnectionConfig
    {
        private ConnectionType type;
        private string server = "";
        private string database = "";
        private string user = "";
        private string password = "";
        private bool integratedSecurity = false;

        #region Properties

        /// <summary>
        /// Gets connection type.
        /// </summary>
        public ConnectionType ConnectionType
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Gets or sets server to connect.
        /// </summary>
        public string Server
        {
            get { return server; }
            set { server = value; }
        }

        /// <summary>
        /// Gets or sets database to connect.
        /// </summary>
        public string Database
        {
            get { return database; }
            set { database = value; }
        }

        /// <summary>
        /// Gets or sets integrated security for database access.
        /// </summary>
        public bool IntegratedSecurity
        {
            get { return integratedSecurity; }
            set { integratedSecurity = value; }
        }

        /// <summary>
        /// Gets or sets user name for database access.
        /// </summary>
        public string UserName
        {
            get { return user; }
            set { user = value; }
        }

        /// <summary>
        /// Gets or sets password for database access.
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        #endregion

        /// <summary>
        /// Constructs instance of DbConnectionConfig.
        /// </summary>
        public DbConnectionConfig() : 
            this(ConnectionType.SQLServer, "", "", true, "", "")
        {

        }

        /// <summary>
        /// Constructs instance of DbConnectionConfig.
        /// </summary>
        /// <param name="connectionType">Connection type.</param>
        /// <param name="server">Server to connect.</param>
        /// <param name="database">Database to connect.</param>
        /// <param name="integratedSecurity">Integrated security.</param>
        /// <param name="user">User name for database access.</param>
        /// <param name="password">Password for database access.</param>
        public DbConnectionConfig(ConnectionType connectionType,
            string server, string database, bool integratedSecurity,
            string user, string password)
        {
            this.type = connectionType;
            this.server = server;
            this.database = database;
            this.integratedSecurity = integratedSecurity;
            this.user = user;
            this.password = password;
        }

        /// <summary>
        /// Constructs instance of DbConnectionConfig.
        /// </summary>
        public DbConnectionConfig(XmlElement e)
        {
            this.ReadFromXml(e);
        }

        #region XML Support

        /// <summary>
        /// Writes class data to xml.
        /// </summary>
        /// <param name="writer">I/O.</param>
        /// <param name="writeElement">True to write element wrapper.</param>
        public void WriteToXml(XmlWriter writer, bool writeElement)
        {
            if (writeElement)
                writer.WriteStartElement("Connection");

            writer.WriteElementString("ConnectionType", type.ToString());
            writer.WriteElementString("Server", server);
            writer.WriteElementString("Database", database);
            writer.WriteElementString("IntegratedSecurity", integratedSecurity.ToString());
            writer.WriteElementString("UserName", user);
            // The password is written as plain text in the XML.
            writer.WriteElementString("Password", password);

            if (writeElement)
                writer.WriteEndElement();
            writer.Flush();
        }

        /// <summary>
        /// Reads class data from lm configuration.
        /// </summary>
        public void ReadFromXml(XmlElement el)
        {
            // A missing child element throws NullReferenceException, and a type name that is not
            // valid throws from Enum.Parse.
            type = (ConnectionType)Enum.Parse(typeof(ConnectionType), el["ConnectionType"].InnerText);
            server = el["Server"].InnerText;
            database = el["Database"].InnerText;
            integratedSecurity = Boolean.Parse(el["IntegratedSecurity"].InnerText);
            user = el["UserName"].InnerText;
            password = el["Password"].InnerText;
        }

        /// <summary>
        /// Gets lm configuration xml for specified class data.
        /// </summary>
        /// <returns>Xml as string.</returns>
        public string ToXml()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings options = new XmlWriterSettings();
            options.Indent = true;
            options.OmitXmlDeclaration = true;
            options.CloseOutput = true;
            XmlWriter writer = XmlWriter.Create(sb, options);
            this.WriteToXml(writer, true);
            writer.Flush();
            writer.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Reads class data from lm configuration xml.
        /// </summary>
        public void FromXml(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs in the input are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            this.ReadFromXml(doc.DocumentElement);
        }        
        #endregion

        /// <summary>
        /// Converts this instance to connection string, using all provided
        /// parameters.
        /// </summary>
        /// <returns>ADO.NET string compatible with specified connection type.</returns>
        public string ToConnectionString()
        {
            // Any other connection type returns null.
            string str = null;

            switch (type)
            {
                case ConnectionType.SQLServer:
                    SqlConnectionStringBuilder scb = new SqlConnectionStringBuilder();
                    scb.DataSource = server;
                    scb.InitialCatalog = database;
                    scb.IntegratedSecurity = integratedSecurity;
                    if (!integratedSecurity)
                    {
                        scb.UserID = user;
                        scb.Password = password;
                    }

                    str = scb.ToString();
                    break;

                case ConnectionType.Oracle:
                    // Must match the format in DbConnectionManager.CreateOracle so both build the
                    // same Oracle string.
                    str = String.Format(@"Data Source=(DESCRIPTION=
                         (ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT=1521)))
                         (CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={1})));
                         User Id={2};Password={3};",
                         server, database, user, password);

                    break;
            }

            return str;
        }
    }
}
