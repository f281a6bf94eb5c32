/*
 * Keeps an in-memory dictionary of data items and moves it to and from a text file, one item per
 * line with fields joined by '#'. Save and the two append methods turn each item into its string
 * list, escape '#' as '\#' and write the bytes, passing them through GeneralEncryptor when asked.
 * Open reads the file back, strips comments, joins continued lines, splits each line and asks
 * CreateDataItem to build an item from the type name in the second field. Open records the path
 * and encryption flag that Flush later reuses.
 */
namespace VelriFen.LittleDB
{
    using VelriFen;
    using VelriFen.Globals;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    public class DbBase : IConfigBase
    {
        /// <summary>
        /// Items stored by Open are keyed by their ID; the indexer and merge methods may use any
        /// key.
        /// </summary>
        protected Dictionary<string, IDataItem> dic = new Dictionary<string, IDataItem>();
        protected string filePath = "";
        public bool bEncrypt = false;

        public DbBase(bool bEncrypt)
        {
            this.bEncrypt = bEncrypt;
        }

        public DbBase()
        {
        }

        /// <summary>
        /// Writes one item as a single line at the end of the file without touching the dictionary.
        /// A null or empty path does nothing.
        /// </summary>
        public virtual void AppendItem(string filePath, bool bEncrypt, IDataItem item)
        {
            if ((filePath != null) && (filePath != ""))
            {
                string str = "";
                List<string> list = item.Object2Lstr();
                for (int i = 0; i < list.Count; i++)
                {
                    // Escaping '#' keeps a field that contains the separator from splitting into
                    // two when Open reads it back.
                    list[i] = list[i].Replace("#", "\\#");
                }
                str = str + CCommon.StrListToStr(list, "#", null, false) + "\r\n";
                if (str != null)
                {
                    MemoryStream stream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(str);
                    writer.Close();
                    byte[] buffer = stream.ToArray();
                    if (bEncrypt)
                    {
                        buffer = GeneralEncryptor.Encrypt(buffer);
                    }
                    // FileMode.Append creates the file if it is missing, and FileShare.ReadWrite
                    // lets other readers and writers keep it open meanwhile.
                    FileStream stream2 = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    stream2.Write(buffer, 0, buffer.Length);
                    stream2.Close();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Appends every item in the dictionary, one line each; an empty dictionary appends
        /// nothing.
        /// </summary>
        public virtual void AppendRestItem(string filePath, bool bEncrypt)
        {
            if ((filePath != null) && (filePath != ""))
            {
                string str = "";
                IEnumerator enumerator = this.dic.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    List<string> list = (enumerator.Current as IDataItem).Object2Lstr();
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = list[i].Replace("#", "\\#");
                    }
                    str = str + CCommon.StrListToStr(list, "#", null, false) + "\r\n";
                }
                if (str != null)
                {
                    MemoryStream stream = new MemoryStream();
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(str);
                    writer.Close();
                    byte[] buffer = stream.ToArray();
                    if (bEncrypt)
                    {
                        buffer = GeneralEncryptor.Encrypt(buffer);
                    }
                    FileStream stream2 = File.Open(filePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    stream2.Write(buffer, 0, buffer.Length);
                    stream2.Close();
                    stream.Close();
                }
            }
        }

        public bool Contains(string key)
        {
            return (this.dic.ContainsKey(key));
        }

        /// <summary>
        /// Maps the type name from a line's second field to a new item. Subclasses override this to
        /// add their own record types; an unknown name returns null and Open skips that line.
        /// </summary>
        protected virtual IDataItem CreateDataItem(string type)
        {
            switch (type)
            {
                case "DataItemBase":
                    return new DataItemBase();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Two stores are equal when every key of each maps to a non-null item that Equals the
        /// other's item under the same key.
        /// </summary>
        public override bool Equals(object obj)
        {
            DbBase base2 = (DbBase) obj;
            foreach (string str in this.Keys)
            {
                if ((base2[str] == null) || !base2[str].Equals(this[str]))
                {
                    return false;
                }
            }
            foreach (string str2 in base2.Keys)
            {
                if ((this[str2] == null) || !this[str2].Equals(base2[str2]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes back to the path kept by Open or set through FilePath, with the stored encryption
        /// flag; with no path it does nothing.
        /// </summary>
        public virtual void Flush()
        {
            if ((this.filePath != null) && (this.filePath != ""))
            {
                this.Save(this.filePath, this.bEncrypt);
            }
        }

        /// <summary>
        /// Item dictionary is rebuilt from scratch so the copy holds its own item copies, each made
        /// by the item's MakeACopy and keyed by its ID.
        /// </summary>
        public virtual object MakeACopy()
        {
            DbBase base2 = CCommon.MakeACopy(this) as DbBase;
            base2.BEncrypt = this.BEncrypt;
            base2.FilePath = this.FilePath;
            base2.dic = new Dictionary<string, IDataItem>();
            IEnumerator enumerator = this.dic.Values.GetEnumerator();
            while (enumerator.MoveNext())
            {
                IDataItem current = enumerator.Current as IDataItem;
                base2[current.ID] = current.MakeACopy();
            }
            return base2;
        }

        /// <summary>
        /// Returns false only when the path is empty or the file does not exist. An empty file or
        /// empty text still counts as success with an empty dictionary. Path and flag are stored
        /// before reading, so a later Flush writes to this file.
        /// </summary>
        public virtual bool Open(string filePath, bool bEncrypt)
        {
            if (((filePath == null) || (filePath == "")) || !File.Exists(filePath))
            {
                return false;
            }
            this.filePath = filePath;
            this.bEncrypt = bEncrypt;
            // Earlier contents are dropped, so the dictionary holds only what this file defines.
            this.dic.Clear();
            string s = "";
            byte[] bytes = File.ReadAllBytes(filePath);
            if ((bytes == null) || (bytes.Length == 0))
            {
                return true;
            }
            if (bEncrypt)
            {
                // Whole file is decrypted in one call, so the encrypted form must cover all bytes
                // read.
                bytes = GeneralEncryptor.Discrypt(bytes);
            }
            MemoryStream stream = new MemoryStream(bytes);
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            s = reader.ReadToEnd();
            reader.Close();
            if ((s == null) || (s == ""))
            {
                return true;
            }
            // Trailing spaces are trimmed first so the comment and continuation patterns below see
            // line ends directly before the break.
            Regex regex = new Regex("[ ]*\r\n");
            s = regex.Replace(s, "\r\n");
            regex = new Regex(@"(?<!/)/\*([^*/]|\*(?!/)|/(?<!\*))*((?=\*/))(\*/)");
            s = regex.Replace(s, "");
            // A run of two or more slashes at a line's start or after a space comments out the
            // rest of its line (a field such as "http://host" is kept). Only a comment followed
            // by a line break is removed.
            regex = new Regex("(^|[ ]+)[/]{2,}.*\r\n", RegexOptions.Multiline);
            s = regex.Replace(s, "\r\n");
            // A line ending in '/' is joined to the next one: for "a#b /\r\nc" the " /\r\n" is
            // removed, giving "a#bc".
            regex = new Regex("[ ]*[/][ ]*(\r\n)+");
            s = regex.Replace(s, "");
            // Escaped "\#" is swapped for this control-character string before splitting, so only
            // bare '#' separates fields, and swapped back to '#' afterwards.
            string replace = new string(new char[] { '\x0002', '\x0003', '\x0005', '\x0006' });
            // Blank lines produce no entries because empty results are dropped.
            string[] strArray = s.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str3 in strArray)
            {
                // For the line "a\#b#DataItemBase" the split gives "a", then the sentinel, then
                // "b" as the first field and "DataItemBase" as the second; restoring yields ID
                // "a#b".
                List<string> list = CCommon.StrSplitToList(str3.Replace(@"\#", replace), "#", StringSplitOptions.None);
                for (int i = 0; i < list.Count; i++)
                {
                    list[i] = list[i].Replace(replace, "#");
                }
                // Lines with fewer than two fields or an empty first field are skipped.
                if ((list.Count >= 2) && (list[0] != ""))
                {
                    IDataItem item = this.CreateDataItem(list[1]);
                    if (item != null)
                    {
                        item.Lstr2Object(list);
                        // When two lines share an ID, the first one read is kept.
                        if (!this.dic.ContainsKey(item.ID))
                        {
                            this.dic.Add(item.ID, item);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the file into a temporary store and merges it in. A missing file merges nothing
        /// and sets FilePath to the temporary store's empty path.
        /// </summary>
        public void OverWrite(string filePath, bool bEncrypt)
        {
            DbBase appCfg = new DbBase();
            appCfg.Open(filePath, bEncrypt);
            this.OverWrite(appCfg);
        }

        public void OverWrite(DbBase appCfg)
        {
            this.OverWriteJustCnt(appCfg);
            // Adopting the other store's path makes a later Flush write there.
            this.FilePath = appCfg.FilePath;
        }

        public void OverWriteJustCnt(string filePath, bool bEncrypt)
        {
            DbBase appCfg = new DbBase();
            appCfg.Open(filePath, bEncrypt);
            this.OverWriteJustCnt(appCfg);
        }

        /// <summary>
        /// Each key of the other store replaces or adds the entry here; the item objects are put in
        /// as they are, so both stores refer to the same items.
        /// </summary>
        public void OverWriteJustCnt(DbBase appCfg)
        {
            IEnumerator enumerator = appCfg.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (this.Contains(enumerator.Current.ToString()))
                {
                    this.dic[enumerator.Current.ToString()] = appCfg[enumerator.Current.ToString()] as IDataItem;
                    continue;
                }
                this.dic.Add(enumerator.Current.ToString(), appCfg[enumerator.Current.ToString()] as IDataItem);
            }
        }

        /// <summary>
        /// Rewrites the whole file from the dictionary; FileMode.Create truncates an existing file,
        /// so entries absent from the dictionary disappear from it.
        /// </summary>
        public virtual void Save(string filePath, bool bEncrypt)
        {
            if ((filePath != null) && (filePath != ""))
            {
                List<string> list;
                int num;
                string str = "";
                IEnumerator enumerator = this.dic.Values.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    list = (enumerator.Current as IDataItem).Object2Lstr();
                    for (num = 0; num < list.Count; num++)
                    {
                        list[num] = list[num].Replace("#", "\\#");
                    }
                    str = str + CCommon.StrListToStr(list, "#", null, false) + "\r\n";
                }
                if (str != null)
                {
                    MemoryStream stream = new MemoryStream();
                    // StreamWriter's default UTF-8 matches the UTF-8 reader used by Open.
                    StreamWriter writer = new StreamWriter(stream);
                    writer.Write(str);
                    writer.Close();
                    byte[] buffer = stream.ToArray();
                    if (bEncrypt)
                    {
                        buffer = GeneralEncryptor.Encrypt(buffer);
                    }
                    FileStream stream2 = File.Open(filePath, FileMode.Create);
                    stream2.Write(buffer, 0, buffer.Length);
                    stream2.Close();
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reading a missing key gives null. Setting adds or replaces; a value that is not an
        /// IDataItem is stored as null.
        /// </summary>
        public object this[string key]
        {
            get
            {
                if (this.dic.ContainsKey(key))
                {
                    return this.dic[key];
                }
                return null;
            }
            set
            {
                if (this.dic.ContainsKey(key))
                {
                    this.dic[key] = value as IDataItem;
                }
                else
                {
                    this.dic.Add(key, value as IDataItem);
                }
            }
        }

        public bool BEncrypt
        {
            get
            {
                return this.bEncrypt;
            }
            set
            {
                this.bEncrypt = value;
            }
        }

        public string FilePath
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }

        /// <summary>
        /// Live key collection of the dictionary, so it reflects later changes; assigning to it has
        /// no effect.
        /// </summary>
        public ICollection Keys
        {
            get
            {
                return this.dic.Keys;
            }
            set
            {
            }
        }
    }
}
