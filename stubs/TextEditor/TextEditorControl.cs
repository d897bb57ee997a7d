// Stand-in for the MeldeLia text editor control (TextEditorControl), built on a Windows Forms
// TextBox. Syntax colouring is not rebuilt: the highlighting strategy only keeps its name.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using MeldeLia.Controls.Form.TextEditor.Document;

namespace MeldeLia.Controls.Form.TextEditor
{
    /// <summary>
    /// Plain-text editor: a multiline TextBox with multi-step undo/redo and printing.
    /// </summary>
    public class TextEditorControl : UserControl
    {
        private readonly TextBox textBox;
        private readonly Stack<Snapshot> undoStack = new Stack<Snapshot>();
        private readonly Stack<Snapshot> redoStack = new Stack<Snapshot>();
        private Snapshot current = new Snapshot(string.Empty, 0);
        private bool restoring;
        private string[] printLines;
        private int printLine;

        public TextEditorControl()
        {
            Font = new Font(FontFamily.GenericMonospace, 10F);
            textBox = new TextBox();
            textBox.Multiline = true;
            textBox.WordWrap = false;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.AcceptsReturn = true;
            textBox.AcceptsTab = true;
            textBox.HideSelection = false;
            textBox.MaxLength = 0;
            textBox.BorderStyle = BorderStyle.None;
            textBox.Dock = DockStyle.Fill;
            textBox.TextChanged += delegate { RecordChange(); };
            textBox.KeyDown += TextBox_KeyDown;
            Controls.Add(textBox);

            Encoding = Encoding.Default;
            Document = new TextDocument(this);
            ActiveTextAreaControl = new TextAreaControl(this);
            PrintDocument = new PrintDocument();
            PrintDocument.BeginPrint += PrintDocument_BeginPrint;
            PrintDocument.PrintPage += PrintDocument_PrintPage;
        }

        // Plain settings: kept, with no effect on the plain text box.
        public Encoding Encoding { get; set; }
        public IndentStyle IndentStyle { get; set; }
        public bool IsIconBarVisible { get; set; }
        public bool ShowEOLMarkers { get; set; }
        public bool ShowInvalidLines { get; set; }
        public bool ShowMatchingBracket { get; set; }
        public bool ShowSpaces { get; set; }
        public bool ShowTabs { get; set; }
        public bool ShowVRuler { get; set; }

        public TextDocument Document { get; private set; }
        public TextAreaControl ActiveTextAreaControl { get; private set; }

        /// <summary>
        /// Prints the document's text page by page with the control's font.
        /// </summary>
        public PrintDocument PrintDocument { get; private set; }

        internal TextBox TextBox
        {
            get { return textBox; }
        }

        public void Undo()
        {
            if (undoStack.Count > 0)
            {
                redoStack.Push(current);
                Restore(undoStack.Pop());
            }
        }

        public void Redo()
        {
            if (redoStack.Count > 0)
            {
                undoStack.Push(current);
                Restore(redoStack.Pop());
            }
        }

        /// <summary>
        /// Takes a snapshot (text and caret) when the text differs from the last one.
        /// </summary>
        internal void RecordChange()
        {
            string text = textBox.Text;
            if (restoring || text == current.Text)
            {
                return;
            }
            undoStack.Push(current);
            redoStack.Clear();
            current = new Snapshot(text, textBox.SelectionStart);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                PrintDocument.Dispose();
            }
            base.Dispose(disposing);
        }

        private void Restore(Snapshot snapshot)
        {
            current = snapshot;
            restoring = true;
            try
            {
                textBox.Text = snapshot.Text;
                textBox.Select(Math.Min(snapshot.Caret, textBox.TextLength), 0);
            }
            finally
            {
                restoring = false;
            }
            textBox.ScrollToCaret();
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The text box's own undo is one step only; use the snapshot stacks instead.
            if (e.Control && (e.KeyCode == Keys.Z || e.KeyCode == Keys.Y))
            {
                if (e.KeyCode == Keys.Z && !e.Shift)
                {
                    Undo();
                }
                else
                {
                    Redo();
                }
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            printLines = textBox.Text.Replace("\r\n", "\n").Replace("\t", "    ").Split('\n');
            printLine = 0;
        }

        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Works in points, with the line height measured on the printer graphics: Mono's
            // printer graphics place and measure text in points whatever the page unit.
            Graphics g = e.Graphics;
            g.PageUnit = GraphicsUnit.Point;
            Rectangle margins = e.MarginBounds;
            RectangleF area = new RectangleF(margins.Left * 0.72F, margins.Top * 0.72F, margins.Width * 0.72F, margins.Height * 0.72F);
            float lineHeight = Math.Max(Font.GetHeight(g), g.MeasureString("Ag", Font).Height);
            float y = area.Top;
            // Long lines are cut at the margin, not wrapped.
            g.SetClip(area);
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            {
                // At least one line per page, so a tiny page cannot stall the job.
                do
                {
                    g.DrawString(printLines[printLine], Font, Brushes.Black, area.Left, y, format);
                    printLine++;
                    y += lineHeight;
                }
                while (printLine < printLines.Length && y + lineHeight <= area.Bottom);
            }
            e.HasMorePages = printLine < printLines.Length;
        }

        private class Snapshot
        {
            public readonly string Text;
            public readonly int Caret;

            public Snapshot(string text, int caret)
            {
                Text = text;
                Caret = caret;
            }
        }
    }

    /// <summary>
    /// The editing area: its selection and caret are the text box's.
    /// </summary>
    public class TextAreaControl
    {
        internal TextAreaControl(TextEditorControl editor)
        {
            SelectionManager = new SelectionManager(editor);
            Caret = new Caret(editor.TextBox);
        }

        public SelectionManager SelectionManager { get; private set; }
        public Caret Caret { get; private set; }
    }

    public class SelectionManager
    {
        private readonly TextEditorControl editor;

        internal SelectionManager(TextEditorControl editor)
        {
            this.editor = editor;
        }

        /// <summary>
        /// One entry when text is selected, none otherwise.
        /// </summary>
        public IList<Selection> SelectionCollection
        {
            get
            {
                List<Selection> list = new List<Selection>();
                TextBox textBox = editor.TextBox;
                if (textBox.SelectionLength > 0)
                {
                    list.Add(new Selection(textBox.SelectionStart, textBox.SelectionLength));
                }
                return list.AsReadOnly();
            }
        }

        public string SelectedText
        {
            get { return editor.TextBox.SelectedText; }
        }

        public void RemoveSelectedText()
        {
            if (editor.TextBox.SelectionLength > 0)
            {
                editor.TextBox.SelectedText = string.Empty;
                editor.RecordChange();
            }
        }
    }

    public class Selection
    {
        internal Selection(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; private set; }
        public int Length { get; private set; }
    }

    public class Caret
    {
        private readonly TextBox textBox;

        internal Caret(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public int Offset
        {
            get { return textBox.SelectionStart; }
        }
    }
}
