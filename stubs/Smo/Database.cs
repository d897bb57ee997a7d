// Stand-in for SQL Server Management Objects (SMO): reads a MariaDB catalog through MySqlConnector.
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    public class Database
    {
        internal Database(Server parent, string name)
        {
            Parent = parent;
            Name = name;
            switch (name)
            {
                case "information_schema":
                case "mysql":
                case "performance_schema":
                case "sys":
                    // In this stub IsSystemObject is set only for these four fixed names, while
                    // SMO reads the flag from the server.
                    IsSystemObject = true;
                    break;
            }
            ServerConnection connection = parent.ConnectionContext;
            Tables = new SmoCollection<Table>(() => LoadNames(
                "SELECT TABLE_NAME FROM information_schema.TABLES WHERE TABLE_SCHEMA = @schema AND TABLE_TYPE = 'BASE TABLE' ORDER BY TABLE_NAME",
                table => new Table(connection, name, table)));
            Views = new SmoCollection<View>(() => LoadNames(
                "SELECT TABLE_NAME FROM information_schema.VIEWS WHERE TABLE_SCHEMA = @schema ORDER BY TABLE_NAME",
                view => new View(connection, name, view)));
            StoredProcedures = new SmoCollection<StoredProcedure>(() => LoadNames(
                "SELECT ROUTINE_NAME FROM information_schema.ROUTINES WHERE ROUTINE_SCHEMA = @schema AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ROUTINE_NAME",
                procedure => new StoredProcedure(this, procedure)));
        }

        public string Name { get; private set; }

        public bool IsSystemObject { get; private set; }

        public Server Parent { get; private set; }

        public SmoCollection<Table> Tables { get; private set; }

        public SmoCollection<View> Views { get; private set; }

        public SmoCollection<StoredProcedure> StoredProcedures { get; private set; }

        private List<T> LoadNames<T>(string sql, Func<string, T> create)
        {
            List<T> items = new List<T>();
            Parent.ConnectionContext.Read(sql, reader => items.Add(create(reader.GetString(0))),
                new MySqlParameter("@schema", Name));
            return items;
        }
    }

    /// <summary>
    /// Schema is MariaDB's TABLE_SCHEMA, that is the database name.
    /// </summary>
    public abstract class TableViewBase
    {
        internal TableViewBase(ServerConnection connection, string schema, string name)
        {
            Schema = schema;
            Name = name;
            Columns = new ColumnCollection(connection, schema, name);
        }

        public string Name { get; private set; }

        public string Schema { get; private set; }

        public ColumnCollection Columns { get; private set; }
    }

    public class Table : TableViewBase
    {
        internal Table(ServerConnection connection, string schema, string name)
            : base(connection, schema, name)
        {
        }
    }

    public class View : TableViewBase
    {
        internal View(ServerConnection connection, string schema, string name)
            : base(connection, schema, name)
        {
        }
    }

    public class StoredProcedure
    {
        internal StoredProcedure(Database parent, string name)
        {
            Parent = parent;
            Name = name;
            // Schema here is the database name, where SMO gives the owning schema inside the
            // database, such as dbo.
            Schema = parent.Name;
            Parameters = new StoredProcedureParameterCollection(parent.Parent.ConnectionContext, Schema, name);
        }

        public string Name { get; private set; }

        public string Schema { get; private set; }

        public Database Parent { get; private set; }

        public StoredProcedureParameterCollection Parameters { get; private set; }
    }
}
