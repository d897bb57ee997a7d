/*
 * Drives the host page of the main form against a live database. The constructor shows MainForm,
 * calls its private LoadServerTree with a connected SMO Server, and expands the node named sample.
 * It then keeps that node's 数据表 child and the private _hostForm. Each test sets NodeProperty on
 * the host and selects items in its private listView. It then calls a private click handler
 * through Reflect and pumps Application.DoEvents until a result shows or time runs out. xUnit
 * builds a new instance for each test, so every test gets its own main form and connection, and
 * Dispose releases the form.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Other;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using MySqlConnector;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    /// <summary>
    /// The 摘要 page on the server tree that MainForm builds from the sample database.
    /// </summary>
    public class HostFormTests : IDisposable
    {
        private readonly MainForm _main = new MainForm();
        private readonly HostForm _host;
        private readonly TreeNode _tables;

        public HostFormTests()
        {
            _main.Show();
            ServerConnection connection = new ServerConnection("127.0.0.1", "assistant", "assistant");
            connection.Connect();
            Reflect.Call(_main, "LoadServerTree", new Server(connection));
            // Single throws when no node, or more than one node, is named sample, so a missing
            // sample database fails the test in the constructor.
            TreeNode sample = Reflect.Get<TreeView>(_main, "treeViewServer").Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "sample");
            sample.Expand();
            _tables = sample.Nodes.Cast<TreeNode>().Single(n => n.Text == "数据表");
            _host = Reflect.Get<HostForm>(_main, "_hostForm");
        }

        public void Dispose()
        {
            _main.Dispose();
        }

        private ListView List
        {
            // Reads the private field through reflection on every access instead of caching the
            // control.
            get { return Reflect.Get<ListView>(_host, "listView"); }
        }

        [Fact]
        public void GenerateJobTurnsTwoSelectedTablesIntoACodeTab()
        {
            // Stays null until OnCreateCodeForm fires, and the wait loop below uses that as its
            // stop signal.
            string script = null;
            _host.OnCreateCodeForm += (type, text) => script = text.ToString();
            _host.NodeProperty = _tables;
            foreach (ListViewItem item in List.Items)
            {
                // Set for every item, so any earlier selection is cleared and only these two names
                // stay selected.
                item.Selected = item.Text == "Customer" || item.Text == "Product";
            }

            Reflect.Click(_host, "toolBtnBuildCodeCS_Click");
            // Pumps messages until the event delivers a script or 20 seconds pass; on timeout
            // script is still null and the Contains asserts fail.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (script == null && DateTime.Now < end)
            {
                Application.DoEvents();
            }

            Assert.Contains("\tpublic class Customer", script);
            Assert.Contains("\tpublic class Product", script);
            // Four is the three tabs the main form opens with plus the one new code tab.
            Assert.Equal(4, Reflect.Get<MdiTabControl.TabControl>(_main, "tabMain").TabPages.Count);
        }

        [Fact]
        public void ASecondClickWhileGeneratingIsIgnored()
        {
            int runs = 0;
            _host.OnCreateCodeForm += (type, text) => runs++;
            _host.NodeProperty = _tables;
            SelectCustomer();

            Reflect.Click(_host, "toolBtnBuildSQL_Click");
            Reflect.Click(_host, "toolBtnBuildSQL_Click");
            // Both clicks come before any pumping, so the second arrives while the first run is
            // still pending; three seconds of pumping let any extra run raise the event.
            Pump(3);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void AFailedGenerationIsShownAndOpensNoCodeTab()
        {
            bool called = false;
            _host.OnCreateCodeForm += (type, text) => called = true;
            _host.NodeProperty = _tables;
            SelectCustomer();
            string shown = null;
            // A Windows Forms timer ticks on the UI thread, even inside a modal dialog's own
            // message loop, so it can record and close the dialog the click handler would
            // otherwise wait on.
            Timer closer = new Timer { Interval = 200 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (form.Modal)
                    {
                        shown = form.GetType().Name;
                        form.Close();
                        break;
                    }
                }
            };
            closer.Start();

            // The XML config takes procedures only, so a table makes the generation throw.
            Reflect.Click(_host, "toolBtnBuildXML_Click");
            Pump(3);
            closer.Dispose();
            Assert.Equal("MessageBoxForm", shown);
            Assert.False(called);
            // Only the three starting tabs remain.
            Assert.Equal(3, Reflect.Get<MdiTabControl.TabControl>(_main, "tabMain").TabPages.Count);
        }

        private void SelectCustomer()
        {
            foreach (ListViewItem item in List.Items)
            {
                item.Selected = item.Text == "Customer";
            }
        }

        /// <summary>
        /// Keeps pumping for the full time even after events arrive, unlike the early exit in the
        /// generation test.
        /// </summary>
        private static void Pump(int seconds)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
            }
        }

        [Fact]
        public void RefreshListsAColumnAddedAfterThePageWasOpened()
        {
            _host.NodeProperty = _tables.Nodes.Cast<TreeNode>().Single(n => n.Text == "Product");
            int before = List.Items.Count;
            // Changes the shared sample database. The finally block drops the column so later
            // tests see the original schema; if this statement throws, the try is never entered
            // and nothing is undone.
            Execute("ALTER TABLE Product ADD Barcode VARCHAR(20) NULL");
            try
            {
                Reflect.Click(_host, "toolBtnRefresh_Click");
                Assert.Equal(before + 1, List.Items.Count);
                // The new column is expected last, at index before, shown as name, type and
                // nullability in lower case.
                Assert.Equal("Barcode varchar(20) null", List.Items[before].Text);
            }
            finally
            {
                Execute("ALTER TABLE Product DROP COLUMN Barcode");
            }
        }

        private static void Execute(string sql)
        {
            // Opens a separate connection for each statement, and using closes it even when the
            // command throws.
            using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Database=sample;User ID=assistant;Password=assistant"))
            {
                connection.Open();
                new MySqlCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
