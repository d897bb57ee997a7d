// Stand-in for the document side of the MeldeLia text editor control (TextEditorControl),
// built on a Windows Forms TextBox. Syntax colouring is not rebuilt: a highlighting strategy
// only keeps the name it was asked for.
using System.Windows.Forms;

namespace MeldeLia.Controls.Form.TextEditor.Document
{
    public enum IndentStyle
    {
        None,
        Auto,
        Smart
    }

    /// <summary>
    /// The editor's text, read from and written to its text box; every change is an undo step.
    /// </summary>
    public class TextDocument
    {
        private readonly TextEditorControl editor;

        internal TextDocument(TextEditorControl editor)
        {
            this.editor = editor;
        }

        public HighlightingStrategy HighlightingStrategy { get; set; }

        public string TextContent
        {
            get { return editor.TextBox.Text; }
            set
            {
                editor.TextBox.Text = value ?? string.Empty;
                // The caret starts at the top, so the first focus does not select the whole text.
                editor.TextBox.Select(0, 0);
                editor.RecordChange();
            }
        }

        /// <summary>
        /// Inserts text at offset and leaves the caret after it.
        /// </summary>
        public void Insert(int offset, string text)
        {
            TextBox textBox = editor.TextBox;
            textBox.Select(offset, 0);
            textBox.SelectedText = text ?? string.Empty;
            editor.RecordChange();
        }
    }

    public class HighlightingStrategy
    {
        internal HighlightingStrategy(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public static class HighlightingStrategyFactory
    {
        /// <summary>
        /// Returns a strategy that only records the name asked for ("C#", "TSQL", "XML").
        /// </summary>
        public static HighlightingStrategy CreateHighlightingStrategy(string name)
        {
            return new HighlightingStrategy(name);
        }
    }
}
