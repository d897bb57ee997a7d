/*
 * Builds the text of a T-SQL script that drops and re-creates one stored procedure named
 * pr_<table>_<type> for insert, update, delete, get or list on a table, from its SMO column
 * collection. Generate writes a header, the drop-and-create preamble and the statement head, then
 * makes one pass over the columns. That pass fills separate builders for the parameter list, the
 * column list, the VALUES list and the WHERE clause. After the loop each builder loses its
 * trailing separator, and the pieces are joined in the order parameters, AS, statement, tail, GO.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Management.Smo;

namespace MeldeLia.Tools.Developer.Components
{
    public class SpGenerate
    {
        /// <summary>
        /// The table name is bracketed inside the statement but bare in the procedure name, so
        /// table Users with type update gives pr_Users_update.
        /// </summary>
        public string Generate(StoredProcedureTypes sptypeGenerate, ColumnCollection colsFields, string sTableName)
        {
            StringBuilder sbSp = new StringBuilder();
            // sbSpTemp collects parameter declarations, sbSqlTable the statement head and column
            // list, sbSqlWhere the VALUES list used only by insert, and sbSqlWhereEnd the single
            // WHERE clause.
            StringBuilder sbSpTemp = new StringBuilder();
            StringBuilder sbSqlTable = new StringBuilder();
            StringBuilder sbSqlWhere = new StringBuilder();
            StringBuilder sbSqlWhereEnd = new StringBuilder();
            // The enum member's name from ToString becomes the second part of the procedure name.
            string[] arrTemp = new string[] { sTableName, sptypeGenerate.ToString() };

            // Header comment block giving purpose (table and type), an empty description line and
            // the generation time in the current culture's format.
            sbSp.AppendFormat("------------------------------------{0}", Environment.NewLine);
            sbSp.AppendFormat("--用途：{0}_{1}", arrTemp);
            sbSp.Append(Environment.NewLine);
            sbSp.AppendFormat("--说明：{0}", Environment.NewLine);
            sbSp.AppendFormat("--时间：{0} {1}", DateTime.Now.ToString(), Environment.NewLine);
            sbSp.AppendFormat("------------------------------------{0}", Environment.NewLine);

            // The sysobjects check lets the script run again over an earlier copy; GO is needed
            // because CREATE PROCEDURE must start its own batch.
            sbSp.AppendFormat("IF EXISTS (SELECT * FROM sysobjects WHERE type = 'P' AND name = 'pr_{0}_{1}')", arrTemp);
            sbSp.Append(Environment.NewLine);
            sbSp.AppendFormat("DROP  Procedure  pr_{0}_{1}", arrTemp);
            sbSp.Append(Environment.NewLine);
            sbSp.AppendFormat("GO");
            sbSp.Append(Environment.NewLine);
            sbSp.AppendFormat("CREATE PROCEDURE pr_{0}_{1}", arrTemp);
            sbSp.Append(Environment.NewLine);

            switch (sptypeGenerate)
            {
                case StoredProcedureTypes.insert:
                    sbSqlTable.AppendFormat("INSERT INTO [{0}] (", sTableName);
                    sbSqlWhere.Append("VALUES (");
                    break;
                case StoredProcedureTypes.update:
                    sbSqlTable.AppendFormat("UPDATE [{0}] SET ", sTableName);
                    break;
                case StoredProcedureTypes.delete:
                    sbSqlTable.AppendFormat("DELETE [{0}] ", sTableName);
                    break;
                case StoredProcedureTypes.get:
                case StoredProcedureTypes.list:
                    sbSqlTable.Append("SELECT ");
                    break;
            }

            // Column order decides which key-like column becomes the WHERE column, since each type
            // keeps only the first match.
            foreach (Column field in colsFields)
            {
                switch (sptypeGenerate)
                {
                    case StoredProcedureTypes.list:
                        break;
                    case StoredProcedureTypes.delete:
                        // Delete declares only the first primary key, identity or foreign key
                        // column, and uses it alone in the WHERE clause.
                        if (field.InPrimaryKey || field.Identity || field.IsForeignKey)
                        {
                            sbSpTemp.AppendFormat("    @{0} {1}", field.Name, field.DataType.Name);
                            // Only these six types get a length, so nvarchar with MaximumLength 50
                            // yields "@Name nvarchar(50),"; the comma and newline after the last
                            // declaration are cut after the loop.
                            if (field.DataType.Name.ToLower() == "binary"
                                || field.DataType.Name.ToLower() == "char"
                                || field.DataType.Name.ToLower() == "nchar"
                                || field.DataType.Name.ToLower() == "nvarchar"
                                || field.DataType.Name.ToLower() == "varbinary"
                                || field.DataType.Name.ToLower() == "varchar")
                            {
                                sbSpTemp.AppendFormat("({0})", field.DataType.MaximumLength);
                            }
                            sbSpTemp.Append(",");
                            sbSpTemp.Append(Environment.NewLine);
                            sbSqlWhereEnd.AppendFormat("WHERE {0} = @{0}", field.Name);
                            break;
                        }
                        break;
                    default:
                        // Insert and update declare every column; get declares the first column
                        // whatever it is, then key-like ones, so Id (primary key), Name, OwnerId
                        // (foreign key) gives @Id and @OwnerId.
                        if (sptypeGenerate != StoredProcedureTypes.get ||
                           (sptypeGenerate == StoredProcedureTypes.get && (sbSpTemp.Length == 0 || field.InPrimaryKey || field.Identity || field.IsForeignKey)))
                        {
                            sbSpTemp.AppendFormat("    @{0} {1}", field.Name, field.DataType.Name);
                            if (field.DataType.Name.ToLower() == "binary"
                                || field.DataType.Name.ToLower() == "char"
                                || field.DataType.Name.ToLower() == "nchar"
                                || field.DataType.Name.ToLower() == "nvarchar"
                                || field.DataType.Name.ToLower() == "varbinary"
                                || field.DataType.Name.ToLower() == "varchar")
                            {
                                sbSpTemp.AppendFormat("({0})", field.DataType.MaximumLength);
                            }
                            sbSpTemp.Append(",");
                            sbSpTemp.Append(Environment.NewLine);
                        }
                        break;
                }
                // The break in the delete case only leaves the switch; this one ends the column
                // loop once delete has its WHERE column.
                if (sptypeGenerate == StoredProcedureTypes.delete && sbSqlWhereEnd.Length != 0)
                {
                    break;
                }
                switch (sptypeGenerate)
                {
                    case StoredProcedureTypes.insert:
                        // The server gives an identity column its value, so it is not inserted.
                        if (field.Identity)
                        {
                            break;
                        }
                        sbSqlWhere.AppendFormat(" @{0},", field.Name);
                        sbSqlTable.AppendFormat(" {0},", field.Name);
                        break;
                    case StoredProcedureTypes.update:
                        // An identity column cannot be updated; it may still be the WHERE column.
                        if (!field.Identity)
                        {
                            sbSqlTable.AppendFormat(" {0} = @{0},", field.Name);
                        }
                        // Only the first key-like column, foreign keys included, fills the WHERE
                        // clause; if none qualifies the UPDATE carries no WHERE.
                        if (sbSqlWhereEnd.Length == 0)
                        {
                            if (field.InPrimaryKey || field.Identity || field.IsForeignKey)
                            {
                                sbSqlWhereEnd.AppendFormat("WHERE {0} = @{0}", field.Name);
                            }
                        }
                        break;
                    case StoredProcedureTypes.get:
                        sbSqlTable.AppendFormat(" {0},", field.Name);
                        if (sbSqlWhereEnd.Length == 0)
                        {
                            if (field.InPrimaryKey || field.Identity || field.IsForeignKey)
                            {
                                sbSqlWhereEnd.AppendFormat("WHERE {0} = @{0}", field.Name);
                            }
                        }
                        break;
                    case StoredProcedureTypes.list:
                        sbSqlTable.AppendFormat(" {0},", field.Name);
                        break;
                }
            }

            // Guarded because list, and delete without a key-like column, declare no parameters;
            // with "\r\n" as NewLine this removes the three characters at the end.
            if (sbSpTemp.Length != 0)
            {
                // Removes the last comma plus Environment.NewLine, whatever the length of NewLine.
                sbSp.Append(sbSpTemp.Remove(sbSpTemp.Length - Environment.NewLine.Length - 1, Environment.NewLine.Length + 1));
            }
            sbSp.Append(Environment.NewLine);
            sbSp.Append("AS");
            sbSp.Append(Environment.NewLine);
            // Drops the last character: the trailing comma of a column list, or for delete the
            // space after the bracketed table name.
            sbSp.Append(sbSqlTable.Remove(sbSqlTable.Length - 1, 1));
            switch (sptypeGenerate)
            {
                // Insert closes the column list, then appends the VALUES list without its last
                // comma and closes it.
                case StoredProcedureTypes.insert:
                    sbSp.Append(")");
                    sbSp.Append(Environment.NewLine);
                    sbSp.Append(sbSqlWhere.Remove(sbSqlWhere.Length - 1, 1));
                    sbSp.Append(")");
                    break;
                case StoredProcedureTypes.get:
                case StoredProcedureTypes.list:
                    sbSp.Append(Environment.NewLine);
                    sbSp.AppendFormat("FROM [{0}] ",sTableName);
                    // For list sbSqlWhereEnd is always empty, so the SELECT returns every row.
                    sbSp.Append(sbSqlWhereEnd);
                    break;
                default:
                    sbSp.Append(Environment.NewLine);
                    sbSp.Append(sbSqlWhereEnd);
                    break;
            }

            sbSp.Append(Environment.NewLine);
            sbSp.Append("GO");
            sbSp.Append(Environment.NewLine);

            return sbSp.ToString();
        }
    }
}
