/*
 * Tests project folder creation and template file handling in a fresh temporary directory for each
 * test; the constructor creates it and Dispose deletes it recursively. The Tree helper lists every
 * file and folder below a root as sorted, slash-separated relative paths, so two trees compare as
 * plain string arrays. One test builds folders from the template tree that ProjectCreateForm loads
 * and checks them against paths read from ProjectTemplate.xml. The others cover LoadXml failures,
 * saving an edited tree back, and CopyDirectory.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using MeldeLia.Tools.Developer.Components;
using MeldeLia.Tools.Developer.Other;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    public class ProjectCreateTests : IDisposable
    {
        /// <summary>
        /// The N format gives 32 hex digits without hyphens, so each test instance gets its own
        /// folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "project-" + Guid.NewGuid().ToString("N"));

        public ProjectCreateTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string[] Tree(string root)
        {
            // Substring drops the root and its separator. Ordinal sorting makes the order
            // independent of culture and of the order the file system returns entries.
            return Directory.GetFileSystemEntries(root, "*", SearchOption.AllDirectories)
                .Select(p => p.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
                .OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void CreateJobMakesExactlyTheTemplatesFolders()
        {
            XmlTreeview tree = Reflect.Get<XmlTreeview>(new ProjectCreateForm(), "xmlTreeview");
            Assert.Equal("项目", tree.Nodes[0].Text);
            Assert.Equal("需求", tree.Nodes[0].Nodes[0].Nodes[0].Text);

            Assert.True(FileSystem.CreateDirectory(_dir, tree.GetTreeNodeXml(tree.Nodes[0])));

            XmlDocument template = new XmlDocument();
            template.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProjectTemplate.xml"));
            // Every element below the root becomes the path of name attributes from the root's
            // children down to itself; for <project><folder name="a"><folder
            // name="b"/></folder></project> this gives a and a/b.
            string[] expected = template.DocumentElement.SelectNodes("//*[parent::*]").Cast<XmlElement>()
                .Select(e => string.Join("/", e.SelectNodes("ancestor-or-self::*[parent::*]/@name").Cast<XmlAttribute>().Select(a => a.Value)))
                .OrderBy(p => p, StringComparer.Ordinal).ToArray();
            Assert.Equal(expected, Tree(_dir));
        }

        [Fact]
        public void LoadXmlReportsMissingAndBrokenFiles()
        {
            XmlTreeview tree = new XmlTreeview();
            Assert.False(tree.LoadXml(Path.Combine(_dir, "missing.xml")));
            // A missing file is reported as the FileNotFoundException itself, while a malformed
            // one carries its XmlException as the inner exception.
            Assert.IsType<FileNotFoundException>(tree.Error);

            string broken = Path.Combine(_dir, "broken.xml");
            File.WriteAllText(broken, "<project name=\"a\"><folder>");
            // Cleared so the next assertion sees the error from the broken file, not the one left
            // over from the missing file.
            tree.Error = null;
            Assert.False(tree.LoadXml(broken));
            Assert.IsType<XmlException>(tree.Error.InnerException);
            // A failed load leaves the tree with no nodes.
            Assert.Empty(tree.Nodes);
        }

        [Fact]
        public void SaveXmlToDiskWritesTheEditedTreeBack()
        {
            string path = Path.Combine(_dir, "template.xml");
            File.WriteAllText(path, "<project name=\"p\"><folder name=\"a\"><folder name=\"b\" /></folder><folder name=\"c\">text</folder></project>");
            XmlTreeview tree = new XmlTreeview();
            tree.TreeNodeTextSource = TreeNodeTextSources.XmlNodeAttribute;
            tree.XmlAttributeName = "name";
            Assert.True(tree.LoadXml(path));
            // Nodes[0].Nodes[0].Nodes[0] is folder b inside folder a under the project root.
            tree.SetTreeNodeAttribute(tree.Nodes[0].Nodes[0].Nodes[0], "name", "renamed");

            Assert.True(tree.SaveXmlToDisk(path));
            XmlDocument saved = new XmlDocument();
            saved.Load(path);
            Assert.Equal("renamed", saved.SelectSingleNode("/project/folder[@name='a']/folder/@name").Value);
            Assert.Equal("text", saved.SelectSingleNode("/project/folder[@name='c']").InnerText);
            // The document's only text is the one inside folder c, so saving added no copies of
            // it.
            Assert.Equal("text", saved.DocumentElement.InnerText);

            // A root without child elements is saved as it is, with no copy of itself inside.
            File.WriteAllText(path, "<project name=\"p\">text</project>");
            // Reloads the same tree instance from the rewritten file.
            Assert.True(tree.LoadXml(path));
            Assert.True(tree.SaveXmlToDisk(path));
            saved.Load(path);
            Assert.Equal("<project name=\"p\">text</project>", saved.DocumentElement.OuterXml);
        }

        [Fact]
        public void CopyDirectoryCopiesNestedFoldersAndFiles()
        {
            string src = Path.Combine(_dir, "src");
            Directory.CreateDirectory(Path.Combine(src, "a", "b"));
            File.WriteAllText(Path.Combine(src, "a", "b", "f.txt"), "content");
            File.WriteAllText(Path.Combine(src, "g.txt"), "top");

            FileSystem.CopyDirectory(src, Path.Combine(_dir, "dst"));
            // Source and destination must list the same relative entries, and the nested file
            // keeps its content.
            Assert.Equal(Tree(src), Tree(Path.Combine(_dir, "dst")));
            Assert.Equal("content", File.ReadAllText(Path.Combine(_dir, "dst", "a", "b", "f.txt")));
        }
    }
}
