/*
 * Re-parses the ctrlDic and controller of every control it holds when a Custom message named
 * "VerChange" arrives. The work is done by env.UIControllerBinder.UpdateCtrlDicAndParseController,
 * called once per registered control.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Globals;
using System.Linq;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.Core;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 收到VerChange消息时，重新更新所有控件的ctrlDic并解析controller。
    /// 101214
    /// </summary>
    public class UpdateDicConBase : ControllerBase
    {
        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType type = msg.MsgType;
            switch (type)
            {
                case EMsgType.Custom:
                    // Other Custom messages, and all other message types, are ignored.
                    if (msg.MsgTypeStr == "VerChange")
                        UpdateCtrlDics();
                    break;
                default:
                    break;
            }
        }
        protected virtual void UpdateCtrlDics()
        {
            // The keys are copied to a list first, so the loop does not enumerate ctrlDics itself
            // while each control is re-parsed; changing a Dictionary during enumeration throws.
            List<object> oLs = ctrlDics.Keys.ToList<object>();
            foreach (object o in oLs)
            {
                env.UIControllerBinder.UpdateCtrlDicAndParseController(o);
            }
        }
    }
}
