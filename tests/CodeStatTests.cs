/*
 * Tests the line counter in three ways: the statistics form over a temp folder, the Simpleton
 * rules that decide whether one line is source, and the file model's detailed mode with its time
 * window. xUnit makes a new instance for each test, so every test gets a fresh folder tree, and
 * Dispose deletes that tree recursively. Simpleton keeps state between calls, so in the block
 * comment test each assertion depends on the lines fed before it.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Components.Brains;
using MeldeLia.Tools.Developer.Components.Model;
using MeldeLia.Tools.Developer.Other;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    public class CodeStatTests : IDisposable
    {
        /// <summary>
        /// A Guid in "N" format is 32 hex digits with no hyphens, so every folder name is unique
        /// and valid in a path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "codestat-" + Guid.NewGuid().ToString("N"));

        public CodeStatTests()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            File.WriteAllLines(Path.Combine(_dir, "One.cs"), new[] { "using System;", "", "    // note", "class One {}" });
            File.WriteAllLines(Path.Combine(_dir, "sub", "Two.vb"), new[] { "Module Two", "End Module" });
            File.WriteAllLines(Path.Combine(_dir, "sub", "Three.sql"), new[] { "SELECT 1" });
            // Three.sql and skip.txt match neither "*.cs" nor "*.vb", so the form test must leave
            // them out.
            File.WriteAllLines(Path.Combine(_dir, "sub", "skip.txt"), new[] { "not counted" });
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void CountJobListsEachFileWithTotalsAndStartsAfreshEachTime()
        {
            CodeStatForm form = new CodeStatForm();
            Reflect.Get<TextBox>(form, "txtFolder").Text = _dir;
            Reflect.Get<TextBox>(form, "txtExtension").Text = "*.cs,*.vb";
            Reflect.Click(form, "btnStat_Click");
            // The count runs twice and must still show two rows with the same totals, so a second
            // run replaces the earlier results and does not add to them.
            Reflect.Click(form, "btnStat_Click");

            DataTable table = (DataTable)Reflect.Get<DataGridView>(form, "dgvFiles").DataSource;
            Assert.Equal(2, table.Rows.Count);
            // The sub folder is searched first; the indented comment and the blank line are not
            // source under the default rules.
            Assert.Equal("Two.vb", table.Rows[0]["文件名"]);
            Assert.Equal("One.cs", table.Rows[1]["文件名"]);
            // Cells hold the counts as strings. One.cs has 4 lines, of which "using System;" and
            // "class One {}" are source.
            Assert.Equal("4", table.Rows[1]["代码总行数"]);
            Assert.Equal("2", table.Rows[1]["有效代码行数"]);
            Assert.Equal("文件数：2", Reflect.Get<Label>(form, "labFileCount").Text);
            // The label totals add up both files: 4 + 2 = 6 lines in all and 2 + 2 = 4 source
            // lines.
            Assert.Equal("代码总行数：6", Reflect.Get<Label>(form, "labTotalLineCount").Text);
            Assert.Equal("有效代码行数：4", Reflect.Get<Label>(form, "labSourceLineCount").Text);
        }

        [Fact]
        public void EachRuleDecidesWhetherItsKindOfLineCounts()
        {
            string[] lines = { "", "// single", "/// summary", "#region Rules", "#endregion", "    // indented with spaces" };
            // A new Simpleton counts none of these kinds of line. With all four flags turned on
            // below, every one of them counts, including the comment indented with spaces.
            Simpleton off = new Simpleton();
            foreach (string line in lines)
            {
                Assert.False(off.IsSource(line));
            }
            Simpleton on = new Simpleton();
            on.CountBlankLines = true;
            on.CountSingleLineComments = true;
            on.CountXMLSummaries = true;
            on.CountRegions = true;
            foreach (string line in lines)
            {
                Assert.True(on.IsSource(line));
            }
            // With single-line comments off but XML summaries still on, "///" still counts. Such
            // lines are therefore judged by the summary rule, not as plain // comments.
            on.CountSingleLineComments = false;
            Assert.True(on.IsSource("/// summary"));
            Assert.False(on.IsSource("// single"));
        }

        [Fact]
        public void BlockCommentsSpanLinesAndCodeBeforeThemCounts()
        {
            Simpleton brain = new Simpleton();
            Assert.False(brain.IsSource("/* open"));
            Assert.False(brain.IsSource("   inside"));
            Assert.False(brain.IsSource("close */"));
            Assert.True(brain.IsSource("int x;"));
            Assert.False(brain.IsSource("/* one line */"));
            Assert.True(brain.IsSource("int y; /* open"));
            Assert.False(brain.IsSource("still comment"));
            brain.Clear();
            Assert.True(brain.IsSource("int z;"));

            // Once multi-line comments are counted, lines that open or close a block count as
            // source too.
            brain.CountMultiLineComments = true;
            Assert.True(brain.IsSource("/* open"));
            Assert.True(brain.IsSource("close */"));
        }

        [Fact]
        public void DetailedModeCountsSqlAndFiltersOnCreationDate()
        {
            // In the default mode the .sql file is not counted, even with "*.sql" as the
            // extension; only after ParticularStat is set does it count.
            CodeFileModel model = new CodeFileModel();
            model.Brain = new Simpleton();
            model.Extension = "*.sql";
            model.Populate(_dir);
            Assert.Equal(0, model.FileCount);

            model.ParticularStat = true;
            // The constructor wrote Three.sql moments earlier. A window from tomorrow onward
            // leaves it out, one from yesterday to tomorrow takes it in, and its single line
            // "SELECT 1" gives the one source line.
            model.FromTime = DateTime.Now.AddDays(1);
            model.ToTime = DateTime.Now.AddDays(2);
            model.Populate(_dir);
            Assert.Equal(0, model.FileCount);

            model.FromTime = DateTime.Now.AddDays(-1);
            model.ToTime = DateTime.Now.AddDays(1);
            model.Populate(_dir);
            Assert.Equal(1, model.FileCount);
            Assert.Equal(1, model.SourceLineCount);
        }
    }
}
