/*
 * Keeps a 32-bit TextBox in step with the first memory address it is bound to, in both directions.
 * On a memory change, the text is rewritten through "Digit2StrFmt" (default "{0}") only when it no
 * longer matches the stored value. Typed text that parses as a uint is written to memory and
 * announced. The focus handlers are empty, so the base class's focus behaviour does not run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal
{
    /// <summary>
    /// 针对32位输入框的编辑无法显示全32bit的问题。
    /// 受外部数据改变时，强制检查该文本框中的值与内存值是否相应，如果不相应，则更新显示控件。
    /// 101214
    /// </summary>
    public class TextBox2Mem32 : VelriFen.ControllerFrame.Controllers.TextBoxCon
    {

        protected override void TextBoxCon_GotFocus(object sender, EventArgs e)
        {
        }

        protected override void TextBoxCon_LostFocus(object sender, EventArgs e)
        {
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            try
            {

                List<MemAddress> addrLs = this.UIElePsr.ParseAddrs(ctrlDic);
                if (addrLs.Count > 0)
                {
                    // The call's return value is not used; the value is taken from addrValue.u64
                    // afterwards.
                    this.Mems.GetAlignmentOrBitLenValue(addrLs[0]);

                    ulong[] vals = new ulong[] { addrLs[0].addrValue.u64 };
                    if (vals == null || vals.Length == 0) return;
                    TextBox tb = (TextBox)ctrl;
                    int iValue = -1;
                    // On a failed parse, TryParse sets iValue to 0. For example, "4000000000"
                    // exceeds int, becomes 0, fails to match the stored 4000000000, and the text
                    // is rewritten.
                    int.TryParse(tb.Text, out iValue);
                    // When the text already matches, it is left alone, so the value shown stays as
                    // typed.
                    if ((uint)iValue != vals[0])
                    {
                        string fmt = "{0}";
                        if (ctrlDic.Contains("Digit2StrFmt"))
                            fmt = ctrlDic["Digit2StrFmt"].ToString();
                        fmt = string.Format(fmt, vals[0]);
                        tb.Text = fmt;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        protected override void TextBoxCon_TextChanged(object sender, EventArgs e)
        {
            // bLoading is kept by the base class and stops writing while it is set.
            if (bLoading) return;
            TextBox tb = (TextBox)sender;
            // An empty box is not written, so clearing the text leaves memory unchanged.
            if (tb.Text == "") return;

            List<MemAddress> addrLs = this.UIElePsr.ParseAddrs(ctrlDics[tb]);
            uint val = 0;
            // Text that does not parse as a uint, such as "-1" or "abc", is not written to memory.
            if (addrLs.Count > 0 && uint.TryParse(tb.Text, out val))
            {
                this.Mems.SetAlignmentOrBitLenValue(addrLs[0], val);
                SendMemChangeMsg(ctrlDics[sender], sender, null, null);
            }
        }
    }
}
