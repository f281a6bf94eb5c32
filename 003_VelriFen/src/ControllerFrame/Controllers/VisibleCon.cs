/*
 * Shows or hides a UI element according to memory. It calls UIElePsr.ParseVi on the element's
 * settings hashtable, passing the element's current visibility as bParseFailed. Registration
 * applies the rule once; afterwards only MemChanged messages reach the base handler, and other
 * message types are ignored.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using WeifenLuo.WinFormsUI.Docking;
using VelriFen.Interfaces;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.Controllers
{
    public class VisibleCon : MemChangedCon
    {
        #region override
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {

            base.AddUIEle(ctrl, ctrlDic);
            MemChangedControl(ctrl, ctrlDic);
        }
        #endregion

        public override void MsgHandlerBody( CMsg msg )
        {
            switch( msg.MsgType )
            {
                case EMsgType.MemChanged:
                    {
                        base.MsgHandlerBody( msg );
                        break;
                    }
            }
        }

        protected override void MemChangedControl( object ctrl , Hashtable ctrlDic )
        {
            // A DockContent is handled only while attached to a DockPanel, and is acted on here
            // only by hiding it when the parsed result is false; its current state is taken as not
            // IsHidden.
            if ( ctrl is DockContent )
            {
                DockContent dc = ctrl as DockContent;
                bool bV = GetVisibleFromCtrlDic( ctrlDic, !dc.IsHidden );
                if (dc.DockPanel != null)
                {
                    if (bV)
                    {
                    }
                    else
                        dc.Hide();
                }
            }
            else if ( ctrl is Control )
            {
                Control c = ctrl as Control;
                c.Visible = GetVisibleFromCtrlDic( ctrlDic , c.Visible );
            }
            else if ( ctrl is ToolStripMenuItem )
            {
                ToolStripMenuItem tsmi = ctrl as ToolStripMenuItem;
                tsmi.Visible = GetVisibleFromCtrlDic( ctrlDic , tsmi.Visible );
            }
            else if ( ctrl is ToolStripItem )
            {
                ToolStripItem t = ctrl as ToolStripItem;
                t.Visible = GetVisibleFromCtrlDic( ctrlDic , t.Visible );
            }
            else if(ctrl is VelriFen.UCs.TreeViewNodeToUC)
            {
                VelriFen.UCs.TreeViewNodeToUC node = ctrl as VelriFen.UCs.TreeViewNodeToUC;

                node.Visible = this.GetVisibleFromCtrlDic(ctrlDic, node.Visible);
            }
        }

        /// <summary>
        /// Subclasses can override this to decide visibility differently; the base passes the
        /// settings, Mems and the fallback to ParseVi.
        /// </summary>
        protected virtual bool GetVisibleFromCtrlDic( Hashtable ctrlDic , bool bParseFailed )
        {
            if (ctrlDic.Contains("CntName") && ctrlDic["CntName"].ToString() == "清除警告记录按钮")
            { 
            }
            return UIElePsr.ParseVi( ctrlDic, Mems, bParseFailed );
        }
    }
}
