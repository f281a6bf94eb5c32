/*
 * Describes one client's monitoring state as a grid row. GetDtScheme builds a three-column schema
 * keyed on IP, caches it in dt once, and hands out empty clones of it. toDataRow fills a row from
 * such a clone with ID, a localized status text chosen by bInMonitoring, and clientCurTime.
 */
using System;
using System.Text;
using System.Data;
using VelriFen.CtrlRelCls;
using VelriFen.Globals;

namespace PerformanceComponent.CusCls
{
    public class ClientStatus : DataObjForDataGridView
    {

        public bool bInMonitoring = false;
        public string clientCurTime="";


        public override DataTable GetDtScheme()
        {
            if (dt == null)
            {
                dt = new DataTable();
                DataColumn dc1 = new DataColumn("IP", Type.GetType("System.String"));
                dt.Columns.Add(dc1);
                dt.PrimaryKey = new DataColumn[] { dc1 };
                dt.Columns.Add("Status", Type.GetType("System.String"));
                dt.Columns.Add("CurTime", Type.GetType("System.String"));

            }
            // Returning a clone gives each caller an empty table with the same columns, so rows
            // created from it never land in the cached dt.
            DataTable structDt = dt.Clone();
            return structDt;
        }

        public override DataRow toDataRow(ResourceCulture res)
        {
            DataTable structDt = GetDtScheme();
            DataRow dr = structDt.NewRow();
            if (structDt.Columns.Contains("IP"))
            {
                dr["IP"] = ID;
            }

            if (structDt.Columns.Contains("Status"))
            {
                dr["Status"] =res.GetString(bInMonitoring?"DTUIsOnline":"DTUIsNotMonitoring");
            }
            if (structDt.Columns.Contains("CurTime"))
            {
                dr["CurTime"] = clientCurTime;
            }

            return dr;
        }
    }
}
