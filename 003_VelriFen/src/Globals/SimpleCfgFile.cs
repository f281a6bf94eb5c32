/*
 * Keeps key=value settings in memory and reads and writes them as a text file, which can
 * optionally be passed through GeneralEncryptor. Open reads the bytes, decrypts them if asked,
 * decodes them as UTF-8 and hands the text to parseStr. parseStr strips comments and trailing
 * spaces, then splits rows on their first '='. Open remembers the path, so Flush can write back to
 * it. The OverWrite methods and ExactChanges merge or compare two instances by key.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AppCommonClassLibrary;

namespace VelriFen.Globals
{
    /// <summary>
    /// 简单的配置文件处理类
    /// </summary>
    public class SimpleCfgFile
    {
        public bool BEncrypt
        {
            set { bEncrypt = value; }
            get { return bEncrypt; }
        }
        protected NoSortHashtable htKeyValues = new NoSortHashtable();
        protected string filePath = "";//记录此配置文件的标识路径
        public bool bEncrypt = false;//是否加密
        public SimpleCfgFile(bool bEncrypt)
        {
            this.bEncrypt = bEncrypt;
        }
        public SimpleCfgFile()
        {
        }
        public void parseStr(string str)
        {
            // Empty input leaves the table as it is; parseStr never clears it, so calling it
            // directly adds to earlier entries.
            if(str == null || str == "")return;
            // Rows end in "\r\n" or "\n" alike (Save writes "\r\n"; Environment.NewLine is "\n" under Mono).
            str = str.Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine);
            Regex r;
            //去掉空白行
            r = new Regex(@"[ ]*" + System.Environment.NewLine);
            // Removes spaces before each line end, so "a=1   " becomes "a=1".
            str = r.Replace(str, System.Environment.NewLine);
            //去掉注释( /* */)
            r = new Regex(@"(?<!/)/\*([^*/]|\*(?!/)|/(?<!\*))*((?=\*/))(\*/)");
            str = r.Replace(str, "");
            //去掉注释(// ), at a row's start or after a space, so a value such as "http://host" is kept
            r = new Regex(@"(^|[ ]+)[/]{2,}.*" + System.Environment.NewLine, RegexOptions.Multiline);
            str = r.Replace(str, System.Environment.NewLine);
            // A row ending in '/' is joined to the next one: "a=1 /" followed by "2" becomes
            // "a=12".
            r = new Regex(@"[ ]*[/][ ]*(" + System.Environment.NewLine + @")+");
            str = r.Replace(str, "");
            //根据"="切割每行数据
            char[] splitChars = new char[] { '=' };
            // RemoveEmptyEntries drops the blank rows left behind by removed comments.
            string[] rowStrings = str.Split(new string[]{System.Environment.NewLine}, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string onerowstr in rowStrings)
            {
                //xxx=yyyy
                int nEqIndex = onerowstr.IndexOf("=");
                if (nEqIndex < 0)
                    continue;
                string key = onerowstr.Substring(0, nEqIndex);
                // A row that starts with '=' is skipped, and a repeated key keeps its last value.
                if (key != null && key != "")
                    this.htKeyValues[key] = onerowstr.Substring(nEqIndex + 1, onerowstr.Length - nEqIndex - 1);
            }
        }
        public virtual bool Open(string filePath,bool bEncrypt)
        {
            // A missing file returns false and leaves the table, path and flag unchanged.
            if (filePath == null || filePath=="" || File.Exists(filePath) == false)
                return false;

            this.filePath = filePath;
            this.BEncrypt = bEncrypt;

            // The table is cleared only after the path is accepted, so an empty file yields true
            // with no entries.
            htKeyValues.Clear();
            byte[] fileContent = File.ReadAllBytes(filePath);
            if (fileContent == null || fileContent.Length == 0)
                return true;
            if (bEncrypt)
            {
                // Decryption runs on the raw bytes, before UTF-8 decoding.
                fileContent = GeneralEncryptor.Discrypt(fileContent);
            }
            MemoryStream inputFileStream = new MemoryStream(fileContent);
            StreamReader reader = new StreamReader(inputFileStream, Encoding.UTF8);
            string s = "";
            s = reader.ReadToEnd();
            reader.Close();
            if (s == null || s == "")
                return true;

            parseStr(s);
            return true;
        }
        //保存
        public virtual void Save(string filePath, bool bEncrypt)
        {
            // Save does not change the remembered path, so Flush still targets the file that Open
            // set.
            if(filePath == null || filePath == "")
                return;
            //拼接字符串
            string str = "";
            IEnumerator enumerator = htKeyValues.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Keys and values are written as they are, with no escaping, one "\r\n"-ended row
                // each.
                str += enumerator.Current.ToString() + "=" + htKeyValues[enumerator.Current].ToString() + "\r\n";
            }
            if(str == null)
                return;

            //写数据
            MemoryStream outs = new MemoryStream();
            // The default StreamWriter encoding is UTF-8, which matches the reader in Open. Close
            // flushes the writer before the bytes are taken.
            StreamWriter writer = new StreamWriter(outs);
            writer.Write(str);
            writer.Close();
            // ToArray still works after the MemoryStream has been closed by writer.Close().
            byte[] buf = (outs.ToArray());
            if (bEncrypt)
            {
                buf = GeneralEncryptor.Encrypt(buf);
            }
            File.WriteAllBytes(filePath, buf);
            outs.Close();
        }
        public void SetValue(string key, string value)
        {
            this.htKeyValues[key] = value;
        }
        public string GetValue(string key)
        {
            // Absent keys give null, and the indexer behaves the same way.
            if (htKeyValues.Contains(key))
                return (string)htKeyValues[key];
            return null;
        }
        public string this[string key]
        {
            set { SetValue(key,value); }
            get{return (string)GetValue(key);}
        }
        public bool Contains(string key)
        {
            if (htKeyValues.Contains(key))
                return true;
            return false;
        }
        //刷新
        public virtual void Flush()
        {
            // Without a remembered path, for example before a successful Open, Flush writes
            // nothing.
            if(filePath != null && filePath !="")
            {
                Save(filePath,this.bEncrypt);
            }
        }
        public ICollection Keys
        {
            get { return htKeyValues.Keys; }
        }
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }
        public void OverWrite(string filePath,bool bEncrypt)
        {
            SimpleCfgFile newf = new SimpleCfgFile();
            // Open's result is ignored. For a missing file, newf stays empty with FilePath "", and
            // OverWrite then copies that "" here, which disables Flush.
            newf.Open(filePath,bEncrypt);
            OverWrite(newf);
        }
        public void OverWrite(SimpleCfgFile appCfg)
        {
            IEnumerator enumer = appCfg.Keys.GetEnumerator();
            while (enumer.MoveNext())
            {
                this[enumer.Current.ToString()] = appCfg[enumer.Current.ToString()];
            }
            // Unlike OverWriteJustCnt, this also adopts the other instance's path.
            this.FilePath = appCfg.FilePath;
        }
        public void OverWriteJustCnt(SimpleCfgFile appCfg)
        {
            IEnumerator enumer = appCfg.Keys.GetEnumerator();
            while (enumer.MoveNext())
            {
                this[enumer.Current.ToString()] = appCfg[enumer.Current.ToString()];
            }
        }
        public void OverWriteJustCnt(string filePath, bool bEncrypt)
        {
            SimpleCfgFile newf = new SimpleCfgFile();
            newf.Open(filePath, bEncrypt);
            OverWriteJustCnt(newf);
        }
        /// <summary>
        /// 列出 source 中，发生变化的字段
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public static SimpleCfgFile ExactChanges(SimpleCfgFile source,SimpleCfgFile dest)
        {
            SimpleCfgFile retf = new SimpleCfgFile();
            IEnumerator enumer = source.Keys.GetEnumerator();
            while (enumer.MoveNext())
            {
                // String != compares values. Keys present only in source are not reported.
                if (dest.Contains(enumer.Current.ToString()) && source[enumer.Current.ToString()] != dest[enumer.Current.ToString()])
                    retf[enumer.Current.ToString()] = dest[enumer.Current.ToString()];//将新值作为变化值
            }

            // Example: source {a=1,b=2} and dest {a=1,b=3,c=4} give {b=3,c=4}.
            enumer = dest.Keys.GetEnumerator();
            while (enumer.MoveNext())
            {
                if(source.Contains(enumer.Current.ToString()) == false)
                    retf[enumer.Current.ToString()] = dest[enumer.Current.ToString()];//将新值的所有变化值
            }
            return retf;
        }

        public SimpleCfgFile MakeACopy()
        {
            // The copy keeps the encrypt flag and path, so Flush on the copy writes to the same
            // file.
            SimpleCfgFile ret = new SimpleCfgFile(this.BEncrypt);
            ret.FilePath = this.FilePath;
            IEnumerator i = this.htKeyValues.Keys.GetEnumerator();
            while (i.MoveNext())
            {
                ret.SetValue(i.Current.ToString(), this.htKeyValues[i.Current].ToString());
            }
            return ret;
        }
    }
}
