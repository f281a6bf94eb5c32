/*
 * Wraps a SQL Server Compact (.sdf) database in per-call helpers. Each query, update, insert or
 * batch opens its own SqlCeConnection from the stored connection string, runs, and disposes
 * everything in a finally block, so no connection outlives a call. refCount rises on entry and
 * falls in finally, so it counts calls in progress. Static helpers build, split and rewrite "Data
 * Source=...;Password=...;" strings, the form ExistDb also parses. Setting ConnStr discards the
 * cached dbInfo. Read and write errors are rethrown, while the schema readers return null instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Reflection;
using System.IO;
using VelriFen.Globals;
using System.Text.RegularExpressions;
using System.Configuration;
namespace VelriFen.DBClass.SimDAL
{
    public class sqlceOperator
    {
        /// <summary>
        /// Read directly by every instance operation; after construction it is written only through
        /// the ConnStr setter, which both constructors also use.
        /// </summary>
        private string _connStr;
        public string ConnStr
        {
            get
            {
                return _connStr;
            }
            set 
            {
                // The lock makes the string swap and the cache reset one step for writers; the
                // getter and the operations read _connStr without taking it.
                lock (lockObj)
                {
                    _connStr = value;
                    dbInfo = null;//重置了数据库链接串后，缓存的数据库信息作废。
                }
            }
        }
        /// <summary>
        /// Each instance operation adds one on entry and removes it in its finally block, so the
        /// counter returns to its earlier value whether the call succeeds or throws.
        /// </summary>
        public int refCount = 0;
        private Object lockObj = new Object();
        /// <summary>
        /// Table name to column names; nothing in this class fills it, and the ConnStr setter sets
        /// it back to null so a cache taken from another database is not kept.
        /// </summary>
        public Dictionary<string, List<string>> dbInfo = null;

        public sqlceOperator(string connStr)
        {
            ConnStr = connStr;
        }
        //默认的链接字符串
        public sqlceOperator()
        {
            // Any failure while reading the configuration or locating the assembly is swallowed,
            // leaving _connStr null.
            try
            {
                string path = "";
                // A non-empty sqlcePath app setting names the folder of the database file;
                // otherwise the folder holding the executing assembly is used.
                if (ConfigurationSettings.AppSettings["sqlcePath"] != null && ConfigurationSettings.AppSettings["sqlcePath"] != "")
                {
                    path = ConfigurationSettings.AppSettings["sqlcePath"];
                }
                else
                {
                    path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                // The connection string carries the password and sets Temp File Max Size and Max
                // Database Size to 1024 each.
                string dbFile = path + "\\mimelor.sdf;Password=<db-password>;Temp File Max Size = 1024;Max Database Size=1024;";
                ConnStr = "Data Source=" + dbFile;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// 判断是否可以打开sdf数据库，如果已经打开，默认认为可以打开
        /// </summary>
        /// <returns></returns>
        public bool bcanOpen()
        {
            // Opening and closing a fresh connection is the whole test; a failure is rethrown, so
            // the method returns true or throws and never returns false.
            refCount++;
            SqlCeConnection conn = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                conn.Open();
                conn.Close();
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // This runs even after the successful Close in the try; closing an already closed
                // connection has no effect before Dispose.
                if (conn != null)
                {
                    conn.Close();
                    conn.Dispose();
                }
                refCount--;
            }
        }

        /// <summary>
        /// Example: path "D:\db\a.sdf" and pwd "p" give "Data Source=D:\db\a.sdf;Password=p;";
        /// neither value is escaped, so a ';' inside either would split the string.
        /// </summary>
        public static string path2ConnStr(string path, string pwd)
        {
            return "Data Source=" + path + ";Password=" + pwd + ";";
        }
        /// <summary>
        /// Returns the Data Source value and writes the Password value into pwd; pwd keeps its
        /// incoming value when no piece contains "Password=", and "" is returned when no piece
        /// contains "Data Source=". Example, with pieces split on ';': "Data
        /// Source=x.sdf;Password=p;" gives "x.sdf" and pwd "p".
        /// </summary>
        public static string connStr2Path(string connStr, ref string pwd)
        {
            string path = "";
            List<string> strs= CCommon.StrSplitToList(connStr, ";");
            foreach(string str in strs)
            {
                // Contains is used rather than StartsWith, so a key matches anywhere in a piece; a
                // piece holding both keys only takes the first branch, and a later matching piece
                // overwrites an earlier one.
                if (str.Contains("Data Source="))
                    path = str.Replace("Data Source=", "");
                else if (str.Contains("Password="))
                    pwd = str.Replace("Password=", "");
            }
            return path;
        }
        public static string connStrReplacePath(string connStr, string path)
        {
            // Only a "Data Source=" segment ending in ';' matches: "Data Source=a.sdf;Password=p;"
            // with path "b.sdf" becomes "Data Source=b.sdf;Password=p;", while a string whose path
            // has no trailing ';' comes back unchanged.
            return Regex.Replace(connStr, @"Data Source=[^;]*;", "Data Source=" + path + ";");
        }
        public bool ExistDb()
        {
            refCount++;
            try
            {
                // The string must start with "Data Source=" and have ';' after the path: "Data
                // Source=C:\db\a.sdf;Password=p;" loses its first 12 characters, is cut at the
                // first ';', and "C:\db\a.sdf" is checked. Without any ';', IndexOf gives -1 and
                // Remove throws, which the catch rethrows.
                string path = _connStr.Remove(0, "Data Source=".Length);
                int index = path.IndexOf(";");
                path = path.Remove(index, path.Length - index);
                if (File.Exists(path))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                refCount--;
            }
        }

        /// <summary>
        /// 执行不带参数的查询语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable SqlSelect(string sql)
        {
            // The adapter fills a local table on an explicitly opened connection, and a copy of
            // that table is what the caller receives.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                DataTable dt = new DataTable();
                da = new SqlCeDataAdapter(sql, conn);
                conn.Open();
                da.Fill(dt);
                return dt.Copy();
            }
            catch (Exception exp)
            {
                string err = exp.Message;
                throw exp;
            }
            finally
            {
                // The connection is closed before the adapter and connection are disposed; a
                // failure anywhere above still reaches this block.
                if (conn != null) conn.Close();
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 执行带参数的查询语句，填充至DataSet
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="ds"></param>
        public void SqlSelect(string sql, ref DataSet ds, SqlCeParameter[] parameter)
        {
            // No Open call here: DataAdapter.Fill opens a closed connection itself and closes it
            // again afterwards. Fill adds the results to whatever the caller's DataSet already
            // holds.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                da = new SqlCeDataAdapter(sql, conn);
                // Null entries in the array are skipped; a null array throws when enumerated, and
                // that exception is rethrown.
                foreach (SqlCeParameter para in parameter)
                {
                    if (para != null)
                        da.SelectCommand.Parameters.Add(para);
                }
                da.Fill(ds);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 带参数查询，返回单一DataSet
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public DataSet SqlSelect(string sql, SqlCeParameter[] parameter)
        {
            // Same flow as the DataSet overload above, except that the set is created here and
            // returned.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                da = new SqlCeDataAdapter(sql, conn);
                DataSet ds = new DataSet();
                foreach (SqlCeParameter para in parameter)
                {
                    if (para != null)
                        da.SelectCommand.Parameters.Add(para);
                }
                da.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 执行带参数的查询语句，填充至DataTable
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="dt"></param>
        public void SqlSelect(string sql, ref DataTable dt, SqlCeParameter[] parameter)
        {
            // Fill adds the result rows to the caller's table, which is modified in place.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                da = new SqlCeDataAdapter(sql, conn);
                foreach (SqlCeParameter para in parameter)
                {
                    if (para != null)
                        da.SelectCommand.Parameters.Add(para);
                }
                da.Fill(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 执行不带参数的增删改语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int SqlUpdata(string sql)
        {
            // Returns ExecuteNonQuery's count of affected rows; i starts at -1 but is only
            // returned after a successful execute, since failures are rethrown.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            int i = -1;
            try
            {
                conn = new SqlCeConnection(_connStr);
                cmd = new SqlCeCommand(sql, conn);
                conn.Open();
                i = cmd.ExecuteNonQuery();
                return i;
            }
            catch (Exception exp)
            {
                throw exp;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 执行带参数的增删改语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int SqlUpdata(string sql, SqlCeParameter[] parameter)
        {
            // Same as the overload above, with non-null entries of parameter attached to the
            // command before it runs.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeCommand cmd = null;
            int i = -1;
            try
            {
                conn = new SqlCeConnection(_connStr);
                cmd = new SqlCeCommand(sql, conn);
                foreach (SqlCeParameter para in parameter)
                {
                    if (para != null)
                        cmd.Parameters.Add(para);
                }
                conn.Open();
                i = cmd.ExecuteNonQuery();
                return i;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn != null) conn.Close();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 事务保证的带参数的增删改语句，获取插入记录序列
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="parameter"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public int SqlInsert(string sql, SqlCeParameter[] parameter, ref long id)
        {
            // The insert and the @@IDENTITY read share one connection and transaction, so the
            // identity read belongs to this connection's insert. Returns 1 after commit; any
            // failure rolls back and rethrows.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeTransaction trans = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                conn.Open();
                trans = conn.BeginTransaction();
                cmd = conn.CreateCommand();
                cmd.Transaction = trans;
                foreach (SqlCeParameter para in parameter)
                {
                    if (para != null)
                        cmd.Parameters.Add(para);
                }
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
                // Clearing keeps the insert's parameters off the identity query that reuses the
                // same command.
                cmd.Parameters.Clear();
                cmd.CommandText = "select @@IDENTITY as newIDValue;";
                using (SqlCeDataReader dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        // The value is unboxed as decimal and then narrowed to long, so any other
                        // runtime type throws and rolls back the insert; if the reader has no row,
                        // id keeps the caller's value.
                        id = (long)((decimal)dr[0]);
                    }
                }
                trans.Commit();

                return 1;
            }
            catch (Exception ex)
            {
                // trans is still null when opening or BeginTransaction failed, so a rollback is
                // only tried on a started transaction.
                if (trans != null)
                    trans.Rollback();
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (trans != null) trans.Dispose();
                if (conn != null) conn.Close();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 执行基于不带参数SQL语句的带事务的多条数据库语句
        /// </summary>
        /// <param name="sqls">需要执行的数据库语句,无参数化语句</param>
        /// <returns>返回执行结果</returns>
        public int SqlTrant(string[] sqls)
        {
            // Statements run in order inside one transaction; the first failure stops the loop,
            // rolls back all earlier statements and rethrows. An empty array commits an empty
            // transaction and returns 1.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeTransaction trans = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                conn.Open();
                trans = conn.BeginTransaction();
                cmd = conn.CreateCommand();
                cmd.Transaction = trans;
                foreach (string sql in sqls)
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                string sqls_ = "";
                foreach (string sql in sqls)
                    sqls_ = sql + "\r\n";
                if (trans != null)
                    trans.Rollback();
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (trans != null) trans.Dispose();
                if (conn != null) conn.Close();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        ///<summary>
        ///执行基于带参数SQL语句的带事务的多条数据库语句参数要求是相同类型
        ///</summary>
        ///<param name="sqls">需要执行的数据库语句，无参数化的语句</param>
        ///<param name="paras">需要执行的数据库语句的参数集合</param>
        ///<returns>返回执行结果</returns>
        public int SqlTrant(string[] sqls, SqlCeParameter[][] paras)
        {
            // paras is matched to sqls by index, so it needs at least as many entries as sqls;
            // extra entries are ignored. Example: two statements with one parameter array fail at
            // i=1 with an index error, which rolls back the first statement.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeTransaction trans = null;
            SqlCeCommand cmd = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                conn.Open();
                trans = conn.BeginTransaction();
                cmd = conn.CreateCommand();
                cmd.Transaction = trans;
                for(int i=0;i<sqls.Length;i++)
                {
                    string strSql = sqls[i];
                    cmd.CommandText = strSql;
                    // Clearing before each statement keeps one statement's parameters from
                    // carrying into the next.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddRange(paras[i]);
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                string sqls_ = "";
                foreach (string sql in sqls)
                    sqls_ = sql + "\r\n";
                if (trans != null)
                    trans.Rollback();
                throw ex;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (trans != null) trans.Dispose();
                if (conn != null) conn.Close();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 这个数据库有多少个表
        /// </summary>
        /// <returns></returns>
        public List<string> GetTableNames()
        {
            // Names come from INFORMATION_SCHEMA.TABLES; null is returned both for a database with
            // no tables and for any failure, since the catch swallows the exception.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                DataTable dt = new DataTable();
                da = new SqlCeDataAdapter("SELECT * FROM INFORMATION_SCHEMA.TABLES", conn);
                conn.Open();
                da.Fill(dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<string> result = new List<string>();
                    foreach (DataRow row in dt.Rows)
                         result.Add(row["TABLE_NAME"].ToString());
                    return result;
                }
                return null;
            }
            catch (Exception exp)
            {
                string err = exp.Message;
                return null;
            }
            finally
            {
                if (conn != null) conn.Close();
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 获取所有表对应的字段（表名：字段名列表）
        /// </summary>
        public Dictionary<string, List<string>> GetColumns()
        {
            // Groups INFORMATION_SCHEMA.COLUMNS rows by table, with each table name mapping to its
            // column names in the order the rows arrive; returns null when there are no rows or on
            // any error.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                DataTable dt = new DataTable();
                da = new SqlCeDataAdapter("SELECT * FROM INFORMATION_SCHEMA.COLUMNS",conn);
                conn.Open();
                da.Fill(dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    // This local has the same name as the dbInfo field but is a new dictionary;
                    // the field is left untouched.
                    Dictionary<string, List<string>> dbInfo = new Dictionary<string, List<string>>();
                    foreach (DataRow row in dt.Rows)
                    {
                        string tName = row["TABLE_NAME"].ToString();
                        string cName = row["COLUMN_NAME"].ToString();
                        List<string> cNames = null;
                        // A table seen for the first time gets a new list registered in the
                        // dictionary, and its later rows append to that same list.
                        if (dbInfo.ContainsKey(tName))
                            cNames = dbInfo[tName];
                        else
                        {
                            cNames = new List<string>();
                            dbInfo.Add(tName, cNames);
                        }
                        cNames.Add(cName);
                    }
                    return dbInfo;
                }
                return null;
            }
            catch (Exception exp)
            {
                string err = exp.Message;
                return null;
            }
            finally
            {
                if (conn != null) conn.Close();
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

        /// <summary>
        /// 获取指定表对应的字段
        /// </summary>
        /// <param name="tName"></param>
        /// <returns></returns>
        public List<string> GetColumns(string tName)
        {
            // A null table name is sent as an empty string, which matches no table and so gives
            // null; an unknown name or a failed query also gives null rather than an empty list.
            refCount++;
            SqlCeConnection conn = null;
            SqlCeDataAdapter da = null;
            try
            {
                conn = new SqlCeConnection(_connStr);
                DataTable dt = new DataTable();
                da = new SqlCeDataAdapter("SELECT * FROM INFORMATION_SCHEMA.COLUMNS where (TABLE_NAME=@tName)", conn);
                da.SelectCommand.Parameters.AddWithValue("@tName", tName ?? "");
                conn.Open();
                da.Fill(dt);
                if (dt != null && dt.Rows.Count > 0)
                {
                    List<string> dbInfo = new List<string>();
                    foreach (DataRow row in dt.Rows)
                    {
                        string cName = row["COLUMN_NAME"].ToString();
                        dbInfo.Add(cName);
                    }
                    return dbInfo;
                }
                return null;
            }
            catch (Exception exp)
            {
                string err = exp.Message;
                return null;
            }
            finally
            {
                if (conn != null) conn.Close();
                if (da != null) da.Dispose();
                if (conn != null) conn.Dispose();
                refCount--;
            }
        }

    }
}
