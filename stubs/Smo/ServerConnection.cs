// Stand-in for SQL Server Management Objects (SMO): reads a MariaDB catalog through MySqlConnector.
using System;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Common
{
    public class ServerConnection
    {
        private readonly string _connectionString;

        /// <summary>
        /// serverInstance is "host", "host,port" or "host:port".
        /// </summary>
        public ServerConnection(string serverInstance, string login, string password)
        {
            ServerInstance = serverInstance;
            Login = login;
            Password = password;

            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
            builder.Server = serverInstance;
            int separator = serverInstance == null ? -1 : serverInstance.LastIndexOfAny(new char[] { ',', ':' });
            uint port;
            if (separator > 0 && uint.TryParse(serverInstance.Substring(separator + 1), out port))
            {
                builder.Server = serverInstance.Substring(0, separator);
                builder.Port = port;
            }
            builder.UserID = login;
            builder.Password = password;
            _connectionString = builder.ConnectionString;
        }

        public string ServerInstance { get; private set; }

        public string Login { get; private set; }

        public string Password { get; private set; }

        /// <summary>
        /// Opens and closes one connection to check the login; a failure throws MySqlConnector's
        /// exception.
        /// </summary>
        public void Connect()
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                connection.Open();
            }
        }

        /// <summary>
        /// Runs one query on a connection of its own and calls readRow for every row.
        /// </summary>
        internal void Read(string sql, Action<MySqlDataReader> readRow, params MySqlParameter[] parameters)
        {
            using (MySqlConnection connection = new MySqlConnection(_connectionString))
            {
                connection.Open();
                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    command.Parameters.AddRange(parameters);
                    using (MySqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            readRow(reader);
                        }
                    }
                }
            }
        }
    }
}
