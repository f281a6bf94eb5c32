/*
 * Gathers shared helpers: a string table loaded from key=value resource text, a rolling store of
 * chart samples, a wrapper over SQL Server ADO.NET calls, and a reversible byte and char
 * scrambling. CusStrResourceCulture reads a file, optionally passes its bytes through
 * GeneralEncryptor.Discrypt, and then answers GetString lookups. DatetimeDouble keeps two separate
 * series, one of timestamped points and one of fixed-interval samples, and trims each to the last
 * timeSpan seconds. DbOperater builds a new connection for every call and disposes it before
 * returning. Each GeneralEncryptor Encrypt/Discrypt pair undoes the other for the same element
 * positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
namespace VelriFen.Globals
{
    /// <summary>
    /// Turns string ids into localized text from a loaded table, and falls back to the id itself
    /// when a key is absent. Until SetCurrentCulture loads a file, GetString returns every id
    /// unchanged.
    /// </summary>
    public class CusStrResourceCulture : ResourceCulture
    {
        /// <summary>
        /// Every id ever passed to GetString, without duplicates, in the order it was first asked
        /// for. WriteKey2File dumps it, and SetCurrentCulture does not reset it.
        /// </summary>
        protected List<string> lsStrKey=new List<string>();
        /// <summary>
        /// Maps a key to its text. SetCurrentCulture replaces it, and it is public, so callers may
        /// also edit it directly.
        /// </summary>
        public Hashtable htStrTable = new Hashtable();
        /// <summary>
        /// When true, SetCurrentCulture runs the raw file bytes through
        /// GeneralEncryptor.Discrypt(byte[]) before the UTF-8 decode. The file must then have been
        /// written with the matching Encrypt, for example by EncryptFile.
        /// </summary>
        public bool bEncrypt = false;
        protected string curCultureName="";

        public CusStrResourceCulture()
        {
        }
        /// <summary>
        /// Clears the table before anything else, so a missing, empty or unreadable file leaves no
        /// keys and GetString returns ids as given. The culture name is stored even when the file
        /// does not exist.
        /// </summary>
        public override void SetCurrentCulture(string resPath,string cultureName)
        {
            curCultureName = cultureName;
            htStrTable.Clear();
            if (File.Exists(resPath))
            {
                string text = "";
                byte[] bytes = File.ReadAllBytes(resPath);
                // An empty file ends loading here, after the table has already been cleared.
                if (bytes == null || bytes.Length == 0) return;
                if (bEncrypt)
                {
                    bytes=GeneralEncryptor.Discrypt(bytes);
                }

                MemoryStream ms=new MemoryStream(bytes);
                StreamReader sr = new StreamReader(ms, Encoding.UTF8);
                text = sr.ReadToEnd();
                sr.Close();
                if (text == null||text=="") return;
                // Lines are split on CRLF only, and blank lines are dropped. In a file with
                // LF-only endings the whole text counts as one line.
                String[] strsLine = text.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string strLine in strsLine)
                {
                    if (strLine == "" || !strLine.Contains('=')) continue;
                    // Builds a placeholder of two BEL characters (char 7). Each escaped "&=" is
                    // swapped for it so that the split below does not treat it as a separator, and
                    // it is turned back into '=' afterwards.
                    String backup = "aa";
                    backup = backup.Replace('a', (char)7);
                    string strLineNew = strLine.Replace("&=", backup);
                    // Only the first two pieces are kept. For "a&=b=c" the split gives key "a=b"
                    // and value "c". In "k=x=y" the value is "x", and the text after the second
                    // unescaped '=' is dropped.
                    String[] keyValue = strLineNew.Split("=".ToCharArray());
                    if (keyValue.Length >= 2 && keyValue[0] != null && keyValue[0] != "" && keyValue[1] != null)
                    {
                        keyValue[0] = keyValue[0].Replace(backup, "=");
                        keyValue[1] = keyValue[1].Replace(backup, "=");

                        // A literal backslash-n in the file becomes a CRLF line break in the
                        // stored value. A repeated key overwrites the earlier one, so the last
                        // occurrence in the file wins.
                        keyValue[1] = keyValue[1].Replace("\\n", "\r\n");
                        htStrTable[keyValue[0]] = keyValue[1];
                    }

                }
            }
        }

        /// <summary>
        /// Records the id before the lookup, so untranslated ids are listed too. Returns the stored
        /// text, or the id itself when the key is missing.
        /// </summary>
        public override string GetString(string id)
        {
            if (lsStrKey.IndexOf(id) < 0) lsStrKey.Add(id);
            if(htStrTable.Contains(id)) return htStrTable[id].ToString();
            else return id;
        }
        /// <summary>
        /// Replaces any existing file at the path and writes one requested id per line, in the
        /// order they were first asked for.
        /// </summary>
        public void WriteKey2File(string path)
        {
            if (File.Exists(path)) File.Delete(path);
            StreamWriter sw=new StreamWriter(path);
            foreach (var my in lsStrKey) sw.WriteLine(my);
            sw.Close();
        }
        public bool BEncrypt { get { return bEncrypt; } set { bEncrypt = value; } }

        /// <summary>
        /// Sets whether resource files are read as scrambled bytes. This must be chosen before
        /// SetCurrentCulture is called.
        /// </summary>
        public CusStrResourceCulture(bool bEncrypt)
        {
            this.bEncrypt = bEncrypt;
        }


        public override string CurCultureName
        {
            get
            {
                return curCultureName;
            }
        }
    }
    /// <summary>
    /// Holds chart series. The values list holds timestamped points that are trimmed by age, and
    /// vaulesWithTm holds samples at a fixed interval that are trimmed by count. Clear empties only
    /// the first, and only the values methods take a lock.
    /// </summary>
    public class DatetimeDouble
    {
        /// <summary>
        /// Window length in seconds. It is used both as the age limit for timestamped points and,
        /// through msInterval, as the sample count limit.
        /// </summary>
        public int timeSpan=250;
        public List<KeyValuePair<DateTime, double>> values = new List<KeyValuePair<DateTime, double>>();
        /// <summary>
        /// Fixed-interval samples, oldest first, with no timestamps. The newest sample is the last
        /// element.
        /// </summary>
        public List<double> vaulesWithTm = new List<double>();
        /// <summary>
        /// Appends a point. When bCoor is true it drops points from the front that are older than
        /// timeSpan seconds relative to this new point's time.
        /// </summary>
        public void AddPoint(DateTime dt, double value,bool bCoor=true)
        {
            lock (values)
            {
                values.Add(new KeyValuePair<DateTime, double>(dt, value));
                if (bCoor)
                {
                    DateTime dtEnd = dt;
                    while (values.Count > 0)
                    {
                        // Trimming stops at the first point inside the window, so it assumes
                        // points arrive in time order. With timeSpan 250 and points at 0, 100 and
                        // 300 seconds, adding 300 removes 0 (age 300) and keeps 100 (age 200).
                        if ((dtEnd - values[0].Key).TotalSeconds > timeSpan) values.RemoveAt(0);
                        else break;
                    }
                }
            }

        }
        /// <summary>
        /// Returns the value of the first point whose timestamp equals dt exactly, or NaN when none
        /// matches.
        /// </summary>
        public double GetPointValue(DateTime dt)
        {
            double dRlt=double.NaN;
            try
            {
                List<double> lsValue;
                lock (values)
                {
                    lsValue=values.Where(ii => ii.Key == dt).Select(ii => ii.Value).ToList();
                    if (lsValue != null && lsValue.Count > 0) dRlt = lsValue[0];
                }
            }
            catch (Exception)
            { }
            return dRlt;
        }
        /// <summary>
        /// Returns points younger than timeSpan seconds as of dtNow. Each x is minus the age in
        /// seconds, so a point at 10:00:00 read at 10:00:10 gets x = -10. A point later than dtNow
        /// gets a positive x.
        /// </summary>
        public void GetPoints(DateTime dtNow, ref double[] x, ref double[] y)
        {
            List<double> lsx = new List<double>();
            List<double> lsy = new List<double>();
            double timewidth = 0;
            lock (values)
            {
                foreach (var key in values)
                {
                    timewidth = (dtNow - key.Key).TotalSeconds;
                    if (timewidth < timeSpan)
                    {
                        lsx.Add(-timewidth);
                        lsy.Add(key.Value);
                    }
                }
            }
            x = lsx.ToArray();
            y = lsy.ToArray();
        }
        /// <summary>
        /// Uses the same age filter against dtNow, but x is measured in seconds from dtOriginal
        /// instead of from now.
        /// </summary>
        public void GetPoints(DateTime dtNow,DateTime dtOriginal, ref double[] x, ref double[] y)
        {
            List<double> lsx = new List<double>();
            List<double> lsy = new List<double>();
            double timewidth = 0;
            lock (values)
            {
                foreach (var key in values)
                {
                    timewidth = (dtNow - key.Key).TotalSeconds;
                    if (timewidth < timeSpan)
                    {
                        lsx.Add((key.Key - dtOriginal).TotalSeconds);
                        lsy.Add(key.Value);
                    }
                }
            }
            x = lsx.ToArray();
            y = lsy.ToArray();
        }
        /// <summary>
        /// Returns the newest getSpan seconds of fixed-interval samples in ascending x. The newest
        /// sample sits at x = 0 and each older one is msInterval/1000 seconds earlier.
        /// </summary>
        public void GetPointsByTimeInterval(int getSpan,double msInterval, ref double[] x, ref double[] y)
        {
            List<double> lsx = new List<double>();
            List<double> lsy = new List<double>();
            // For example, getSpan 2 and msInterval 500 give 4 points. With 10 samples, indices 9
            // down to 6 are taken, at x = 0, -0.5, -1 and -1.5.
            int ptCnt = (int)(getSpan * 1000 / msInterval);
            for (int i = vaulesWithTm.Count - 1; i >= 0; i--)
            {
                // Stops once the loop reaches samples older than the requested span. Inserting at
                // the front keeps the output ordered from oldest to newest.
                if (i < vaulesWithTm.Count - ptCnt) break;
                lsx.Insert(0, msInterval * (i-vaulesWithTm.Count+1) / 1000);
                lsy.Insert(0, vaulesWithTm[i]); 
            }

            x = lsx.ToArray();
            y = lsy.ToArray();
        }
        /// <summary>
        /// tStart and tEnd are seconds relative to the end of the series, usually negative. Here
        /// the newest sample gets x = -msInterval/1000 rather than 0.
        /// </summary>
        public void GetPointsByTimeRange(double tStart, double tEnd, double msInterval, ref double[] x, ref double[] y)
        {
            List<double> lsx = new List<double>();
            List<double> lsy = new List<double>();
            // The int cast truncates toward zero. With 10 samples, msInterval 500, tStart -2 and
            // tEnd -1, iStart is 6 and iEnd is 8.
            int iStart = (int)(tStart * 1000 / msInterval) + vaulesWithTm.Count;
            int iEnd = (int)(tEnd * 1000 / msInterval) + vaulesWithTm.Count;
            // The range is padded by one sample before iStart and reaches up to iEnd+1, capped at
            // the series end. In that example, indices 5 to 9 are returned, at x = -2.5 to -0.5.
            for (int i = Math.Max(0,iStart-1); i < vaulesWithTm.Count; i++)
            {
                if (i >= iEnd+2) break;
                lsx.Add(msInterval * (i - vaulesWithTm.Count) / 1000);
                lsy.Add(vaulesWithTm[i]);
            }

            x = lsx.ToArray();
            y = lsy.ToArray();
        }

        /// <summary>
        /// Appends one sample and keeps only the newest timeSpan*1000/msInterval of them. With
        /// timeSpan 250 and msInterval 500, at most 500 samples remain.
        /// </summary>
        public void AddPointByTimeInterval(double msInterval,double value)
        {
            vaulesWithTm.Add(value);
            int count = vaulesWithTm.Count;
            // beginIndex is the number of excess samples. When it is zero or negative, nothing is
            // removed.
            int beginIndex=count-(int)(timeSpan*1000/msInterval);
            for (int i = 0; i < beginIndex; i++)
            {
                vaulesWithTm.RemoveAt(0);
            }
        }
        public void AddPointsByTimeInterval(double msInterval, List<double> values)
        {
            vaulesWithTm.AddRange(values);
            int count = vaulesWithTm.Count;
            int beginIndex = count - (int)(timeSpan * 1000 / msInterval);
            for (int i = 0; i < beginIndex; i++)
            {
                vaulesWithTm.RemoveAt(0);
            }
        }
        /// <summary>
        /// Widens each ushort to double and then trims with the same count limit as the other
        /// overloads.
        /// </summary>
        public void AddPointsByTimeInterval(double msInterval, List<ushort> values)
        {
            foreach (var uu in values) vaulesWithTm.Add(uu);
            int count = vaulesWithTm.Count;
            int beginIndex = count - (int)(timeSpan * 1000 / msInterval);
            for (int i = 0; i < beginIndex; i++)
            {
                vaulesWithTm.RemoveAt(0);
            }
        }
        /// <summary>
        /// Empties only the timestamped points. The fixed-interval samples are kept.
        /// </summary>
        public void Clear()
        {
            lock (values)
            {
                values.Clear();
            }
        }
    }

    /// <summary>
    /// Runs SQL text or stored procedures against the stored connection string. Each call creates
    /// its own connection, command and adapter and disposes them in finally, so nothing stays open
    /// between calls.
    /// </summary>
    public class DbOperater
    {
        private string _connStr;
        public DbOperater(string connStr)
        {
            _connStr = connStr;
        }
        /// <summary>
        /// Executes a parameterless stored procedure. Returns true when it completes and false on
        /// any exception, including a failure to open the connection.
        /// </summary>
        public bool ProcedureUpdate(string procedureName)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(procedureName, conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            try
            {
                conn.Open();
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }
        /// <summary>
        /// Appends the procedure's result rows to the caller's table. The adapter opens and closes
        /// the closed connection itself, and any error is ignored, which leaves dt as filled so
        /// far.
        /// </summary>
        public void ProcedureSelect(string procedureName, ref System.Data.DataTable dt)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(procedureName, conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                da.Dispose();
                cmd.Dispose();
                conn.Dispose();
            }
        }
        /// <summary>
        /// Adds the given parameters to the procedure call and returns a new table. It returns null
        /// on any error, so callers must check for null.
        /// </summary>
        public System.Data.DataTable ProcedureSelect(string ProcedureNmae, System.Data.SqlClient.SqlParameter[] parameter)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(ProcedureNmae, conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            foreach (System.Data.SqlClient.SqlParameter p in parameter)
            {
                cmd.Parameters.Add(p);
            }
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(cmd);
            System.Data.DataTable dt = new System.Data.DataTable();
            try
            {
                da.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                da.Dispose();
                cmd.Dispose();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Fills the caller's DataSet from a SQL query, adding tables to it. Errors are caught, and
        /// the set keeps whatever was loaded before the failure.
        /// </summary>
        public void SqlSelect(string sql, ref System.Data.DataSet ds)
        {

            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            try
            {
                da.Fill(ds);
            }
            catch (Exception e)
            {
                string ss = e.Message;
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }
        }

        public void SqlSelect(string sql, ref System.Data.DataTable dt)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            try
            {
                da.Fill(dt);
            }
            catch (Exception e)
            {
                string ss = e.Message;
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }
        }
        /// <summary>
        /// Opens the connection explicitly before filling, and returns a new table or null when any
        /// step fails.
        /// </summary>
        public System.Data.DataTable SqlSelect(string sql)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            try
            {
                conn.Open();
                da.Fill(dt);
                return dt;
            }
            catch (Exception ex)
            {
                string sss = ex.Message;
                return null;
            }
            finally
            {
                conn.Close();
                da.Dispose();
                conn.Dispose();
            }
        }

        public void SqlSelect(string sql, ref System.Data.DataSet ds, System.Data.SqlClient.SqlParameter[] parameter)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            foreach (System.Data.SqlClient.SqlParameter p in parameter)
            {
                da.SelectCommand.Parameters.Add(p);
            }
            try
            {
                da.Fill(ds);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }
        }

        public System.Data.DataSet SqlSelect(string sql, System.Data.SqlClient.SqlParameter[] parameter)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            System.Data.DataSet ds = new System.Data.DataSet();
            foreach (System.Data.SqlClient.SqlParameter p in parameter)
            {
                da.SelectCommand.Parameters.Add(p);
            }
            try
            {
                da.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }
        }

        public void SqlSelect(string sql, ref System.Data.DataTable dt, System.Data.SqlClient.SqlParameter[] parameter)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter(sql, conn);
            foreach (System.Data.SqlClient.SqlParameter p in parameter)
            {
                da.SelectCommand.Parameters.Add(p);
            }
            try
            {
                da.Fill(dt);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                da.Dispose();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Executes a non-query statement and returns the affected row count, or -1 when opening or
        /// executing fails.
        /// </summary>
        public int SqlUpdata(string sql)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, conn);
            int result = -1;
            try
            {
                conn.Open();
                result = cmd.ExecuteNonQuery();
                return result;
            }
            catch (Exception ex)
            {
                return result;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }
        /// <summary>
        /// Binds the parameters and returns the affected row count. Unlike the overload above,
        /// failures are thrown to the caller instead of being turned into -1.
        /// </summary>
        public int SqlUpdata(string sql, System.Data.SqlClient.SqlParameter[] parameter)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand(sql, conn);
            foreach (System.Data.SqlClient.SqlParameter p in parameter)
            {
                cmd.Parameters.Add(p);
            }
            int result = -1;
            try
            {
                conn.Open();
                result = cmd.ExecuteNonQuery();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                cmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Runs every statement in one transaction, in array order. Returns 1 when committed, 2
        /// when a statement failed and the rollback succeeded, and 3 when the rollback itself also
        /// failed.
        /// </summary>
        public int SqlTrant(string[] sqls)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            // The connection is opened before the try block, so a connection failure throws
            // instead of returning a code.
            conn.Open();
            System.Data.SqlClient.SqlTransaction trans = conn.BeginTransaction();
            System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand();
            cmd.Transaction = trans;
            try
            {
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
                try
                {
                    trans.Rollback();
                    return 2;
                }
                catch
                {
                    return 3;
                }
            }
            finally
            {
                cmd.Dispose();
                trans.Dispose();
                conn.Close();
                conn.Dispose();
            }

        }
        /// <summary>
        /// The parameters for sqls[i] are taken from parameters[i], so both arrays must line up by
        /// index and the parameters array needs at least as many entries as sqls.
        /// </summary>
        public int SqlTrant(string[] sqls, System.Data.SqlClient.SqlParameter[][] parameters)
        {
            System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connStr);
            conn.Open();
            System.Data.SqlClient.SqlTransaction trans = conn.BeginTransaction();
            System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand();
            cmd.Transaction = trans;
            try
            {
                for (int i = 0; i < sqls.Length; i++)
                {
                    cmd.CommandText = sqls[i];
                    // Clears the previous statement's parameters so they are not sent with the
                    // next one on the reused command.
                    cmd.Parameters.Clear();
                    foreach (System.Data.SqlClient.SqlParameter p in parameters[i])
                    {
                        cmd.Parameters.Add(p);
                    }
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                try
                {
                    trans.Rollback();
                    return 2;
                }
                catch
                {
                    return 3;
                }
            }
            finally
            {
                cmd.Dispose();
                trans.Dispose();
                conn.Close();
                conn.Dispose();
            }

        }
    }

    /// <summary>
    /// Applies position-dependent, reversible transforms to strings and byte arrays. Each element
    /// is mirrored within its half of the value range and then shifted by its index, and the
    /// matching Discrypt reverses both steps.
    /// </summary>
    public class GeneralEncryptor
    {
        /// <summary>
        /// For each char c, both branches compute (32767 - c) mod 65536. That maps 0 to 32767 and
        /// 32768 to 65535, so each half of the char range maps onto itself.
        /// </summary>
        public static string Encrypt(string str)
        {
            char[] chs = new char[str.Length];
            string strRlt = "";
            for (int i = 0; i < str.Length; i++)
            {
                chs[i] = str[i];
                if (chs[i] > 32767)
                {
                    chs[i] = (char)(chs[i] - 32767 - 1);
                    chs[i] = (char)Math.Abs(32767 - chs[i]);
                    chs[i] = (char)(chs[i] + 32767 + 1);
                }
                else
                {
                    chs[i] = (char)Math.Abs(32767 - chs[i]);
                }
                // Adds the char's position. For example, 'A' (65) at index 0 becomes 32702, and at
                // index 1 it becomes 32703. The char cast wraps the sum into the 16-bit range.
                char ch = (char)(chs[i] + i % (256 * 256));
                strRlt += ch;
            }
            return strRlt;

        }
        /// <summary>
        /// Reverses the string Encrypt by removing the position shift first and then applying the
        /// same mirror, which is its own inverse.
        /// </summary>
        public static string Discrypt(string str)
        {
            char[] chs = new char[str.Length];
            string strRlt = "";
            for (int i = 0; i < str.Length; i++)
            {
                // Adding 65536 before the modulo keeps the difference non-negative when the
                // position shift exceeds the char value.
                chs[i] = (char)((str[i] - (i % (256 * 256)) + (256 * 256)) % (256 * 256));
                if (chs[i] > 32767)
                {
                    chs[i] = (char)(chs[i] - 32767 - 1);
                    chs[i] = (char)Math.Abs(32767 - chs[i]);
                    chs[i] = (char)(chs[i] + 32767 + 1);
                }
                else
                {
                    chs[i] = (char)Math.Abs(32767 - chs[i]);
                }
                strRlt += chs[i];
            }
            return strRlt;

        }
        /// <summary>
        /// Encodes the string with coder, scrambles the bytes and decodes them again with the same
        /// coder. The result depends on how that encoding handles the scrambled bytes.
        /// </summary>
        public static string Encrypt(string str, Encoding coder)
        {
            byte[] bs = coder.GetBytes(str);
            bs = Encrypt(bs);
            return coder.GetString(bs);
           
        }
        public static string Discrypt(string str, Encoding coder)
        {
            byte[] bs = coder.GetBytes(str);
            bs = Discrypt(bs);
            return coder.GetString(bs);
        }
        /// <summary>
        /// For each byte b, both branches give (127 - b) mod 256. Values 0 to 127 swap with 127 to
        /// 0, and 128 to 255 swap with 255 to 128, and then index mod 256 is added.
        /// </summary>
        public static byte[] Encrypt(byte[] bsArr)
        {
            byte[] bsNew = new byte[bsArr.Length];
            string strRlt = "";
            for (int i = 0; i < bsArr.Length; i++)
            {
                bsNew[i] = bsArr[i];
                // For example, 65 at index 0 becomes 62. At index 1 the same 65 becomes 63.
                if (bsNew[i] > 127) bsNew[i] = (byte)(128 - bsNew[i] + 255);
                else bsNew[i] = (byte)(127 - bsNew[i]);
                bsNew[i] = (byte)(bsNew[i] + i % 256);
            }
            return bsNew;
        }
        /// <summary>
        /// Inverts Encrypt(byte[]) byte by byte and returns a new array of the same length. An
        /// empty input gives an empty result.
        /// </summary>
        public static byte[] Discrypt(byte[] bsArr)
        {
            byte[] bsRlt = new byte[bsArr.Length];
            for (int i = 0; i < bsArr.Length; i++)
            {
                // Subtracts the position first, wrapping through the byte cast, and then mirrors.
                // So 63 at index 1 gives 62, which maps back to 65.
                byte b0 = (byte)(bsArr[i] - i % 256);
                bsRlt[i] = b0;
                if (bsRlt[i] > 127) bsRlt[i]=(byte)(128 - bsRlt[i] + 255);
                else bsRlt[i]=(byte)(127 - bsRlt[i]);
            }
            return bsRlt;
        }
        static byte EncryptByte(byte b)
        {
            if (b > 127) return (byte)(128 - b + 255);
            else return (byte)(127 - b);
        }
        /// <summary>
        /// Scrambles bsArr in place over [startIndex, startIndex+len). Null or empty arrays, a
        /// non-positive len, or a range past the end leave the array untouched.
        /// </summary>
        public static void Encrypt(byte[] bsArr, int startIndex, int len)
        {
            if (bsArr == null || bsArr.Length == 0 || len <= 0 || startIndex + len > bsArr.Length) return;
            byte[] bsNew = new byte[len];
            string strRlt = "";
            for (int i = 0; i < len; i++)
            {
                byte bb = bsArr[startIndex + i];
                if (bb > 127) bb = (byte)(128 - bb + 255);
                else bb = (byte)(127 - bb);
                // The shift uses the absolute array index, not the offset within the range. Bytes
                // therefore come out the same as whole-array Encrypt at those positions.
                bsNew[i] = (byte)(bb + (startIndex + i) % 256);
            }
            Array.Copy(bsNew, 0, bsArr, startIndex, len);
        }
        /// <summary>
        /// Reverses the ranged Encrypt in place, using the absolute index as the shift and the same
        /// guards.
        /// </summary>
        public static void Discrypt(byte[] bsArr, int startIndex, int len)
        {
            if (bsArr == null || bsArr.Length == 0 || len <= 0 || startIndex + len > bsArr.Length) return;
            byte[] bsRlt = new byte[len];
            for (int i = startIndex; i < startIndex + len; i++)
            {
                byte b0 = (byte)(bsArr[i] - i % 256);
                if (b0 > 127) b0=(byte)(128 - b0 + 255);
                else b0=(byte)(127 - b0);
                bsRlt[i- startIndex] = b0;
            }
            Array.Copy(bsRlt, 0, bsArr, startIndex, len);
           
        }
        /// <summary>
        /// Applies EncryptFile to every file under path, including subfolders when bRecursive is
        /// true. bEncrypt false decodes instead. Running it twice in the same direction scrambles
        /// files twice, and one later pass does not undo that.
        /// </summary>
        public static void EncryptDir(string path, bool bRecursive = true, bool bEncrypt = true)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    string[] fls = System.IO.Directory.GetFiles(path, "*.*", bRecursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
                    foreach (var fFull in fls)
                    {
                        EncryptFile(fFull, bEncrypt);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rewrites the file with its whole-file transform. A missing file or an I/O error is
        /// silently skipped, so within EncryptDir one failing file does not stop the others.
        /// </summary>
        public static void EncryptFile(string path, bool bEncrypt = true)
        {
            try
            {
                if (File.Exists(path))
                {
                   byte[] bytes = File.ReadAllBytes(path);
                   if (bEncrypt) bytes = GeneralEncryptor.Encrypt(bytes);
                   else bytes=GeneralEncryptor.Discrypt(bytes);
                   File.WriteAllBytes(path, bytes); 
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
