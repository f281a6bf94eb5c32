/*
 * Adds an extra rule table, read once in Initial from the UI content dictionary, on top of the
 * base visibility rule. A control listed in that table by its CntName is visible only when both
 * the base rule and its extra expression, evaluated against Mems, hold.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Linq;
using System.Data.SqlServerCe;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using pictureView;
using VelriFen.ControllerFrame.Interface;
using System.Drawing.Imaging;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class VisibleCon:VelriFen.ControllerFrame.Controllers.VisibleCon    
    {
        /// <summary>
        /// Stays empty when the content entry is absent, so no control gets an extra rule.
        /// </summary>
        private Hashtable additionalVi = new Hashtable();
        public override void Initial()
        {
            if (UICntDicRef.Dic.UICnts.ContainsKey("UI元素显示附加版本权限控制"))
                additionalVi = UICntDicRef.Dic.UICnts["UI元素显示附加版本权限控制"].cnt as Hashtable;
        }
        protected override bool GetVisibleFromCtrlDic(Hashtable ctrlDic, bool bParseFailed)
        {
            bool bRet = base.GetVisibleFromCtrlDic(ctrlDic, bParseFailed);
            if(ctrlDic.Contains("CntName")&& additionalVi.Contains(ctrlDic["CntName"].ToString()))
            {
                bRet = bRet && UIElePsr.ParseViOrEna(additionalVi[ctrlDic["CntName"].ToString()].ToString(),
                    additionalVi, Mems, false);
            }

            return bRet;
        }
    }
}
