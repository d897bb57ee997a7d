/*
 * Builds one T-SQL statement for insert, update, delete, get or list on a table from its SMO
 * column collection, with @name placeholders for values and no procedure around it. After a header
 * comment block, Generate writes the statement head. One pass over the columns then fills the
 * column list and either a VALUES list or a WHERE clause. Finally it trims the trailing separator
 * and appends the tail and a GO line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.Management.Smo;

namespace MeldeLia.Tools.Developer.Components
{
    public class SqlGenerate
    {
        public string Generate(TSqlTypes sqltypeGenerate, ColumnCollection colsFields, string sTableName)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbSqlWhere = new StringBuilder();
            StringBuilder sbSqlTable = new StringBuilder();

            string[] arrTemp = new string[] { sTableName, sqltypeGenerate.ToString() };

            // Header comment block giving purpose (table and type), an empty description line and
            // the generation time in the current culture's format.
            sbSql.AppendFormat("------------------------------------{0}", Environment.NewLine);
            sbSql.AppendFormat("--用途：{0}_{1}", arrTemp);
            sbSql.Append(Environment.NewLine);
            sbSql.AppendFormat("--说明：{0}", Environment.NewLine);
            sbSql.AppendFormat("--时间：{0} {1}", DateTime.Now.ToString(), Environment.NewLine);
            sbSql.AppendFormat("------------------------------------{0}", Environment.NewLine);

            // sbSqlTable receives the statement head and the column list. sbSqlWhere receives the
            // VALUES list for insert, or the WHERE clause for the other types.
            switch (sqltypeGenerate)
            {
                case TSqlTypes.insert:
                    sbSqlTable.AppendFormat("INSERT INTO [{0}] (", sTableName);
                    sbSqlWhere.Append("VALUES (");
                    break;
                case TSqlTypes.update:
                    sbSqlTable.AppendFormat("UPDATE [{0}] SET ", sTableName);
                    break;
                case TSqlTypes.delete:
                    sbSqlTable.AppendFormat("DELETE [{0}] ", sTableName);
                    break;
                case TSqlTypes.get:
                case TSqlTypes.list:
                    sbSqlTable.Append("SELECT ");
                    break;
            }

            // Column order matters: update, get and delete each keep only the first qualifying
            // column for their WHERE clause.
            foreach (Column field in colsFields)
            {
                if (sqltypeGenerate != TSqlTypes.delete)
                {
                    switch (sqltypeGenerate)
                    {
                        case TSqlTypes.insert:
                            // The server gives an identity column its value, so it is not inserted.
                            if (field.Identity)
                            {
                                break;
                            }
                            sbSqlWhere.AppendFormat(" @{0},", field.Name);
                            sbSqlTable.AppendFormat(" {0},", field.Name);
                            break;
                        case TSqlTypes.update:
                            // An identity column cannot be updated; it may still be the WHERE column.
                            if (!field.Identity)
                            {
                                sbSqlTable.AppendFormat(" {0} = @{0},", field.Name);
                            }
                            // Update picks its WHERE column from primary key or identity columns
                            // only, while get also accepts foreign keys; if none qualifies the
                            // UPDATE has no WHERE.
                            if (sbSqlWhere.Length == 0 &&
                                (field.InPrimaryKey || field.Identity))
                            {
                                sbSqlWhere.AppendFormat("WHERE {0} = @{0}", field.Name);
                            }
                            break;
                        case TSqlTypes.get:
                            sbSqlTable.AppendFormat(" {0},", field.Name);
                            if (sbSqlWhere.Length == 0 &&
                                (field.InPrimaryKey || field.Identity || field.IsForeignKey))
                            {
                                sbSqlWhere.AppendFormat("WHERE {0} = @{0}", field.Name);
                            }
                            break;
                        case TSqlTypes.list:
                            sbSqlTable.AppendFormat(" {0},", field.Name);
                            break;
                    }
                }
                else
                {
                    // Delete adds no columns; the first primary key or identity column becomes the
                    // WHERE clause, and the break below, outside any switch, ends the column loop.
                    if (field.InPrimaryKey || field.Identity)
                    {
                        sbSqlWhere.AppendFormat("WHERE {0} = @{0}", field.Name);
                        break;
                    }
                }
            }

            // Removing the last character cuts the trailing comma of a column list, or for delete
            // the space after the bracketed table name.
            sbSql.Append(sbSqlTable.Remove(sbSqlTable.Length - 1, 1));
            switch (sqltypeGenerate)
            {
                case TSqlTypes.insert:
                    sbSql.Append(")");
                    sbSql.Append(Environment.NewLine);
                    // The VALUES list also ends in a comma, so "VALUES ( @Name, @Age," becomes
                    // "VALUES ( @Name, @Age" before the closing parenthesis.
                    sbSql.Append(sbSqlWhere.Remove(sbSqlWhere.Length - 1, 1));
                    sbSql.Append(")");
                    break;
                case TSqlTypes.get:
                case TSqlTypes.list:
                    sbSql.Append(Environment.NewLine);
                    // Get and list share this tail. List never fills sbSqlWhere, so it selects
                    // every row.
                    sbSql.AppendFormat("FROM [{0}] ", sTableName);
                    sbSql.Append(sbSqlWhere);
                    break;
                default:
                    // Update and delete end with their WHERE clause on a new line; it stays empty
                    // if no column qualified.
                    sbSql.Append(Environment.NewLine);
                    sbSql.Append(sbSqlWhere);
                    break;
            }

            sbSql.Append(Environment.NewLine);
            sbSql.Append("GO");
            sbSql.Append(Environment.NewLine);

            return sbSql.ToString();
        }
    }
}
