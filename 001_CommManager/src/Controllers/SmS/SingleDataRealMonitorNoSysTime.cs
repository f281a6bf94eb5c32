/*
 * Polls a device for speed samples over a Modbus link, plots them live on pseudo-3D chart viewers,
 * records them to a file and replays recorded files at adjustable speed. A one-second timer queues
 * a read command, the post-processor buffers each successful reply in rBuffTmp, and the 300 ms
 * refresh timer drains that buffer through GetSpeedData, scales the samples into the shared
 * per-curve buffers and redraws the live viewers. A separate 10 ms playback timer steps
 * replayCurIdx through the loaded file and redraws only the history viewers. Most public
 * properties mirror a bound memory address, so other UI elements see and drive recording and
 * playback state through memory-change messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using pictureView;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using VelriFen.ModbusBase;
using VelriFen.Globals;
using System.Data;
using System.Threading;
using System.IO;
using Spring.Objects.Factory;
using Spring.Context;
using Spring.Context.Support;
using WeifenLuo.WinFormsUI.Docking;
using CommManager.Frms;
using CommManager.CusCls;
 
namespace CommManager.Controllers.SmS
{
    /// <summary>
    /// Controller behind the real-time monitor and playback windows; it must get Initial() before
    /// its timers run, and AddUIEle must register chart viewers before they are drawn.
    /// </summary>
    public class SingleDataRealMonitorNoSysTime : ControllerBase
    {
        private DateTime dtSend;
        protected DateTime dtVideoStart;

        /// <summary>
        /// Resolved lazily from the Spring context under the object name "LinkModel" and cached
        /// once found; if the context is missing or lacks that object it stays null and the lookup
        /// is retried on the next read.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            set
            {
                this.linkModel = value;
            }

            get
            {
                if (this.linkModel != null) return this.linkModel;
                if ((SpringIoc.Cxt != null) && SpringIoc.Cxt.ContainsObject("LinkModel"))
                {
                    this.linkModel = SpringIoc.Cxt.GetObject("LinkModel") as LinkModel;
                }
                return this.linkModel;
            }
        }
        protected LinkModel linkModel = null;

        /// <summary>
        /// Polling period used for link channel index 2. The getter first reloads the value from
        /// the bound memory address when one is mapped and readable, so a UI edit there overrides
        /// the 100 default; the setter only changes the local field. COMInterval and DCInterval
        /// follow the same pattern.
        /// </summary>
        public int USBInterval
        {
            set
            {
                this._USBInterval = value;
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("USBInterval_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _USBInterval = (int)m.addrValue.u32;
                }
                return this._USBInterval;
            }
        }
        protected int _USBInterval = 100;
        public int COMInterval
        {
            set
            {
                this._COMInterval = value;
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("COMInterval_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _COMInterval = (int)m.addrValue.u32;
                }
                return this._COMInterval;
            }
        }
        protected int _COMInterval = 500;
        public int DCInterval
        {
            set
            {
                this._DCInterval = value;
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("DCInterval_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _DCInterval = (int)m.addrValue.u32;
                }
                return this._DCInterval;
            }
        }
        protected int _DCInterval = 5000;

        /// <summary>
        /// The setter stores the flag, writes 1 or 0 to the bound address and broadcasts the
        /// change. Leaving the paused state also clears IsFileOnLoad. The getter treats any nonzero
        /// memory value as true.
        /// </summary>
        public bool IsPausing
        {
            set
            {
                this._IsPausing = value;
                MemAddress m = GetAddrFrmUIRef("IsPausing_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
                // This reads the getter, which may reload the value from memory just written, and
                // resets IsFileOnLoad only when the result is false.
                if(!IsPausing) IsFileOnLoad = false;
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsPausing_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsPausing = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsPausing;
            }
        }
        protected bool _IsPausing = false;

        /// <summary>
        /// Set when recording starts so the first recorded frame also saves what is already in the
        /// live buffer, not only the newest samples.
        /// </summary>
        protected bool bIsFirstVedioFrame = false;
        public bool IsVedioing
        {
            set
            {
                this._IsVedioing = value;
                MemAddress m = GetAddrFrmUIRef("IsVedioing_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsVedioing_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsVedioing = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsVedioing;
            }
        }
        protected bool _IsVedioing = false;

        public bool IsPlaybacking
        {
            set
            {
                this._IsPlaybacking = value;
                MemAddress m = GetAddrFrmUIRef("IsPlaybacking_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsPlaybacking_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsPlaybacking = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsPlaybacking;
            }
        }
        protected bool _IsPlaybacking = false;

        public bool IsInRealmonitorWnd
        {
            set
            {
                this._IsInRealmonitorWnd = value;
                MemAddress m = GetAddrFrmUIRef("IsCurWnd_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsCurWnd_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsInRealmonitorWnd = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsInRealmonitorWnd;
            }
        }
        protected bool _IsInRealmonitorWnd = false;

        public bool IsInPlaybackWnd
        {
            set
            {
                this._IsInPlaybackWnd = value;
                MemAddress m = GetAddrFrmUIRef("IsHisWnd_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsHisWnd_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsInPlaybackWnd = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsInPlaybackWnd;
            }
        }
        protected bool _IsInPlaybackWnd = false;

        public bool IsFileOnLoad
        {
            set
            {
                this._IsFileOnLoad = value;
                MemAddress m = GetAddrFrmUIRef("IsFileOnLoad_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsFileOnLoad_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsFileOnLoad = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsFileOnLoad;
            }
        }
        protected bool _IsFileOnLoad = false;

        /// <summary>
        /// Playback state code read by tPlayback_Tick and changed by the button actions. Only codes
        /// 2 and 5 advance the replay. Reaching the end turns 2 into 4 and 5 into 6, and Resume
        /// turns 6 back into 5 and anything else into 2.
        /// </summary>
        public UInt16 PlaybackStatus
        {
            set
            {
                this._PlaybackStatus = value;
                MemAddress m = GetAddrFrmUIRef("PlaybackStatus_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, value);
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("PlaybackStatus_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _PlaybackStatus = m.addrValue.u16;
                }
                return this._PlaybackStatus;
            }
        }
        protected UInt16 _PlaybackStatus = 0;

        public int VideoTime
        {
            set
            {
                this._VideoTime = value;
                MemAddress m = GetAddrFrmUIRef("VideoTime_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("VideoTime_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _VideoTime = (int)m.addrValue.u32;
                }
                return this._VideoTime;
            }
        }
        protected int _VideoTime = 0;

        public UInt16 CurRotation
        {
            set
            {
                this._CurRotation = value;
                MemAddress m = GetAddrFrmUIRef("CurRotationAddr");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("CurRotationAddr");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _CurRotation = m.addrValue.u16;
                }
                return this._CurRotation;
            }
        }
        protected UInt16 _CurRotation = 0;

        /// <summary>
        /// Scales the playback timer in thousandths of its base 10 ms tick: 1000 gives 10 ms, 500
        /// gives 5 ms, 2000 gives 20 ms. Any value below 100 truncates to a 0 ms interval, so the
        /// setter returns early and keeps the previous multiplier, the timer interval and the
        /// memory value.
        /// </summary>
        public int PlaybackTimeMulti
        {
            set
            {
                int newInterval = (int)(value * 0.001 * oriTmInterval);
                // Returning before anything is stored keeps the field, the timer and the bound
                // address consistent when a multiplier is rejected.
                if (newInterval <= 0) return;
                tPlayback.Interval = newInterval;
                this._PlaybackTimeMulti = value;
                MemAddress m = GetAddrFrmUIRef("PlaybackTimeMulti_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("PlaybackTimeMulti_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _PlaybackTimeMulti = (int)m.addrValue.u32;
                }
                return this._PlaybackTimeMulti;
            }
        }
        protected int _PlaybackTimeMulti = 0;

        public int PlaybackTotalTime
        {
            set
            {
                this._PlaybackTotalTime = value;
                MemAddress m = GetAddrFrmUIRef("PlaybackTotalTime_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("PlaybackTotalTime_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _PlaybackTotalTime = (int)m.addrValue.u32;
                }
                return this._PlaybackTotalTime;
            }
        }
        protected int _PlaybackTotalTime = 0;

        public bool IsAreaScaling
        {
            set
            {
                this._IsAreaScaling = value;
                MemAddress m = GetAddrFrmUIRef("IsAreaScaling_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value ? 1 : 0));
                    this.SendMemChangeMsg(m);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("IsAreaScaling_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _IsAreaScaling = (m.addrValue.u32 == 0 ? 0 : 1) == 1;
                }
                return this._IsAreaScaling;
            }
        }
        protected bool _IsAreaScaling = false;

        /// <summary>
        /// Used only as a sender identity. PlaybackCurTime writes pass it along with the change
        /// message, so MsgHandlerBody can tell its own progress updates apart from a user dragging
        /// the progress control.
        /// </summary>
        protected Control curTmSendCtrl = new Control();
        public int PlaybackCurTime
        {
            set
            {
                this._PlaybackCurTime = value;
                MemAddress m = GetAddrFrmUIRef("PlaybackCurTime_RealMonitor");
                if ((m != null) && (Mems != null))
                {
                    Mems.SetAlignmentOrBitLenValue(m, (ulong)(value));
                    // Tagging the message with curTmSendCtrl stops MsgHandlerBody from treating
                    // this update as a seek request and feeding it back into replayCurIdx.
                    this.SendMemChangeMsg(m, curTmSendCtrl);
                }
            }

            get
            {
                MemAddress m = GetAddrFrmUIRef("PlaybackCurTime_RealMonitor");
                if (m != null)
                {
                    if (Mems.GetAlignmentOrBitLenValue(m)) _PlaybackCurTime = (int)m.addrValue.u32;
                }
                return this._PlaybackCurTime;
            }
        }
        protected int _PlaybackCurTime = 0;

        /// <summary>
        /// pbDb holds the file opened for playback and vedioDb receives samples while recording;
        /// the rest of this class reads and writes them through their dic, Open, FilePath and
        /// AppendItems members.
        /// </summary>
        protected SingleDataLogor pbDb = new SingleDataLogor();
        protected SingleDataLogor vedioDb = new SingleDataLogor();
        protected System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        protected System.Windows.Forms.Timer tPlayback = new System.Windows.Forms.Timer();
        protected System.Windows.Forms.Timer tRefreshPic = new System.Windows.Forms.Timer();
        /// <summary>
        /// Base playback tick in milliseconds; PlaybackTimeMulti scales the playback timer relative
        /// to this value.
        /// </summary>
        protected int oriTmInterval = 10;
        protected int replayCurIdx = 0;
        /// <summary>
        /// Window passed to GetPointsByTimeRange as (-timeSpan, 0) when live curves are drawn.
        /// </summary>
        protected int timeSpan = 250;
        /// <summary>
        /// Playback samples per curve ID, converted to double when a file is opened;
        /// RefreshPicViewer indexes it by replayCurIdx.
        /// </summary>
        protected Dictionary<string, List<double>> hisCurData = new Dictionary<string, List<double>>();

        /// <summary>
        /// Starts the three timers: the device poll (1 s at first, retuned on every tick by
        /// channel), playback stepping at the 10 ms base and chart refresh every 300 ms. It then
        /// loads the curve definitions so the buffers exist before the first refresh.
        /// </summary>
        public override void Initial()
        {
            timer.Tick += new EventHandler(timer_Tick);
            timer.Interval = 1000;
            timer.Enabled = true;

            tPlayback.Tick += new EventHandler(tPlayback_Tick);
            tPlayback.Interval = oriTmInterval;
            tPlayback.Enabled = true;

            tRefreshPic.Tick += new EventHandler(tRefreshPic_Tick);
            tRefreshPic.Interval = 300;
            tRefreshPic.Enabled = true;

            RefreshCurvesDic();
        }

        /// <summary>
        /// Rebuilds the curve-ID map from the list stored under the given key in UICntDicRef.Dic,
        /// skipping entries that are not Hashtables or lack a CurveID. The map is swapped in whole,
        /// while data buffers are only added for new IDs, so samples already collected survive a
        /// refresh.
        /// </summary>
        protected void RefreshCurvesDic()
        {
            Dictionary<string, Hashtable> tmCurvesDic = new Dictionary<string, Hashtable>();
            Dictionary<string, DatetimeDouble> tmDataBuff = new Dictionary<string, DatetimeDouble>();
            if ((UICntDicRef.Dic != null) && UICntDicRef.Dic.Contains("监控曲线引用名称列表"))
            {
                List<object> ls = UICntDicRef.Dic["监控曲线引用名称列表"] as List<object>;
                if ((ls != null) && (ls.Count > 0))
                {
                    foreach(object o in ls)
                    {
                        if (!(o is Hashtable)) continue;
                        Hashtable curveDic = o as Hashtable;
                        if (!curveDic.Contains("CurveID"))
                        {
                            continue;
                        }
                        string curveID = curveDic["CurveID"].ToString();
                        // A CurveID that appears twice makes Dictionary.Add throw, and the
                        // exception leaves this method before either shared map is updated.
                        tmCurvesDic.Add(curveID, curveDic);
                        tmDataBuff.Add(curveID, new DatetimeDouble());
                    }
                }
            }

            lock (curvesDic)
            {
                curvesDic = tmCurvesDic;
            }

            // Existing buffers are never replaced or removed here, so a curve that drops out of
            // the configuration keeps its buffer.
            lock (dataBuffCur)
            {
                foreach (string s in tmDataBuff.Keys)
                    if (!dataBuffCur.ContainsKey(s)) dataBuffCur.Add(s, tmDataBuff[s]);
            }
        }

        /// <summary>
        /// Advances one sample per tick while in state 2 or 5. With the default 1000 multiplier
        /// that is one 10 ms sample every 10 ms, which is real-time speed.
        /// </summary>
        private void tPlayback_Tick(object sender, EventArgs e)
        {
            if ((PlaybackStatus == 2) || (PlaybackStatus == 5))
            {
                replayCurIdx++;
                if (replayCurIdx < pbDb.dic.Count)
                {
                    RefreshPicViewer(true);
                }
                else
                {
                    // The end is reached once replayCurIdx equals the sample count. The final
                    // index is never drawn here, because the increment happens before the bounds
                    // check.
                    if (PlaybackStatus == 5) PlaybackStatus = 6;
                    else PlaybackStatus = 4;
                }
            }
        }

        /// <summary>
        /// Polls the device. Each tick first retunes its own interval from the active channel (1
        /// uses COMInterval, 2 USBInterval, 3 DCInterval; other values keep the current interval),
        /// then queues one read command ahead of normal traffic.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            #region 更新计时器间隔
            if (LinkModel.DataChIndex == 1) timer.Interval = COMInterval;
            else if (LinkModel.DataChIndex == 2) timer.Interval = USBInterval;
            else if (LinkModel.DataChIndex == 3) timer.Interval = DCInterval;
            #endregion 更新计时器间隔

            ModbusHostCmd cmd = LinkModel.MPTI.ConstructCmd((byte)70, 0, 0, true);
            #region 发送串口命令
            if (cmd != null)
            {
                // Skips the poll while 100 or more messages are pending on the link, so a slow
                // device cannot build an unbounded backlog of reads.
                if (LinkModel.MsgCount < 100)
                {
                    CMsg msg = new CMsg();
                    msg.MsgType = EMsgType.ComCmdNeedPostProccess;
                    msg.MsgContent = cmd;
                    msg.PostProcessor = comCmdPostProcessor;
                    msg.BPostProMsgOrdinal = true;
                    LinkModel.ExeInstructionPrior(msg);
                }
            }
            #endregion 发送串口命令
        }

        /// <summary>
        /// Completion callback for the poll command. It expects retPara to be an object array of
        /// host command, result code and slave reply, ignores shorter arrays, and buffers only OK
        /// replies. The buffer is locked because GetSpeedData drains it from the refresh timer.
        /// </summary>
        protected void comCmdPostProcessor(object para, object retPara)
        {
            Object[] os = retPara as Object[];
            if (os.Length < 3) return;
            ModbusHostCmd hostCmd = os[0] as ModbusHostCmd;
            EModbusCmdResult cmdResult = (EModbusCmdResult)os[1];
            ModbusSlaveCmd slaveCmd = os[2] as ModbusSlaveCmd;
            if (cmdResult == EModbusCmdResult.OK)
            {
                #region COM命令
                lock (rBuffTmp)
                {
                    rBuffTmp.Add(slaveCmd);
                }
                #endregion COM命令
            }
        }
        /// <summary>
        /// Slave replies waiting to be unpacked; filled by comCmdPostProcessor and emptied by
        /// GetSpeedData under a lock on the list.
        /// </summary>
        protected List<ModbusSlaveCmd> rBuffTmp = new List<ModbusSlaveCmd>();
        /// <summary>
        /// Last unpacked reply, kept between calls so the next block can be stitched on by its
        /// start address.
        /// </summary>
        private ModbusSlaveCmd lastRCmd = null;
        /// <summary>
        /// Drains the buffered replies into one ordered sample list. Each block is compared with
        /// the previous block's address range, so gaps are filled by linear interpolation, overlaps
        /// are trimmed, and the very first block is taken whole. Every block is logged as
        /// "start:values".
        /// </summary>
        protected List<ushort> GetSpeedData()
        {
            List<ushort> data = new List<ushort>();
            lock (rBuffTmp)
            {
                if (rBuffTmp.Count > 0)
                {
                    foreach (ModbusSlaveCmd cmd in rBuffTmp)
                    {
                        #region 获取存储结构的详细信息，并解析成具体的数据组
                        if (lastRCmd != null)
                        {
                            int useful = lastRCmd.iPara + lastRCmd.wordCount;
                            // A block counts as non-contiguous when it starts past the end of the
                            // previous one or before its start. A block starting exactly at iPara
                            // + wordCount goes to the overlap branch with startIdx 0.
                            if ((cmd.iPara > useful) || (cmd.iPara < lastRCmd.iPara))
                            {
                                // Gap example: previous iPara 100 and wordCount 20 end at 120. A
                                // new iPara of 125 gives 5 missing words, and dVInterval is (first
                                // new value − last old value) / 6, so the filled values step
                                // evenly toward the new block.
                                int addrCountInterval = (cmd.iPara - (lastRCmd.iPara + lastRCmd.wordCount) + 65536) % 65536;
                                double dVInterval = (cmd.addrCnt[0] - lastRCmd.addrCnt[lastRCmd.addrCnt.Length - 1]) * 1.0 / (addrCountInterval + 1);
                                // The interpolated gap is added first, followed by the new
                                // block's own values.
                                for (int ii = 1; ii <= addrCountInterval; ii++) data.Add((ushort)(lastRCmd.addrCnt[lastRCmd.addrCnt.Length - 1] + ii * dVInterval));
                                data.AddRange(cmd.addrCnt);
                            }
                            else
                            {
                                // Overlap example: previous iPara 100 and wordCount 20, new iPara
                                // 110 gives startIdx 10, so only new indices 10 to 19 are
                                // appended. The loop assumes a block of 20 words.
                                int startIdx = lastRCmd.iPara + lastRCmd.wordCount - cmd.iPara;
                                for (int ii = startIdx; ii < 20; ii++)
                                    data.Add(cmd.addrCnt[ii]);
                            }
                        }
                        else
                        {
                            data.AddRange(cmd.addrCnt);
                        }
                        env.LogWraper.WirteLog(cmd.iPara.ToString() + ":" + CCommon.StrListToStr(CCommon.ushortList2StrList(cmd.addrCnt.ToList()), ",") + "\r\n");
                        lastRCmd = cmd;
                        #endregion 获取存储结构的详细信息
                    }
                    // Clearing inside the same lock means a reply that arrives during unpacking
                    // waits for the next refresh and is never half-processed.
                    rBuffTmp.Clear();
                }
            }
            return data;
        }

        /// <summary>
        /// Milliseconds per sample. It converts between sample index and time for playback (index ×
        /// 10), for recording length and for the x axis (index × 10 / 1000).
        /// </summary>
        protected double msInterval = 10;
        protected long recordCount = 0;

        /// <summary>
        /// Live sample buffer per curve ID. It is created by RefreshCurvesDic and filled by
        /// RefreshPicViewerCur; readers copy the map under its lock with CopyDataBuffs.
        /// </summary>
        protected Dictionary<string, DatetimeDouble> dataBuffCur = new Dictionary<string, DatetimeDouble>();
        protected Dictionary<string, Hashtable> curvesDic = new Dictionary<string, Hashtable>();
        protected Dictionary<string, CFalse3DPicViewer> picViewers = new Dictionary<string, CFalse3DPicViewer>();
        /// <summary>
        /// Curve ID that receives the polled samples. A viewer shows them when its bound address
        /// holds 0, because GetPicViewerCurveID returns the numeric value as text.
        /// </summary>
        protected string speedID = "0";

        private void tRefreshPic_Tick(object sender, EventArgs e)
        {
            RefreshPicViewerCur();
        }

        /// <summary>
        /// Wipes and redraws the viewers in the selected groups. A viewer belongs to the history
        /// group when its control dictionary has HisWnd equal to "1", and to the live group
        /// otherwise, including viewers with no dictionary.
        /// </summary>
        protected void ClearPic(bool cur, bool his)
        {
            foreach (CFalse3DPicViewer picViewer in picViewers.Values)
            {
                Hashtable ctrlDic = null;
                if (ctrlDics.ContainsKey(picViewer)) ctrlDic = ctrlDics[picViewer];
                bool bHis = false;
                if (ctrlDic != null && ctrlDic.Contains("HisWnd") && ctrlDic["HisWnd"].ToString() == "1")
                {
                    bHis = true;
                }
                if ((bHis && his)||((!bHis) && cur))
                {
                    picViewer.RemoveAllPoints();
                    picViewer.CalBackGround();
                    picViewer.DrawBackGround();
                    picViewer.AutomateScaleXY();
                    picViewer.CalPoint();
                    picViewer.DrawPic();
                }
            }
        }

        /// <summary>
        /// Shares one y-range across every viewer whose AutoScaleXY tag equals scaleGroup. Each
        /// member that holds data autoscales, and the largest resulting YMax is applied to all
        /// members before they redraw. Example: maxima of 40 and 75 set both viewers to 75.
        /// </summary>
        protected void AutoScaleRelatePicViewer(string scaleGroup)
        {
            List<CFalse3DPicViewer> rltPVers = new List<CFalse3DPicViewer>();
            double VDM = 0;
            foreach (CFalse3DPicViewer picViewer in picViewers.Values)
            {
                if( ctrlDics.ContainsKey(picViewer) && ctrlDics[picViewer].Contains("AutoScaleXY") && (ctrlDics[picViewer]["AutoScaleXY"].ToString() == scaleGroup))
                {
                    rltPVers.Add(picViewer);
                    if (picViewer.arrS.Count > 0)
                    {
                        picViewer.AutomateScaleXY();
                        if (picViewer.YMax > VDM) VDM = picViewer.YMax;
                    }
                }
            }
            if (rltPVers.Count > 0)
            {
                foreach (CFalse3DPicViewer picViewer in rltPVers)
                {
                    // When no member has data, VDM stays 0 and each viewer keeps its own YMax.
                    if (VDM > 0)
                        picViewer.YMax = VDM;
                    picViewer.CalPoint();
                    picViewer.DrawPic();
                }
            }
        }

        /// <summary>
        /// Redraws either one designated viewer or every viewer of one kind (history when bHis,
        /// live otherwise). It fills each viewer from the playback arrays or a snapshot of the live
        /// buffers, then defers viewers that share a scale group so AutoScaleRelatePicViewer draws
        /// them together. Errors are logged, not thrown.
        /// </summary>
        protected void RefreshPicViewer(bool bHis = false, CFalse3DPicViewer picViewerDesignated = null)
        {
            // Tells the CLR host that an abort here could leave shared state inconsistent. The
            // matching EndCriticalRegion after the catch still runs, because exceptions are
            // swallowed.
            Thread.BeginCriticalRegion();
            try
            {
                // A shallow copy of the key map, so the loop does not hold the dataBuffCur lock
                // while drawing.
                Dictionary<string, DatetimeDouble> rltDataBuff = CopyDataBuffs();
                double[] xs = new double[2];
                double[] ys = new double[2];
                List<string> rltScaleGrp = new List<string>();
                foreach (CFalse3DPicViewer picViewer in picViewers.Values)
                {
                    if ((picViewerDesignated != null) && (picViewer != picViewerDesignated))
                    {
                        continue;
                    }
                    Hashtable ctrlDic = null;
                    if (ctrlDics.ContainsKey(picViewer)) ctrlDic = ctrlDics[picViewer];
                    // A viewer with no control dictionary is simply cleared and redrawn empty.
                    if (ctrlDic == null)
                    {
                        picViewer.RemoveAllPoints();
                        picViewer.CalBackGround();
                        picViewer.DrawBackGround();
                        picViewer.AutomateScaleXY();
                        picViewer.CalPoint();
                        picViewer.DrawPic();
                    }
                    else
                    {
                        Dictionary<string, DatetimeDouble> rltDataBuffTmp = rltDataBuff;
                        bool bHisPic = false;
                        if (ctrlDic.Contains("HisWnd") && ctrlDic["HisWnd"].ToString() == "1")
                        {
                            bHisPic = true;
                        }
                        // A designated viewer skips the live/history filter, so it redraws
                        // whatever kind it is.
                        if ((picViewerDesignated != null) )
                        {
                            
                        }
                        else
                        {
                            if (bHis)
                            {
                                if (!bHisPic) continue;
                                // Publishes progress as elapsed milliseconds, for example index
                                // 800 gives 8000. The value is sent once for each history viewer
                                // drawn in this pass.
                                if ((pbDb.dic != null) && (pbDb.dic.Count > 0))
                                    PlaybackCurTime = (int)(replayCurIdx * msInterval);
                            }
                            else
                            {
                                if (bHisPic) continue;
                            }
                        }

                        // The curve is chosen by the value at the viewer's bound address; an
                        // unknown ID skips the viewer entirely.
                        string curveID = GetPicViewerCurveID(picViewer);
                        Hashtable curveDic = null;
                        if (!TryGetCurveDic(curveID, ref curveDic)) continue;

                        
                        if (bHisPic)
                        {
                            if (hisCurData.ContainsKey(curveID))
                            {
                                #region 历史数据填充至画图区域
                                double picSpan = picViewer.XMax - picViewer.XMin;
                                // The history window holds the samples that fit the viewer's
                                // current x span. Example: span 5, msInterval 10 gives 500
                                // samples, so at replayCurIdx 800 points 300 to 800 are drawn at x
                                // 3.0 to 8.0.
                                int lIdx = (int)Math.Max(0, replayCurIdx - (picSpan * 1000.0 / msInterval));
                                xs = new double[replayCurIdx - lIdx + 1];
                                ys = new double[replayCurIdx - lIdx + 1];
                                for (int ii = lIdx; ii <= replayCurIdx; ii++)
                                {
                                    xs[ii - lIdx] = ii * msInterval / 1000.0;
                                    ys[ii - lIdx] = hisCurData[curveID][ii];
                                }
                                #endregion 历史数据填充至画图区域
                            }
                            else
                            {
                                // No playback data is loaded for this curve, so its old points are
                                // removed and nothing is added.
                                picViewer.RemovePoints(curveID);
                                xs = null; ys = null;
                            }
                        }
                        else
                        {
                            if (!rltDataBuffTmp.ContainsKey(curveID)) continue;
                            rltDataBuffTmp[curveID].GetPointsByTimeRange(-timeSpan, 0, msInterval, ref xs, ref ys);
                        }
                        if ((xs != null) && (xs.Length > 0))
                        {
                            if (bHisPic)
                            {
                                // Slides the history view so its right edge follows the newest
                                // replayed point while keeping the same width, which makes the
                                // playback scroll.
                                double picSpan = picViewer.XMax - picViewer.XMin;
                                picViewer.XMax = xs[xs.Length - 1];
                                picViewer.XMin = picViewer.XMax - picSpan;
                            }

                            // Points are keyed by CurvePaintID when the curve defines one and
                            // otherwise by the viewer's y-axis name, so the old series is replaced
                            // rather than duplicated.
                            curveID = picViewer.YCoordinateName;
                            if (curveDic.Contains("CurvePaintID")) curveID = curveDic["CurvePaintID"].ToString();
                            picViewer.RemovePoints(curveID);
                            picViewer.AddYPoints(curveID, xs.Length, xs, ys, Color.Lime);
                        }
                        // The tag was built by RefreshPicViewerCurveSel. Any value other than "No"
                        // defers drawing to the group pass after the loop, and each group is
                        // handled once.
                        if (ctrlDic.Contains("AutoScaleXY") && ctrlDic["AutoScaleXY"].ToString() != "No")
                        {
                            curveID = ctrlDic["AutoScaleXY"].ToString();
                            if (!rltScaleGrp.Contains(curveID))
                                rltScaleGrp.Add(curveID);
                        }
                        else
                        {
                            picViewer.CalPoint();
                            picViewer.DrawPic();
                        }
                    }
                }

                foreach (string s in rltScaleGrp)
                    AutoScaleRelatePicViewer(s);
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("RefreshPicViewer:" + ex.Message);
            }
            Thread.EndCriticalRegion();
        }

        /// <summary>
        /// Snapshot of the curve definitions taken under the map's lock, so callers can iterate
        /// without holding it.
        /// </summary>
        protected List<Hashtable> TryGetCurvesLs()
        {
            List<Hashtable> rlt = null;
            lock (curvesDic)
            {
                rlt = curvesDic.Values.ToList();
            }
            return rlt;
        }

        protected List<string> GetCurvesID()
        {
            List<string> rlt = null;
            lock (curvesDic)
            {
                rlt = curvesDic.Keys.ToList();
            }
            return rlt;
        }

        /// <summary>
        /// Shallow copy of the live buffer map: the DatetimeDouble objects are shared, only the
        /// dictionary is new.
        /// </summary>
        protected Dictionary<string, DatetimeDouble> CopyDataBuffs()
        {
            Dictionary<string, DatetimeDouble> rlt = new Dictionary<string, DatetimeDouble>();
            lock (dataBuffCur)
            {
                foreach (string s in dataBuffCur.Keys)
                    rlt.Add(s, dataBuffCur[s]);
            }
            return rlt;
        }

        private int randomDataOridnal = 0;
        private Random rand = new Random();

        /// <summary>
        /// Refresh-timer work: drains new samples, stores the last raw value as CurRotation, scales
        /// the rest by 0.2 into the speed buffer, appends them to the recording file while
        /// recording, and then redraws the live viewers.
        /// </summary>
        protected void RefreshPicViewerCur()
        {
            #region ( V ）
            try
            {
                List<ushort> speedData = GetSpeedData();
                #region 获取数据
                // With no new samples the method returns here, so no live redraw happens on this
                // tick either.
                if (speedData.Count <= 0) return;
                CurRotation = speedData[speedData.Count - 1];
                DatetimeDouble tmDD = null;
                if (!TryGetDataBuffer(speedID, ref tmDD)) return;
                // Scaling example: a raw value of 1500 is stored as 300.0. CurRotation above keeps
                // the unscaled value.
                List<double> vs = speedData.Select(ii => ii * 0.2).ToList(); ;
                tmDD.AddPointsByTimeInterval(msInterval, vs);
                if (IsVedioing)
                {
                    // The first recorded frame saves the whole existing buffer, so the file starts
                    // with the history already on screen. Later frames append only the new
                    // samples.
                    if (bIsFirstVedioFrame)
                    {
                        bIsFirstVedioFrame = false;
                        vedioDb.AppendItems(tmDD.vaulesWithTm);
                        recordCount = tmDD.vaulesWithTm.Count;
                    }
                    else
                    {
                        vedioDb.AppendItems(vs);
                        recordCount += vs.Count;
                    }
                    // Recorded length in milliseconds, for example 350 samples × 10 = 3500.
                    VideoTime = (int)(msInterval * recordCount);
                }
                #endregion 获取数据
            }
            catch (Exception ex)
            {
                env.LogWraper.WriteLogWithTime("RefreshPicViewerCur:" + ex.Message);
            }

            RefreshPicViewer();
            #endregion 刷新试验监控曲线图
        }

        /// <summary>
        /// Wires each element as it is bound: chart viewers are registered and drawn, and menu
        /// items, buttons and picture boxes route their clicks to RealMonitor_Click, which reads
        /// the action from the element's control dictionary.
        /// </summary>
        public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            #region 调用指定方法:监控曲线初始化；写入监控数据
            if (ctrl is CFalse3DPicViewer)
            {
                InitialPicViewer(ctrl as CFalse3DPicViewer);
            }
            else if (ctrl is ToolStripItem)
            {
                (ctrl as ToolStripItem).Click += new EventHandler(RealMonitor_Click);
            }
            else if (ctrl is Button)
            {
                (ctrl as Button).Click += new EventHandler(RealMonitor_Click);
            }
            else if (ctrl is PictureBox)
            {
                (ctrl as PictureBox).Click += new EventHandler(RealMonitor_Click);
            }
            #endregion 调用指定方法:监控曲线初始化；写入监控数据
        }

        /// <summary>
        /// Detaches the handlers that AddUIEle attached; the viewer stays in picViewers under its
        /// name.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is CFalse3DPicViewer)
            {
                CFalse3DPicViewer picViewer = ctrl as CFalse3DPicViewer;
                picViewer.MouseDown -= new MouseEventHandler(picViewer_MouseDown);
                picViewer.MouseUp -= new MouseEventHandler(picViewer_MouseUp);
                picViewer.MouseLeave -= new EventHandler(picViewer_MouseLeave);
                picViewer.MouseMove -= new MouseEventHandler(picViewer_MouseMove);
            }
            else if (ctrl is ToolStripItem)
            {
                (ctrl as ToolStripItem).Click -= new EventHandler(RealMonitor_Click);
            }
            else if (ctrl is Button)
            {
                (ctrl as Button).Click -= new EventHandler(RealMonitor_Click);
            }
            else if (ctrl is PictureBox)
            {
                (ctrl as PictureBox).Click -= new EventHandler(RealMonitor_Click);
            }
        }

        /// <summary>
        /// Performs the action named by the sender's Op entry, which covers recording, loading and
        /// stopping playback, pause and resume, speed changes and area scaling. Senders without a
        /// dictionary or an Op value, and unknown actions, do nothing.
        /// </summary>
        private void RealMonitor_Click(object sender, EventArgs e)
        {
            #region 首先获取状态映射表，然后推进状态
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(sender)) ctrlDic = ctrlDics[sender];
            if (ctrlDic == null) return;
            string action = "";
            if (ctrlDic.Contains("Op")) action = ctrlDic["Op"].ToString();
            if (action == "") return;
            switch (action)
            {
                // Recording starts only after the user confirms a target file. An existing file at
                // that path is deleted first, and the elapsed time is reset before the recording
                // flag is raised.
                case "VedioStart":
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.FileName = DateTime.Now.ToString("yyyy-MM-dd-H-mm-ss");//默认文件名  
                    dlg.Filter = "DORTALIA vedio data(*.vdt)|*.vdt";//文件扩展名   
                    dlg.RestoreDirectory = true;//保存对话框是否记忆上次打开的目录   
                    if (dlg.ShowDialog(env.MFrm) == DialogResult.OK)
                    {
                        string path = dlg.FileName;
                        if (File.Exists(path)) File.Delete(path);
                        vedioDb.FilePath = path;
                        dtVideoStart = DateTime.Now;
                        VideoTime = 0;
                        // Set before IsVedioing so the next refresh tick already sees the
                        // first-frame request when recording begins.
                        bIsFirstVedioFrame = true;
                        IsVedioing = true;

                    }
                    else
                    {
                        return;
                    }
                    break;
                case "VedioStop":
                    if (IsVedioing)
                    {
                        IsVedioing = false;
                    }
                    break;
                // Loading a file moves to state 1, clears the history viewers and rewinds to index
                // 0. Total time and the playback samples are set only when the file yields data,
                // for example 6000 samples give 60000 ms.
                case "PlaybackStart":
                    OpenFileDialog dlg1 = new OpenFileDialog();
                    dlg1.Filter = "DORTALIA vedio data(*.vdt)|*.vdt";//文件扩展名   
                    dlg1.RestoreDirectory = true;//保存对话框是否记忆上次打开的目录   
                    if (dlg1.ShowDialog(env.MFrm) == DialogResult.OK)
                    {
                        string path = dlg1.FileName;
                        if (!File.Exists(path))
                        {
                            return;
                        }

                        PlaybackStatus = 1;
                        ClearPic(false, true);
                        pbDb.Open(path);
                        PlaybackCurTime = 0;
                        replayCurIdx = 0;
                        if ((pbDb.dic != null) && (pbDb.dic.Count > 0))
                        {
                            PlaybackTotalTime = (int)(pbDb.dic.Count * msInterval);
                            // Samples are converted to double as stored in the file; the 0.2 live
                            // scaling is not applied here.
                            hisCurData[speedID] = pbDb.dic.Select(ii => (double)ii).ToList();
                        }
                    }
                    break;
                // Stop rewinds to the start, returns to state 1, restores the 1000 (real-time)
                // multiplier and clears the history viewers, but keeps the loaded file.
                case "PlaybackStop":
                    PlaybackCurTime = 0;
                    replayCurIdx = 0;
                    PlaybackStatus = 1;
                    PlaybackTimeMulti = 1000;
                    ClearPic(false, true);
                    break;
                case "ViewPicWindow":
                    break;
                case "ViewPlaybackPicWindow":
                    break;
                // State 3 is not 2 or 5, so tPlayback_Tick stops advancing while the index keeps
                // its place.
                case "Pause":
                    PlaybackStatus = 3;
                    break;
                // Resuming after the end (4 or 6) restarts from the first sample. Resuming from 5
                // restores real-time speed and enters 2, 6 enters 5 with its speed kept, and any
                // other state enters 2.
                case "Resume":
                    if (PlaybackStatus == 4 || PlaybackStatus == 6)
                    {
                        replayCurIdx = 0;
                        ClearPic(false, true);
                    }
                    if (PlaybackStatus == 5) PlaybackTimeMulti = 1000;
                    if (PlaybackStatus == 6) PlaybackStatus = 5;
                    else PlaybackStatus = 2;
                    break;
                // Halves the multiplier, treating non-positive values as 1000: 1000 → 500 → 250 →
                // 125. The next halving to 62 maps to a 0 ms interval and is rejected by the
                // setter, so 125 stays.
                case "Faster":
                    PlaybackStatus = 5;
                    int pbFaster = (PlaybackTimeMulti > 0 ? PlaybackTimeMulti : 1000) / 2;
                    PlaybackTimeMulti = (pbFaster < 1) ? 1 : pbFaster;
                    break;
                // Doubles the multiplier up to a cap of 1000000, which corresponds to a 10000 ms
                // playback tick.
                case "Slower":
                    PlaybackStatus = 5;
                    int pbSlower = (PlaybackTimeMulti > 0 ? PlaybackTimeMulti : 1000) * 2;
                    PlaybackTimeMulti = (pbSlower > 1000000) ? 1000000 : pbSlower;
                    break;
                case "OpenAreaScaling":
                    IsAreaScaling = true;
                    break;
                case "CloseAreaScaling":
                    IsAreaScaling = false;
                    break;
                default:
                    return;
            }
            #endregion 首先获取状态映射表，然后推进状态
        }

        /// <summary>
        /// On a configuration version change, the curve definitions are reloaded and every control
        /// dictionary is refreshed through the binder before each viewer reselects its curve and
        /// redraws, so the redraw sees the new settings.
        /// </summary>
        protected override void SortVerChangeMsgBody(CMsg msg)
        {
            RefreshCurvesDic();
            foreach (object ctrl in ctrlDics.Keys)
            {
                env.UIControllerBinder.UpdateCtrlDicAtom(ctrl);
                #region 调整曲线区域
                if (ctrl is CFalse3DPicViewer)
                {
                    CFalse3DPicViewer picViewer = ctrl as CFalse3DPicViewer;
                    Hashtable ctrlDic = ctrlDics[picViewer];
                    if (ctrlDic == null)
                    {
                        continue;
                    }

                    RefreshPicViewerCurveSel(picViewer);
                    RefreshPicViewer(false, picViewer);
                }
                #endregion 调整曲线区域
            }
        }
        /// <summary>
        /// Handles memory-change and language-change messages after the version check. Memory
        /// changes can seek playback, toggle area scaling on all viewers, or reselect and redraw a
        /// viewer whose bound address changed. Exceptions in that branch are swallowed.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            SortVerChangeMsg(msg);

            switch (msg.MsgType)
            {
                #region MSG_MEM_CHANGE(53)
                case EMsgType.MemChanged:
                    #region ( V ）
                    try
                    {
                        List<MemRange> memRngs = (List<MemRange>)msg.MsgContent;
                        List<object> objLs = (List<object>)msg.Para;
                        #region 回放时间
                        MemAddress m1 = GetAddrFrmUIRef("PlaybackCurTime_RealMonitor");

                        UICntEleParser sEP = UIElePsr;
                        List<MemAddress> lm1 = new List<MemAddress>();
                        lm1.Add(m1);

                        // A seek is accepted only when the progress address changed, the message
                        // came from a control, and curTmSendCtrl is not among the senders; the
                        // latter excludes the controller's own progress updates.
                        if (sEP.addrsInMemRanges(lm1, memRngs) && (objLs != null) && (objLs.Count > 0) && (!objLs.Contains(curTmSendCtrl)))
                        {
                            Hashtable htTag = (objLs[0] as Control).Tag as Hashtable;
                            if ((pbDb != null) && (pbDb.dic != null)
                            && Mems.GetAlignmentOrBitLenValue(m1) && (pbDb.dic.Count > 0)
                            && (htTag != null) && htTag.Contains("IsValueChange") && ((htTag["IsValueChange"].ToString() == "0")))
                            {
                                // Converts the requested milliseconds back to a sample index, for
                                // example 4500 gives 450. In state 2 the playback timer redraws on
                                // its next tick, so the redraw is skipped here.
                                int nextTModMs = (int)m1.addrValue.u32;
                                replayCurIdx = (int)(nextTModMs / msInterval);// 快增益计算：快速滑动回放进度

                                if (PlaybackStatus != 2)
                                    RefreshPicViewer(true);
                            }

                        }
                        #endregion 回放时间

                        #region 强制转至当前曲线
                        // Applies the current area-scaling flag to every viewer whenever its
                        // address is among the changed ranges.
                        m1 = GetAddrFrmUIRef("IsAreaScaling_RealMonitor");
                        if(UIElePsr.addrsInMemRanges(new List<MemAddress>() { m1 }, memRngs))
                        {
                            foreach(CFalse3DPicViewer picViewer in picViewers.Values)
                            {
                                if(IsAreaScaling) picViewer.LeftMousePurpose |= ELeftMousePurpose.AreaScale;
                                else picViewer.LeftMousePurpose &= ~ELeftMousePurpose.AreaScale;
                            }
                        }
                        #endregion 强制转至当前曲线

                        #region 调整曲线区域
                        foreach (object ctrl in ctrlDics.Keys)
                        {
                            if (ctrl is CFalse3DPicViewer)
                            {
                                CFalse3DPicViewer picViewer = ctrl as CFalse3DPicViewer;
                                Hashtable ctrlDic = ctrlDics[picViewer];
                                if (ctrlDic == null)
                                {
                                    continue;
                                }

                                // Only viewers whose own bound addresses changed reselect their
                                // curve and redraw, which keeps unrelated memory traffic cheap.
                                if (UIElePsr.addrsInMemRanges(ctrlDic, memRngs))
                                {
                                    RefreshPicViewerCurveSel(picViewer);
                                    RefreshPicViewer(false, picViewer);
                                }
                            }
                        }
                        #endregion 调整曲线区域
                    }
                    catch (Exception )
                    {
                    }
                    #endregion 

                    break;
                #endregion MSG_MEM_CHANGE(53)
                // Retitles each viewer whose PicName entry is non-empty, looking the entry up in
                // StrRes as a resource key.
                case EMsgType.LanguageChanged:
                    foreach (CFalse3DPicViewer picViewer in picViewers.Values)
                    {
                        Hashtable ctrlDic = ctrlDics[picViewer];
                        if((ctrlDic != null) && ctrlDic.Contains("PicName") && ctrlDic["PicName"].ToString() != "")
                        {
                            picViewer.PicName = StrRes.GetString(ctrlDic["PicName"].ToString());
                            picViewer.DrawPic();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the first bound address value as text, such as "0", or "None" when the viewer is
        /// not bound or yields no values; "None" then fails the curve lookup in callers.
        /// </summary>
        protected string GetPicViewerCurveID(CFalse3DPicViewer picViewer)
        {
            if (!ctrlDics.ContainsKey(picViewer)) return "None";

            Hashtable ctrlDic = ctrlDics[picViewer];

            List<ulong> tmLs = UIElePsr.GetAddrsValue(ctrlDic, Mems);
            if ((tmLs == null) || (tmLs.Count <= 0)) return "None";
            string curveID = tmLs[0].ToString();

            return curveID;
        }

        /// <summary>
        /// Lock-protected lookup into the current curve map; curveDic is left untouched when the ID
        /// is absent.
        /// </summary>
        protected bool TryGetCurveDic(string curveID, ref Hashtable curveDic)
        {
            bool rlt = false;
            lock (curvesDic)
            {
                if (curvesDic.ContainsKey(curveID))
                {
                    curveDic = curvesDic[curveID];
                    rlt = true;
                }
            }
            return rlt;
        }

        /// <summary>
        /// Lock-protected lookup into the live buffers; dataBuff is left untouched when the ID is
        /// absent.
        /// </summary>
        protected bool TryGetDataBuffer(string curveID, ref DatetimeDouble dataBuff)
        {
            bool rlt = false;
            lock (dataBuffCur)
            {
                if (dataBuffCur.ContainsKey(curveID))
                {
                    dataBuff = dataBuffCur[curveID];
                    rlt = true;
                }
            }
            return rlt;
        }

        /// <summary>
        /// Applies the selected curve's axis names, precision strings and y limits to the viewer.
        /// It tags the viewer's scale group as the curve's AutoScaleXY followed by the HisWnd
        /// value, so live and history viewers of one curve scale separately. Unless told otherwise
        /// it also redraws the background and removes all points.
        /// </summary>
        protected void RefreshPicViewerCurveSel(CFalse3DPicViewer picViewer, bool bRedrawBk = true)
        {
            string curveID = GetPicViewerCurveID(picViewer);
            Hashtable curveDic = null;
            if (!TryGetCurveDic(curveID, ref curveDic)) return;
            
            // The curve definition must contain YCoordinateName and YCoordinateUnitName; a missing
            // key makes ToString throw. YMax and YMin must parse as doubles.
            picViewer.YCoordinateName = curveDic["YCoordinateName"].ToString();
            picViewer.YCoordinateUnitName = curveDic["YCoordinateUnitName"].ToString();
            if (curveDic.Contains("YCoordinatePrecisionStr")) picViewer.YCoordinatePrecisionStr = curveDic["YCoordinatePrecisionStr"].ToString();
            if (curveDic.Contains("YCursorPrecisionStr")) picViewer.YCursorPrecisionStr = curveDic["YCursorPrecisionStr"].ToString();
            if (curveDic.Contains("YMax")) picViewer.YMax = double.Parse(curveDic["YMax"].ToString());
            if (curveDic.Contains("YMin")) picViewer.YMin = double.Parse(curveDic["YMin"].ToString());

            Hashtable ctrlDic = ctrlDics[picViewer];
            if (ctrlDic != null)
            {
                // Example: a curve group "A" on a viewer with HisWnd "1" becomes "A1". Without
                // either key the viewer is marked "No" and draws on its own.
                if (ctrlDic.Contains("HisWnd") && curveDic.Contains("AutoScaleXY"))
                    ctrlDic["AutoScaleXY"] = curveDic["AutoScaleXY"].ToString() + ctrlDic["HisWnd"].ToString();
                else
                    ctrlDic["AutoScaleXY"] = "No";
            }

            if (IsAreaScaling) picViewer.LeftMousePurpose |= ELeftMousePurpose.AreaScale;
            else picViewer.LeftMousePurpose &= ~ELeftMousePurpose.AreaScale;

            if (bRedrawBk)
            {
                picViewer.CalBackGround();
                picViewer.DrawBackGround();
                picViewer.RemoveAllPoints();
            }
        }

        /// <summary>
        /// Registers the viewer by its ViewerName, replacing any earlier viewer of that name, and
        /// applies its curve selection without clearing points. A viewer whose dictionary lacks
        /// ViewerName returns early, unregistered and without mouse handlers.
        /// </summary>
        protected void InitialPicViewer(CFalse3DPicViewer picViewer)
        {
            if (ctrlDics.ContainsKey(picViewer) && (ctrlDics[picViewer] != null))
            {
                Hashtable ctrlDic = ctrlDics[picViewer];
                if (!ctrlDic.Contains("ViewerName")) return;
                if (picViewers.ContainsKey(ctrlDic["ViewerName"].ToString())) picViewers.Remove(ctrlDic["ViewerName"].ToString());
                picViewers.Add(ctrlDic["ViewerName"].ToString(), picViewer);

                RefreshPicViewerCurveSel(picViewer, false);
            }

            // Set after the curve selection, so a new viewer starts in area-scale mode even when
            // IsAreaScaling is false.
            picViewer.LeftMousePurpose = ELeftMousePurpose.AreaScale;
            picViewer.CalBackGround();
            picViewer.DrawBackGround();
            picViewer.CalPoint();
            picViewer.DrawPic();
            picViewer.MouseDown += new MouseEventHandler(picViewer_MouseDown);
            picViewer.MouseUp += new MouseEventHandler(picViewer_MouseUp);
            picViewer.MouseLeave += new EventHandler(picViewer_MouseLeave);
            picViewer.MouseMove += new MouseEventHandler(picViewer_MouseMove);
        }

        /// <summary>
        /// Shows a cross cursor on the main form while the pointer is over a viewer in area-scale
        /// mode; leaving the viewer restores the arrow.
        /// </summary>
        void picViewer_MouseMove(object sender, MouseEventArgs e)
        {
            CFalse3DPicViewer pv = sender as CFalse3DPicViewer;
            if((pv.LeftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
            {
                env.MFrm.Cursor = Cursors.Cross;
            }
            else
            {
                env.MFrm.Cursor = Cursors.Arrow;
            }
        }

        void picViewer_MouseLeave(object sender, EventArgs e)
        {
            env.MFrm.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Data coordinates of the left-button press and whether a drag-to-zoom is in progress;
        /// shared by MouseDown and MouseUp across all viewers.
        /// </summary>
        private double x1;
        private double y1;
        private bool bAreaScaling = false;
        void picViewer_MouseDown(object sender, MouseEventArgs e)
        {
            CFalse3DPicViewer pv = sender as CFalse3DPicViewer;
            if (e.Button == MouseButtons.Left)
            {
                if ((pv.LeftMousePurpose & ELeftMousePurpose.AreaScale) == ELeftMousePurpose.AreaScale)
                {
                    pv.GetXY(ref x1, ref y1, e.Location);
                    bAreaScaling = true;
                }
                else bAreaScaling = false;
            }
        }

        /// <summary>
        /// Completes a drag: opens a separate window showing all of the viewer's series zoomed to
        /// the dragged rectangle, then fills in statistics for the series enumerated last.
        /// </summary>
        void picViewer_MouseUp(object sender, MouseEventArgs e)
        {
            CFalse3DPicViewer pv = sender as CFalse3DPicViewer;
            if (bAreaScaling && e.Button == MouseButtons.Left)
            {
                FrmAreaScaleEmul asEmul = new FrmAreaScaleEmul();
                asEmul.PicName = pv.PicName;

                YDataInfo ydi = null;
                // ydi ends as the last series enumerated, and only that series feeds the
                // statistics below.
                IEnumerator ife = pv.arrS.Keys.GetEnumerator();
                while (ife.MoveNext())
                {
                    ydi = pv.arrS[ife.Current] as YDataInfo;
                    asEmul.cFalse3DPicViewer1.AddYPoints(ydi.yID, ydi.xArr.Length, ydi.xArr, ydi.yArr, ydi.picLineStyle.Color);
                }

                double x2=0, y2=0;
                pv.GetXY(ref x2, ref y2, e.Location);
                asEmul.cFalse3DPicViewer1.XMin = asEmul.cFalse3DPicViewer1.XMinOriginal = Math.Min(x1, x2);
                asEmul.cFalse3DPicViewer1.XMax = asEmul.cFalse3DPicViewer1.XMaxOriginal = Math.Max(x1, x2);
                asEmul.cFalse3DPicViewer1.YMin = asEmul.cFalse3DPicViewer1.YMinOriginal = Math.Min(y1, y2);
                asEmul.cFalse3DPicViewer1.YMax = asEmul.cFalse3DPicViewer1.YMaxOriginal = Math.Max(y1, y2);

                asEmul.cFalse3DPicViewer1.YCoordinateName = pv.YCoordinateName;
                asEmul.cFalse3DPicViewer1.YCoordinateUnitName = pv.YCoordinateUnitName;
                asEmul.cFalse3DPicViewer1.XCoordinateName = pv.XCoordinateName;
                asEmul.cFalse3DPicViewer1.XCoordinateUnitName = pv.XCoordinateUnitName;

                // The statistics need both drag x positions to map to sample indices; otherwise
                // only the zoomed plot is shown.
                if (ydi != null)
                {
                    int idxMin = DataProcessor.GetIdxClosestValue(x1, ydi.xArr.ToList());
                    int idxMax = DataProcessor.GetIdxClosestValue(x2, ydi.xArr.ToList());
                    if ((idxMin >= 0) && (idxMax >= 0))
                    {
                        int startIdx = Math.Min(idxMin, idxMax);
                        int endIdx = Math.Max(idxMin, idxMax);
                        double uX = DataProcessor.GetMax(ydi.yArr.ToList(), startIdx, endIdx);
                        asEmul.txtMax.Text = uX.ToString("0.0");
                        double lX = DataProcessor.GetMin(ydi.yArr.ToList(), startIdx, endIdx);
                        asEmul.txtMin.Text = lX.ToString("0.0");
                        double aX = DataProcessor.GetAve(ydi.yArr.ToList(), startIdx, endIdx);
                        asEmul.txtAve.Text = aX.ToString("0.0");
                        // Fluctuation as a percent of the average: max 102, min 98, average 100
                        // gives 4.000, and each side deviates by 2.000.
                        asEmul.txtWave.Text = ((uX - lX) / aX * 100).ToString("0.000");
                        asEmul.txtMaxAveWave.Text = Math.Abs((uX - aX) / aX * 100).ToString("0.000");
                        asEmul.txtMinAveWave.Text = Math.Abs((lX - aX) / aX * 100).ToString("0.000");

                        idxMax = DataProcessor.GetIdxClosestValue(uX, ydi.yArr.ToList(), startIdx, endIdx);
                        idxMin = DataProcessor.GetIdxClosestValue(lX, ydi.yArr.ToList(), startIdx, endIdx);
                        // Searches after the peak for a value near 102% of the average and after
                        // the trough for one near 98%. The two x distances shown below measure how
                        // long each excursion lasts.
                        int endS1 = DataProcessor.GetIdxFirstClosestValue(aX * 1.02, ydi.yArr.ToList(), idxMax, endIdx);
                        int endS2 = DataProcessor.GetIdxFirstClosestValue(aX * 0.98, ydi.yArr.ToList(), idxMin, endIdx, true);
                        asEmul.txtMaxAve.Text = Math.Abs(ydi.xArr[idxMax] - ydi.xArr[endS1]).ToString("0.000");
                        asEmul.txtMinAve.Text = Math.Abs(ydi.xArr[idxMin] - ydi.xArr[endS2]).ToString("0.000");
                    }
                }
                // The zoom window is modeless, so the viewer keeps updating while it is open.
                asEmul.Show();
                pv.DrawPic();
                bAreaScaling = false;
            }
        }
    }
}
