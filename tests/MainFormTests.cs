/*
 * Checks that the code statistics tool tab comes back at most once from its menu item after being
 * closed, and that the about box labels carry fixed expected texts.
 */
using System.Windows.Forms;
using MeldeLia.Tools.Developer.Components;
using MeldeLia.Tools.Developer.Other;
using Xunit;

namespace MeldeLia.Tools.Developer.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void ClosedToolTabComesBackOnceFromItsMenuItem()
        {
            using (MainForm main = new MainForm())
            {
                main.Show();
                Application.DoEvents();
                MdiTabControl.TabControl tabs = Reflect.Get<MdiTabControl.TabControl>(main, "tabMain");
                // The main form opens with three tabs, one of them the code statistics form.
                Assert.Equal(3, tabs.TabPages.Count);
                CodeStatForm first = Reflect.Get<CodeStatForm>(main, "_codeStatForm");

                Reflect.Click(main, "toolMenuCodeStat_Click");
                // While that form is still open, the menu item adds no tab.
                Assert.Equal(3, tabs.TabPages.Count);

                first.Close();
                Application.DoEvents();
                // Closing the form disposes it and removes its tab, which leaves two.
                Assert.True(first.IsDisposed);
                Assert.Equal(2, tabs.TabPages.Count);

                Reflect.Click(main, "toolMenuCodeStat_Click");
                Reflect.Click(main, "toolMenuCodeStat_Click");
                // Two clicks after the close give exactly one new tab, and the field now holds a
                // live form.
                Assert.Equal(3, tabs.TabPages.Count);
                Assert.False(Reflect.Get<CodeStatForm>(main, "_codeStatForm").IsDisposed);
            }
        }

        [Fact]
        public void AboutShowsProductVersionFrameworkCopyrightAndCompany()
        {
            using (AboutForm about = new AboutForm())
            {
                Assert.Equal("Developer Assistant", Reflect.Get<Label>(about, "labName").Text);
                Assert.Equal("1.0.0.0", Reflect.Get<Label>(about, "labVersion").Text);
                Assert.StartsWith("v4.0", Reflect.Get<Label>(about, "labFramework").Text);
                Assert.Equal("Copyright © MeldeLia 2026  保留所有权利", Reflect.Get<Label>(about, "labCopyright").Text);
                Assert.Equal("MeldeLia", Reflect.Get<Label>(about, "labCompany").Text);
            }
        }
    }
}
