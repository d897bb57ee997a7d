/*
 * Turns an array of SQL Server stored procedures, read through SMO, into one XML document and
 * returns it as a string. Generate writes a datasource root whose connection string comes from the
 * first procedure's server and database, then a fixed formats block, then a cmds block with one
 * cmd per procedure and one param per parameter. ChangeToDbType maps each parameter's SQL type
 * name. Subscribers to OnGenerate get a progress call before each procedure is written.
 */
using System.Text;
using System.Xml;
using Microsoft.SqlServer.Management.Smo;
using MeldeLia.Tools.Developer.Components.Delegates;

namespace MeldeLia.Tools.Developer.Components
{
    /// <summary>
    /// Builds an XML data-access configuration from stored procedures.
    /// </summary>
    public class ActionGenerate
    {
        /// <summary>
        /// Raised once per procedure, just before its cmd element is written, with the procedure
        /// name and the count of procedures still to go, that one included.
        /// </summary>
        public event BuildScriptInfo OnGenerate;

        /// <summary>
        /// spCollect must hold at least one procedure, because element 0 supplies the server and
        /// database for the connection string; an empty array throws before anything is returned.
        /// Only element 0 is read for these, so procedures from other databases still share that
        /// one connection string.
        /// </summary>
        public string Generate(StoredProcedure[] spCollect)
        {
            // Counts down for the progress event: with three procedures the handler receives 3,
            // then 2, then 1.
            int remaining = spCollect.Length;
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);

            // The XML declaration is written by hand as the first node, so it must stay ahead of
            // every element written below.
            writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"");
            writer.WriteStartElement("datasource");
            writer.WriteAttributeString("provider", "System.Data.SqlClient");
            // A procedure's Parent is its database, and the database's Parent is its server.
            Server server = spCollect[0].Parent.Parent;
            // Built from the server's network name, the database name, and the login and password
            // of the SMO connection context.
            writer.WriteAttributeString("connstring", string.Format("server={0};database={1};user={2};pwd={3}",
                server.Information.NetName,
                spCollect[0].Parent.Name,
                server.ConnectionContext.Login,
                server.ConnectionContext.Password));

            writer.WriteStartElement("formats");
            // Each call writes one format element whose id names a type and whose text is the
            // pattern, for example a format with id single and text f1.
            WriteFormat(writer, "datetime", "yyyy年MM月dd日 HH:mm:ss");
            WriteFormat(writer, "single", "f1");
            WriteFormat(writer, "double", "f2");
            WriteFormat(writer, "decimal", "f3");
            WriteFormat(writer, "boolean", "false|true");
            writer.WriteEndElement();

            writer.WriteStartElement("cmds");
            foreach (StoredProcedure procedure in spCollect)
            {
                // Copying the delegate before the null check means that a subscriber removed
                // between the check and the call cannot leave a null to invoke.
                BuildScriptInfo handler = OnGenerate;
                if (handler != null)
                {
                    handler(procedure.Name, remaining--);
                }

                writer.WriteStartElement("cmd");
                writer.WriteAttributeString("id", procedure.Name);
                // Both id and sql are the bare procedure name, with no schema prefix.
                writer.WriteAttributeString("sql", procedure.Name);
                writer.WriteAttributeString("isprocedure", "1");
                writer.WriteAttributeString("issafe", "1");
                foreach (StoredProcedureParameter parameter in procedure.Parameters)
                {
                    writer.WriteStartElement("param");
                    writer.WriteAttributeString("name", parameter.Name);
                    // src is the parameter name with every @ removed, so @UserId becomes UserId.
                    writer.WriteAttributeString("src", parameter.Name.Replace("@", ""));
                    writer.WriteAttributeString("type", ChangeToDbType(parameter.DataType.Name));
                    writer.WriteAttributeString("size", parameter.DataType.MaximumLength.ToString());
                    // Only output parameters get a direction attribute; input parameters leave it
                    // out.
                    if (parameter.IsOutputParameter)
                    {
                        writer.WriteAttributeString("direction", "output");
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush pushes the writer's buffered output into sb before sb is read; the writer
            // itself is not closed.
            writer.Flush();
            return sb.ToString();
        }

        private static void WriteFormat(XmlWriter writer, string id, string value)
        {
            writer.WriteStartElement("format");
            writer.WriteAttributeString("id", id);
            writer.WriteValue(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Lowercases the SMO type name and then maps it to a lowercase type name; for example,
        /// NVarChar becomes nvarchar and then string. Any name not listed, such as xml or date,
        /// falls to the default and also gives string.
        /// </summary>
        private string ChangeToDbType(string sqlDbType)
        {
            string dbType = string.Empty;
            switch (sqlDbType.ToLower())
            {
                case "int":
                    dbType = "int32";
                    break;
                case "char":
                case "varchar":
                    dbType = "ansistring";
                    break;
                case "nchar":
                case "ntext":
                case "nvarchar":
                case "text":
                    dbType = "string";
                    break;
                case "bigint":
                    dbType = "int64";
                    break;
                case "bit":
                    dbType = "boolean";
                    break;
                case "datetime":
                case "smalldatetime":
                    dbType = "datetime";
                    break;
                case "float":
                    dbType = "double";
                    break;
                case "money":
                case "smallmoney":
                    dbType = "currency";
                    break;
                case "numeric":
                case "decimal":
                    dbType = "decimal";
                    break;
                case "real":
                    dbType = "single";
                    break;
                case "smallint":
                    dbType = "int16";
                    break;
                case "tinyint":
                    dbType = "byte";
                    break;
                case "uniqueidentifier":
                    dbType = "guid";
                    break;
                case "image":
                case "binary":
                case "varbinary":
                // timestamp (rowversion) is an 8-byte binary row version, not a date.
                case "timestamp":
                    dbType = "binary";
                    break;
                case "sql_variant":
                    dbType = "object";
                    break;
                default:
                    dbType = "string";
                    break;
            }
            return dbType;
        }
    }
}
