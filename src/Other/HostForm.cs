/*
 * Lists the contents of a tree node whose Tag holds SQL Server SMO objects and generates code or
 * scripts for the tables, views or stored procedures the user selects. Assigning NodeProperty
 * fills the header labels and the ListView: a node with child nodes shows one row per child, and a
 * node without children shows its columns or parameters. Selecting rows enables the build buttons.
 * A click copies the selected tags into _selectObject and runs InvokeBuildScript on a thread-pool
 * thread, which fills the shared _sbScript. CompleteInvoke then returns to the UI thread, hides
 * the loading indicators and raises OnCreateCodeForm with the script type and the builder.
 */
namespace MeldeLia.Tools.Developer.Other
{
    using Microsoft.SqlServer.Management.Smo;
    using MeldeLia.Tools.Developer.Components;
    using MeldeLia.Tools.Developer.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    public class HostForm : Form
    {
        /// <summary>
        /// Node last assigned through NodeProperty. It is null until the first assignment, and the
        /// Up and Refresh buttons act on it.
        /// </summary>
        private TreeNode _currentNode;
        /// <summary>
        /// One builder is reused for every run and cleared at the start of each. Handlers of
        /// OnCreateCodeForm receive this same instance, so its contents change when the next run
        /// starts.
        /// </summary>
        private StringBuilder _sbScript;
        /// <summary>
        /// Snapshot of the selected rows' tags, taken on the UI thread before the background run
        /// starts, so the worker never reads the ListView.
        /// </summary>
        private IList<object> _selectObject;
        /// <summary>
        /// Set on the UI thread before a run starts; read by the worker and again by CompleteInvoke
        /// when it raises the event.
        /// </summary>
        private ScriptType _scriptType;
        /// <summary>
        /// Backing delegate for OnCreateCodeForm; it stays null while nobody subscribes, which
        /// CompleteInvoke checks before calling it.
        /// </summary>
        private CreateCodeForm _createCodeForm;
        private IContainer components;
        private ListView listView;
        private ColumnHeader columnName;
        private Label labTitle;
        private Label labItemCount;
        private Label labCurrentInfo;
        private ToolStrip toolStrip;
        private ToolStripButton toolBtnUp;
        private ToolStripButton toolBtnRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripDropDownButton toolButton;
        private ToolStripMenuItem toolMenuList;
        private ToolStripMenuItem toolMenuView;
        private PictureBox pictureBox;
        private GroupBox groupBox1;
        private ImageList imageList;
        private ToolStripButton toolBtnBuildCodeCS;
        private ToolStripButton toolBtnBuildXML;
        private ToolStripButton toolBtnBuildSQL;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolBtnBuildProc;
        private PictureBox pictureBox1;
        private Label labLoading;

        public event CreateCodeForm OnCreateCodeForm
        {
            // Synchronized makes add and remove lock on this form instance, so two threads
            // changing subscriptions at once do not lose a handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this._createCodeForm += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this._createCodeForm -= value;
            }
        }

        public HostForm()
        {
            this.InitializeComponent();
            this._sbScript = new StringBuilder();
            this._selectObject = new List<object>();
        }

