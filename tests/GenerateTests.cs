/*
 * Runs the four code generators on columns and procedures read from the sample database and checks
 * fragments of their text: C# classes, an XML action config, plain T-SQL statements and stored
 * procedure scripts. Expected fragments match character for character, spaces, tabs and line ends
 * included, so any change to a generator's layout fails these tests. Private type-mapping methods
 * are reached through Reflect.Call. The last test sets out how each generator picks its key column
 * when a table has no primary key or no key at all.
 */
using System;
using System.Linq;
using System.Xml;
using MeldeLia.Tools.Developer.Components;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    /// <summary>
    /// The generators on the sample database (stubs/sample.sql), read as the program reads it.
    /// </summary>
    public class GenerateTests
    {
        /// <summary>
        /// Expected text is built with the platform newline, so the generators must end their lines
        /// with Environment.NewLine.
        /// </summary>
        private static readonly string NL = Environment.NewLine;
        private readonly Database _sample;

        /// <summary>
        /// xUnit builds a new instance per test, so each test checks the login and reads the
        /// catalog again. Single throws unless exactly one database is named sample.
        /// </summary>
        public GenerateTests()
        {
            ServerConnection connection = new ServerConnection("127.0.0.1", "assistant", "assistant");
            connection.Connect();
            _sample = new Server(connection).Databases.Single(d => d.Name == "sample");
        }

        /// <summary>
        /// Single throws when the sample has no table of that name or more than one.
        /// </summary>
        private Table Table(string name)
        {
            return _sample.Tables.Single(t => t.Name == name);
        }

        [Fact]
        public void CSharpGenerateWritesAClassWithMappedProperties()
        {
            // Customer's columns map in order to int, string, string, string, bool, DateTime and
            // string.
            string code = new CSharpGenerate().Generate(Table("Customer").Columns, "Customer");

            Assert.Contains("\tpublic class Customer" + NL, code);
            // The constructor line keeps the generator's spacing exactly: a space after "(" and
            // none after each comma.
            Assert.Contains("\t\tpublic Customer( int Id,string Name,string NickName,string Email,bool IsActive,DateTime Created,string Notes)" + NL, code);
            Assert.Contains("\t\t\t_Created = Created;" + NL, code);
            // Each column gives a field named with a leading underscore and a property with the
            // column's own name.
            Assert.Contains("\t\tprivate bool _IsActive;" + NL, code);
            Assert.Contains("\t\tpublic DateTime Created" + NL, code);
            // timestamp is SQL Server's binary row version.
            Assert.Equal("byte[]", Reflect.Call(new CSharpGenerate(), "ChangeToCSharpType", "timestamp"));

            View view = _sample.Views.Single(v => v.Name == "CustomerOrders");
            // View columns go through the same generator as table columns, and Total maps to
            // decimal.
            code = new CSharpGenerate().Generate(view.Columns, view.Name);
            Assert.Contains("\t\tprivate decimal _Total;" + NL, code);
            // date is not in the map and falls back to string.
            Assert.Contains("\t\tprivate string _WrittenOn;", new CSharpGenerate().Generate(Table("OrderNote").Columns, "OrderNote"));
        }

        [Fact]
        public void ActionGenerateWritesACmdPerProcedureWithTypedParams()
        {
            // The cmd elements are found by id below, so the order in which the catalog lists the
            // two procedures does not matter.
            StoredProcedure[] procedures = _sample.StoredProcedures
                .Where(p => p.Name == "GetOrderCount" || p.Name == "ListOrdersSince").ToArray();
            XmlDocument config = new XmlDocument();
            // LoadXml throws on text that is not well-formed XML, so this also checks that the
            // output parses.
            config.LoadXml(new ActionGenerate().Generate(procedures));

            // The connstring joins the server's NetName, the database name and the login and
            // password used here.
            Assert.Equal(string.Format("server={0};database=sample;user=assistant;pwd=assistant", _sample.Parent.Information.NetName),
                config.DocumentElement.GetAttribute("connstring"));
            XmlElement count = (XmlElement)config.SelectSingleNode("/datasource/cmds/cmd[@id='GetOrderCount']");
            Assert.Equal("GetOrderCount", count.GetAttribute("sql"));
            Assert.Equal("1", count.GetAttribute("isprocedure"));
            // The first child element is the input parameter and the second the output one.
            // GetAttribute returns an empty string for a missing attribute, so the input's
            // direction may be absent or empty. Its src is the name without "@", and int gives
            // type int32 and size 4.
            XmlElement input = (XmlElement)count.ChildNodes[0];
            XmlElement output = (XmlElement)count.ChildNodes[1];
            Assert.Equal(new[] { "@CustomerId", "CustomerId", "int32", "4", "" },
                new[] { input.GetAttribute("name"), input.GetAttribute("src"), input.GetAttribute("type"), input.GetAttribute("size"), input.GetAttribute("direction") });
            Assert.Equal(new[] { "@OrderCount", "output" }, new[] { output.GetAttribute("name"), output.GetAttribute("direction") });
            // date is not in the map and falls back to string.
            Assert.Equal("string", ((XmlElement)config.SelectSingleNode("//cmd[@id='ListOrdersSince']/param")).GetAttribute("type"));
            // tinyint holds 0..255; timestamp is SQL Server's binary row version.
            Assert.Equal("byte", Reflect.Call(new ActionGenerate(), "ChangeToDbType", "tinyint"));
            Assert.Equal("binary", Reflect.Call(new ActionGenerate(), "ChangeToDbType", "timestamp"));
        }

        [Fact]
        public void SqlGenerateWritesEachStatementOnTheKey()
        {
            // The expected text copies the generator's spacing, such as the space after "(" and
            // the double space after SET and SELECT.
            ColumnCollection columns = Table("Customer").Columns;
            SqlGenerate generate = new SqlGenerate();

            // The identity column Id is neither inserted nor set, but it is the WHERE column.
            Assert.Contains("INSERT INTO [Customer] ( Name, NickName, Email, IsActive, Created, Notes)" + NL
                + "VALUES ( @Name, @NickName, @Email, @IsActive, @Created, @Notes)" + NL + "GO", generate.Generate(TSqlTypes.insert, columns, "Customer"));
            Assert.Contains("UPDATE [Customer] SET  Name = @Name, NickName = @NickName, Email = @Email, IsActive = @IsActive, Created = @Created, Notes = @Notes" + NL
                + "WHERE Id = @Id" + NL, generate.Generate(TSqlTypes.update, columns, "Customer"));
            // DELETE is written without FROM, which T-SQL allows.
            Assert.Contains("DELETE [Customer]" + NL + "WHERE Id = @Id" + NL, generate.Generate(TSqlTypes.delete, columns, "Customer"));
            Assert.Contains("SELECT  Id, Name, NickName, Email, IsActive, Created, Notes" + NL + "FROM [Customer] WHERE Id = @Id" + NL,
                generate.Generate(TSqlTypes.get, columns, "Customer"));
            // The list statement has no WHERE: FROM ends in a space, then the line break and GO.
            Assert.Contains("FROM [Customer] " + NL + "GO", generate.Generate(TSqlTypes.list, columns, "Customer"));
        }

        [Fact]
        public void SpGenerateDeclaresEachProcedureWithFullTypeNames()
        {
            ColumnCollection columns = Table("Customer").Columns;
            // Procedures are named pr_ followed by the table and the kind, and each script drops
            // the old procedure before GO and CREATE.
            SpGenerate generate = new SpGenerate();

            string insert = generate.Generate(StoredProcedureTypes.insert, columns, "Customer");
            // Unlike the INSERT statement, the insert procedure still declares @Id as a parameter;
            // only the statement body leaves the identity column out.
            Assert.Contains("DROP  Procedure  pr_Customer_insert" + NL + "GO" + NL + "CREATE PROCEDURE pr_Customer_insert" + NL
                + "    @Id int," + NL + "    @Name varchar(50)," + NL, insert);
            // The last declared parameter has no trailing comma, so AS follows it on the next
            // line.
            Assert.Contains("    @Notes text" + NL + "AS" + NL + "INSERT INTO [Customer] ( Name,", insert);
            Assert.Contains("VALUES ( @Name,", insert);
            Assert.Contains("AS" + NL + "UPDATE [Customer] SET  Name = @Name,", generate.Generate(StoredProcedureTypes.update, columns, "Customer"));
            // Delete declares only the key parameter.
            Assert.Contains("    @Id int" + NL + "AS" + NL + "DELETE [Customer]" + NL + "WHERE Id = @Id" + NL,
                generate.Generate(StoredProcedureTypes.delete, columns, "Customer"));
            // List takes no parameters, so an empty line stands between the CREATE line and AS.
            Assert.Contains("CREATE PROCEDURE pr_Customer_list" + NL + NL + "AS" + NL + "SELECT  Id,",
                generate.Generate(StoredProcedureTypes.list, columns, "Customer"));
        }

        [Fact]
        public void KeyColumnRulesDifferPerGenerator()
        {
            // OrderNote has no primary key and no identity, only the foreign key OrderId.
            ColumnCollection note = Table("OrderNote").Columns;
            SqlGenerate sql = new SqlGenerate();
            SpGenerate sp = new SpGenerate();
            // Without a primary key, SqlGenerate writes UPDATE and DELETE with no WHERE clause,
            // yet its get statement falls back to the foreign key OrderId.
            Assert.DoesNotContain("WHERE", sql.Generate(TSqlTypes.update, note, "OrderNote"));
            Assert.DoesNotContain("WHERE", sql.Generate(TSqlTypes.delete, note, "OrderNote"));
            Assert.Contains("FROM [OrderNote] WHERE OrderId = @OrderId", sql.Generate(TSqlTypes.get, note, "OrderNote"));
            // SpGenerate filters update and delete on the foreign key as well, and delete declares
            // only that parameter.
            Assert.Contains("WHERE OrderId = @OrderId", sp.Generate(StoredProcedureTypes.update, note, "OrderNote"));
            Assert.Contains("    @OrderId int" + NL + "AS" + NL + "DELETE [OrderNote]" + NL + "WHERE OrderId = @OrderId",
                sp.Generate(StoredProcedureTypes.delete, note, "OrderNote"));

            // AuditLog has no key column at all: get declares its first column and filters nothing.
            string get = sp.Generate(StoredProcedureTypes.get, Table("AuditLog").Columns, "AuditLog");
            // The first column is the only parameter declared, and AS follows it directly.
            Assert.Contains("CREATE PROCEDURE pr_AuditLog_get" + NL + "    @Message varchar(200)" + NL + "AS" + NL, get);
            Assert.Contains("FROM [AuditLog] " + NL + "GO", get);
        }
    }
}
