// Stand-in for SQL Server Management Objects (SMO): reads a MariaDB catalog through MySqlConnector.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Common;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>
    /// A collection read from the server on first use and again on Refresh().
    /// </summary>
    public class SmoCollection<T> : IEnumerable<T>
    {
        private readonly Func<List<T>> _load;
        private List<T> _items;

        internal SmoCollection(Func<List<T>> load)
        {
            _load = load;
        }

        public void Refresh()
        {
            _items = _load();
        }

        /// <summary>
        /// Items can only be enumerated here, unlike SMO's collections, which also offer Count and
        /// look items up by name or position. A second enumeration reuses the loaded list, and only
        /// Refresh queries the server again.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private List<T> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = _load();
                }
                return _items;
            }
        }
    }

    public class ColumnCollection : SmoCollection<Column>
    {
        private const string Sql =
            "SELECT c.COLUMN_NAME, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.NUMERIC_PRECISION, c.IS_NULLABLE, c.COLUMN_KEY, c.EXTRA,"
            + " EXISTS (SELECT 1 FROM information_schema.KEY_COLUMN_USAGE k WHERE k.TABLE_SCHEMA = c.TABLE_SCHEMA"
            + " AND k.TABLE_NAME = c.TABLE_NAME AND k.COLUMN_NAME = c.COLUMN_NAME AND k.REFERENCED_TABLE_NAME IS NOT NULL)"
            + " FROM information_schema.COLUMNS c WHERE c.TABLE_SCHEMA = @schema AND c.TABLE_NAME = @name"
            + " ORDER BY c.ORDINAL_POSITION";

        internal ColumnCollection(ServerConnection connection, string schema, string name)
            : base(() => Load(connection, schema, name))
        {
        }

        private static List<Column> Load(ServerConnection connection, string schema, string name)
        {
            List<Column> columns = new List<Column>();
            connection.Read(Sql, reader => columns.Add(new Column(reader)),
                new MySqlParameter("@schema", schema), new MySqlParameter("@name", name));
            return columns;
        }
    }

    public class StoredProcedureParameterCollection : SmoCollection<StoredProcedureParameter>
    {
        private const string Sql =
            "SELECT PARAMETER_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, NUMERIC_PRECISION, PARAMETER_MODE"
            + " FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = @schema AND SPECIFIC_NAME = @name"
            + " AND ROUTINE_TYPE = 'PROCEDURE' ORDER BY ORDINAL_POSITION";

        internal StoredProcedureParameterCollection(ServerConnection connection, string schema, string name)
            : base(() => Load(connection, schema, name))
        {
        }

        private static List<StoredProcedureParameter> Load(ServerConnection connection, string schema, string name)
        {
            List<StoredProcedureParameter> parameters = new List<StoredProcedureParameter>();
            connection.Read(Sql, reader => parameters.Add(new StoredProcedureParameter(reader)),
                new MySqlParameter("@schema", schema), new MySqlParameter("@name", name));
            return parameters;
        }
    }
}