        /// <summary>
        /// Called on a thread-pool thread as the BeginInvoke callback. Invoke re-enters this method
        /// on the UI thread, where InvokeRequired is false, so the UI work runs only once and on
        /// the right thread.
        /// </summary>
        private void CompleteInvoke(IAsyncResult result)
        {
            if (this.InvokeRequired)
            {
                base.Invoke(new AsyncCallback(this.CompleteInvoke), new object[] { result });
            }
            else
            {
                // Hiding the label comes before EndInvoke, so it happens even when generation
                // failed. It also lets RaiseCreateCodeForm accept clicks again, since that method
                // checks labLoading.Visible.
                this.labLoading.Visible = false;
                this.pictureBox1.Visible = false;
                // EndInvoke rethrows what the generation threw; the partial script is then dropped.
                try
                {
                    ((MethodInvoker)result.AsyncState).EndInvoke(result);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("错误: " + ex.Message);
                    return;
                }
                // Subscribers get the script type chosen at click time together with the filled
                // builder.
                if (this._createCodeForm != null)
                {
                    this._createCodeForm(this._scriptType, this._sbScript);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. All four build buttons and the Up and Refresh buttons start disabled.
        /// The image list order (0 to 8) must match the ImageIndex values of the tree nodes,
        /// because ListView rows reuse node.ImageIndex against this list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HostForm));
            this.toolStrip = new ToolStrip();
            this.toolBtnUp = new ToolStripButton();
            this.toolBtnRefresh = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolBtnBuildCodeCS = new ToolStripButton();
            this.toolBtnBuildXML = new ToolStripButton();
            this.toolBtnBuildSQL = new ToolStripButton();
            this.toolBtnBuildProc = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolButton = new ToolStripDropDownButton();
            this.toolMenuList = new ToolStripMenuItem();
            this.toolMenuView = new ToolStripMenuItem();
            this.groupBox1 = new GroupBox();
            this.listView = new ListView();
            this.columnName = new ColumnHeader();
            this.imageList = new ImageList(this.components);
            this.labTitle = new Label();
            this.labItemCount = new Label();
            this.labCurrentInfo = new Label();
            this.pictureBox = new PictureBox();
            this.pictureBox1 = new PictureBox();
            this.labLoading = new Label();
            this.toolStrip.SuspendLayout();
            ((ISupportInitialize) this.pictureBox).BeginInit();
            ((ISupportInitialize) this.pictureBox1).BeginInit();
            base.SuspendLayout();
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new ToolStripItem[] { this.toolBtnUp, this.toolBtnRefresh, this.toolStripSeparator1, this.toolBtnBuildCodeCS, this.toolBtnBuildXML, this.toolBtnBuildSQL, this.toolBtnBuildProc, this.toolStripSeparator2, this.toolButton });
            this.toolStrip.Location = new Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new Size(0x203, 0x19);
            this.toolStrip.TabIndex = 1;
            this.toolStrip.Text = "toolStrip1";
            this.toolBtnUp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnUp.Enabled = false;
            this.toolBtnUp.Image = (Image) resources.GetObject("toolBtnUp.Image");
            this.toolBtnUp.ImageTransparentColor = Color.Magenta;
            this.toolBtnUp.Name = "toolBtnUp";
            this.toolBtnUp.Size = new Size(0x17, 0x16);
            this.toolBtnUp.Text = "上一级";
            this.toolBtnUp.Click += new EventHandler(this.toolBtnUp_Click);
            this.toolBtnRefresh.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnRefresh.Enabled = false;
            this.toolBtnRefresh.Image = (Image) resources.GetObject("toolBtnRefresh.Image");
            this.toolBtnRefresh.ImageTransparentColor = Color.Magenta;
            this.toolBtnRefresh.Name = "toolBtnRefresh";
            this.toolBtnRefresh.Size = new Size(0x17, 0x16);
            this.toolBtnRefresh.Text = "刷新";
            this.toolBtnRefresh.Click += new EventHandler(this.toolBtnRefresh_Click);
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new Size(6, 0x19);
            this.toolBtnBuildCodeCS.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnBuildCodeCS.Enabled = false;
            this.toolBtnBuildCodeCS.Image = (Image) resources.GetObject("toolBtnBuildCodeCS.Image");
            this.toolBtnBuildCodeCS.ImageTransparentColor = Color.Magenta;
            this.toolBtnBuildCodeCS.Name = "toolBtnBuildCodeCS";
            this.toolBtnBuildCodeCS.Size = new Size(0x17, 0x16);
            this.toolBtnBuildCodeCS.Text = "toolStripButton1";
            this.toolBtnBuildCodeCS.ToolTipText = "生成CS代码";
            this.toolBtnBuildCodeCS.Click += new EventHandler(this.toolBtnBuildCodeCS_Click);
            this.toolBtnBuildXML.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnBuildXML.Enabled = false;
            this.toolBtnBuildXML.Image = (Image) resources.GetObject("toolBtnBuildXML.Image");
            this.toolBtnBuildXML.ImageTransparentColor = Color.Magenta;
            this.toolBtnBuildXML.Name = "toolBtnBuildXML";
            this.toolBtnBuildXML.Size = new Size(0x17, 0x16);
            this.toolBtnBuildXML.Text = "toolStripButton2";
            this.toolBtnBuildXML.ToolTipText = "生成XML配置文件";
            this.toolBtnBuildXML.Click += new EventHandler(this.toolBtnBuildXML_Click);
            this.toolBtnBuildSQL.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnBuildSQL.Enabled = false;
            this.toolBtnBuildSQL.Image = Resources.sql;
            this.toolBtnBuildSQL.ImageTransparentColor = Color.Magenta;
            this.toolBtnBuildSQL.Name = "toolBtnBuildSQL";
            this.toolBtnBuildSQL.Size = new Size(0x17, 0x16);
            this.toolBtnBuildSQL.Text = "toolStripButton3";
            this.toolBtnBuildSQL.ToolTipText = "生成SQL脚本";
            this.toolBtnBuildSQL.Click += new EventHandler(this.toolBtnBuildSQL_Click);
            this.toolBtnBuildProc.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.toolBtnBuildProc.Enabled = false;
            this.toolBtnBuildProc.Image = Resources.procude;
            this.toolBtnBuildProc.ImageTransparentColor = Color.Magenta;
            this.toolBtnBuildProc.Name = "toolBtnBuildProc";
            this.toolBtnBuildProc.Size = new Size(0x17, 0x16);
            this.toolBtnBuildProc.Text = "toolStripButton4";
            this.toolBtnBuildProc.ToolTipText = "生成存储过程脚本";
            this.toolBtnBuildProc.Click += new EventHandler(this.toolBtnBuildProc_Click);
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new Size(6, 0x19);
            this.toolButton.DropDownItems.AddRange(new ToolStripItem[] { this.toolMenuList, this.toolMenuView });
            this.toolButton.Image = (Image) resources.GetObject("toolButton.Image");
            this.toolButton.ImageTransparentColor = Color.Magenta;
            this.toolButton.Name = "toolButton";
            this.toolButton.Size = new Size(0x4c, 0x16);
            this.toolButton.Text = "列表(&L)";
            this.toolMenuList.Image = (Image) resources.GetObject("toolMenuList.Image");
            this.toolMenuList.Name = "toolMenuList";
            this.toolMenuList.Size = new Size(0x76, 0x16);
            this.toolMenuList.Text = "列表";
            this.toolMenuList.Click += new EventHandler(this.toolMenuList_Click);
            this.toolMenuView.Image = (Image) resources.GetObject("toolMenuView.Image");
            this.toolMenuView.Name = "toolMenuView";
            this.toolMenuView.Size = new Size(0x76, 0x16);
            this.toolMenuView.Text = "详细资料";
            this.toolMenuView.Click += new EventHandler(this.toolMenuView_Click);
            this.groupBox1.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Top;
            this.groupBox1.Location = new Point(10, 0x5e);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(0x1f0, 5);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.listView.Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top;
            this.listView.Columns.AddRange(new ColumnHeader[] { this.columnName });
            this.listView.HideSelection = false;
            this.listView.Location = new Point(10, 0x72);
            this.listView.Name = "listView";
            this.listView.Size = new Size(0x1f0, 0xda);
            this.listView.SmallImageList = this.imageList;
            this.listView.TabIndex = 4;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
            this.columnName.Text = "名称";
            this.columnName.Width = 400;
            this.imageList.ImageStream = (ImageListStreamer) resources.GetObject("imageList.ImageStream");
            this.imageList.TransparentColor = Color.Transparent;
            this.imageList.Images.SetKeyName(0, "servers.ico");
            this.imageList.Images.SetKeyName(1, "server.ico");
            this.imageList.Images.SetKeyName(2, "dbs.ico");
            this.imageList.Images.SetKeyName(3, "db1.ico");
            this.imageList.Images.SetKeyName(4, "db.ico");
            this.imageList.Images.SetKeyName(5, "folder.ico");
            this.imageList.Images.SetKeyName(6, "table.ico");
            this.imageList.Images.SetKeyName(7, "procude.ico");
            this.imageList.Images.SetKeyName(8, "relation.ico");
            this.labTitle.AutoSize = true;
            this.labTitle.Font = new Font("宋体", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.labTitle.Location = new Point(0x4d, 0x24);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new Size(0x88, 0x15);
            this.labTitle.TabIndex = 5;
            this.labTitle.Text = "未连接服务器";
            this.labItemCount.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.labItemCount.AutoEllipsis = true;
            this.labItemCount.Location = new Point(0x170, 0x4f);
            this.labItemCount.Name = "labItemCount";
            this.labItemCount.Size = new Size(140, 12);
            this.labItemCount.TabIndex = 6;
            this.labItemCount.Text = "0个项目";
            this.labItemCount.TextAlign = ContentAlignment.MiddleRight;
            this.labCurrentInfo.AutoSize = true;
            this.labCurrentInfo.Location = new Point(0x52, 70);
            this.labCurrentInfo.Name = "labCurrentInfo";
            this.labCurrentInfo.Size = new Size(0x1d, 12);
            this.labCurrentInfo.TabIndex = 7;
            this.labCurrentInfo.Text = "未知";
            this.pictureBox.Image = Resources.hosttitle;
            this.pictureBox.Location = new Point(11, 0x24);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(0x3f, 0x2e);
            this.pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox.TabIndex = 2;
            this.pictureBox.TabStop = false;
            this.pictureBox1.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.pictureBox1.Image = Resources.loading;
            this.pictureBox1.Location = new Point(0x1b1, 0x33);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(70, 10);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 8;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.labLoading.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.labLoading.AutoEllipsis = true;
            this.labLoading.Location = new Point(0x114, 0x24);
            this.labLoading.Name = "labLoading";
            this.labLoading.Size = new Size(230, 12);
            this.labLoading.TabIndex = 9;
            this.labLoading.Text = "正在加载项目";
            this.labLoading.TextAlign = ContentAlignment.MiddleRight;
            this.labLoading.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x203, 0x158);
            base.Controls.Add(this.labLoading);
            base.Controls.Add(this.pictureBox1);
            base.Controls.Add(this.labCurrentInfo);
            base.Controls.Add(this.labItemCount);
            base.Controls.Add(this.labTitle);
            base.Controls.Add(this.listView);
            base.Controls.Add(this.groupBox1);
            base.Controls.Add(this.pictureBox);
            base.Controls.Add(this.toolStrip);
            base.Icon = (Icon) resources.GetObject("$this.Icon");
            base.Name = "HostForm";
            this.Text = "摘要";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            ((ISupportInitialize) this.pictureBox).EndInit();
            ((ISupportInitialize) this.pictureBox1).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Runs on the worker thread. It reads only _selectObject and _scriptType, reports progress
        /// through ScriptInfo (which marshals to the UI thread), and writes only to _sbScript.
        /// </summary>
        private void InvokeBuildScript()
        {
            // Counts down from the selection size so each progress message shows how many items
            // are left, including the current one. For example, with 3 selected the messages read
            // 3, 2, 1, because task-- passes the value before decrementing.
            int task = this._selectObject.Count;
            // Empties the previous run's output so the builder holds only this run's script.
            this._sbScript.Remove(0, this._sbScript.Length);
            // A ScriptType value not handled below appends nothing, and the event then delivers an
            // empty builder.
            switch (this._scriptType)
            {
                // Every generated class goes inside a single namespace block, opened before the
                // loop and closed after it.
                case ScriptType.CSharp:
                {
                    CSharpGenerate cSharpGenerate = new CSharpGenerate();
                    this._sbScript.AppendFormat("/*------------------------------------{0}", Environment.NewLine);
                    this._sbScript.AppendFormat("--用途：{0}", Environment.NewLine);
                    this._sbScript.AppendFormat("--说明：Developer Assistant {0}", Environment.NewLine);
                    this._sbScript.AppendFormat("--时间：{0} {1}", DateTime.Now.ToString(), Environment.NewLine);
                    this._sbScript.AppendFormat("------------------------------------*/{0}", Environment.NewLine);
                    this._sbScript.AppendFormat("using System;{0}", Environment.NewLine);
                    this._sbScript.Append(Environment.NewLine);
                    this._sbScript.AppendFormat("namespace MeldeLia.Enterprise{0}", Environment.NewLine);
                    this._sbScript.Append("{");
                    foreach (object selected in this._selectObject)
                    {
                        string infoName = "";
                        ColumnCollection columns = null;
                        // A tag that is neither a Table nor a View leaves the name empty and
                        // columns null, and both are passed to the generator as they are.
                        if (selected is Microsoft.SqlServer.Management.Smo.Table)
                        {
                            Microsoft.SqlServer.Management.Smo.Table table = selected as Microsoft.SqlServer.Management.Smo.Table;
                            infoName = table.Name;
                            columns = table.Columns;
                        }
                        else if (selected is Microsoft.SqlServer.Management.Smo.View)
                        {
                            Microsoft.SqlServer.Management.Smo.View view = selected as Microsoft.SqlServer.Management.Smo.View;
                            infoName = view.Name;
                            columns = view.Columns;
                        }
                        this.ScriptInfo(infoName, task--);
                        this._sbScript.Append(cSharpGenerate.Generate(columns, infoName));
                    }
                    this._sbScript.Append("}");
                    this._sbScript.Append(Environment.NewLine);
                    break;
                }
                case ScriptType.ActionConfig:
                {
                    ActionGenerate actionGenerate = new ActionGenerate();
                    // This cast only succeeds if every selected object is a StoredProcedure. Any
                    // other tagged object causes CopyTo to throw, in which case CompleteInvoke
                    // shows the error instead of a script. The XML button is enabled once the first
                    // matching selected item is a procedure.
                    Microsoft.SqlServer.Management.Smo.StoredProcedure[] procedures = new Microsoft.SqlServer.Management.Smo.StoredProcedure[this._selectObject.Count];
                    this._selectObject.CopyTo(procedures, 0);
                    // Here progress comes from ActionGenerate raising OnGenerate during Generate,
                    // not from the local task counter, which this branch never decrements.
                    actionGenerate.OnGenerate += new Components.Delegates.BuildScriptInfo(this.ScriptInfo);
                    this._sbScript.Append(actionGenerate.Generate(procedures));
                    break;
                }
                // Each table or view gets five statements in a fixed order: insert, update,
                // delete, get, list.
                case ScriptType.TSQL:
                {
                    SqlGenerate sqlGenerate = new SqlGenerate();
                    foreach (object selected in this._selectObject)
                    {
                        string infoName = "";
                        ColumnCollection columns = null;
                        if (selected is Microsoft.SqlServer.Management.Smo.Table)
                        {
                            Microsoft.SqlServer.Management.Smo.Table table = selected as Microsoft.SqlServer.Management.Smo.Table;
                            infoName = table.Name;
                            columns = table.Columns;
                        }
                        else if (selected is Microsoft.SqlServer.Management.Smo.View)
                        {
                            Microsoft.SqlServer.Management.Smo.View view = selected as Microsoft.SqlServer.Management.Smo.View;
                            infoName = view.Name;
                            columns = view.Columns;
                        }
                        this.ScriptInfo(infoName, task--);
                        this._sbScript.Append(sqlGenerate.Generate(TSqlTypes.insert, columns, infoName));
                        this._sbScript.Append(sqlGenerate.Generate(TSqlTypes.update, columns, infoName));
                        this._sbScript.Append(sqlGenerate.Generate(TSqlTypes.delete, columns, infoName));
                        this._sbScript.Append(sqlGenerate.Generate(TSqlTypes.get, columns, infoName));
                        this._sbScript.Append(sqlGenerate.Generate(TSqlTypes.list, columns, infoName));
                    }
                    break;
                }
                // Same per-object order as the TSQL branch, using the stored-procedure generator.
                case ScriptType.StoredProcedure:
                {
                    SpGenerate spGenerate = new SpGenerate();
                    foreach (object selected in this._selectObject)
                    {
                        string infoName = "";
                        ColumnCollection columns = null;
                        if (selected is Microsoft.SqlServer.Management.Smo.Table)
                        {
                            Microsoft.SqlServer.Management.Smo.Table table = selected as Microsoft.SqlServer.Management.Smo.Table;
                            infoName = table.Name;
                            columns = table.Columns;
                        }
                        else if (selected is Microsoft.SqlServer.Management.Smo.View)
                        {
                            Microsoft.SqlServer.Management.Smo.View view = selected as Microsoft.SqlServer.Management.Smo.View;
                            infoName = view.Name;
                            columns = view.Columns;
                        }
                        this.ScriptInfo(infoName, task--);
                        this._sbScript.Append(spGenerate.Generate(StoredProcedureTypes.insert, columns, infoName));
                        this._sbScript.Append(spGenerate.Generate(StoredProcedureTypes.update, columns, infoName));
                        this._sbScript.Append(spGenerate.Generate(StoredProcedureTypes.delete, columns, infoName));
                        this._sbScript.Append(spGenerate.Generate(StoredProcedureTypes.get, columns, infoName));
                        this._sbScript.Append(spGenerate.Generate(StoredProcedureTypes.list, columns, infoName));
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Turns every build button off, then enables them from the first selected row whose tag is
        /// a Table, StoredProcedure or View; the break ignores later rows. For example, selecting a
        /// procedure row and then a table row enables only the XML button. sender and e are unused,
        /// which lets NodeProperty call this with nulls.
        /// </summary>
        private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            this.toolBtnBuildCodeCS.Enabled = false;
            this.toolBtnBuildProc.Enabled = false;
            this.toolBtnBuildSQL.Enabled = false;
            this.toolBtnBuildXML.Enabled = false;
            foreach (ListViewItem item in this.listView.SelectedItems)
            {
                if (item.Tag is Microsoft.SqlServer.Management.Smo.Table)
                {
                    this.toolBtnBuildCodeCS.Enabled = true;
                    this.toolBtnBuildProc.Enabled = true;
                    this.toolBtnBuildSQL.Enabled = true;
                    break;
                }
                if (item.Tag is Microsoft.SqlServer.Management.Smo.StoredProcedure)
                {
                    this.toolBtnBuildXML.Enabled = true;
                    break;
                }
                if (item.Tag is Microsoft.SqlServer.Management.Smo.View)
                {
                    this.toolBtnBuildCodeCS.Enabled = true;
                    this.toolBtnBuildProc.Enabled = true;
                    this.toolBtnBuildSQL.Enabled = true;
                    break;
                }
            }
            // With 2 of 10 rows selected this shows "选择(2) 10个项目".
            this.labItemCount.Text = string.Format("选择({0}) {1}个项目", this.listView.SelectedItems.Count, this.listView.Items.Count);
        }

        /// <summary>
        /// A null node returns at once and leaves the current rows in place. A node with no child
        /// nodes is treated as a leaf and lists its columns or parameters instead.
        /// </summary>
        private void ListViewLoad(TreeNode currNode)
        {
            if (currNode != null)
            {
                this.listView.Items.Clear();
                if (currNode.Nodes.Count > 0)
                {
                    foreach (TreeNode node in currNode.Nodes)
                    {
                        // The row takes the node's image index and Tag, so selection handling and
                        // generation work on the same SMO object the tree holds.
                        ListViewItem item = new ListViewItem(node.Text, node.ImageIndex);
                        item.Tag = node.Tag;
                        this.listView.Items.Add(item);
                    }
                }
                else
                {
                    this.TableColumnsLoad(currNode);
                }
            }
        }

        private void RaiseCreateCodeForm(ScriptType scriptType)
        {
            // The loading label stays shown while a run reads _selectObject and fills _sbScript,
            // so another click is ignored until that run has completed.
            if (this.labLoading.Visible)
            {
                return;
            }
            this._scriptType = scriptType;
            this.labLoading.Visible = true;
            this.pictureBox1.Visible = true;
            // Snapshot taken on the UI thread. Rows without a Tag, such as column and parameter
            // rows, are skipped, so selecting only those yields an empty run.
            this._selectObject.Clear();
            foreach (ListViewItem item in this.listView.SelectedItems)
            {
                if (item.Tag != null)
                {
                    this._selectObject.Add(item.Tag);
                }
            }
            // InvokeBuildScript runs on a thread-pool thread, and CompleteInvoke runs when it
            // returns or throws. The loading label and image stay visible until then.
            MethodInvoker method = new MethodInvoker(this.InvokeBuildScript);
            method.BeginInvoke(new AsyncCallback(this.CompleteInvoke), method);
        }

        /// <summary>
        /// Safe to call from the worker. Invoke blocks the worker until the label is updated, and
        /// the update then runs on the UI thread through the else branch.
        /// </summary>
        private void ScriptInfo(string info, int task)
        {
            if (this.InvokeRequired)
            {
                base.Invoke(new Components.Delegates.BuildScriptInfo(this.ScriptInfo), new object[] { info, task });
            }
            else
            {
                this.labLoading.Text = string.Format("{0} 任务({1})", info, task);
            }
        }

        /// <summary>
        /// Rows built here carry no Tag, so selecting them enables no build button. A column named
        /// Name with type nvarchar, MaximumLength 50 and Nullable true reads "Name nvarchar(50)
        /// null"; parameters end in "input" or "output" instead.
        /// </summary>
        private void TableColumnsLoad(TreeNode node)
        {
            if (node.Tag is Microsoft.SqlServer.Management.Smo.StoredProcedure)
            {
                Microsoft.SqlServer.Management.Smo.StoredProcedureParameterCollection parameters = (node.Tag as Microsoft.SqlServer.Management.Smo.StoredProcedure).Parameters;
                foreach (StoredProcedureParameter parameter in parameters)
                {
                    ListViewItem item = new ListViewItem(string.Format("{0} {1}({2}) {3}", parameter.Name, parameter.DataType.Name, parameter.DataType.MaximumLength, parameter.IsOutputParameter ? "output" : "input"), node.ImageIndex);
                    this.listView.Items.Add(item);
                }
            }
            else
            {
                ColumnCollection columns = null;
                if (node.Tag is Microsoft.SqlServer.Management.Smo.Table)
                {
                    columns = (node.Tag as Microsoft.SqlServer.Management.Smo.Table).Columns;
                }
                else if (node.Tag is Microsoft.SqlServer.Management.Smo.View)
                {
                    columns = (node.Tag as Microsoft.SqlServer.Management.Smo.View).Columns;
                }
                // columns stays null for a tag that is none of the handled types, such as an
                // untagged folder node, and the list then stays empty.
                if (columns != null)
                {
                    foreach (Column column in columns)
                    {
                        ListViewItem item = new ListViewItem(string.Format("{0} {1}({2}) {3}", column.Name, column.DataType.Name, column.DataType.MaximumLength, column.Nullable ? "null" : "not null"), node.ImageIndex);
                        this.listView.Items.Add(item);
                    }
                }
            }
        }

        private void toolBtnBuildCodeCS_Click(object sender, EventArgs e)
        {
            this.RaiseCreateCodeForm(ScriptType.CSharp);
        }

        private void toolBtnBuildProc_Click(object sender, EventArgs e)
        {
            this.RaiseCreateCodeForm(ScriptType.StoredProcedure);
        }

        private void toolBtnBuildSQL_Click(object sender, EventArgs e)
        {
            this.RaiseCreateCodeForm(ScriptType.TSQL);
        }

        private void toolBtnBuildXML_Click(object sender, EventArgs e)
        {
            this.RaiseCreateCodeForm(ScriptType.ActionConfig);
        }

        /// <summary>
        /// Reads the columns or parameters of the current node anew from the server, then lists
        /// the node again.
        /// </summary>
        private void toolBtnRefresh_Click(object sender, EventArgs e)
        {
            if (this._currentNode.Tag is Microsoft.SqlServer.Management.Smo.Table)
            {
                (this._currentNode.Tag as Microsoft.SqlServer.Management.Smo.Table).Columns.Refresh();
            }
            else if (this._currentNode.Tag is Microsoft.SqlServer.Management.Smo.View)
            {
                (this._currentNode.Tag as Microsoft.SqlServer.Management.Smo.View).Columns.Refresh();
            }
            else if (this._currentNode.Tag is Microsoft.SqlServer.Management.Smo.StoredProcedure)
            {
                (this._currentNode.Tag as Microsoft.SqlServer.Management.Smo.StoredProcedure).Parameters.Refresh();
            }
            // Reassigning the same node reruns the whole setter, which reloads the rows and resets
            // the labels and button states.
            this.NodeProperty = this._currentNode;
        }

        private void toolBtnUp_Click(object sender, EventArgs e)
        {
            // Up is enabled only at Level 2 or deeper, so Parent is a node of Level 1 or more here
            // and the level-0 root is never shown.
            if (this._currentNode != null)
            {
                this.NodeProperty = this._currentNode.Parent;
            }
        }

        private void toolMenuList_Click(object sender, EventArgs e)
        {
            this.listView.View = System.Windows.Forms.View.List;
        }

        private void toolMenuView_Click(object sender, EventArgs e)
        {
            this.listView.View = System.Windows.Forms.View.Details;
        }

        /// <summary>
        /// Builds the path by prepending each node's text and a backslash while walking up, and
        /// stops after the Level 1 node. For C (level 3) under B under A (level 1), the label reads
        /// "C\", then "B\C\", then "A\B\C\". The caller must clear the label first, because text is
        /// only inserted.
        /// </summary>
        private void TreeCurrLocation(TreeNode currNode, Label currInfo)
        {
            if (currNode != null)
            {
                currInfo.Text = currInfo.Text.Insert(0, string.Format("{0}\\", currNode.Text));
                if (currNode.Level != 1)
                {
                    this.TreeCurrLocation(currNode.Parent, currInfo);
                }
            }
        }

        /// <summary>
        /// Entry point for the form. The setter reads value.Text and value.Nodes at once, so it
        /// needs a non-null node. _currentNode is updated last, after the UI reflects the new node.
        /// </summary>
        public TreeNode NodeProperty
        {
            get
            {
                return this._currentNode;
            }
            set
            {
                this.labCurrentInfo.Text = "";
                this.labTitle.Text = value.Text;
                this.labItemCount.Text = string.Format("{0}个项目", value.Nodes.Count);
                this.TreeCurrLocation(value, this.labCurrentInfo);
                this.ListViewLoad(value);
                // Rewrites labItemCount in the selection format and disables the build buttons,
                // because the freshly loaded list has no selection.
                this.listView_ItemSelectionChanged(null, null);
                this.toolBtnUp.Enabled = value.Level > 1;
                // Refresh is offered only for tagged nodes; its handler refreshes Table, View and
                // StoredProcedure tags and otherwise just reloads.
                this.toolBtnRefresh.Enabled = value.Tag != null;
                this._currentNode = value;
            }
        }
    }
}
