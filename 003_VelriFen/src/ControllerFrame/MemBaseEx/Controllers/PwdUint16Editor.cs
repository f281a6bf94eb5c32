/*
 * Writes four-character numeric text from a TextBox into the first address. MemChangedControl is
 * empty, so changes in memory never alter the text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
//  与文本框联合工作用，文本框输入四个字节的文本，即把文本格式转化到uint16中。
    public class PwdUint16Editor : TextBoxCon
    {
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        { 
            
        }

        protected override void TextBoxCon_TextChanged(object sender, EventArgs e)
        {
            // Only text of exactly four characters triggers a write. Text that does not parse
            // writes 0, because TryParse sets val to 0 on failure.
            if ((sender as TextBox).Text.Length == 4)
            {
                // 本控件用作密码控件，应无反应控件，其不随界面地址值改变而改变内容
                ulong val = 0;
                ulong.TryParse((sender as TextBox).Text, out val);
                List<MemAddress> vAddrs = UIElePsr.ParseAddrs(ctrlDics[sender]);
                if (vAddrs.Count > 0)
                    Mems.SetAlignmentOrBitLenValue(vAddrs[0], val);
            }
            
        }
    }
}
