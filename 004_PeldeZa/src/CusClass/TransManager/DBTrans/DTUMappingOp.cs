using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections;
using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa.CusClass.TransManager.DBTrans
{
    /// <summary>
    /// 映射表操作 over the table DTUMappings(ID, MAType, MAID, MAPara, MBType, MBID, MBPara); the
    /// types are kept as their numbers. A mapping is known by its two ends' types and ids.
    /// </summary>
    public class DTUMappingOp
    {
        /// <summary>
        /// True when an end of this type and id is in some mapping, on either side.
        /// </summary>
        public bool ExistMapTerminal(ETransitionInterfaceType iType, string id)
        {
            string strsql = "select * from DTUMappings where (MAType=@MAType and MAID=@MAID) or (MBType=@MBType and MBID=@MBID)";
            SqlCeParameter[] parameters ={
                new SqlCeParameter("@MAType", (int)iType),
                new SqlCeParameter("@MAID", id),
                new SqlCeParameter("@MBType", (int)iType),
                new SqlCeParameter("@MBID", id)
            };
            return HasRows(dbOperator.SqlSelect(strsql, parameters));
        }

        public bool ExistMappingEntry(MappingEntry mapE)
        {
            string strsql = "select * from DTUMappings where MAType=@MAType and MAID=@MAID and MBType=@MBType and MBID=@MBID";
            return HasRows(dbOperator.SqlSelect(strsql, KeyParameters(mapE)));
        }

        public bool Add(MappingEntry mapE)
        {
            try
            {
                string strsql = "insert into DTUMappings(MAType,MAID,MAPara,MBType,MBID,MBPara) values(@MAType,@MAID,@MAPara,@MBType,@MBID,@MBPara);";
                SqlCeParameter[] parameters ={
                    new SqlCeParameter("@MAType", (int)mapE.MAType),
                    new SqlCeParameter("@MAID", mapE.MAID),
                    new SqlCeParameter("@MAPara", mapE.MAPara),
                    new SqlCeParameter("@MBType", (int)mapE.MBType),
                    new SqlCeParameter("@MBID", mapE.MBID),
                    new SqlCeParameter("@MBPara", mapE.MBPara)
                };
                if (dbOperator.SqlUpdata(strsql, parameters) > 0)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public bool Delete(MappingEntry mapE)
        {
            string strsql = "delete from DTUMappings where MAType=@MAType and MAID=@MAID and MBType=@MBType and MBID=@MBID";
            if (dbOperator.SqlUpdata(strsql, KeyParameters(mapE)) > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Every mapping, keyed by its KeyID.
        /// </summary>
        public Hashtable SelectAll()
        {
            Hashtable maps = new Hashtable();
            DataTable dt = dbOperator.SqlSelect("select * from DTUMappings");
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    DataRow dr = dt.Rows[i];
                    MappingEntry mapE = new MappingEntry();
                    mapE.ID = Convert.ToInt32(dr["ID"]);
                    mapE.MAType = (ETransitionInterfaceType)Convert.ToInt32(dr["MAType"]);
                    mapE.MAID = dr["MAID"].ToString();
                    mapE.MAPara = dr["MAPara"].ToString();
                    mapE.MBType = (ETransitionInterfaceType)Convert.ToInt32(dr["MBType"]);
                    mapE.MBID = dr["MBID"].ToString();
                    mapE.MBPara = dr["MBPara"].ToString();
                    maps[mapE.KeyID] = mapE;
                }
            }
            return maps;
        }

        private SqlCeParameter[] KeyParameters(MappingEntry mapE)
        {
            SqlCeParameter[] parameters ={
                new SqlCeParameter("@MAType", (int)mapE.MAType),
                new SqlCeParameter("@MAID", mapE.MAID),
                new SqlCeParameter("@MBType", (int)mapE.MBType),
                new SqlCeParameter("@MBID", mapE.MBID)
            };
            return parameters;
        }

        private static bool HasRows(DataSet ds)
        {
            return ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0;
        }

        #region Variables
        private sqlceOperator dbOperator = new sqlceOperator();
        #endregion
    }
}
