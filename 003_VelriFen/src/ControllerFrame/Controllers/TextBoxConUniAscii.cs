/*
 * Works like the plain ASCII text box controller, but each memory element can pack characters in
 * two ways, chosen by flags in the control's entry. With Ascii, each element's low 16 bits hold
 * two one-byte characters; without it, each element holds one 16-bit character. ReverseHLByte
 * swaps the byte order in either mode. Reading stops at the first zero byte or element, writing
 * caps at the address length and adds a zero element when room remains, and placeholder, focus and
 * language handling match the ASCII variant.
 */
#define _Diag
#define _Log

using System;
using System.Text;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Design;
using System.Windows.Forms;

using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen;
using VelriFen.ControllerFrame.Controllers;


namespace VelriFen.ControllerFrame.Controllers
{
    public class TextBoxConUniAscii : MemChangedCon
    {
        /// <summary>
        /// True while a text box shows the EmptyViewStr placeholder, false while it shows memory
        /// content.
        /// </summary>
        protected Hashtable txtStates = new Hashtable();

        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // Filled before TextChanged is attached, so the initial text is not written back.
            this.MemChangedControl(ctrl, ctrlDic);
            ((TextBox)ctrl).TextChanged += new EventHandler(TextBoxCon_TextChanged);
            ((TextBox)ctrl).GotFocus += new EventHandler(this.TextBoxCon_GotFocus);
            ((TextBox)ctrl).LostFocus += new EventHandler(this.TextBoxCon_LostFocus);
            ((TextBox)ctrl).PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxCon_PreviewKeyDown);
            ((TextBox)ctrl).KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxCon_KeyDown);
            ((TextBox)ctrl).KeyPress += new KeyPressEventHandler(this.TextBoxCon_KeyPress);
       }

         public override void RemoveUIEle(Object ctrl)
        {
            base.RemoveUIEle(ctrl);
            ((TextBox)ctrl).TextChanged -= new EventHandler(TextBoxCon_TextChanged);
            ((TextBox)ctrl).GotFocus -= new EventHandler(this.TextBoxCon_GotFocus);
            ((TextBox)ctrl).LostFocus -= new EventHandler(this.TextBoxCon_LostFocus);
            ((TextBox)ctrl).PreviewKeyDown -= new System.Windows.Forms.PreviewKeyDownEventHandler(this.TextBoxCon_PreviewKeyDown);
            ((TextBox)ctrl).KeyDown -= new System.Windows.Forms.KeyEventHandler(this.TextBoxCon_KeyDown);
            ((TextBox)ctrl).KeyPress -= new KeyPressEventHandler(this.TextBoxCon_KeyPress);
        }

        void TextBoxCon_KeyDown(object sender, KeyEventArgs e)
        {
        }

        void TextBoxCon_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }

        protected virtual void TextBoxCon_KeyPress(object sender, KeyPressEventArgs e)
        {
            Hashtable ht = ctrlDics[sender] as Hashtable;

            if (ht != null && ht["RecvChars"] != null)
            {
                // When RecvChars is set, only its characters plus backspace (8) and Ctrl+C (3)
                // pass; other keys are marked handled and dropped.
                if ((ht["RecvChars"].ToString().Contains(e.KeyChar) 
                    || e.KeyChar == 8 || e.KeyChar == 3) || e.KeyChar == 22) //22 is Ctrl+V
                {
                }
                else
                    e.Handled = true;
            }
        }
        protected virtual void TextBoxCon_LostFocus(object sender, EventArgs e)
        {
            // Re-announces this control's memory when focus is lost; MemChangedControl shows the
            // placeholder only while the box is unfocused.
            this.SendMemChangeMsg(this.ctrlDics[sender] as Hashtable, null, null, null);
        }

        protected virtual void TextBoxCon_GotFocus(object sender, EventArgs e)
        {
            // Sends the same announcement on focus gain. With the box focused, MemChangedControl
            // shows empty content instead of the placeholder.
            this.SendMemChangeMsg(ctrlDics[sender] as Hashtable, null, null, null);
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType msgType = msg.MsgType;
            switch (msgType)
            {
                case EMsgType.MemChanged:
                    {                        
                        base.MsgHandlerBody(msg);
                    }
                    break;
                case EMsgType.LanguageChanged:
                    {
                        // Every bound control is re-announced so placeholder text based on StrRes
                        // can be rebuilt in the new language.
                        foreach (object objKey in ctrlDics.Keys)
                        {
                            SendMemChangeMsg(ctrlDics[objKey] as Hashtable, null, null, null);
                        }
                    }
                    break;
            }
        }
        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            // Exceptions from parsing or reading, such as a null address list, are swallowed and
            // no error is shown.
            try
            {
                List<MemAddress> memAddrs = UIElePsr.ParseAddrs(ctrlDic);
                if (memAddrs.Count > 0)
                {
                    ulong[] vs = Mems.GetAlignmentValues(memAddrs[0]);
                    if (vs != null)
                    {
                        string  str = "";
                        int i;
                        for (i = 0; i < vs.Length; i++)
                        {
                            // Only the presence of ReverseHLByte and Ascii is tested, not their
                            // values. Any break below ends the whole loop, so the first zero
                            // terminates the string.
                            if (ctrlDic.Contains("ReverseHLByte"))
                            {
                                if (ctrlDic.Contains("Ascii"))
                                {
                                    ushort utemp = (ushort)vs[i];
                                    // Reversed order takes the low byte first, so 0x4142 yields
                                    // 'B' then 'A'. A zero low byte ends the string even if the
                                    // high byte is set.
                                    ushort hi = (ushort)(utemp & 0x00ff);
                                    if (hi == 0)
                                    {
                                        break;
                                    }
                                    str += ((char)hi).ToString();
                                    ushort lo = (ushort)((utemp & 0xff00) >> 8);
                                    if (lo == 0)
                                    {
                                        break;
                                    }
                                    str += ((char)lo).ToString();
                                }
                                else
                                {
                                    if (vs[i] == 0)
                                    {
                                        break;
                                    }
                                    // Swaps the two low bytes before converting, so on a
                                    // little-endian machine 0x4100 becomes 0x0041, which is 'A'.
                                    // The zero test runs before the swap.
                                    byte[] bytes = BitConverter.GetBytes(vs[i]);
                                    Array.Reverse(bytes, 0, 2);
                                    str += ((char)BitConverter.ToUInt16(bytes, 0)).ToString();
                                }
                            }
                            else
                            {
                                if (ctrlDic.Contains("Ascii"))
                                {
                                    ushort utemp = (ushort)vs[i];
                                    // Normal order takes the high byte first, so 0x4142 yields 'A'
                                    // then 'B', while 0x4300 yields 'C' and then stops on the zero
                                    // low byte.
                                    ushort hi = (ushort)((utemp & 0xff00 ) >> 8);
                                    if (hi == 0)
                                    {
                                        break;
                                    }
                                    str += ((char)hi).ToString();
                                    ushort lo = (ushort)(utemp & 0x00ff);
                                    if (lo == 0)
                                    {
                                        break;
                                    }
                                    str += ((char)lo).ToString();
                                }
                                else
                                {
                                    if (vs[i] == 0)
                                    {
                                        break;
                                    }
                                    // Each element gives one character from its low 16 bits.
                                    str += ((char)vs[i]).ToString();
                                }
                            }
                        }
                        TextBox txt = (TextBox)ctrl;
                        string strEmptyViewStr = ctrlDic["EmptyViewStr"] as string;
                        // The placeholder is used only for empty content, a configured
                        // EmptyViewStr and an unfocused box; otherwise the real text is shown in
                        // black.
                        if (str == "" && strEmptyViewStr != null && txt.Focused == false)
                        {
                            str = StrRes.GetString(strEmptyViewStr);
                            txt.ForeColor = System.Drawing.Color.Gray;
                            this.txtStates[txt] = true;
                        }
                        else
                        {
                            txt.ForeColor = System.Drawing.Color.Black;
                            this.txtStates[txt] = false;
                        }
                        txt.Text = str;
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }


        protected virtual void TextBoxCon_TextChanged(object sender, EventArgs e)
        {
            if (this.bLoading)
                return;
            TextBox txt = (TextBox)sender;
            List<MemAddress> memAddrs = UIElePsr.ParseAddrs(ctrlDics[sender] as Hashtable);
            if (memAddrs.Count > 0)
            {
                if (ctrlDics[sender].Contains("Ascii"))
                {
                    List<ushort> lAbValue = new List<ushort>();
                    if (txt.Text.Length > 0)
                    {
                        // StrHelper turns the string into bytes, which are consumed two at a time,
                        // each pair forming one 16-bit word.
                        byte[] bytes = StrHelper.Str2AscArr(txt.Text);
                        for (int i = 0; i < bytes.Length; i += 2)
                        {
                            if (ctrlDics[sender].Contains("ReverseHLByte"))
                            {
                                if (i + 1 < bytes.Length)
                                {
                                    // Reversed packing puts the second byte high, so bytes 0x41,
                                    // 0x42 become 0x4241. This matches the read side, which takes
                                    // the low byte first.
                                    ushort val = bytes[i + 1];
                                    val <<= 8;
                                    val |= bytes[i];
                                    if (lAbValue.Count < memAddrs[0].Len)
                                        lAbValue.Add(val);
                                }
                                else
                                {
                                    // A trailing odd byte is added under the same Len check that
                                    // the paired branch uses.
                                    if (lAbValue.Count < memAddrs[0].Len)
                                        lAbValue.Add(bytes[i]);
                                }
                            }
                            else
                            {
                                // Normal packing puts the first byte high. A trailing odd byte is
                                // left in the high half with a zero low half, so "ABC" packs to
                                // 0x4142, 0x4300. Words beyond Len are skipped, though the loop
                                // still walks every byte.
                                ushort val = bytes[i];
                                val <<= 8;
                                if (i + 1 < bytes.Length)
                                    val |= bytes[i + 1];
                                if (lAbValue.Count < memAddrs[0].Len)
                                    lAbValue.Add(val);
                            }
                        }
                    }
                    // A zero word terminates the text when Len leaves room; with Len 4, "ABC"
                    // stores 0x4142, 0x4300, 0.
                    if (lAbValue.Count < memAddrs[0].Len)
                        lAbValue.Add(0);
                    // Ascii mode writes 16-bit words by memory name and address rather than
                    // through SetAlignmentValues.
                    Mems.SetUshortValues(memAddrs[0].MemName, memAddrs[0].Addr, lAbValue.ToArray());
                }
                else
                {
                    List<ulong> lAbValue = new List<ulong>();
                    for (int i = 0; i < txt.Text.Length && i < memAddrs[0].Len; i++)
                    {
                        if (ctrlDics[sender].Contains("ReverseHLByte"))
                        {
                            // BitConverter.GetBytes on a char gives its two bytes, which are then
                            // swapped, so on a little-endian machine 'A' (0x0041) is stored as
                            // 0x4100.
                            byte[] bytes = BitConverter.GetBytes(txt.Text[i]);
                            Array.Reverse(bytes, 0, 2);
                            lAbValue.Add(BitConverter.ToUInt16(bytes, 0));
                        }
                        else
                            lAbValue.Add(txt.Text[i]);
                    }
                    // Applies the same terminator rule: text shorter than Len gets a trailing zero
                    // element.
                    if (lAbValue.Count<memAddrs[0].Len)
                        lAbValue.Add(0);
                    Mems.SetAlignmentValues(memAddrs[0], lAbValue.ToArray());
                }
                // Announces the change whenever an address was parsed, after either write path.
                SendMemChangeMsg(ctrlDics[sender] as Hashtable, null, null, null);
            }
        }
    }
}
