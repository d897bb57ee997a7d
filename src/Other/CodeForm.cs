/*
 * A code window whose toolbar drives a syntax-highlighting text editor: open, save, print,
 * clipboard, undo and redo. The script-type constructor picks a default file name, highlighting
 * mode and icon and loads the supplied text; that name (currScript) later supplies the save
 * dialog's default name and the extension used in both file dialogs' filters. currSavePath
 * remembers the file last opened or saved, so Save writes there directly while that file still
 * exists. Errors from file and print actions are shown in a message box instead of being thrown.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MeldeLia.Controls.Form.TextEditor.Document;

namespace MeldeLia.Tools.Developer.Other
{
    public class CodeForm : Form
    {
        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip;
        private ToolStripButton toolBtnOpen;
        private ToolStripButton toolBtnSave;
        private ToolStripButton toolBtnPrint;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton toolBtnCut;
        private ToolStripButton toolBtnCopy;
        private ToolStripButton toolBtnPaste;
        private MeldeLia.Controls.Form.TextEditor.TextEditorControl textEditorControl;
        private GroupBox groupBox;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolBtnUndo;
        private ToolStripButton toolBtnRedo;
        /// <summary>
        /// Default file name; its extension filters the open and save dialogs.
        /// </summary>
        private string currScript;
        /// <summary>
        /// Null until a file is opened or saved; Save asks for a path while it is null or the file
        /// is gone.
        /// </summary>
        private string currSavePath;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeForm));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.toolBtnOpen = new System.Windows.Forms.ToolStripButton();
            this.toolBtnSave = new System.Windows.Forms.ToolStripButton();
            this.toolBtnPrint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnCut = new System.Windows.Forms.ToolStripButton();
            this.toolBtnCopy = new System.Windows.Forms.ToolStripButton();
            this.toolBtnPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolBtnUndo = new System.Windows.Forms.ToolStripButton();
            this.toolBtnRedo = new System.Windows.Forms.ToolStripButton();
            this.textEditorControl = new MeldeLia.Controls.Form.TextEditor.TextEditorControl();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.toolStrip.SuspendLayout();
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBtnOpen,
            this.toolBtnSave,
            this.toolBtnPrint,
            this.toolStripSeparator,
            this.toolBtnCut,
            this.toolBtnCopy,
            this.toolBtnPaste,
            this.toolStripSeparator1,
            this.toolBtnUndo,
            this.toolBtnRedo});
            this.toolStrip.Location = new System.Drawing.Point(0, 0);
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.Size = new System.Drawing.Size(474, 25);
            this.toolStrip.TabIndex = 0;
            this.toolStrip.Text = "toolStrip";
            // 
            // toolBtnOpen
            // 
            this.toolBtnOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnOpen.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnOpen.Image")));
            this.toolBtnOpen.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnOpen.Name = "toolBtnOpen";
            this.toolBtnOpen.Size = new System.Drawing.Size(23, 22);
            this.toolBtnOpen.Text = "打开(&O)";
            this.toolBtnOpen.Click += new System.EventHandler(this.toolBtnOpen_Click);
            // 
            // toolBtnSave
            // 
            this.toolBtnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnSave.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnSave.Image")));
            this.toolBtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnSave.Name = "toolBtnSave";
            this.toolBtnSave.Size = new System.Drawing.Size(23, 22);
            this.toolBtnSave.Text = "保存(&S)";
            this.toolBtnSave.Click += new System.EventHandler(this.toolBtnSave_Click);
            // 
            // toolBtnPrint
            // 
            this.toolBtnPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnPrint.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnPrint.Image")));
            this.toolBtnPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnPrint.Name = "toolBtnPrint";
            this.toolBtnPrint.Size = new System.Drawing.Size(23, 22);
            this.toolBtnPrint.Text = "打印(&P)";
            this.toolBtnPrint.Click += new System.EventHandler(this.toolBtnPrint_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Name = "toolStripSeparator";
            this.toolStripSeparator.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBtnCut
            // 
            this.toolBtnCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnCut.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnCut.Image")));
            this.toolBtnCut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnCut.Name = "toolBtnCut";
            this.toolBtnCut.Size = new System.Drawing.Size(23, 22);
            this.toolBtnCut.Text = "剪切(&U)";
            this.toolBtnCut.Click += new System.EventHandler(this.toolBtnCut_Click);
            // 
            // toolBtnCopy
            // 
            this.toolBtnCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnCopy.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnCopy.Image")));
            this.toolBtnCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnCopy.Name = "toolBtnCopy";
            this.toolBtnCopy.Size = new System.Drawing.Size(23, 22);
            this.toolBtnCopy.Text = "复制(&C)";
            this.toolBtnCopy.Click += new System.EventHandler(this.toolBtnCopy_Click);
            // 
            // toolBtnPaste
            // 
            this.toolBtnPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnPaste.Image = ((System.Drawing.Image)(resources.GetObject("toolBtnPaste.Image")));
            this.toolBtnPaste.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnPaste.Name = "toolBtnPaste";
            this.toolBtnPaste.Size = new System.Drawing.Size(23, 22);
            this.toolBtnPaste.Text = "粘贴(&P)";
            this.toolBtnPaste.Click += new System.EventHandler(this.toolBtnPaste_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolBtnUndo
            // 
            this.toolBtnUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnUndo.Image = global::MeldeLia.Tools.Developer.Properties.Resources.undo;
            this.toolBtnUndo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnUndo.Name = "toolBtnUndo";
            this.toolBtnUndo.Size = new System.Drawing.Size(23, 22);
            this.toolBtnUndo.Text = "上一步";
            this.toolBtnUndo.Click += new System.EventHandler(this.toolBtnUndo_Click);
            // 
            // toolBtnRedo
            // 
            this.toolBtnRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtnRedo.Image = global::MeldeLia.Tools.Developer.Properties.Resources.redo;
            this.toolBtnRedo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtnRedo.Name = "toolBtnRedo";
            this.toolBtnRedo.Size = new System.Drawing.Size(23, 22);
            this.toolBtnRedo.Text = "下一步";
            this.toolBtnRedo.Click += new System.EventHandler(this.toolBtnRedo_Click);
            // 
            // textEditorControl
            // 
            this.textEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditorControl.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.textEditorControl.Encoding = ((System.Text.Encoding)(resources.GetObject("textEditorControl.Encoding")));
            this.textEditorControl.IndentStyle = MeldeLia.Controls.Form.TextEditor.Document.IndentStyle.None;
            this.textEditorControl.IsIconBarVisible = false;
            this.textEditorControl.Location = new System.Drawing.Point(3, 10);
            this.textEditorControl.Name = "textEditorControl";
            this.textEditorControl.ShowEOLMarkers = true;
            this.textEditorControl.ShowInvalidLines = false;
            this.textEditorControl.ShowMatchingBracket = false;
            this.textEditorControl.ShowSpaces = true;
            this.textEditorControl.ShowTabs = true;
            this.textEditorControl.ShowVRuler = true;
            this.textEditorControl.Size = new System.Drawing.Size(468, 353);
            this.textEditorControl.TabIndex = 1;
            // 
            // groupBox
            // 
            this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox.Controls.Add(this.textEditorControl);
            this.groupBox.Location = new System.Drawing.Point(0, 19);
            this.groupBox.Name = "groupBox";
            this.groupBox.Size = new System.Drawing.Size(474, 366);
            this.groupBox.TabIndex = 2;
            this.groupBox.TabStop = false;
            // 
            // CodeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(474, 385);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.groupBox);
            this.Name = "CodeForm";
            this.Text = "代码窗体";
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public CodeForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Example: ScriptType.CSharp sets the title "Entity.cs", C# highlighting and the C# icon;
        /// StoredProcedure and TSQL share a case that keeps the default TSQL highlighting; a type
        /// matching no case keeps "Developer.sql", TSQL and the designer icon.
        /// </summary>
        public CodeForm(ScriptType scriptType, StringBuilder sbText)
            : this()
        {
            currScript = "Developer.sql";
            var highlightString = "TSQL";
            switch (scriptType)
            {
                case ScriptType.CSharp:
                    currScript = "Entity.cs";
                    highlightString = "C#";
                    this.Icon = Properties.Resources.codecs1;
                    break;
                case ScriptType.StoredProcedure:
                case ScriptType.TSQL:
                    currScript = "CreateScript.sql";
                    this.Icon = Properties.Resources.sql1;
                    break;
                case ScriptType.ActionConfig:
                    currScript = "Action.xml";
                    highlightString = "XML";
                    this.Icon = Properties.Resources.xml1;
                    break;
            }
            this.Text = currScript;

            textEditorControl.Document.HighlightingStrategy = MeldeLia.Controls.Form.TextEditor.Document.HighlightingStrategyFactory.CreateHighlightingStrategy(highlightString);
            textEditorControl.Document.TextContent = sbText.ToString();

        }

        private void toolBtnOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // With currScript "Entity.cs" the extension is ".cs", giving the filter ".cs文件 |
            // *.cs".
            ofd.Filter = string.Format("{0}文件 | *{0}", Path.GetExtension(currScript));

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    byte[] bt;
                    // The whole file is read into memory and decoded with Encoding.Default, the
                    // same encoding Save writes with, so a file saved here reopens with the same
                    // text.
                    using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open))
                    {
                        bt = new byte[fs.Length];
                        fs.Read(bt, 0, bt.Length);
                    }
                    textEditorControl.Document.TextContent = Encoding.Default.GetString(bt);
                    textEditorControl.Refresh();

                    // Later saves go straight to this file without a dialog.
                    currSavePath = ofd.FileName;
                    this.Text = Path.GetFileName(currSavePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("错误: " + ex.Message);
                }
            }
        }

        private void toolBtnSave_Click(object sender, EventArgs e)
        {
            // A remembered path whose file was deleted falls back to the dialog; cancelling it
            // returns without writing.
            if (currSavePath == null || File.Exists(currSavePath) == false)
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.FileName = currScript;
                sfd.Filter = string.Format("{0}文件 | *{0}", Path.GetExtension(currScript));

                if (sfd.ShowDialog() != DialogResult.OK)
                    return;
                currSavePath = sfd.FileName;
            }

            try
            {
                // FileMode.Create truncates an existing file, so the editor text replaces its
                // whole content.
                using (FileStream fs = new FileStream(currSavePath, FileMode.Create))
                {
                    byte[] bt = Encoding.Default.GetBytes(textEditorControl.Document.TextContent);
                    fs.Write(bt, 0, bt.Length);
                    fs.Flush();
                }

                this.Text = Path.GetFileName(currSavePath);
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误: " + ex.Message);
            }
        }

        private void toolBtnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                PrintDialog dlgPrint = new PrintDialog();
                DialogResult result = dlgPrint.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // The editor's own PrintDocument does the printing with the printer settings
                    // chosen in the dialog.
                    this.textEditorControl.PrintDocument.PrinterSettings = dlgPrint.PrinterSettings;
                    this.textEditorControl.PrintDocument.Print();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误: " + ex.Message);
            }
        }

        private void toolBtnCut_Click(object sender, EventArgs e)
        {
            // Cut and copy do nothing when no text is selected.
            if (textEditorControl.ActiveTextAreaControl.SelectionManager.SelectionCollection.Count > 0)
            {
                System.Windows.Forms.Clipboard.SetText(textEditorControl.ActiveTextAreaControl.SelectionManager.SelectedText);
                textEditorControl.ActiveTextAreaControl.SelectionManager.RemoveSelectedText();
            }
        }

        private void toolBtnCopy_Click(object sender, EventArgs e)
        {
            if (textEditorControl.ActiveTextAreaControl.SelectionManager.SelectionCollection.Count > 0)
            {
                System.Windows.Forms.Clipboard.SetText(textEditorControl.ActiveTextAreaControl.SelectionManager.SelectedText);
            }
        }

        private void toolBtnPaste_Click(object sender, EventArgs e)
        {
            // Selected text is removed first so the paste replaces it; the clipboard text then
            // goes in at the caret offset.
            if (textEditorControl.ActiveTextAreaControl.SelectionManager.SelectionCollection.Count > 0)
            {
                textEditorControl.ActiveTextAreaControl.SelectionManager.RemoveSelectedText();
            }
            int offset = textEditorControl.ActiveTextAreaControl.Caret.Offset;
            textEditorControl.Document.Insert(offset, System.Windows.Forms.Clipboard.GetText());
        }

        private void toolBtnUndo_Click(object sender, EventArgs e)
        {
            textEditorControl.Undo();
        }

        private void toolBtnRedo_Click(object sender, EventArgs e)
        {
            textEditorControl.Redo();
        }
    }
}
