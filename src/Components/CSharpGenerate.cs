/*
 * Builds C# source text for an entity class from a SQL Server column collection. Generate walks
 * the columns once and fills four builders side by side: private backing fields, constructor
 * parameters, constructor assignments and get/set properties. Each column's SQL type name is
 * mapped through ChangeToCSharpType. After the loop the last character of the parameter list is
 * trimmed. The pieces are then joined in a fixed order: constructors, fields, properties, and last
 * the closing brace of the class.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Management.Smo;

namespace MeldeLia.Tools.Developer.Components
{
    public class CSharpGenerate
    {
        /// <summary>
        /// The class name and constructor names come from sTableName as given, and the field,
        /// parameter and property names come from each column name, with no escaping or renaming.
        /// </summary>
        public string Generate(ColumnCollection colsFields, string sTableName)
        {   
            StringBuilder strCreator = new StringBuilder();
            StringBuilder strFields = new StringBuilder();
            StringBuilder strCreatorBody = new StringBuilder();
            StringBuilder strProperty = new StringBuilder();


            strCreator.Append(Environment.NewLine);
            strCreator.AppendFormat("\t/// <summary>{0}", Environment.NewLine);
            strCreator.AppendFormat("\t/// {0}实体类{1}", sTableName, Environment.NewLine);
            strCreator.AppendFormat("\t/// </summary>{0}", Environment.NewLine);
            strCreator.AppendFormat("\tpublic class {0}{1}", sTableName, Environment.NewLine);
            strCreator.Append("\t{");
            strCreator.Append(Environment.NewLine);
            strCreator.AppendFormat("\t\t/// <summary>{0}", Environment.NewLine);
            strCreator.AppendFormat("\t\t/// 默认的构造函数{0}", Environment.NewLine);
            strCreator.AppendFormat("\t\t/// </summary>{0}", Environment.NewLine);
            strCreator.AppendFormat("\t\tpublic {0}(){1}", sTableName, Environment.NewLine);
            strCreator.Append("\t\t{}");
            strCreator.Append(Environment.NewLine);
            strCreator.Append(Environment.NewLine);
            // The parameter list is left open here. Each column appends "type name," with no space
            // after the comma, e.g. int Id,string Name, and the last character is removed after
            // the loop.
            strCreator.AppendFormat("\t\tpublic {0}( ", sTableName);
            string sType;

            foreach (Column myColumn in colsFields)
            {
                sType = ChangeToCSharpType(myColumn.DataType.Name);

                // Each name is used three ways: a column Id yields the field _Id, the constructor
                // parameter Id and the property Id.
                strFields.AppendFormat("\t\tprivate {0} _{1};{2}", sType, myColumn.Name, Environment.NewLine);

                strCreator.AppendFormat("{0} {1},", sType, myColumn.Name);

                strCreatorBody.AppendFormat("\t\t\t_{0} = {0};{1}", myColumn.Name, Environment.NewLine);
                strProperty.Append(Environment.NewLine);
                strProperty.AppendFormat("\t\tpublic {0} {1}{2}", sType, myColumn.Name, Environment.NewLine);
                strProperty.Append("\t\t{");
                strProperty.Append(Environment.NewLine);
                strProperty.AppendFormat("\t\t\tget{0}", Environment.NewLine);
                strProperty.Append("\t\t\t{");
                strProperty.AppendFormat(" return _{0}; ", myColumn.Name);
                strProperty.Append("}");
                strProperty.Append(Environment.NewLine);

                strProperty.AppendFormat("\t\t\tset{0}", Environment.NewLine);
                strProperty.Append("\t\t\t{");
                strProperty.AppendFormat(" _{0} = value; ", myColumn.Name);
                strProperty.Append("}");
                strProperty.Append(Environment.NewLine);

                strProperty.Append("\t\t}");
                strProperty.Append(Environment.NewLine);
            }


            // With at least one column this removes the trailing comma. With no columns it removes
            // the space in "public X( ", so the next line closes it as "public X()".
            strCreator = strCreator.Remove(strCreator.Length - 1, 1);
            strCreator.AppendFormat("){0}", Environment.NewLine);
            strCreator.Append("\t\t{");
            strCreator.Append(Environment.NewLine);
            // The body builder goes here, between the two braces appended around it, so the
            // assignments end up inside the parameterised constructor.
            strCreator.Append(strCreatorBody);
            strCreator.Append("\t\t}");


            strCreator.Append(Environment.NewLine);
            strCreator.Append(Environment.NewLine);
            // The fields and then the properties come after both constructors, each appended as a
            // whole builder.
            strCreator.Append(strFields);
            strCreator.Append(Environment.NewLine);
            strCreator.Append(strProperty);


            strCreator.Append("\t}");
            strCreator.Append(Environment.NewLine);
            strCreator.Append(Environment.NewLine);
           
            return strCreator.ToString();

        }

        /// <summary>
        /// sql server数据类型转换成.net类型
        /// </summary>
        /// <param name="dbType"></param>
        /// <returns></returns>
        private string ChangeToCSharpType(string dbType)
        {

            string type = string.Empty;
            // Matching is case-insensitive because of ToLower, so INT and Int both map to int.
            switch (dbType.ToLower())
            {

                case "int":
                    type = "int";
                    break;
                case "char":
                case "varchar":
                case "text":
                case "nchar":
                case "ntext":
                case "nvarchar":
                    type = "string";
                    break;
                // Int64, Int16 and Single are written as framework names without a namespace,
                // while the Guid case is written in full as System.Guid.
                case "bigint":
                    type = "Int64";
                    break;
                case "bit":
                    type = "bool";
                    break;
                case "datetime":
                case "smalldatetime":
                    type = "DateTime";
                    break;
                case "float":
                    type = "double";
                    break;
                case "money":
                case "smallmoney":
                case "numeric":
                case "decimal":
                    type = "decimal";
                    break;
                case "real":
                    type = "Single";
                    break;
                case "smallint":
                    type = "Int16";
                    break;
                case "tinyint":
                    type = "byte";
                    break;
                case "uniqueidentifier":
                    type = "System.Guid";
                    break;
                case "image":
                case "binary":
                case "varbinary":
                // timestamp (rowversion) is an 8-byte binary row version, not a date.
                case "timestamp":
                    type = "byte[]";
                    break;
                case "sql_variant":
                    type = "object";
                    break;
                // Any type name not listed, e.g. xml or date, falls back to string.
                default:
                    type = "string";
                    break;

            }
            return type;
        }

    }
}
