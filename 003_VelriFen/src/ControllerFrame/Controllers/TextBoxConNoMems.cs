/*
 * Controls TextBoxes without writing to memory. It adds a grey placeholder for empty boxes, an
 * optional character filter and placeholder re-translation on language change. State lives in each
 * box's ctrlDic: "EmptyViewStr" holds the placeholder key and "BEmpty" is "1" while the
 * placeholder is shown. Callers should read text through getTxt so that a shown placeholder reads
 * as "". Every registered control is cast to TextBox.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using System.Drawing;
using System.Linq;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 文本框，外部文本框成为”Auto Generated properties of an AppSettings class"后，仍然继续由外部全局变量控制文本的显示方式。
    /// 改变文本时，不直接改变内存数据，而改变内存变量。
    /// 增加特定需求：允许设置TextBox为强制数字输入。
    /// 101216
    /// 增加几种状态的Text设置和显示功能。如下配置项用于实现3个状态的显示情况：
    /// EmptyViewStr
    /// BEmpty
    /// LastText
    /// PreModifySaveCtrlDataCfg
    /// 101229,为达到上述目的，相应配置项名称修改如下:
    ///  EmptyViewStr -> EmptyViewStr
    //   BEmpty -> BEmpty
    //   LastText -> LastText
    //   SaveCtrlDataCfg -> SaveCtrlDataCfg
    /// 对于数值和中文混合的情况，不适用，应该改变文本显示控件以及InputForm中的应用方法。
    /// 110322,增加键盘过滤功能。
     ///所有的的同名变量功能修改确认：ＯＫ。
     /// 110716,增加对剪切复制操作的支持。
    /// </summary>
    public class TextBoxConNoMems : ControllerBase
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            (ctrl as TextBox).GotFocus += new EventHandler(TextBoxCon_GotFocus);
            (ctrl as TextBox).LostFocus += new EventHandler(TextBoxCon_LostFocus);
            (ctrl as TextBox).KeyPress += new KeyPressEventHandler(TextBoxCon_KeyPress);
        }
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as TextBox).GotFocus -= new EventHandler(TextBoxCon_GotFocus);
            (ctrl as TextBox).LostFocus -= new EventHandler(TextBoxCon_LostFocus);
            (ctrl as TextBox).KeyPress -= new KeyPressEventHandler(TextBoxCon_KeyPress);
        }

        protected virtual void TextBoxCon_KeyPress(object sender, KeyPressEventArgs e)
        {
            // ctrlDics[sender] is indexed directly, so the sender must be registered.
            Hashtable ctrlDic = ctrlDics[sender];
            if (ctrlDic != null)
            {
                // Without "RecvChars", all keys pass.
                if (ctrlDic["RecvChars"] != null)
                {
                    // Besides the listed characters, code 8 (Backspace), code 3 (Ctrl+C) and code
                    // 22 (Ctrl+V) always pass; setting Handled drops any other key.
                    if (ctrlDic["RecvChars"].ToString().Contains(e.KeyChar) || e.KeyChar == 8 || e.KeyChar == 3 || e.KeyChar == 22)
                    {
                    }
                    else e.Handled = true;
                }
            }
        }

        /// <summary>
        /// The placeholder is set only when the box is empty and has "EmptyViewStr"; text the user
        /// typed is never replaced.
        /// </summary>
        protected virtual void TextBoxCon_LostFocus(object sender, EventArgs e)
        {
            TextBox tbx = sender as TextBox;
            // For example, leaving an empty box whose "EmptyViewStr" is "Name" shows the
            // translated "Name" in grey and sets "BEmpty" to "1".
            if (tbx.Text.Length == 0 && ctrlDics[sender].Contains("EmptyViewStr"))
            {
                tbx.Text = StrRes.GetString(ctrlDics[sender]["EmptyViewStr"].ToString());
                ctrlDics[sender]["BEmpty"] = "1";
                tbx.ForeColor = Color.Gray;
            }
        }

        protected virtual void TextBoxCon_GotFocus(object sender, EventArgs e)
        {
            TextBox tbx = sender as TextBox;
            // Black is restored on every focus, so typed text is never grey.
            tbx.ForeColor = Color.Black;

            // The text is cleared only while the flag says a placeholder is shown, so real text
            // that happens to match the placeholder survives.
            if (ctrlDics[sender].Contains("BEmpty") && ctrlDics[sender]["BEmpty"].ToString() == "1")
            {
                ctrlDics[sender]["BEmpty"] = "0";
                tbx.Text = "";
            }
        }

        /// <summary>
        /// Returns "" while the placeholder is shown, and otherwise the box's actual text;
        /// unregistered senders return their raw text.
        /// </summary>
        public string getTxt(object sender)
        {
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(sender)) ctrlDic = ctrlDics[sender];
            if (ctrlDic != null && ctrlDic.Contains("BEmpty") && ctrlDic["BEmpty"].ToString() == "1")
            {
                return "";
            }
            return (sender as TextBox).Text;
        }

        //100830 add
        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType type = msg.MsgType;
            switch (type)
            {
                case EMsgType.LanguageChanged:
                    // Only boxes currently showing a placeholder are re-translated; text the user
                    // typed stays as it is.
                    foreach (Object ctrl in ctrlDics.Keys)
                    {
                        TextBox tb = ctrl as TextBox;
                        if (ctrlDics[ctrl].Contains("EmptyViewStr") && ctrlDics[ctrl].Contains("BEmpty") && ctrlDics[ctrl]["BEmpty"].ToString() == "1")
                        {
                            //必须确保语言的及时更新。
                            tb.Text = StrRes.GetString(ctrlDics[ctrl]["EmptyViewStr"].ToString());
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
