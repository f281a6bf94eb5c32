/*
 * Carries one pager notification: either an EPagerEventType with an integer such as a count or a
 * page number, or an arbitrary object tagged GeneralEvent.
 */
using System;
using System.Windows.Forms;
using VelriFen.Globals;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 分页时候使用的事件定义
    /// </summary>
    /// <remarks>用于DGV使用时分页</remarks>
    public class PagerEventArgus : EventArgs
    {
        private EPagerEventType eventType;
        private int value;
        private object obj;

        public PagerEventArgus(EPagerEventType eventType, int value)
        {
            this.eventType = eventType;
            this.value = value;
        }
        public PagerEventArgus(object obj)
        {
            this.eventType = EPagerEventType.GeneralEvent;
            this.obj = obj;
        }
    }

}
