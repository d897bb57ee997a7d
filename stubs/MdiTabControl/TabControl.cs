// Stand-in for the MdiTabControl library's TabControl (forms shown as tabs), built on Windows
// Forms' TabControl. Only what MainForm uses is here; the look properties are simply kept.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MdiTabControl
{
    public class TabControl : UserControl
    {
        public enum TabAlignment { Top, Bottom }

        public enum Weight { Soft, Medium, Strong }

        public enum FlowDirection { LeftToRight, RightToLeft }

        private readonly System.Windows.Forms.TabControl _tabs = new System.Windows.Forms.TabControl();
        private readonly Button _closeButton = new Button();
        private readonly TabPageCollection _tabPages;
        private TabAlignment _alignment = TabAlignment.Top;

        public TabControl()
        {
            _tabPages = new TabPageCollection(this);
            // The tabs leave a narrow column on the right for the close button, so it hides no tab.
            _tabs.Dock = DockStyle.Fill;
            Padding = new Padding(0, 0, 22, 0);
            _tabs.Multiline = true;
            // Mono draws no text on a button this small, so the "×" is painted as two lines.
            _closeButton.AccessibleName = "关闭";
            _closeButton.FlatStyle = FlatStyle.Flat;
            _closeButton.FlatAppearance.BorderSize = 0;
            _closeButton.Size = new Size(20, 18);
            _closeButton.Paint += PaintCross;
            _closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            _closeButton.Location = new Point(Width - _closeButton.Width - 1, 2);
            _closeButton.TabStop = false;
            _closeButton.Enabled = false;
            _closeButton.Click += (sender, e) => CloseSelectedTab();
            new ToolTip().SetToolTip(_closeButton, "关闭");
            Controls.Add(_tabs);
            Controls.Add(_closeButton);
            _closeButton.BringToFront();
        }

        public TabAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
                _tabs.Alignment = value == TabAlignment.Bottom
                    ? System.Windows.Forms.TabAlignment.Bottom : System.Windows.Forms.TabAlignment.Top;
            }
        }

        /// <summary>
        /// These look properties are only stored, and nothing in this stub reads them, whereas the
        /// MdiTabControl library draws its tabs and close buttons with them.
        /// </summary>
        public ToolStripRenderer MenuRenderer { get; set; }
        public SmoothingMode SmoothingMode { get; set; }
        public Weight TabBorderEnhanceWeight { get; set; }
        public Image TabCloseButtonImage { get; set; }
        public Image TabCloseButtonImageDisabled { get; set; }
        public Image TabCloseButtonImageHot { get; set; }
        public int TabHeight { get; set; }
        public int TabMinimumWidth { get; set; }
        public FlowDirection TabsDirection { get; set; }

        public TabPageCollection TabPages
        {
            get { return _tabPages; }
        }

        /// <summary>Closes the form on the selected tab; its tab goes once the form is disposed.</summary>
        private void CloseSelectedTab()
        {
            TabPage page = _tabs.SelectedTab;
            if (page != null && page.Tag is Form)
            {
                ((Form)page.Tag).Close();
            }
        }

        private void PaintCross(object sender, PaintEventArgs e)
        {
            int x = _closeButton.Width / 2, y = _closeButton.Height / 2;
            Color color = _closeButton.Enabled ? ForeColor : SystemColors.GrayText;
            using (Pen pen = new Pen(color, 1.6f))
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.DrawLine(pen, x - 4, y - 4, x + 4, y + 4);
                e.Graphics.DrawLine(pen, x - 4, y + 4, x + 4, y - 4);
            }
        }

        private void AddForm(Form form)
        {
            TabPage page = new TabPage(form.Text);
            page.Tag = form;
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            page.Controls.Add(form);
            form.TextChanged += (sender, e) => page.Text = form.Text;
            form.Disposed += (sender, e) => RemovePage(page);
            _tabs.TabPages.Add(page);
            _tabs.SelectedTab = page;
            form.Show();
            _closeButton.Enabled = true;
        }

        private void RemovePage(TabPage page)
        {
            if (IsDisposed || Disposing || _tabs.IsDisposed)
            {
                return;
            }
            _tabs.TabPages.Remove(page);
            page.Dispose();
            // Mono leaves the page that becomes selected hidden, so it is shown here.
            if (_tabs.SelectedTab != null)
            {
                _tabs.SelectedTab.Show();
            }
            _closeButton.Enabled = _tabs.TabPages.Count > 0;
        }

        public class TabPageCollection
        {
            private readonly TabControl _owner;

            internal TabPageCollection(TabControl owner)
            {
                _owner = owner;
            }

            public int Count
            {
                get { return _owner._tabs.TabPages.Count; }
            }

            public void Add(Form form)
            {
                _owner.AddForm(form);
            }
        }
    }
}
