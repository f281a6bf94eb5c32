/*
 * Prints the text that the "LabelViewParaInStr" object from the Spring context produces for this
 * control. When two addresses and RefObjects are configured, it also appends in parentheses a
 * second text, chosen by the value read from the first address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.MemBaseEx.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintCfgSensorType : LabelViewSignPrint
    {

        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            LabelViewParaInStr laVi = null;
            if (SpringIoc.Cxt.ContainsObject("LabelViewParaInStr"))
                laVi = SpringIoc.Cxt["LabelViewParaInStr"] as LabelViewParaInStr;

            // Without that object in the context, nothing is printed after "=".
            if (laVi == null) return "";

            string rst = "";
            rst = laVi.GetTextFromCtrlDic(ctrlDic);

            List<Object> cfgRefObjects = null;
            if (ctrlDic.Contains("RefObjects")) cfgRefObjects = ctrlDic["RefObjects"] as List<Object>;





            //添加关联对象取值支持，这里是加热器型号，获取得到额定值和电流劣化状态
            List<MemAddress> addrs = UIElePsr.ParseAddrs(ctrlDic);
            // RefObjects holds pairs per index: a value list at 2*index and a format list at
            // 2*index+1. For example, index 1 uses entries 2 and 3 and needs at least 4 entries.
            // The pair is used to format the second address. The index is the u16 value read from
            // the first address once GetAlignmentOrBitLenValue returns true.
            if (addrs != null && addrs.Count >= 2 && Mems.GetAlignmentOrBitLenValue(addrs[0]) && cfgRefObjects != null)
            {
                List<ulong> valueLs = null;
                List<string> viewFmts = null;
                int index = (int)addrs[0].addrValue.u16;
                // An index outside the list, or entries of the wrong type, leave only the base
                // text.
                if (index * 2 < cfgRefObjects.Count && index * 2 + 1 < cfgRefObjects.Count)
                {
                    valueLs = cfgRefObjects[(int)index * 2] as List<ulong>;
                    viewFmts = cfgRefObjects[(int)index * 2 + 1] as List<string>;
                }
                if (valueLs != null && viewFmts != null)
                {
                    Hashtable cfgRef = new Hashtable();
                    cfgRef.Add("ValueLs", valueLs);
                    cfgRef.Add("ViewFmts", viewFmts);
                    cfgRef.Add("Addrs", new List<MemAddress>() { addrs[1] });
                    rst += "(" + laVi.GetTextFromCtrlDic(cfgRef) + ")";
                }
            }


            return rst;
        }



    }
}
