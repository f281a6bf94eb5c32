/*
 * Shows a comment panel beside a ComboBox while its list is open and fills the panel with text for
 * the highlighted item. Non-combo controls are registered in cmtPanel under their "CmtPanelName",
 * and each combo names the same key in its own ctrlDic. The panel is looked up only when an event
 * fires, so the panel and the combo can be registered in either order. DropDown shows the panel,
 * DropDownClosed hides it, and DrawItem draws each item and rewrites the panel text whenever the
 * selected item is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using System.Drawing;
using VelriFen.UCs;


namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 给普通的ComboBox增加说明显示界面的功能。通常配合ComboBoxCon一起启用以提供额外功能。
    /// 可以复用ControlClickCon,以向界面添加说明字符串
    /// 备注:
    /// ToolTip对象只能拥有一个tooltip对话框，该对话框通过SetTooltip()来设置内容，且该对话框的大小不可设置，为了克服对话框显示大小受限的问题，我们在combobox中增加了comments,并在下拉时显示该字段，且该字段内容会随着选择不同而动态改变。
    /// 所以combobox展开时会自动增加对话框的大小
    /// 101214
    /// </summary>
    public class ComboComments : ControllerBase
    {
        /// <summary>
        /// Maps a "CmtPanelName" value to the control that shows the comments; when names repeat,
        /// the first control registered under a name keeps it.
        /// </summary>
        Dictionary<string, Control> cmtPanel = new Dictionary<string, Control>();

        /// <summary>
        /// Combos get the three event handlers. Any other Control is only recorded as a comment
        /// panel, and only when its ctrlDic carries "CmtPanelName".
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ComboBox)
            {
                ComboBox cmb = ctrl as ComboBox;
                cmb.DrawItem += new DrawItemEventHandler(cmb_DrawItem);
                cmb.DropDown += new EventHandler(cmb_DropDown);
                cmb.DropDownClosed += new EventHandler(cmb_DropDownClosed);
            }
            else if (ctrl is Control)
            {
                // ContainsKey is checked first because Dictionary.Add throws on a duplicate key.
                if (ctrlDic.Contains("CmtPanelName") && !cmtPanel.ContainsKey(ctrlDic["CmtPanelName"].ToString()))
                    cmtPanel.Add(ctrlDic["CmtPanelName"].ToString(), ctrl as Control);
            }
        }

        /// <summary>
        /// Only combos are unhooked; panel entries stay in cmtPanel after their control is removed.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ComboBox)
            {
                ComboBox cmb = ctrl as ComboBox;
                cmb.DrawItem -= new DrawItemEventHandler(cmb_DrawItem);
                cmb.DropDown -= new EventHandler(cmb_DropDown);
                cmb.DropDownClosed -= new EventHandler(cmb_DropDownClosed);
            }
        }

        /// <summary>
        /// Combos not registered with this controller, and combos without a known panel, are
        /// ignored.
        /// </summary>
        void cmb_DropDownClosed(object sender, EventArgs e)
        {
            if (!ctrlDics.ContainsKey(sender)) return;
            Hashtable ctrlDic = ctrlDics[sender];
            if (ctrlDic.Contains("CmtPanelName") && cmtPanel.ContainsKey(ctrlDic["CmtPanelName"].ToString()))
            {
                Control panel = cmtPanel[ctrlDic["CmtPanelName"].ToString()];
                panel.Visible = false;
            }
        }

        /// <summary>
        /// The panel stays visible until DropDownClosed hides it; in between, DrawItem updates its
        /// text.
        /// </summary>
        void cmb_DropDown(object sender, EventArgs e)
        {
            if (!ctrlDics.ContainsKey(sender)) return;
            Hashtable ctrlDic = ctrlDics[sender];
            if (ctrlDic.Contains("CmtPanelName") && cmtPanel.ContainsKey(ctrlDic["CmtPanelName"].ToString()))
            {
                Control panel = cmtPanel[ctrlDic["CmtPanelName"].ToString()];
                if (!panel.Visible)
                    panel.Visible = true;
            }

        }

        /// <summary>
        /// WinForms raises DrawItem only for owner-drawn combos. This handler paints the item text,
        /// and when the item is drawn in the selected state it pushes that item's comment to the
        /// panel.
        /// </summary>
        void cmb_DrawItem(object sender, DrawItemEventArgs e)
        {
            ComboBox cmb = (ComboBox)sender;
            // An index of -1 arrives when the combo has no item to paint, and indexing Items with
            // it would throw.
            if (e.Index < 0) return;
            // Items must be KeyValuePair<object, object> with a ulong key and a displayable value;
            // any other item type makes this cast throw.
            KeyValuePair<object, object> kvp = (KeyValuePair<object, object>)cmb.Items[e.Index];
            e.DrawBackground();
            e.Graphics.DrawString(kvp.Value.ToString(), e.Font, Brushes.Black, e.Bounds);
            // While the list is open, the item under the mouse is drawn as selected, so moving the
            // highlight updates the panel.
            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                if (!ctrlDics.ContainsKey(sender)) return;
                Hashtable ctrlDic = ctrlDics[sender];
                // "CmtLs" is required for a comment, and "ValueLs" holds the ulong values that
                // line up with it; both are read from the combo's ctrlDic.
                if (ctrlDic.Contains("CmtPanelName") && cmtPanel.ContainsKey(ctrlDic["CmtPanelName"].ToString()) && ctrlDic.Contains("CmtLs"))
                {
                    Control panel = cmtPanel[ctrlDic["CmtPanelName"].ToString()];
                    List<ulong> valueLs = ctrlDic["ValueLs"] as List<ulong>;
                    List<string> viewFmtLs = this.UIElePsr.ParseViewFmts(ctrlDic,this.Mems);
                    List<string> cmtLs = ctrlDic["CmtLs"] as List<string>;
                    if (cmtLs != null)
                    {
                        // The item's key is looked up against valueLs twice, once in the parsed
                        // view formats and once in the comment list, with "" as the fallback for
                        // both.
                        string viewFmt = CCommon.GetStrByValue((ulong)kvp.Key, valueLs, viewFmtLs, "");
                        string viewValue = CCommon.GetStrByValue((ulong)kvp.Key, valueLs, cmtLs, "");
                        // For example, a format "Mode" and a comment key that translates to "Fast"
                        // give the panel text "Mode:\r\n\r\nFast". Refresh repaints the panel at
                        // once while the list is still open.
                        panel.Text = viewFmt + ":\r\n\r\n" + StrRes.GetString(viewValue);
                        panel.Refresh();
                    }
                }

            }
            e.DrawFocusRectangle();
        }
    }
}
