using System.Text;
using System.Windows.Forms;
using MeldeLia.Controls.Form.TextEditor;
using MeldeLia.Tools.Developer.Other;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    public class CodeFormTests
    {
        [Fact]
        public void CodeTabShowsTheScriptUnderTheTitleOfItsType()
        {
            // Titles pair with types by index. StoredProcedure and TSQL both expect
            // CreateScript.sql, so the title alone does not tell those two apart.
            string[] titles = { "Entity.cs", "Action.xml", "CreateScript.sql", "CreateScript.sql" };
            ScriptType[] types = { ScriptType.CSharp, ScriptType.ActionConfig, ScriptType.StoredProcedure, ScriptType.TSQL };
            for (int i = 0; i < types.Length; i++)
            {
                using (CodeForm form = new CodeForm(types[i], new StringBuilder("script " + i)))
                {
                    Assert.Equal(titles[i], form.Text);
                    Assert.Equal("script " + i, Reflect.Get<TextEditorControl>(form, "textEditorControl").Document.TextContent);
                }
            }
        }

        [Fact]
        public void CutThenPasteAtTheCaretUndoAndRedoKeepTheTextRight()
        {
            using (CodeForm form = new CodeForm(ScriptType.TSQL, new StringBuilder("ORDER BY x, y")))
            {
                form.Show();
                TextEditorControl editor = Reflect.Get<TextEditorControl>(form, "textEditorControl");
                TextBox box = (TextBox)editor.Controls[0];

                // Offset 9 with length 3 covers "x, ", which leaves "ORDER BY y". A caret at 10 is
                // then past the final y, so the pasted text is appended there.
                box.Select(9, 3);
                Reflect.Click(form, "toolBtnCut_Click");
                Assert.Equal("ORDER BY y", editor.Document.TextContent);
                box.Select(10, 0);
                Reflect.Click(form, "toolBtnPaste_Click");
                Assert.Equal("ORDER BY yx, ", editor.Document.TextContent);

                // The expected text holds only if the cut and the paste each add one undo step:
                // two undos go back over the paste and then the cut, and two redos replay both.
                Reflect.Click(form, "toolBtnUndo_Click");
                Reflect.Click(form, "toolBtnUndo_Click");
                Assert.Equal("ORDER BY x, y", editor.Document.TextContent);
                Reflect.Click(form, "toolBtnRedo_Click");
                Reflect.Click(form, "toolBtnRedo_Click");
                Assert.Equal("ORDER BY yx, ", editor.Document.TextContent);
            }
        }
    }
}
