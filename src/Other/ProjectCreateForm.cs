/*
 * On opening, the form loads ProjectTemplate.xml from the application's base folder into an
 * XmlTreeview that labels each node by its name attribute. The open button loads another XML file
 * through the same LoadTemplate, which reports failures from the tree view's Error property. The
 * create button passes the target folder text and the XML of the first root node to
 * FileSystem.CreateDirectory, whose true or false result picks the message shown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Components;

namespace MeldeLia.Tools.Developer.Other
{
    /// <summary>
    /// Shows a folder template as a tree and creates its folders under a chosen folder. Each
    /// element of the template names one folder in its name attribute.
    /// </summary>
    public class ProjectCreateForm : Form
    {
        private XmlTreeview xmlTreeview;
        private ImageList imageList;
        private Button btnLoad;
        private Label labTarget;
        private TextBox txtTarget;
        private Button btnBrowse;
        private Button btnCreate;

        public ProjectCreateForm()
        {
            InitializeComponent();
            // A missing or unreadable default template only shows an error box; the form still
            // opens.
            LoadTemplate(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectTemplate.xml"));
        }

        private void InitializeComponent()
        {
            xmlTreeview = new XmlTreeview();
            imageList = new ImageList();
            btnLoad = new Button();
            labTarget = new Label();
            txtTarget = new TextBox();
            btnBrowse = new Button();
            btnCreate = new Button();
            SuspendLayout();
            //
            // imageList
            //
            imageList.Images.Add(Properties.Resources.folder);
            //
            // xmlTreeview
            //
            xmlTreeview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            xmlTreeview.ImageList = imageList;
            xmlTreeview.Location = new Point(10, 68);
            xmlTreeview.Name = "xmlTreeview";
            xmlTreeview.Size = new Size(481, 321);
            xmlTreeview.TabIndex = 5;
            xmlTreeview.TreeNodeTextSource = TreeNodeTextSources.XmlNodeAttribute;
            xmlTreeview.UseStandardImageIndexForSelected = true;
            xmlTreeview.XmlAttributeName = "name";
            //
            // labTarget
            //
            labTarget.Location = new Point(10, 13);
            labTarget.Name = "labTarget";
            labTarget.Size = new Size(70, 16);
            labTarget.Text = "创建位置：";
            //
            // txtTarget
            //
            txtTarget.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtTarget.Location = new Point(80, 10);
            txtTarget.Name = "txtTarget";
            txtTarget.Size = new Size(330, 21);
            txtTarget.TabIndex = 0;
            //
            // btnBrowse
            //
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.Location = new Point(416, 9);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(75, 23);
            btnBrowse.TabIndex = 1;
            btnBrowse.Text = "浏览...";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            //
            // btnLoad
            //
            btnLoad.Location = new Point(10, 39);
            btnLoad.Name = "btnLoad";
            btnLoad.Size = new Size(90, 23);
            btnLoad.TabIndex = 2;
            btnLoad.Text = "打开模板(&O)";
            btnLoad.Click += new EventHandler(btnLoad_Click);
            //
            // btnCreate
            //
            btnCreate.Image = Properties.Resources.newfolder;
            btnCreate.ImageAlign = ContentAlignment.MiddleLeft;
            btnCreate.Location = new Point(106, 39);
            btnCreate.Name = "btnCreate";
            btnCreate.Size = new Size(90, 23);
            btnCreate.TabIndex = 3;
            btnCreate.Text = "创建目录(&C)";
            btnCreate.TextAlign = ContentAlignment.MiddleRight;
            btnCreate.Click += new EventHandler(btnCreate_Click);
            //
            // ProjectCreateForm
            //
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(501, 399);
            Controls.Add(xmlTreeview);
            Controls.Add(labTarget);
            Controls.Add(txtTarget);
            Controls.Add(btnBrowse);
            Controls.Add(btnLoad);
            Controls.Add(btnCreate);
            Name = "ProjectCreateForm";
            Text = "项目目录创建";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// XmlTreeview only ever sets Error, so it is reset before each load.
        /// </summary>
        private void LoadTemplate(string path)
        {
            xmlTreeview.Error = null;
            if (xmlTreeview.LoadXml(path))
            {
                xmlTreeview.ExpandAll();
            }
            else
            {
                MessageBox.Show("错误: " + xmlTreeview.Error.Message);
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "模板文件 | *.xml";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                LoadTemplate(ofd.FileName);
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.SelectedPath = txtTarget.Text;
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                txtTarget.Text = fbd.SelectedPath;
            }
        }

        /// <summary>
        /// The root element is the template itself; its children become the folders.
        /// </summary>
        private void btnCreate_Click(object sender, EventArgs e)
        {
            // The node count is checked first so Nodes[0] is never read on an empty tree. A failed
            // template load and a failed create both end in the same failure message.
            if (xmlTreeview.Nodes.Count > 0 && FileSystem.CreateDirectory(txtTarget.Text, xmlTreeview.GetTreeNodeXml(xmlTreeview.Nodes[0])))
            {
                MessageBox.Show("目录创建成功");
            }
            else
            {
                MessageBox.Show("目录创建失败");
            }
        }
    }
}
