// Stand-ins for the console framework's navigation panels, action links and page header.
using System.Drawing;
using System.Windows.Forms;

namespace LandetroAppFramework.UI
{
    public class ActionLinkLabel : LinkLabel
    {
        public bool StartsGroup { get; set; }
    }

    /// <summary>
    /// A titled panel that stacks its action links under the title.
    /// </summary>
    public class ActionsNavigationPanel : Panel
    {
        public Control.ControlCollection ActionsList
        {
            get { return Controls; }
        }

        protected virtual int TitleHeight
        {
            get { return Font.Height + 10; }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            int top = TitleHeight;
            foreach (Control link in ActionsList)
            {
                link.SetBounds(14, top, Width - 20, link.PreferredSize.Height);
                top += link.Height + 4;
            }
            Height = top + 6;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                e.Graphics.DrawString(Text, bold, SystemBrushes.ControlText, 6, 4);
            }
        }
    }
}

namespace LandetroAppFramework.UI_Controls
{
    public class ActionsNavigationPanelEx : LandetroAppFramework.UI.ActionsNavigationPanel
    {
        public Image Image { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Image != null)
            {
                e.Graphics.DrawImage(Image, Width - Image.Width - 4, 4);
            }
            base.OnPaint(e);
        }
    }
}

namespace gfiappframeworkex
{
    /// <summary>
    /// The page header: image, title and description.
    /// </summary>
    public class PageHeaderEx : Control
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public Image ImageMain { get; set; }
        public Font TitleFont { get; set; }
        public Font DescriptionFont { get; set; }
        public Color TitleColor { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            int left = 8;
            if (ImageMain != null)
            {
                e.Graphics.DrawImage(ImageMain, 6, 6);
                left += ImageMain.Width + 6;
            }
            using (Brush brush = new SolidBrush(TitleColor))
            {
                e.Graphics.DrawString(Title, TitleFont ?? Font, brush, left, 6);
            }
            e.Graphics.DrawString(Description, DescriptionFont ?? Font, SystemBrushes.GrayText, left, 32);
        }
    }
}
