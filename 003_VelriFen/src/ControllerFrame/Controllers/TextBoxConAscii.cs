/*
 * Shows a zero-terminated character string held in memory in a text box and writes edits back.
 * Each memory element supplies one character, and reading stops at the first zero. Writing stores
 * one character per element up to the address length, plus a terminating zero when room remains.
 * An empty string can be replaced by a greyed placeholder from StrRes while the box lacks focus,
 * and focus and language changes re-announce the memory so the text can be rebuilt.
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
    public class TextBoxConAscii : MemChangedCon
    {
        /// <summary>
        /// Maps each text box to true while it shows the EmptyViewStr placeholder and to false
        /// while it shows real memory content.
        /// </summary>
        protected Hashtable txtStates = new Hashtable();

        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // The initial fill runs before TextChanged is attached, so it is not written back to
            // memory.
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
                // When a RecvChars whitelist is set, only listed characters plus backspace (8) and
                // Ctrl+C (3) get through; every other key is marked handled and never reaches the
                // box. Without RecvChars, all keys pass.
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

            // Focus changes re-announce this control's memory. MemChangedControl shows the
            // placeholder only while the box is unfocused, so the text shown depends on focus.
            this.SendMemChangeMsg(this.ctrlDics[sender] as Hashtable, null, null, null);
        }

        protected virtual void TextBoxCon_GotFocus(object sender, EventArgs e)
        {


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
                        // Re-announces every bound control so placeholder text fetched through
                        // StrRes can be rebuilt in the new language.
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
            // Any exception during the read, such as a null address list, is caught and ignored.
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
                            // Each element becomes one character from its low 16 bits. For
                            // example, values 72, 105, 0, 88 give "Hi", because the zero ends the
                            // string.
                            if (vs[i] == 0)
                            {
                                break;
                            }
                            str += ((char)vs[i]).ToString();
                        }
                        TextBox txt = (TextBox)ctrl;
                        string strEmptyViewStr = ctrlDic["EmptyViewStr"] as string;
                        // The placeholder replaces only empty content, and only when EmptyViewStr
                        // is configured and the box is not focused. Otherwise the real text is
                        // shown in black.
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
                    List<ulong> lAbValue = new List<ulong>();
                    // Copies at most Len characters. With Len 4, text "AB" stores 65, 66, 0, while
                    // "ABCDE" stores 65 to 68 with no terminator.
                    for (int i = 0; i < txt.Text.Length && i < memAddrs[0].Len; i++)
                    {
                        lAbValue.Add(txt.Text[i]);
                    }
                    if (lAbValue.Count < memAddrs[0].Len)
                        lAbValue.Add(0);
                    Mems.SetAlignmentValues(memAddrs[0], lAbValue.ToArray());
                SendMemChangeMsg(ctrlDics[sender] as Hashtable, null, null, null);
            }
        }

    }
}
