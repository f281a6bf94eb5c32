/*
 * Turns an object into a DataRow whose schema starts with a string ID primary key, which
 * subclasses extend through AddColumns and fill through ValueToDataRow. toDataRow builds the
 * schema through GetDtScheme before filling the row.
 */
using System;
using System.Linq;
using System.Data;
using VelriFen.Globals;

namespace VelriFen.CtrlRelCls
{
    public class DataObjForDataGridView : IDataObjForDataGridView
    {
        protected string id = "";
        protected DataTable dt = null;

        #region ICtrlRelData 成员

        public virtual string ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public virtual System.Data.DataTable GetDtScheme()
        {
            // The schema is built once per instance and cached in dt.
            if (dt == null)
            {
                dt = new DataTable();
                DataColumn col = new DataColumn("ID", System.Type.GetType("System.String"));
                dt.Columns.Add(col);
                dt.PrimaryKey = new DataColumn[] { col };
                AddColumns(ref dt);
            }
            // Clone copies structure only, so callers get a new empty table and can't change the
            // cached schema.
            return dt.Clone();
        }

        protected virtual void AddColumns(ref DataTable dt)
        {
            
        }

        public virtual DataRow toDataRow(ResourceCulture res)
        {
            DataTable sch = GetDtScheme();
            // The row is detached: it is not in the clone's Rows.
            DataRow dr = sch.NewRow();
            if (sch.Columns.Contains("ID"))
            {
                dr["ID"] = this.ID;
            }
            ValueToDataRow(ref dr, res);
            return dr;
        }

        protected virtual void ValueToDataRow(ref DataRow dr, ResourceCulture res)
        {

        }

        #endregion
    }
}
