/*
 * Binds a TextBox to a memory address in both directions. On registration and on memory-change
 * messages, MemChangedControl reads the aligned values at the first parsed address and decodes
 * them into text: one character per value, or two ASCII bytes per word, optionally byte-swapped,
 * stopping at a zero. Typing reverses the path: TextBoxCon_TextChanged encodes the text the same
 * way, writes it back and sends a memory-change message. txtStates records for each box whether
 * the gray EmptyViewStr placeholder is showing. Focus and language changes also send a
 * memory-change message.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.Interfaces;

namespace VelriFen.ControllerFrame.Controllers
{
    public class TextBoxCon : MemChangedCon
    {
        #region override
        /// <summary>
        /// ctrl must be a TextBox: for any other type the as-cast yields null and the first event
        /// subscription throws.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {

            base.AddUIEle(ctrl, ctrlDic);
            // The initial text is written before TextChanged is subscribed, so filling the box
            // does not echo the value back into memory.
            MemChangedControl(ctrl, ctrlDic);
            (ctrl as TextBox).TextChanged += new EventHandler(TextBoxCon_TextChanged);
            (ctrl as TextBox).GotFocus += new EventHandler(TextBoxCon_GotFocus);
            (ctrl as TextBox).LostFocus += new EventHandler(TextBoxCon_LostFocus);
            (ctrl as TextBox).PreviewKeyDown += new PreviewKeyDownEventHandler(TextBoxCon_PreviewKeyDown);
            (ctrl as TextBox).KeyDown += new KeyEventHandler(TextBoxCon_KeyDown);
            (ctrl as TextBox).KeyPress += new KeyPressEventHandler(TextBoxCon_KeyPress);
        }
        /// <summary>
        /// Unsubscribing with new delegate instances works because delegate equality compares
        /// target and method.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            (ctrl as TextBox).TextChanged -= new EventHandler(TextBoxCon_TextChanged);
            (ctrl as TextBox).GotFocus -= new EventHandler(TextBoxCon_GotFocus);
            (ctrl as TextBox).LostFocus -= new EventHandler(TextBoxCon_LostFocus);
            (ctrl as TextBox).PreviewKeyDown -= new PreviewKeyDownEventHandler(TextBoxCon_PreviewKeyDown);
            (ctrl as TextBox).KeyDown -= new KeyEventHandler(TextBoxCon_KeyDown);
            (ctrl as TextBox).KeyPress -= new KeyPressEventHandler(TextBoxCon_KeyPress);
        }
        #endregion

        #region 事件
        private void TextBoxCon_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void TextBoxCon_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
        }
        /// <summary>
        /// Keyed by TextBox: true while the gray EmptyViewStr placeholder is displayed, false while
        /// real text is.
        /// </summary>
        protected Hashtable txtStates = new Hashtable();
        /// <summary>
        /// With a RecvChars entry, any key outside it is swallowed except char codes 8, 3 and 22;
        /// without the entry every key passes. Example: RecvChars "0123456789" blocks 'a' but lets
        /// '5' through.
        /// </summary>
        protected virtual void TextBoxCon_KeyPress(object sender, KeyPressEventArgs e)
        {
            Hashtable ctrlDic = ctrlDics[sender];
            if (ctrlDic != null && ctrlDic["RecvChars"] != null)
            {
                if (!(ctrlDic["RecvChars"].ToString().Contains(e.KeyChar) ||
                    e.KeyChar == 8 || e.KeyChar == 3) &&
                    e.KeyChar != 22)
                    e.Handled = true;//不支持的字符就屏蔽
            }
        }
        /// <summary>
        /// MemChangedControl shows EmptyViewStr only while the box is unfocused, so each focus
        /// change sends a memory-change message for this box's dictionary.
        /// </summary>
        protected virtual void TextBoxCon_LostFocus(object sender, EventArgs e)
        {
            SendMemChangeMsg(ctrlDics[sender]);
        }

        protected virtual void TextBoxCon_GotFocus(object sender, EventArgs e)
        {
            SendMemChangeMsg(ctrlDics[sender]);
        }
        #endregion

        /// <summary>
        /// LanguageChanged sends a memory-change message for every registered box, since the
        /// placeholder text comes from the string resources; other message types are ignored.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MemChanged:
                    {
                        base.MsgHandlerBody(msg);
                        break;
                    }
                case EMsgType.LanguageChanged:
                    {
                        foreach (object ctrl in ctrlDics.Keys)
                            SendMemChangeMsg(ctrlDics[ctrl]);
                        break;
                    }
            }
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            try
            {
                // Only the first parsed address is used; no addresses or null values leave the box
                // unchanged.
                List<MemAddress> addrs = UIElePsr.ParseAddrs(ctrlDic);
                if (addrs.Count > 0)
                {
                    ulong[] values = Mems.GetAlignmentValues(addrs[0]);
                    if (values != null)
                    {
                        string txt = "";
                        for (int i = 0; i < values.Length; i++)
                        {
                            // Each break below leaves the whole loop, so the first zero byte or
                            // zero value ends the string.
                            if (ctrlDic.Contains("ReverseHLByte"))
                            {

                                if (ctrlDic.Contains("Ascii"))
                                {
                                    // Each value is cut to 16 bits and read low byte first: 0x4142
                                    // gives "BA".
                                    ushort aryShort = (ushort)values[i];

                                    ushort temp_l = (ushort)(aryShort & 0xff); // 获取低8位
                                    if (temp_l == 0) break;
                                    txt += ((char)temp_l).ToString();
                                    ushort temp_h = (ushort)((aryShort & 0xff00) >> 8); // 获取高8位
                                    if (temp_h == 0) break;
                                    txt += ((char)temp_h).ToString();
                                }
                                else
                                {
                                    if (values[i] == 0)
                                        break;
                                    // On a little-endian machine this swaps the value's two low
                                    // bytes: 0x4142 becomes the char 0x4241.
                                    byte[] buff = BitConverter.GetBytes(values[i]);
                                    Array.Reverse(buff, 0, 2);
                                    txt += ((char)BitConverter.ToUInt16(buff, 0)).ToString();
                                }
                            }
                            else
                            {

                                if (ctrlDic.Contains("Ascii"))
                                {
                                    // Each value is cut to 16 bits and read high byte first:
                                    // 0x4142 gives "AB".
                                    ushort aryShort = (ushort)values[i];

                                    ushort temp_l = (ushort)((aryShort & 0xff00) >> 8);
                                    if (temp_l == 0) break;
                                    txt += ((char)temp_l).ToString();
                                    ushort temp_h = (ushort)(aryShort & 0xff);
                                    if (temp_h == 0) break;
                                    txt += ((char)temp_h).ToString();
                                }
                                else
                                {
                                    if (values[i] == 0)
                                        break;
                                    // The value is cast straight to a char, keeping its low 16
                                    // bits.
                                    txt += ((char)values[i]).ToString();
                                }
                            }
                        }
                        TextBox txtBox = (TextBox)ctrl;
                        string emptyViewStr = ctrlDic["EmptyViewStr"] as string;
                        // The placeholder appears only for empty text on an unfocused box; it is
                        // localized, drawn gray and flagged in txtStates.
                        if ((txt == "") && (emptyViewStr != null)&& !txtBox.Focused)
                        {
                            txt = StrRes.GetString(emptyViewStr);
                            txtBox.ForeColor = Color.Gray;
                            txtStates[txtBox] = true;
                        }
                        else
                        {
                            txtBox.ForeColor = Color.Black;
                            txtStates[txtBox] = false;
                        }
                        txtBox.Text = txt;
                        
                    }
                }
            }
            catch (System.Exception ex)
            {
            }
        }

        protected virtual void TextBoxCon_TextChanged(object sender, EventArgs e)
        {
            // While bLoading is set, text changes are not written to memory.
            if (bLoading) return;
            TextBox txtBox = (TextBox)sender;
            List<MemAddress> addrs = UIElePsr.ParseAddrs(ctrlDics[txtBox]);
            if (addrs.Count > 0)
            {
                if (ctrlDics[txtBox].Contains("Ascii"))
                {
                    List<ushort> shortAry = new List<ushort>();
                    if (txtBox.Text.Length > 0)
                    {
                        // Packs two bytes per word, high byte first: "ABC" gives 0x4142, 0x4300.
                        // With ReverseHLByte the low byte comes first: "ABC" gives 0x4241, 0x0043.
                        // The word count is capped at the address length Len.
                        byte[] btArry = Globals.StrHelper.Str2AscArr(txtBox.Text);
                        for (int i = 0; i < btArry.Length; i += 2)
                        {
                            ushort t = (ushort)btArry[i];
                            t <<= 8;

                            if (i + 1 < btArry.Length)
                                t |= (ushort)btArry[i + 1];
                            if (ctrlDics[txtBox].Contains("ReverseHLByte"))
                                t = (ushort)((t << 8) | (t >> 8));
                            if (shortAry.Count < addrs[0].Len)
                                shortAry.Add(t);
                        }
                    }
                    // A zero terminator word is added only if room is left: with Len 2, "ABC"
                    // fills both words and gets none, while "A" gives 0x4100, 0x0000.
                    if (shortAry.Count < addrs[0].Len)
                        shortAry.Add(0);
                    // ASCII words go through SetUshortValues with the name and start address; the
                    // other branch goes through SetAlignmentValues with the whole address.
                    Mems.SetUshortValues(addrs[0].MemName, addrs[0].Addr, shortAry.ToArray());
                }
                else
                {
                    List<ulong> buffer = new List<ulong>();
                    // One value per character, truncated at Len, then a zero terminator if room
                    // remains: Len 4 and "AB" write 'A', 'B', 0.
                    for (int i = 0; i < txtBox.Text.Length; i++)
                    {
                        if (i >= addrs[0].Len)
                            break;
                        buffer.Add((ulong)txtBox.Text[i]);
                    }
                    if (buffer.Count < addrs[0].Len)
                        buffer.Add(0);
                    Mems.SetAlignmentValues(addrs[0], buffer.ToArray());
                }

                // Only reached when an address was parsed; announces the change for this box's
                // dictionary.
                SendMemChangeMsg(ctrlDics[sender]);
            }
        }
    }
}
