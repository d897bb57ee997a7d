/*
 * Main window of the tool. It connects to a SQL Server through a login dialog and shows that
 * server's databases in a tree, and it hosts the tool pages as tabs. Database nodes start with a
 * placeholder child. When a node is expanded, the placeholder is replaced by table, procedure and
 * view groups whose node Tags hold the SMO objects. A clicked node is handed to the host page
 * through NodeProperty, and the host page's OnCreateCodeForm event opens each generated script in
 * a new CodeForm tab. Tool pages that were closed are built again on demand from the menu or
 * toolbar.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.Smo;
using MeldeLia.Tools.Developer.Components;
using MeldeLia.Tools.Developer.Other;

namespace MeldeLia.Tools.Developer
{
    /// <summary>
    /// Main window: server tree on the left, tabbed tool pages on the right.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Owns imageList1; disposing the form disposes it through this container.
        /// </summary>
        private IContainer components;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolMenuFile;
        private ToolStripMenuItem toolMenuConnection;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripMenuItem toolMenuExit;
        private ToolStripMenuItem toolMenuTools;
        private ToolStripMenuItem toolMenuCodeStat;
        private ToolStripMenuItem toolMenuProjectCreate;
        private ToolStripMenuItem toolMenuHelp;
        private ToolStripMenuItem toolMenuAbout;
        private StatusStrip statusStrip1;
        private ImageList imageList1;
        private ToolStrip toolStrip1;
        private ToolStripButton toolBtnConnection;
        private ToolStripButton toolBtnHost;
        private SplitContainer splitContainer1;
        private TreeView treeViewServer;
        private MdiTabControl.TabControl tabMain;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolBtnCodeStat;
        private ToolStripButton toolBtnProjectCreate;

        /// <summary>
        /// Kept as fields so that the menu and toolbar handlers can check IsDisposed and build a
        /// fresh page once a tab has been closed.
        /// </summary>
        private HostForm _hostForm;
        private CodeStatForm _codeStatForm;
        private ProjectCreateForm _projectCreateForm;

        public MainForm()
        {
            _hostForm = new HostForm();
            _codeStatForm = new CodeStatForm();
            _projectCreateForm = new ProjectCreateForm();
            _hostForm.OnCreateCodeForm += new CreateCodeForm(_hostForm_OnCreateCodeForm);
            // Tab pages can only be added after this call, because tabMain is created inside it.
            InitializeComponent();
            tabMain.TabPages.Add(_projectCreateForm);
            tabMain.TabPages.Add(_codeStatForm);
            tabMain.TabPages.Add(_hostForm);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the menu Click handlers, toolbar ItemClicked, and the tree's
        /// NodeMouseClick and AfterExpand. Image indices used by the tree code: 1 server, 3
        /// database, 5 folder, 6 table, 7 procedure, 8 view.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            TreeNode rootNode = new TreeNode("已连接的服务器");
            menuStrip1 = new MenuStrip();
            toolMenuFile = new ToolStripMenuItem();
            toolMenuConnection = new ToolStripMenuItem();
            toolStripSeparator = new ToolStripSeparator();
            toolMenuExit = new ToolStripMenuItem();
            toolMenuTools = new ToolStripMenuItem();
            toolMenuCodeStat = new ToolStripMenuItem();
            toolMenuProjectCreate = new ToolStripMenuItem();
            toolMenuHelp = new ToolStripMenuItem();
            toolMenuAbout = new ToolStripMenuItem();
            statusStrip1 = new StatusStrip();
            imageList1 = new ImageList(components);
            toolStrip1 = new ToolStrip();
            toolBtnConnection = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            toolBtnHost = new ToolStripButton();
            toolBtnCodeStat = new ToolStripButton();
            toolBtnProjectCreate = new ToolStripButton();
            splitContainer1 = new SplitContainer();
            treeViewServer = new TreeView();
            tabMain = new MdiTabControl.TabControl();
            menuStrip1.SuspendLayout();
            toolStrip1.SuspendLayout();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            //
            // menuStrip1
            //
            menuStrip1.Items.AddRange(new ToolStripItem[] {
                toolMenuFile,
                toolMenuTools,
                toolMenuHelp });
            menuStrip1.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;
            menuStrip1.Location = new Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Size = new Size(633, 24);
            menuStrip1.TabIndex = 0;
            menuStrip1.Text = "menuStrip1";
            //
            // toolMenuFile
            //
            toolMenuFile.DropDownItems.AddRange(new ToolStripItem[] {
                toolMenuConnection,
                toolStripSeparator,
                toolMenuExit });
            toolMenuFile.Name = "toolMenuFile";
            toolMenuFile.Size = new Size(59, 20);
            toolMenuFile.Text = "文件(&F)";
            //
            // toolMenuConnection
            //
            toolMenuConnection.Image = Properties.Resources.login;
            toolMenuConnection.ImageTransparentColor = Color.Magenta;
            toolMenuConnection.Name = "toolMenuConnection";
            toolMenuConnection.ShortcutKeys = Keys.Control | Keys.N;
            toolMenuConnection.Size = new Size(153, 22);
            toolMenuConnection.Text = "连接(&N)";
            toolMenuConnection.Click += new EventHandler(toolMenuConnection_Click);
            //
            // toolStripSeparator
            //
            toolStripSeparator.Name = "toolStripSeparator";
            toolStripSeparator.Size = new Size(150, 6);
            //
            // toolMenuExit
            //
            toolMenuExit.Name = "toolMenuExit";
            toolMenuExit.Size = new Size(153, 22);
            toolMenuExit.Text = "退出(&X)";
            toolMenuExit.Click += new EventHandler(toolMenuExit_Click);
            //
            // toolMenuTools
            //
            toolMenuTools.DropDownItems.AddRange(new ToolStripItem[] {
                toolMenuCodeStat,
                toolMenuProjectCreate });
            toolMenuTools.Name = "toolMenuTools";
            toolMenuTools.Size = new Size(59, 20);
            toolMenuTools.Text = "工具(&T)";
            //
            // toolMenuCodeStat
            //
            toolMenuCodeStat.Image = Properties.Resources.stat;
            toolMenuCodeStat.Name = "toolMenuCodeStat";
            toolMenuCodeStat.Size = new Size(160, 22);
            toolMenuCodeStat.Text = "代码统计(&S)";
            toolMenuCodeStat.Click += new EventHandler(toolMenuCodeStat_Click);
            //
            // toolMenuProjectCreate
            //
            toolMenuProjectCreate.Image = Properties.Resources.project;
            toolMenuProjectCreate.Name = "toolMenuProjectCreate";
            toolMenuProjectCreate.Size = new Size(160, 22);
            toolMenuProjectCreate.Text = "项目目录创建(&C)";
            toolMenuProjectCreate.Click += new EventHandler(toolMenuProjectCreate_Click);
            //
            // toolMenuHelp
            //
            toolMenuHelp.DropDownItems.AddRange(new ToolStripItem[] {
                toolMenuAbout });
            toolMenuHelp.Name = "toolMenuHelp";
            toolMenuHelp.Size = new Size(59, 20);
            toolMenuHelp.Text = "帮助(&H)";
            //
            // toolMenuAbout
            //
            toolMenuAbout.Name = "toolMenuAbout";
            toolMenuAbout.Size = new Size(130, 22);
            toolMenuAbout.Text = "关于(&A)...";
            toolMenuAbout.Click += new EventHandler(toolMenuAbout_Click);
            //
            // statusStrip1
            //
            statusStrip1.Location = new Point(0, 409);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Size = new Size(633, 22);
            statusStrip1.TabIndex = 1;
            statusStrip1.Text = "statusStrip1";
            //
            // imageList1
            //
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "servers.ico");
            imageList1.Images.SetKeyName(1, "server.ico");
            imageList1.Images.SetKeyName(2, "dbs.ico");
            imageList1.Images.SetKeyName(3, "db1.ico");
            imageList1.Images.SetKeyName(4, "db.ico");
            imageList1.Images.SetKeyName(5, "folder.ico");
            imageList1.Images.SetKeyName(6, "table.ico");
            imageList1.Images.SetKeyName(7, "procude.ico");
            imageList1.Images.SetKeyName(8, "relation.ico");
            //
            // toolStrip1
            //
            toolStrip1.Items.AddRange(new ToolStripItem[] {
                toolBtnConnection,
                toolStripSeparator2,
                toolBtnHost,
                toolBtnCodeStat,
                toolBtnProjectCreate });
            toolStrip1.Location = new Point(0, 24);
            toolStrip1.Name = "toolStrip1";
            toolStrip1.Size = new Size(633, 25);
            toolStrip1.TabIndex = 3;
            toolStrip1.Text = "toolStrip1";
            toolStrip1.ItemClicked += new ToolStripItemClickedEventHandler(toolStrip1_ItemClicked);
            //
            // toolBtnConnection
            //
            toolBtnConnection.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBtnConnection.Image = Properties.Resources.login;
            toolBtnConnection.ImageTransparentColor = Color.Magenta;
            toolBtnConnection.Name = "toolBtnConnection";
            toolBtnConnection.Size = new Size(23, 22);
            toolBtnConnection.Text = "新建(&N)";
            //
            // toolStripSeparator2
            //
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new Size(6, 25);
            //
            // toolBtnHost
            //
            toolBtnHost.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBtnHost.Image = Properties.Resources.host2;
            toolBtnHost.ImageTransparentColor = Color.Magenta;
            toolBtnHost.Name = "toolBtnHost";
            toolBtnHost.Size = new Size(23, 22);
            toolBtnHost.Text = "保存(&S)";
            //
            // toolBtnCodeStat
            //
            toolBtnCodeStat.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBtnCodeStat.Image = Properties.Resources.stat;
            toolBtnCodeStat.ImageTransparentColor = Color.Magenta;
            toolBtnCodeStat.Name = "toolBtnCodeStat";
            toolBtnCodeStat.Size = new Size(23, 22);
            toolBtnCodeStat.Text = "toolStripButton1";
            //
            // toolBtnProjectCreate
            //
            toolBtnProjectCreate.DisplayStyle = ToolStripItemDisplayStyle.Image;
            toolBtnProjectCreate.Image = Properties.Resources.project;
            toolBtnProjectCreate.ImageTransparentColor = Color.Magenta;
            toolBtnProjectCreate.Name = "toolBtnProjectCreate";
            toolBtnProjectCreate.Size = new Size(23, 22);
            toolBtnProjectCreate.Text = "toolStripButton2";
            //
            // splitContainer1
            //
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Location = new Point(0, 49);
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(treeViewServer);
            splitContainer1.Panel2.Controls.Add(tabMain);
            splitContainer1.Size = new Size(633, 360);
            splitContainer1.SplitterDistance = 136;
            splitContainer1.TabIndex = 4;
            //
            // treeViewServer
            //
            treeViewServer.Dock = DockStyle.Fill;
            treeViewServer.HideSelection = false;
            treeViewServer.ImageIndex = 0;
            treeViewServer.ImageList = imageList1;
            treeViewServer.Location = new Point(0, 0);
            treeViewServer.Name = "treeViewServer";
            rootNode.Name = "root";
            rootNode.Text = "已连接的服务器";
            treeViewServer.Nodes.AddRange(new TreeNode[] {
                rootNode });
            treeViewServer.SelectedImageIndex = 0;
            treeViewServer.Size = new Size(136, 360);
            treeViewServer.TabIndex = 0;
            treeViewServer.NodeMouseClick += new TreeNodeMouseClickEventHandler(treeViewServer_NodeMouseClick);
            treeViewServer.AfterExpand += new TreeViewEventHandler(treeViewServer_AfterExpand);
            //
            // tabMain
            //
            tabMain.Alignment = MdiTabControl.TabControl.TabAlignment.Top;
            tabMain.Dock = DockStyle.Fill;
            tabMain.Location = new Point(0, 0);
            tabMain.MenuRenderer = null;
            tabMain.Name = "tabMain";
            tabMain.Size = new Size(493, 360);
            tabMain.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            tabMain.TabBorderEnhanceWeight = MdiTabControl.TabControl.Weight.Strong;
            tabMain.TabCloseButtonImage = null;
            tabMain.TabCloseButtonImageDisabled = null;
            tabMain.TabCloseButtonImageHot = null;
            tabMain.TabHeight = 23;
            tabMain.TabIndex = 0;
            tabMain.TabMinimumWidth = 60;
            tabMain.TabsDirection = MdiTabControl.TabControl.FlowDirection.LeftToRight;
            //
            // MainForm
            //
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(633, 431);
            Controls.Add(splitContainer1);
            Controls.Add(toolStrip1);
            Controls.Add(statusStrip1);
            Controls.Add(menuStrip1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = menuStrip1;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Developer Assistant (开发助手)";
            WindowState = FormWindowState.Maximized;
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Every call adds a new CodeForm tab; existing tabs are never reused.
        /// </summary>
        private void _hostForm_OnCreateCodeForm(ScriptType scriptType, StringBuilder sbText)
        {
            CodeForm codeForm = new CodeForm(scriptType, sbText);
            tabMain.TabPages.Add(codeForm);
        }

        /// <summary>
        /// Each database node gets a placeholder child so that it shows an expand arrow, and its
        /// Tag holds the Database for treeViewServer_AfterExpand. System databases go under their
        /// own folder. Connecting again adds another server node under the root rather than
        /// replacing the first one.
        /// </summary>
        private void LoadServerTree(Server svrLocal)
        {
            TreeNode serverNode = new TreeNode(svrLocal.Information.NetName, 1, 1);
            TreeNode systemNode = new TreeNode("系统数据库", 5, 5);
            serverNode.Nodes.Add(systemNode);

            foreach (Database database in svrLocal.Databases)
            {
                TreeNode dbNode = new TreeNode(database.Name, 3, 3);
                TreeNode loadingNode = new TreeNode("正在加载...", 5, 5);
                dbNode.Nodes.Add(loadingNode);
                dbNode.Tag = database;
                if (database.IsSystemObject)
                {
                    systemNode.Nodes.Add(dbNode);
                }
                else
                {
                    serverNode.Nodes.Add(dbNode);
                }
            }

            // The server node is expanded before it is attached and then selected and handed to
            // the host page, so the new server is both visible and current.
            serverNode.Expand();
            treeViewServer.Nodes[0].Nodes.Add(serverNode);
            treeViewServer.SelectedNode = serverNode;
            treeViewServer.Nodes[0].Expand();
            _hostForm.NodeProperty = serverNode;
        }

        /// <summary>
        /// The tables group's Tag holds the whole table collection. Any table whose schema begins
        /// with sys, not only the sys schema itself, is filed under the system folder.
        /// </summary>
        private void LoadTableTree(Database database, TreeNode dbNode)
        {
            TreeNode tablesNode = new TreeNode("数据表", 5, 5);
            TreeNode systemNode = new TreeNode("系统数据表", 5, 5);
            tablesNode.Tag = database.Tables;
            tablesNode.Nodes.Add(systemNode);

            foreach (Table table in database.Tables)
            {
                TreeNode node = new TreeNode(table.Name, 6, 6);
                node.Tag = table;
                if (table.Schema.StartsWith("sys"))
                {
                    systemNode.Nodes.Add(node);
                }
                else
                {
                    tablesNode.Nodes.Add(node);
                }
            }

            dbNode.Nodes.Add(tablesNode);
        }

        /// <summary>
        /// Same layout as LoadTableTree, for stored procedures, using image 7.
        /// </summary>
        private void LoadProcedureTree(Database database, TreeNode dbNode)
        {
            TreeNode proceduresNode = new TreeNode("存储过程", 5, 5);
            TreeNode systemNode = new TreeNode("系统存储过程", 5, 5);
            proceduresNode.Tag = database.StoredProcedures;
            proceduresNode.Nodes.Add(systemNode);

            foreach (StoredProcedure procedure in database.StoredProcedures)
            {
                TreeNode node = new TreeNode(procedure.Name, 7, 7);
                node.Tag = procedure;
                if (procedure.Schema.StartsWith("sys"))
                {
                    systemNode.Nodes.Add(node);
                }
                else
                {
                    proceduresNode.Nodes.Add(node);
                }
            }

            dbNode.Nodes.Add(proceduresNode);
        }

        /// <summary>
        /// Same layout as LoadTableTree, for views, using image 8.
        /// </summary>
        private void LoadViewTree(Database database, TreeNode dbNode)
        {
            TreeNode viewsNode = new TreeNode("数据视图", 5, 5);
            TreeNode systemNode = new TreeNode("系统数据视图", 5, 5);
            viewsNode.Tag = database.Views;
            viewsNode.Nodes.Add(systemNode);

            foreach (Microsoft.SqlServer.Management.Smo.View view in database.Views)
            {
                TreeNode node = new TreeNode(view.Name, 8, 8);
                node.Tag = view;
                if (view.Schema.StartsWith("sys"))
                {
                    systemNode.Nodes.Add(node);
                }
                else
                {
                    viewsNode.Nodes.Add(node);
                }
            }

            dbNode.Nodes.Add(viewsNode);
        }

        private void treeViewServer_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // A database node that has already been loaded has three group children, so it returns
            // here. A node that has not been loaded has only its single placeholder and goes on.
            if (e.Node.Nodes.Count > 1)
            {
                return;
            }

            // The Tag test and image index 3 restrict loading to database nodes made by
            // LoadServerTree; a group folder with one child fails this test and is left alone.
            if (e.Node.Tag is Database && e.Node.ImageIndex == 3)
            {
                // Removes the placeholder before the three groups are added, so it does not remain
                // alongside them.
                e.Node.Nodes.Clear();
                LoadTableTree(e.Node.Tag as Database, e.Node);
                LoadProcedureTree(e.Node.Tag as Database, e.Node);
                LoadViewTree(e.Node.Tag as Database, e.Node);
            }
        }

        private void treeViewServer_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Runs for any mouse button, so a right-click also changes the host page's node.
            _hostForm.NodeProperty = e.Node;
        }

        private void toolMenuConnection_Click(object sender, EventArgs e)
        {
            LoginForm loginForm = new LoginForm();
            // The dialog has to return Yes, not OK, and loginForm.svrLocal is read only in that
            // case.
            if (loginForm.ShowDialog(this) == DialogResult.Yes)
            {
                // A failure while reading the server is shown, and the tree stays as it was.
                try
                {
                    LoadServerTree(loginForm.svrLocal);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("错误: " + ex.Message);
                }
            }
            loginForm.Dispose();
        }

        private void toolMenuCodeStat_Click(object sender, EventArgs e)
        {
            // Nothing happens while the page is still open; a new page is built only after the old
            // tab has been closed and disposed.
            if (_codeStatForm.IsDisposed)
            {
                _codeStatForm = new CodeStatForm();
                tabMain.TabPages.Add(_codeStatForm);
            }
        }

        private void toolMenuProjectCreate_Click(object sender, EventArgs e)
        {
            if (_projectCreateForm.IsDisposed)
            {
                _projectCreateForm = new ProjectCreateForm();
                tabMain.TabPages.Add(_projectCreateForm);
            }
        }

        private void toolMenuAbout_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog(this);
            aboutForm.Dispose();
        }

        private void toolMenuExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Clicks on separators match none of the branches and are ignored.
            if (e.ClickedItem == toolBtnConnection)
            {
                toolMenuConnection_Click(null, null);
            }
            else if (e.ClickedItem == toolBtnHost)
            {
                if (_hostForm.IsDisposed)
                {
                    // A new HostForm needs the event subscription again and starts without a node,
                    // so the tree's current selection is copied into it.
                    _hostForm = new HostForm();
                    _hostForm.OnCreateCodeForm += new CreateCodeForm(_hostForm_OnCreateCodeForm);
                    if (treeViewServer.SelectedNode != null)
                    {
                        _hostForm.NodeProperty = treeViewServer.SelectedNode;
                    }
                    tabMain.TabPages.Add(_hostForm);
                }
            }
            else if (e.ClickedItem == toolBtnCodeStat)
            {
                // The menu handlers do not use their arguments, so they are called here with
                // nulls.
                toolMenuCodeStat_Click(null, null);
            }
            else if (e.ClickedItem == toolBtnProjectCreate)
            {
                toolMenuProjectCreate_Click(null, null);
            }
        }
    }
}
