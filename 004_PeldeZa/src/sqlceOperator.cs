/*
 * Runs SQL against a SQL Server Compact database file through a connection string fixed at
 * construction. Each query or command method opens its own connection, runs the statement, and
 * closes and disposes its objects in finally, so no connection outlives a call. Exceptions are
 * rethrown to the caller. SqlTrant runs several statements in one transaction, and ExistDb checks
 * that the file named in the connection string exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Reflection;

public class sqlceOperator
{
    private string _connStr;
    public string ConnStr
    {
        get { return _connStr; }
    }

    public sqlceOperator(string connStr)
    {
        _connStr = connStr;
    }

    /// <summary>
    /// Uses the sqlcePath app setting as the folder when it is set and non-empty, otherwise the
    /// executing assembly's folder, and names the file frdc.sdf in it. Any exception is swallowed,
    /// which leaves the connection string null.
    /// </summary>
    public sqlceOperator()
    {
        try
        {
            string path = "";

            //先判断配置文件中是否设置了路径信息
            if (System.Configuration.ConfigurationSettings.AppSettings["sqlcePath"] != null
                && System.Configuration.ConfigurationSettings.AppSettings["sqlcePath"] != "")
            {
                path = System.Configuration.ConfigurationSettings.AppSettings["sqlcePath"];
            }
            else
            {
                //未设置路径信息则通过程序路径
                path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            }

            string strFile = path + @"\frdc.sdf;Password=PASSWORD_PLACEHOLDER;";
            _connStr = @"Data Source=" + strFile;

        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Returns true when a connection opens and closes; failures surface as exceptions, not as
    /// false.
    /// </summary>
    public bool bcanOpen()
    {
        try
        {
            SqlCeConnection conn = new SqlCeConnection(_connStr);
            conn.Open();
            conn.Close();
            return true;
        }
        catch (Exception ce)
        {
            throw ce;
        }
    }

    public bool ExistDb()
    {
        try
        {
            // Assumes the string starts with "Data Source=" and cuts it at the first ';', so "Data
            // Source=D:\app\frdc.sdf;..." gives "D:\app\frdc.sdf". A string with no ';' makes
            // Remove throw, and that exception is rethrown.
            string filePath = _connStr.Remove(0, "Data Source=".Length);
            int k = filePath.IndexOf(";");
            filePath = filePath.Remove(k, filePath.Length - k);
            if (File.Exists(filePath))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ce)
        {
            throw ce;
        }
    }

    public DataTable SqlSelect(string sql)
    {

        SqlCeConnection conn = new SqlCeConnection(_connStr);
        DataTable dt = new DataTable();
        SqlCeDataAdapter adapter = new SqlCeDataAdapter(sql, conn);
        try
        {
            conn.Open();

            adapter.Fill(dt);
            // Returns a copy of the filled table; the connection is closed and disposed in finally
            // before the caller uses the result.
            return dt.Copy();

        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {
            conn.Close();
            adapter.Dispose();
            conn.Dispose();
        }
    }

    public void SqlSelect(string sql, ref DataSet ds,SqlCeParameter[] parameter)
    {
        SqlCeConnection conn = new SqlCeConnection(_connStr);
        SqlCeDataAdapter adapter = new SqlCeDataAdapter(sql, conn);

        // Null entries in the array are skipped, while a null array throws before the try. Fill
        // opens and closes the connection itself because it is handed a closed one.
        foreach (SqlCeParameter p in parameter)
        {
            if (p != null)
                adapter.SelectCommand.Parameters.Add(p);
        }
        try
        {
            // Fill adds tables and rows to the caller's DataSet rather than replacing its
            // contents.
            adapter.Fill(ds);
        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {
            adapter.Dispose();
            conn.Dispose();
        }
    }

    /// <summary>
    /// 带参数的数据集获取
    /// </summary>
    /// <param name="sql"></param>
    /// <param name="parameter"></param>
    /// <returns></returns>
    public DataSet SqlSelect(string sql, SqlCeParameter[] parameter)
    {
        SqlCeConnection conn = new SqlCeConnection(_connStr);
        SqlCeDataAdapter adapter = new SqlCeDataAdapter(sql, conn);

        //是否存在参数问题
        foreach (SqlCeParameter p in parameter)
        {
            if (p != null)
                adapter.SelectCommand.Parameters.Add(p);
        }
        DataSet ds = new DataSet();

        try
        {
            adapter.Fill(ds);
            return ds;
        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {

            adapter.Dispose();
            conn.Dispose();
        }
    }

    public void SqlSelect(string sql, ref DataTable dt, SqlCeParameter[] parameter)
    {
        SqlCeConnection conn = new SqlCeConnection(_connStr);
        SqlCeDataAdapter adapter = new SqlCeDataAdapter(sql, conn);

        //是否存在参数问题
        foreach (SqlCeParameter p in parameter)
        {
            if (p != null)
                adapter.SelectCommand.Parameters.Add(p);
        }
        try
        {
            adapter.Fill(dt);
        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {
            adapter.Dispose();
            conn.Dispose();
        }
    }


    public int SqlUpdata(string sql)
    {
        SqlCeConnection conn = new SqlCeConnection(_connStr);
        SqlCeCommand cmd = new SqlCeCommand(sql, conn);
        int i = -1;
        try
        {
            conn.Open();
            // Returns ExecuteNonQuery's count of affected rows.
            i = cmd.ExecuteNonQuery();
            return i;
        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
        }
    }

    public int SqlUpdata(string sql, SqlCeParameter[] parameter)
    {
        SqlCeConnection conn = new SqlCeConnection(_connStr);
        SqlCeCommand cmd = new SqlCeCommand(sql, conn);

        foreach (SqlCeParameter p in parameter)
        {
            if (p != null)
                cmd.Parameters.Add(p);
        }
        int i = -1;

        try
        {
            conn.Open();
            i = cmd.ExecuteNonQuery();
            return i;

        }
        catch (Exception ce)
        {
            throw ce;
        }
        finally
        {
            cmd.Dispose();
            conn.Close();
            conn.Dispose();
        }
    }

    /// <summary>
    /// All statements share one command and one transaction. The first failure rolls back every
    /// earlier statement and rethrows; success commits and returns 1, which also happens for an
    /// empty array.
    /// </summary>
    public int SqlTrant(string[] sqls)
    {

        SqlCeConnection conn = new SqlCeConnection(_connStr);
        conn.Open();
        SqlCeTransaction tran = conn.BeginTransaction();
        SqlCeCommand cmd = conn.CreateCommand();
        cmd.Transaction = tran;
        try
        {
            foreach (string sql in sqls)
            {
                cmd.CommandText = sql;
                cmd.ExecuteNonQuery();
            }
            tran.Commit();
            return 1;
        }
        catch (Exception ce)
        {
            tran.Rollback();
            
            throw ce;
        }
        finally
        {
            cmd.Dispose();
            tran.Dispose();
            conn.Close();
            conn.Dispose();
        }
    }
}
