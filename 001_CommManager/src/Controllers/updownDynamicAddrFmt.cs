/*
 * A numeric up-down controller whose memory cell is computed each time it loads. GetMemUnit takes
 * a base address from the IAddrComputer in the control dictionary and adds the first expression
 * value. Value changes are handed to the shared WriteDelayer so that writes wait until changes
 * pause.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Core;
using System.Windows.Forms;
using Spring.Context.Support;
using Spring.Context;

namespace CommManager.Controllers
{
    public class updownDynamicAddrFmt : NumericUpDownCon
    {
        public override void LoadNumericUpdown(object ctrl, Hashtable ctrlDic)
        {
            try
            {
                if ((ctrl as Control).Name == "numericUpDown4")
                {

                }
                // If no cell can be computed, an empty MemUnit is bound instead, so loading still
                // goes on.
                MemUnit memUnit = GetMemUnit(ctrlDic);
                if (memUnit == null)
                    memUnit = new MemUnit();
                ctrlDic["CfgRefObjects"] =
                    new List<object>() { memUnit };
                base.LoadNumericUpdown(ctrl, ctrlDic);
            }
            catch (Exception ex)
            {
            }
        }
        public MemUnit GetMemUnit(Hashtable ctrlDic)
        {
            List<string> lsMemFmt = ctrlDic["MemUnitFmts"] as List<string>;
            MemUnit retMemUnit = null;
            retMemUnit = MemAndCfgFileInteract.GetMemUnit(ctrlDic, Mems);
            MemAddress retma = (ctrlDic[@"模式地址计算器"] as IAddrComputer).AddrCompute(
                ctrlDic[@"模式地址字典"] as Hashtable);
            if (retma == null || retMemUnit == null)
                return null;
            List<double> retExps = UIElePsr.GetExpsValue(ctrlDic, Mems);
            if (retExps == null || !(retExps.Count > 0))
                return null;
            // Example: a computed address of 100 and a first expression value of 4.7 give Offset
            // 104, because the cast to int truncates.
            retMemUnit.Offset = retma.Addr + (int)retExps[0];
            return retMemUnit;
        }
        protected override void NumericUpDownCon_ValueChanged(object sender, EventArgs e)
        {
            base.NumericUpDownCon_ValueChanged(sender, e);
            // Changes raised while loading are not sent for writing.
            if (bLoading)
                return;
            // The dictionary entry only has to be a WriteDelayer. The instance actually notified
            // is the one the Spring context holds under the name WriteDelayer.
            if (ctrlDics[sender] != null
                && ctrlDics[sender].Contains("WriteDelayer")
                && ctrlDics[sender]["WriteDelayer"] is WriteDelayer)
                (SpringIoc.Cxt["WriteDelayer"] as WriteDelayer).ResetTimeCount(sender);
        }
    }
}
