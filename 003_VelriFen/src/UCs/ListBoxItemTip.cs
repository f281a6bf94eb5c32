using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// List box that shows the text of the item under the pointer as a tooltip, so items wider
    /// than the box can still be read.
    /// </summary>
    public class ListBoxItemTip : ListBox
    {
        private ToolTip tip = new ToolTip();
        private int tipIndex = -1;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            // The tip is reset only when the pointer moves to another item, so it does not flicker.
            if (index == tipIndex)
                return;
            tipIndex = index;
            if (index >= 0 && index < Items.Count)
                tip.SetToolTip(this, GetItemText(Items[index]));
            else
                tip.SetToolTip(this, "");
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            tipIndex = -1;
            tip.SetToolTip(this, "");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tip.Dispose();
            base.Dispose(disposing);
        }
    }
}
