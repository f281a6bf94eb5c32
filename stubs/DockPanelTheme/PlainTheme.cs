// Stands in for a DockPanelSuite theme package (ThemeVS2005 and the like, not served): DockPanelSuite 3.1.1 ships
// only the abstract ThemeBase and will not show content until DockPanel.Theme is set. This is the plainest theme:
// system colours, tool-window captions with the title, document tabs with the tab text, splitters and the
// package's own auto-hide window and dock indicator; auto-hide tabs are not drawn and dragging shows no outline.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            Factories f = new Factories();
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.DockWindowFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }

        private class Factories : DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
            DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
            DockPanelExtender.IDockWindowFactory, DockPanelExtender.IDockPaneSplitterControlFactory,
            DockPanelExtender.IWindowSplitterControlFactory, DockPanelExtender.IDockIndicatorFactory,
            DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
            DockPanelExtender.IPanelIndicatorFactory
        {
            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
            public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
            public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new PlainDockWindow(dockPanel, dockState); }
            public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
            public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
            public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) { return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler); }
            public DockOutlineBase CreateDockOutline() { return new Outline(); }
            public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PaneIndicator(); }
            public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PanelIndicator(style); }
        }

        private class PlainDockWindow : DockWindow
        {
            public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
        }

        /// <summary>
        /// The title bar of a tool window: its caption text on the active or inactive caption colour.
        /// </summary>
        private class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() { return Font.Height + 6; }

            protected override void OnRefreshChanges() { Invalidate(); }

            protected override void OnPaint(PaintEventArgs e)
            {
                bool active = DockPane.IsActivated;
                e.Graphics.Clear(active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
                string text = DockPane.ActiveContent == null ? "" : DockPane.ActiveContent.DockHandler.TabText;
                TextRenderer.DrawText(e.Graphics, text, Font, new Rectangle(4, 0, Width - 4, Height),
                    active ? SystemColors.ActiveCaptionText : SystemColors.InactiveCaptionText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
        }

        /// <summary>
        /// Tabs side by side, each as wide as its text; a tool-window pane with one content shows none.
        /// </summary>
        private class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { }

            protected override int MeasureHeight()
            {
                return Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1 ? 0 : Font.Height + 8;
            }

            private Rectangle TabRect(int index)
            {
                int x = 0;
                for (int i = 0; ; i++)
                {
                    int w = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText, Font).Width + 12;
                    if (i == index)
                        return new Rectangle(x, 0, w, Height);
                    x += w;
                }
            }

            protected override void EnsureTabVisible(IDockContent content) { Invalidate(); }
            protected override void OnRefreshChanges() { Invalidate(); }

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                    if (TabRect(i).Contains(point))
                        return i;
                return -1;
            }

            protected override Rectangle GetTabBounds(Tab tab) { return TabRect(Tabs.IndexOf(tab)); }

            public override GraphicsPath GetOutline(int index)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(RectangleToScreen(TabRect(index)));
                return path;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                for (int i = 0; i < Tabs.Count; i++)
                {
                    Rectangle r = TabRect(i);
                    bool selected = Tabs[i].Content == DockPane.ActiveContent;
                    if (selected)
                        e.Graphics.FillRectangle(SystemBrushes.Window, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, r, SystemColors.ControlText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
                }
            }
        }

        /// <summary>
        /// Draws no tabs, so it stays hidden: it spans the whole panel and Mono does not clip it to its region.
        /// </summary>
        private class AutoHideStrip : AutoHideStripBase
        {
            public AutoHideStrip(DockPanel panel) : base(panel) { Visible = false; }

            protected override int MeasureHeight() { return 0; }
            protected override IDockContent HitTest(Point point) { return null; }
            protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
        }

        private class Outline : DockOutlineBase
        {
            protected override void OnShow() { }
            protected override void OnClose() { }
        }

        /// <summary>
        /// The drop target in the middle of a pane while dragging: docks into the pane (Fill).
        /// </summary>
        private class PaneIndicator : Control, DockPanel.IPaneIndicator
        {
            public PaneIndicator()
            {
                Size = new Size(24, 24);
                BackColor = SystemColors.Highlight;
            }

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt)
            {
                return Visible && ClientRectangle.Contains(PointToClient(pt)) ? DockStyle.Fill : DockStyle.None;
            }

            public GraphicsPath DisplayingGraphicsPath
            {
                get
                {
                    GraphicsPath path = new GraphicsPath();
                    path.AddRectangle(ClientRectangle);
                    return path;
                }
            }
        }

        /// <summary>
        /// The drop target at one edge of the panel while dragging: docks to that edge.
        /// </summary>
        private class PanelIndicator : Control, DockPanel.IPanelIndicator
        {
            private readonly DockStyle dockStyle;

            public PanelIndicator(DockStyle dockStyle)
            {
                this.dockStyle = dockStyle;
                Size = new Size(24, 24);
                BackColor = SystemColors.Highlight;
            }

            public DockStyle Status { get; set; }

            public DockStyle HitTest(Point pt)
            {
                return Visible && ClientRectangle.Contains(PointToClient(pt)) ? dockStyle : DockStyle.None;
            }
        }
    }
}
