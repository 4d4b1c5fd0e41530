// Stand-in for the DevExpress controls, a commercial library that no registry here serves: a small
// working replacement on Windows Forms with only the types and members the program uses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public class OpenLinkEventArgs : EventArgs
    {
    }

    public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);
}

namespace DevExpress.XtraEditors
{
    /// <summary>The colours of a disabled link; a change redraws it.</summary>
    public class AppearanceDisabled
    {
        readonly Control owner;
        Color foreColor = SystemColors.GrayText;
        Color backColor = Color.Transparent;

        internal AppearanceDisabled(Control owner)
        {
            this.owner = owner;
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; owner.Invalidate(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; owner.Invalidate(); }
        }
    }

    public class HyperLinkEditProperties
    {
        internal HyperLinkEditProperties(Control owner)
        {
            AppearanceDisabled = new AppearanceDisabled(owner);
        }

        public AppearanceDisabled AppearanceDisabled { get; }
    }

    /// <summary>
    /// Shows its Text as a link; a click raises OpenLink. While disabled it is drawn with the
    /// colours of Properties.AppearanceDisabled.
    /// </summary>
    public class HyperLinkEdit : Control
    {
        public HyperLinkEditProperties Properties { get; }
        public event Controls.OpenLinkEventHandler OpenLink;

        public HyperLinkEdit()
        {
            Properties = new HyperLinkEditProperties(this);
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            Cursor = Cursors.Hand;
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            OpenLink?.Invoke(this, new Controls.OpenLinkEventArgs());
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // A link disabled along with its form (behind a modal box) keeps its own colours.
            bool disabled = !Enabled && (Parent == null || Parent.Enabled);
            if (disabled && Properties.AppearanceDisabled.BackColor != Color.Transparent)
                e.Graphics.Clear(Properties.AppearanceDisabled.BackColor);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle,
                                  disabled ? Properties.AppearanceDisabled.ForeColor : ForeColor, TextFormatFlags.VerticalCenter);
        }
    }

    public class SimpleButton : Button
    {
    }

    /// <summary>A horizontal line across the middle of the control.</summary>
    public class SeparatorControl : Control
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, Height / 2, Width, Height / 2);
        }
    }
}

namespace DevExpress.XtraBars.Navigation
{
    public class NavigationPage : Panel
    {
        public NavigationPage()
        {
            Dock = DockStyle.Fill;
        }
    }

    /// <summary>Shows its SelectedPage alone, filling the frame.</summary>
    public class NavigationFrame : Panel
    {
        NavigationPage selectedPage;

        public NavigationPage SelectedPage
        {
            get { return selectedPage; }
            set
            {
                selectedPage = value;
                foreach (NavigationPage page in Controls.OfType<NavigationPage>())
                    page.Visible = page == value;
            }
        }
    }

    public class TabNavigationPage : TabPage
    {
        internal TabPane Pane;
        bool pageVisible = true;

        /// <summary>False takes the tab out of its pane; true puts it back in its place.</summary>
        public bool PageVisible
        {
            get { return pageVisible; }
            set
            {
                if (value == pageVisible) return;
                pageVisible = value;
                if (value)
                    Pane.TabPages.Insert(Pane.Pages.TakeWhile(p => p != this).Count(p => p.PageVisible), this);
                else
                    Pane.TabPages.Remove(this);
            }
        }
    }

    public class TabPane : TabControl
    {
        internal readonly List<TabNavigationPage> Pages = new List<TabNavigationPage>();

        public TabNavigationPage SelectedPage
        {
            get { return (TabNavigationPage)SelectedTab; }
            set { SelectedTab = value; }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            TabNavigationPage page = (TabNavigationPage)e.Control;
            if (!Pages.Contains(page)) Pages.Add(page);
            page.Pane = this;
        }
    }
}
