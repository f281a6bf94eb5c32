/*
 * Buffers timestamped rows of doubles for writing to a file, and replays a loaded file by stepping
 * through its rows in time order. For playback, PlaybackStart clears state, calls Open, then
 * builds the sorted timestamp list lsTmp from HisDatas, which is built from the "di" items in dic.
 * The CurTime setter seeks, and each TimeSpan2CurTime call returns a per-column window and
 * advances the cursor. For recording, RecordStart writes the header and starts a one-second timer.
 * RecordItem buffers items in dic, and FlushRestItem appends them and starts a new suffixed file
 * once about 2 MB has accumulated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.LittleDB.DataItems;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.Globals;

namespace VelriFen.LittleDB
{
    public class CommonDataLogor : DbBase
    {
        public CommonDataLogor()
        {
            // The timer calls FlushRestItem every 1000 ms, so buffered items are appended at least
            // once a second while recording is enabled.
            tFlush.Interval = 1000;
            tFlush.Tick += new EventHandler(tFlush_Tick);
        }

        protected override IDataItem CreateDataItem(string type)
        {
            // Item type tags: "hdr" becomes a header and "di" becomes a timestamped row of
            // doubles; the base class handles any other tag.
            switch (type)
            {
                case "hdr": return new DataItemHeader();
                case "di": return new DiDateTimeDoubleRow();
                default: return base.CreateDataItem(type);
            }
        }

        #region 复盘

        public DataItemHeader Header
        {
            set
            {
                // The header lives in dic under a fixed key; removing before adding lets a new
                // header replace the old one without a duplicate-key exception.
                if (dic.ContainsKey("列头")) dic.Remove("列头");
                dic.Add("列头", value);
            }
            get
            {
                if (dic.ContainsKey("列头"))
                    return dic["列头"] as DataItemHeader;
                else return null;
            }
        }

        public DateTime CurTime
        {
            set
            {
                // This is a linear scan for the first timestamp at or after value. For example,
                // with lsTmp [10:00, 10:01, 10:02] and value 10:00:30, the cursor becomes 1. If no
                // timestamp qualifies, the cursor is lsTmp.Count and the getter returns
                // DateTime.Now.
                if (lsTmp != null && lsTmp.Count > 0)
                {
                    int i = 0;
                    for (i = 0; i < lsTmp.Count; i++)
                    {
                        if (lsTmp[i] >= value)
                            break;
                    }
                    this.itemOrdinal = i;
                }
            }
            get
            {
                if ((lsTmp == null) || (this.itemOrdinal >= lsTmp.Count))
                    return DateTime.Now;

                return lsTmp[this.itemOrdinal];
            }
        }
        /// <summary>
        /// lsTmp holds the sorted keys of HisDatas, and itemOrdinal is the playback cursor into it.
        /// </summary>
        public List<DateTime> lsTmp=null;
        protected int itemOrdinal=0;

        public void PlaybackStart(string filePath,bool bEncrypt)
        {
            // The cached HisDatas is cleared before Open so that the getter rebuilds it from the
            // newly loaded items.
            dic.Clear();
            lsTmp = null;
            this.HisDatas = null;
            this.Header = null;
            itemOrdinal = 0;
            Open(filePath,bEncrypt);
            if(HisDatas!=null)
                lsTmp = HisDatas.OrderBy(ii => ii.Key).Select(ii => ii.Key).ToList();
        }

        public object TimeSpan2CurTime(int seconds=250)
        {
            if (lsTmp == null || this.itemOrdinal>=lsTmp.Count || Header==null || Header.headers==null || Header.headers.Count<=0)
                return null;

            // The window ends at the cursor's timestamp, and the cursor moves one row per call.
            // With seconds = 250 and dtEnd 10:10:00, dtStart is 10:05:50 and both ends are
            // inclusive.
            DateTime dtEnd = lsTmp[this.itemOrdinal];
            this.itemOrdinal++;
            DateTime dtStart = dtEnd - new TimeSpan(0, 0, seconds);
            List<DateTime> tmp = lsTmp.Where(ii => ii >= dtStart && ii <= dtEnd).ToList();
            if (tmp == null || tmp.Count <= 0)
                return null;
            Dictionary<string, List<KeyValuePair<DateTime,double>>> dicTmp = new Dictionary<string,List<KeyValuePair<DateTime,double>>>();
            // Column i collects (time, value i) from each row in the window that has more than i
            // values. Columns with no values are left out. Duplicate header names would make Add
            // throw.
            for (int i = 0; i < Header.headers.Count; i++)
            {
                List<KeyValuePair<DateTime, double>> tt = new List<KeyValuePair<DateTime, double>>();
                foreach (DateTime ii in tmp)
                {
                    if (i < HisDatas[ii].Count)
                        tt.Add(new KeyValuePair<DateTime,double>(ii,HisDatas[ii][i]));
                }
                if (tt.Count > 0)
                    dicTmp.Add(this.Header.headers[i],tt);
            }
            return dicTmp;
        }
        /// <summary>
        /// Only rewinds the cursor; the loaded rows and lsTmp are kept.
        /// </summary>
        public void PlaybackStop()
        {
            itemOrdinal = 0;
        }

        protected Dictionary<DateTime, List<double>> hisDatas=null;
        public Dictionary<DateTime, List<double>> HisDatas
        {
            set
            {
                hisDatas = value;
            }
            get
            {
                // The dictionary is built once from "di" items and reused until it is set to null.
                // Two rows with the same timestamp would make Add throw.
                if (hisDatas == null)
                {
                    hisDatas = new Dictionary<DateTime, List<double>>();
                    foreach (object i in this.dic.Keys)
                    {
                        if (dic[i.ToString()].Type != "di")
                            continue;
                        DiDateTimeDoubleRow ii = dic[i.ToString()] as DiDateTimeDoubleRow;
                        hisDatas.Add(ii.dt, ii.datas);
                    }
                }
                return hisDatas;
            }
        }
        #endregion

        #region 记录
        /// <summary>
        /// objLock serialises changes to dic and the file path between RecordItem, FlushRestItem
        /// and the timer tick.
        /// </summary>
        protected object objLock = new object();

        /// <summary>
        /// length counts serialised characters since the last file switch, and fileOrdinal is the
        /// suffix of the current file.
        /// </summary>
        protected int length = 0;
        protected int fileOrdinal = 0;
        protected System.Windows.Forms.Timer tFlush = new System.Windows.Forms.Timer();
        protected string tmpPath = "";
        private void tFlush_Tick(object sender, EventArgs e)
        {
            FlushRestItem();
        }

        protected object dicLock = new object();
        /// <summary>
        /// The header is written to FilePath before the timer is enabled. Failures are logged and
        /// not rethrown.
        /// </summary>
        public void RecordStart(IDataItem header)
        {
            try
            {
                lock (objLock)
                {
                    length = 0;
                    fileOrdinal = 0;
                    dic.Clear();
                    this.tmpPath = this.FilePath;
                    Header = header as DataItemHeader;
                    AppendItem(this.FilePath, this.BEncrypt, this.Header);
                    tFlush.Enabled = true;
                }
            }
            catch(Exception fault){
                CWorkEnvRef.env.LogWraper.WriteLogWithTime("RecordStart:" + fault.Message);
            }
        }

        public void RecordItem(IDataItem item)
        {
            try
            {
                lock (objLock)
                {
                    // An item with an ID already pending replaces the earlier one, so only the
                    // latest version is written.
                    if (dic.ContainsKey(item.ID))
                        dic.Remove(item.ID);
                    dic.Add(item.ID, item);
                }
                // Counts the '#'-joined characters; at 2 * 1024 * 1024 = 2097152 a flush is
                // forced.
                length += CCommon.StrListToStr(item.Object2Lstr(), "#", null, false).Length;
                if (length >= 2 * 1024 * 1024 && this.FilePath != null && this.FilePath != "")//>=2M
                {
                    FlushRestItem();
                }
            }
            catch (Exception fault) {
                CWorkEnvRef.env.LogWraper.WriteLogWithTime("RecordItem:" + fault.Message);
            }
        }

        public void FlushRestItem()
        {
            try
            {
                lock (objLock)
                {
                    DataItemHeader tmpItem = this.Header;
                    dic.Remove(this.Header.ID);///Header单独处理
                    if (dic.Count > 0)
                        AppendRestItem(this.FilePath, this.BEncrypt);
                    dic.Clear();
                    this.Header = tmpItem;///把Header放回原位
                    // The next name is built from the base path saved at RecordStart, so log.dat
                    // becomes log_1.dat, then log_2.dat, not log_1_2.dat. The header is repeated
                    // at the start of each new file.
                    if (length >= 2 * 1024 * 1024 && this.FilePath != null && this.FilePath != "")
                    {
                        this.length = 0;
                        fileOrdinal++;
                        string fName=System.IO.Path.GetFileNameWithoutExtension(tmpPath);
                        this.FilePath=System.IO.Path.Combine(System.IO.Path.GetDirectoryName(tmpPath),fName+"_"+fileOrdinal.ToString()+System.IO.Path.GetExtension(tmpPath));
                        AppendItem(this.FilePath, this.BEncrypt, this.Header);
                    }
                }
            }catch(Exception fault){
                CWorkEnvRef.env.LogWraper.WriteLogWithTime("FlushRestItem:" + fault.Message);
            }
        }

        public void RecordStop()
        {
            // The timer is stopped first so no tick runs after the final flush.
            tFlush.Enabled = false;
            FlushRestItem();
        }
        #endregion
    }
}
