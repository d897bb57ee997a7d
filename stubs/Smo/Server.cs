// Stand-in for SQL Server Management Objects (SMO): reads a MariaDB catalog through MySqlConnector.
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>
    /// Only the ServerConnection constructor and these three members exist here; SMO's Server also
    /// takes a bare instance name and has many more properties.
    /// </summary>
    public class Server
    {
        public Server(ServerConnection connection)
        {
            ConnectionContext = connection;
            Information = new ServerInformation(connection);
            Databases = new SmoCollection<Database>(LoadDatabases);
        }

        public ServerConnection ConnectionContext { get; private set; }

        public ServerInformation Information { get; private set; }

        public SmoCollection<Database> Databases { get; private set; }

        private List<Database> LoadDatabases()
        {
            List<Database> databases = new List<Database>();
            ConnectionContext.Read(
                "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA ORDER BY SCHEMA_NAME",
                reader => databases.Add(new Database(this, reader.GetString(0))));
            return databases;
        }
    }

    public class ServerInformation
    {
        private readonly ServerConnection _connection;
        private string _netName;

        internal ServerInformation(ServerConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The server's host name (@@hostname), read on first use.
        /// </summary>
        public string NetName
        {
            get
            {
                if (_netName == null)
                {
                    _connection.Read("SELECT @@hostname", reader => _netName = reader.GetString(0));
                }
                return _netName;
            }
        }
    }
}
