/*
 * Plain message object for workflow messaging: every IMsg member is an independent auto-property,
 * and Para3 is an extra slot that code holding only an IMsg cannot reach.
 */
using System;

namespace VelriFen.WorkFlow
{
    public class CMsg : IMsg
    {
        #region IMsg 成员
        public EMsgType MsgType{get;set;}
        public int MsgTypeInt { get; set; }
        public string MsgTypeStr { get; set; }
        public Object MsgContent{get;set;}
        public bool BPostProMsgOrdinal { get; set; }
        public afterProcess PostProcessor { get; set; }
        public object Para { get; set; }
        public object RetPara { get; set; }
        public object FilterPara { get; set; }
        public bool Handled { get; set; }
        #endregion
        public object Para3 { get; set; }
    }
}
