/*
 * Stores and reads DTU settings rows in the DTUinfos table of a SQL Server Compact database
 * through a private sqlceOperator. Add and Update bind their values as SqlCe parameters. Delete
 * and the existence checks instead splice the id or alias into the SQL text after SqlStr doubles
 * single quotes. SelectAll turns the rows into DTUInfoForDC objects in a Hashtable keyed by ID.
 * Each write reports success as at least one affected row.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections;
namespace PeldeZa.CusClass.DBTrans
{
    public class DTUInfoOp
    {
        /// <summary>
        /// Returns true only when the insert affects at least one row; any exception from the
        /// database layer is caught and also yields false.
        /// </summary>
        public bool Add(DTUInfoForDC dtuInfo)
        {
            try
            {
                string strsql = "insert into DTUinfos(dtuid,dtualias,usingDCHB,HBTimeout,HBInterval,IsValid) values(@dtuid,@dtualias,@usingDCHB,@HBTimeout,@HBInterval,@IsValid);";
                SqlCeParameter[] parameters ={
				new SqlCeParameter("@dtuid", dtuInfo.ID),
					new SqlCeParameter("@dtualias", dtuInfo.Alias),
					new SqlCeParameter("@usingDCHB", dtuInfo.BHBEnabled),
					new SqlCeParameter("@HBTimeout", dtuInfo.HBTimeout),
					new SqlCeParameter("@HBInterval", dtuInfo.HBIntervals),
					new SqlCeParameter("@IsValid", dtuInfo.BIsValid)
			};
                if (dbOperator.SqlUpdata(strsql, parameters) > 0)
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Has no try/catch, unlike Add, so a database exception reaches the caller; false means no
        /// row had that dtuid.
        /// </summary>
        public bool Delete(string dtuid)
        {
            // SqlStr keeps the id inside the quoted literal by doubling its quotes, e.g. a'b
            // becomes a''b.
            string strsql = "delete from DTUinfos where dtuid='" + SqlStr(dtuid) + "'";

            if (dbOperator.SqlUpdata(strsql) > 0)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Builds one DTUInfoForDC per row; because the map is keyed by ID, a later row with the
        /// same dtuid replaces the earlier one. A failure in any row, such as a heartbeat value
        /// outside the UInt16 range 0 to 65535, is rethrown and ends the whole load. An empty or
        /// null result gives an empty map.
        /// </summary>
        public Hashtable SelectAll()
        {
            Hashtable maps = new Hashtable();
            string strsql = "select * from DTUinfos";
            DataTable dt = dbOperator.SqlSelect(strsql);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    try
                    {
                        DataRow dr = dt.Rows[i];
                        DTUInfoForDC info = new DTUInfoForDC();
                        if (dr["dtuid"] != null)
                            info.ID = dr["dtuid"].ToString();
                        if (dr["dtualias"] != null)
                            info.Alias = dr["dtualias"].ToString();
                        // The direct casts expect IsValid and usingDCHB to come back from the
                        // query as bool values.
                        if (dr["IsValid"] != null)
                            info.BIsValid = (bool)dr["IsValid"];
                        if (dr["usingDCHB"] != null)
                            info.BHBEnabled = (bool)dr["usingDCHB"];
                        if (dr["HBTimeout"] != null)
                            info.HBTimeout = UInt16.Parse(dr["HBTimeout"].ToString());
                        if (dr["HBInterval"] != null)
                            info.HBIntervals = UInt16.Parse(dr["HBInterval"].ToString());

                        maps[info.ID] = info;

                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
            return maps;
        }

        public bool ExistDTU(string dtuid)
        {
            DataTable dt = null;
            dt = dbOperator.SqlSelect("select * from DTUinfos  where dtuid='" + SqlStr(dtuid) + "'");
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True when some row other than the one with the given dtuid already uses this alias; the
        /// given DTU's own row is excluded from the match.
        /// </summary>
        public bool ExistAlias(string alias, string dtuid)
        {
            DataTable dt = null;
            dt = dbOperator.SqlSelect("select * from DTUinfos where DTUAlias='" + SqlStr(alias) + "' and dtuid<>'" + SqlStr(dtuid) + "'");
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Checks the alias against every row, the caller's own DTU included.
        /// </summary>
        public bool ExistAlias(string alias)
        {
            DataTable dt = null;
            dt = dbOperator.SqlSelect("select * from DTUinfos where DTUAlias='" + SqlStr(alias) + "'");
            if (dt != null && dt.Rows.Count > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Finds the row by dtuid and rewrites every other column; returns false when no row has
        /// that id.
        /// </summary>
        public bool Update(DTUInfoForDC dtuInfo)
        {
            string strsql = "update DTUinfos set dtualias=@dtualias,usingDCHB=@usingDCHB,HBTimeout=@HBTimeout,HBInterval=@HBInterval,IsValid=@IsValid where dtuid=@dtuid ";
            SqlCeParameter[] parameters ={
				new SqlCeParameter("@dtualias", dtuInfo.Alias),
					new SqlCeParameter("@usingDCHB", dtuInfo.BHBEnabled),
					new SqlCeParameter("@HBTimeout", dtuInfo.HBTimeout),
					new SqlCeParameter("@HBInterval", dtuInfo.HBIntervals),
					new SqlCeParameter("@IsValid", dtuInfo.BIsValid),
					new SqlCeParameter("@dtuid", dtuInfo.ID)
			};

            if (dbOperator.SqlUpdata(strsql, parameters) > 0)
            {
                return true;
            }
            else
                return false;

        }

        /// <summary>
        /// Prepares a value for a single-quoted SQL literal by doubling each quote; null passes
        /// through unchanged.
        /// </summary>
        private static string SqlStr(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Variables
        /// <summary>
        /// Each DTUInfoOp owns its own sqlceOperator, and every query and update in this class runs
        /// through it.
        /// </summary>
        private sqlceOperator dbOperator = new sqlceOperator();
        #endregion
    }
}
