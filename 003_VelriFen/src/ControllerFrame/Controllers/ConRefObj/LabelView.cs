/*
 * Fills the text of controls, menu items, tool strip items and tree nodes from a per-control
 * settings hashtable. AddUIEle supplies a default UpdateDicCon, registers the control through the
 * base class, then writes its initial text. MemChangedControl gets the string from the virtual
 * GetText. The base version returns it empty, and LabelViewDirect overrides it to localize the
 * ViewFmt entry.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.LittleDB;
using VelriFen.ControllerFrame.MemBaseEx.Interface;
using VelriFen.Interfaces;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Interface;

namespace VelriFen.ControllerFrame.Controllers.ConRefObj
{
    public class LabelViewDirect : LabelViewCon
    {
        /// <summary>
        /// Looks up ViewFmt in the string resources; a missing key leaves viewFmt as the empty
        /// string before the lookup.
        /// </summary>
        protected override string GetText(Hashtable ctrlDic)
        {
            string viewFmt = "";
            if (ctrlDic.Contains("ViewFmt"))
                viewFmt = ctrlDic["ViewFmt"].ToString();
            return StrRes.GetString(viewFmt);
        }
    }

    public class LabelViewCon : MemChangedCon,IGetTextFromHashTable
    {
        public override void AddUIEle( object ctrl , Hashtable ctrlDic )
        {
            if (ctrlDic.Contains("CntName") && ctrlDic["CntName"].ToString() == "3XXX起动成功频率range")
            { 
            }
            // When the dictionary has no UpdateDicCon entry and the Spring context defines
            // a DefaultUpdateDic, that object is stored under UpdateDicCon.
            if (!ctrlDic.Contains("UpdateDicCon") && SpringIoc.Cxt.ContainsObject("DefaultUpdateDic"))
                ctrlDic["UpdateDicCon"] = SpringIoc.Cxt["DefaultUpdateDic"];
            // The default is stored before base.AddUIEle, so the base call already sees
            // UpdateDicCon in the dictionary.
            base.AddUIEle( ctrl , ctrlDic );
            
            // Sets the text once at registration rather than waiting for a memory-change message.
            MemChangedControl( ctrl , ctrlDic );
        }

        public override void MsgHandlerBody( CMsg msg )
        {
            base.MsgHandlerBody( msg );
        }
        #region override
        /// <summary>
        /// ToolStripMenuItem is tested before ToolStripItem, its base type; elements of any other
        /// type are left unchanged.
        /// </summary>
        protected override void MemChangedControl( object ctrl , Hashtable ctrlDic )
        {
            string txt = GetText(ctrlDic);
                
           
            if ( ctrl is Control )
            {
                Control c = ctrl as Control;
                c.Text = txt;
            }
            else if ( ctrl is ToolStripMenuItem )
            {
                ToolStripMenuItem tsmi = ctrl as ToolStripMenuItem;
                tsmi.Text = txt;
            }
            else if ( ctrl is ToolStripItem )
            {
                ToolStripItem t = ctrl as ToolStripItem;
                t.Text = txt;
            }
            else if ( ctrl is TreeNode )
            {
                TreeNode node = ctrl as TreeNode;
                node.Text = txt;
            }
        }
        #endregion
        /// <summary>
        /// The base text is empty; subclasses override this to build the string.
        /// </summary>
        protected virtual string GetText( Hashtable ctrlDic )
        {
            return "";
        }
        public string GetTextFromCtrlDic( Hashtable ctrlDic )
        {
            return GetText(ctrlDic);
        }
        /// <summary>
        /// A unit as the language resources give it, or as written when there are none.
        /// </summary>
        protected string UnitText( string unit )
        {
            return StrRes != null ? StrRes.GetString(unit) : unit;
        }

    }
}
