/*
 * Takes a folder, an extension list (initially "*.cs,*.vb") and a date range from its controls,
 * copies them with the shared Simpleton into the CodeFileModel and calls Populate. It then binds
 * the model's FileLineTable to the grid and shows the model's three counts in the labels. The date
 * pickers are enabled only while chkParticularStat is checked, but their values are passed on
 * either way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Components.Brains;
using MeldeLia.Tools.Developer.Components.Model;

namespace MeldeLia.Tools.Developer.Other
{
    /// <summary>
    /// Counts the lines of the files in a folder. The counting rules are the Simpleton's
    /// properties, edited in the property grid.
    /// </summary>
    public class CodeStatForm : Form
    {
        private CodeFileModel _codeFileModel;
        /// <summary>
        /// One instance is both the property grid's selected object and the model's Brain, so edits
        /// made in the grid take effect at the next count.
        /// </summary>
        private Simpleton _simpleton;
        private Label labFolder;
        private TextBox txtFolder;
        private Button btnBrowse;
        private Label labExtension;
        private TextBox txtExtension;
        private PropertyGrid propertyGrid;
        private CheckBox chkParticularStat;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnStat;
        private DataGridView dgvFiles;
        private Label labFileCount;
        private Label labTotalLineCount;
        private Label labSourceLineCount;

        public CodeStatForm()
        {
            InitializeComponent();
            _codeFileModel = new CodeFileModel();
            _simpleton = new Simpleton();
            propertyGrid.SelectedObject = _simpleton;
        }

        private void InitializeComponent()
        {
            labFolder = new Label();
            txtFolder = new TextBox();
            btnBrowse = new Button();
            labExtension = new Label();
            txtExtension = new TextBox();
            propertyGrid = new PropertyGrid();
            chkParticularStat = new CheckBox();
            dtpFrom = new DateTimePicker();
            dtpTo = new DateTimePicker();
            btnStat = new Button();
            dgvFiles = new DataGridView();
            labFileCount = new Label();
            labTotalLineCount = new Label();
            labSourceLineCount = new Label();
            ((System.ComponentModel.ISupportInitialize)dgvFiles).BeginInit();
            SuspendLayout();
            //
            // labFolder
            //
            labFolder.Location = new Point(10, 13);
            labFolder.Name = "labFolder";
            labFolder.Size = new Size(70, 16);
            labFolder.Text = "统计目录：";
            //
            // txtFolder
            //
            txtFolder.Location = new Point(80, 10);
            txtFolder.Name = "txtFolder";
            txtFolder.Size = new Size(150, 21);
            txtFolder.TabIndex = 0;
            //
            // btnBrowse
            //
            btnBrowse.Location = new Point(236, 9);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(75, 23);
            btnBrowse.TabIndex = 1;
            btnBrowse.Text = "浏览...";
            btnBrowse.Click += new EventHandler(btnBrowse_Click);
            //
            // labExtension
            //
            labExtension.Location = new Point(10, 42);
            labExtension.Name = "labExtension";
            labExtension.Size = new Size(70, 16);
            labExtension.Text = "扩展名：";
            //
            // txtExtension
            //
            txtExtension.Location = new Point(80, 39);
            txtExtension.Name = "txtExtension";
            txtExtension.Size = new Size(160, 21);
            txtExtension.TabIndex = 2;
            txtExtension.Text = "*.cs,*.vb";
            //
            // chkParticularStat
            //
            chkParticularStat.Location = new Point(10, 68);
            chkParticularStat.Name = "chkParticularStat";
            chkParticularStat.Size = new Size(80, 20);
            chkParticularStat.TabIndex = 3;
            chkParticularStat.Text = "精细统计";
            chkParticularStat.CheckedChanged += new EventHandler(chkParticularStat_CheckedChanged);
            //
            // dtpFrom
            //
            dtpFrom.Enabled = false;
            dtpFrom.Format = DateTimePickerFormat.Short;
            dtpFrom.Location = new Point(92, 67);
            dtpFrom.Name = "dtpFrom";
            dtpFrom.Size = new Size(100, 21);
            dtpFrom.TabIndex = 4;
            //
            // dtpTo
            //
            dtpTo.Enabled = false;
            dtpTo.Format = DateTimePickerFormat.Short;
            dtpTo.Location = new Point(200, 67);
            dtpTo.Name = "dtpTo";
            dtpTo.Size = new Size(100, 21);
            dtpTo.TabIndex = 5;
            //
            // btnStat
            //
            btnStat.Location = new Point(10, 96);
            btnStat.Name = "btnStat";
            btnStat.Size = new Size(75, 23);
            btnStat.TabIndex = 6;
            btnStat.Text = "统计(&S)";
            btnStat.Click += new EventHandler(btnStat_Click);
            //
            // labFileCount
            //
            labFileCount.Location = new Point(10, 126);
            labFileCount.Name = "labFileCount";
            labFileCount.Size = new Size(100, 16);
            labFileCount.Text = "文件数：0";
            //
            // labTotalLineCount
            //
            labTotalLineCount.Location = new Point(120, 126);
            labTotalLineCount.Name = "labTotalLineCount";
            labTotalLineCount.Size = new Size(120, 16);
            labTotalLineCount.Text = "代码总行数：0";
            //
            // labSourceLineCount
            //
            labSourceLineCount.Location = new Point(250, 126);
            labSourceLineCount.Name = "labSourceLineCount";
            labSourceLineCount.Size = new Size(140, 16);
            labSourceLineCount.Text = "有效代码行数：0";
            //
            // propertyGrid
            //
            propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            propertyGrid.HelpVisible = false;
            propertyGrid.Location = new Point(318, 9);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.Size = new Size(190, 110);
            propertyGrid.TabIndex = 7;
            propertyGrid.ToolbarVisible = false;
            //
            // dgvFiles
            //
            dgvFiles.AllowUserToAddRows = false;
            dgvFiles.AllowUserToDeleteRows = false;
            dgvFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvFiles.Location = new Point(10, 146);
            dgvFiles.Name = "dgvFiles";
            dgvFiles.ReadOnly = true;
            dgvFiles.Size = new Size(498, 243);
            dgvFiles.TabIndex = 8;
            //
            // CodeStatForm
            //
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(518, 399);
            Controls.Add(labFolder);
            Controls.Add(txtFolder);
            Controls.Add(btnBrowse);
            Controls.Add(labExtension);
            Controls.Add(txtExtension);
            Controls.Add(chkParticularStat);
            Controls.Add(dtpFrom);
            Controls.Add(dtpTo);
            Controls.Add(btnStat);
            Controls.Add(labFileCount);
            Controls.Add(labTotalLineCount);
            Controls.Add(labSourceLineCount);
            Controls.Add(propertyGrid);
            Controls.Add(dgvFiles);
            Name = "CodeStatForm";
            Text = "代码统计";
            ((System.ComponentModel.ISupportInitialize)dgvFiles).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            // The dialog opens at the folder already typed in the box, and Cancel leaves the box
            // unchanged.
            fbd.SelectedPath = txtFolder.Text;
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                txtFolder.Text = fbd.SelectedPath;
            }
        }

        private void chkParticularStat_CheckedChanged(object sender, EventArgs e)
        {
            dtpFrom.Enabled = chkParticularStat.Checked;
            dtpTo.Enabled = chkParticularStat.Checked;
        }

        /// <summary>
        /// Each count starts from Clear, so a second count does not add to the first. The date
        /// range covers the whole of both days.
        /// </summary>
        private void btnStat_Click(object sender, EventArgs e)
        {
            try
            {
                _codeFileModel.Clear();
                _codeFileModel.Brain = _simpleton;
                _codeFileModel.Extension = txtExtension.Text;
                _codeFileModel.ParticularStat = chkParticularStat.Checked;
                _codeFileModel.FromTime = dtpFrom.Value.Date;
                // From day D to day E, ToTime is E plus one day minus one tick, that is E at
                // 23:59:59.9999999, so files changed late on E still fall in range.
                _codeFileModel.ToTime = dtpTo.Value.Date.AddDays(1).AddTicks(-1);
                _codeFileModel.Populate(txtFolder.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误: " + ex.Message);
            }
            // This runs after the catch as well, so a failed count still shows whatever the model
            // holds after Clear and any partial Populate.
            dgvFiles.DataSource = _codeFileModel.FileLineTable;
            labFileCount.Text = "文件数：" + _codeFileModel.FileCount;
            labTotalLineCount.Text = "代码总行数：" + _codeFileModel.TotalLineCount;
            labSourceLineCount.Text = "有效代码行数：" + _codeFileModel.SourceLineCount;
        }
    }
}
