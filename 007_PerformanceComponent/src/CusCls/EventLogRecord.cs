/*
 * Describes one event log entry as a grid row. AddColumns declares IP, event-type and time text
 * columns, and ValueToDataRow copies ip, eventType and eventTime into a row, writing each one only
 * if the row's table has that exact column name. The column names in both methods must therefore
 * match.
 */
using System;
using VelriFen.Globals;
using VelriFen.CtrlRelCls;
using System.Data;

namespace PerformanceComponent.CusCls
{
    public class EventLogRecord : DataObjForDataGridView
    {
        public string ip="";
        public string eventType="";
        public string eventTime="";

        protected override void AddColumns(ref DataTable dt)
        {
            dt.Columns.Add("IP", Type.GetType("System.String"));
            dt.Columns.Add("事件类型", Type.GetType("System.String"));
            dt.Columns.Add("发送时间", Type.GetType("System.String"));

        }
        protected override void ValueToDataRow(ref DataRow dr,ResourceCulture res)
        {
            if (dr.Table.Columns.Contains("IP"))
            {
                dr["IP"] = ip;
            }
            if (dr.Table.Columns.Contains("事件类型"))
            {
                dr["事件类型"] = eventType;
            }
            if (dr.Table.Columns.Contains("发送时间"))
            {
                dr["发送时间"] = eventTime;
            }
        }
    }
}
