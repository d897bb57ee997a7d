// Stand-in for SQL Server Management Objects (SMO): reads a MariaDB catalog through MySqlConnector.
using System;
using MySqlConnector;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>
    /// Read from a row of ColumnCollection's query.
    /// </summary>
    public class Column
    {
        internal Column(MySqlDataReader reader)
        {
            Name = reader.GetString(0);
            DataType = new DataType(reader.GetString(1), reader.GetValue(2), reader.GetValue(3));
            Nullable = reader.GetString(4) == "YES";
            InPrimaryKey = reader.GetString(5) == "PRI";
            Identity = reader.GetString(6).Contains("auto_increment");
            IsForeignKey = Convert.ToInt32(reader.GetValue(7)) != 0;
        }

        public string Name { get; private set; }

        public DataType DataType { get; private set; }

        public bool Nullable { get; private set; }

        public bool InPrimaryKey { get; private set; }

        public bool Identity { get; private set; }

        public bool IsForeignKey { get; private set; }
    }

    /// <summary>
    /// Read from a row of StoredProcedureParameterCollection's query. Name has a leading "@".
    /// </summary>
    public class StoredProcedureParameter
    {
        internal StoredProcedureParameter(MySqlDataReader reader)
        {
            Name = "@" + reader.GetString(0);
            DataType = new DataType(reader.GetString(1), reader.GetValue(2), reader.GetValue(3));
            string mode = reader.GetString(4);
            IsOutputParameter = mode == "OUT" || mode == "INOUT";
        }

        public string Name { get; private set; }

        public DataType DataType { get; private set; }

        public bool IsOutputParameter { get; private set; }
    }

    public class DataType
    {
        /// <summary>
        /// MaximumLength is the character length where the type has one (-1 when it does not fit
        /// an int), else the storage size in bytes that SQL Server reports for the type, else 0.
        /// </summary>
        internal DataType(string name, object characterMaximumLength, object numericPrecision)
        {
            Name = name;
            if (characterMaximumLength != DBNull.Value)
            {
                long length = Convert.ToInt64(characterMaximumLength);
                MaximumLength = length > int.MaxValue ? -1 : (int)length;
                return;
            }
            switch (name)
            {
                case "tinyint":
                case "bit":
                    MaximumLength = 1;
                    break;
                case "smallint":
                    MaximumLength = 2;
                    break;
                case "int":
                case "real":
                    MaximumLength = 4;
                    break;
                case "bigint":
                case "float":
                case "double":
                case "datetime":
                    MaximumLength = 8;
                    break;
                case "decimal":
                    int precision = numericPrecision == DBNull.Value ? 0 : Convert.ToInt32(numericPrecision);
                    MaximumLength = precision <= 9 ? 5 : precision <= 19 ? 9 : precision <= 28 ? 13 : 17;
                    break;
            }
        }

        public string Name { get; private set; }

        public int MaximumLength { get; private set; }
    }
}
