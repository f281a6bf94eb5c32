/*
 * Runs a dispatcher worker that sorts incoming ProtocalBag messages into one FIFO queue per
 * sending session and passes each session's bags on one at a time. Each 10 ms pass moves up to 50
 * messages from the inherited msgQueue into dccBagQueues, keyed by FromWhere. It then hands each
 * session's unsent head bag to msgBroadcastor and drops the head once its Finished flag has been
 * set elsewhere, which lets the next bag go on a later pass. About every three minutes idle
 * sessions are removed. The file also defines GeneralNetBag's framing, connection settings read
 * from an app config, and a helper that serializes an object into a GeneralNetBag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AppCommonClassLibrary.AppCommonClass;
using System.Collections;

namespace VelriFen.NetWork
{
    public class CServerBagDispatcher : WorkFlow.CWorkFlow, WorkFlow.IMsgBroadCastor
    {
        /// <summary>
        /// Hashtable from a session (a bag's FromWhere) to its Queue&lt;ProtocalBag&gt;; the head
        /// of each queue is the bag being handled for that session.
        /// </summary>
        protected Hashtable dccBagQueues = new Hashtable();
        public CLogFileAutoPaging log = new CLogFileAutoPaging();

        public WorkFlow.IMsgBroadCastor msgBroadcastor = null;

        /// <summary>
        /// Worker loop. The loop has no exit; an exception in one pass is logged and the loop
        /// carries on with the next pass.
        /// </summary>
        protected override void threadRouteInternal()
        {
            try
            {
                DateTime dtClearTimer = DateTime.Now;
                while (true)
                {
                  try
                  {
                    System.Threading.Thread.Sleep(10);
                    // Caps intake at 50 messages per pass so that delivery and cleanup still run
                    // under heavy load; the rest wait for later passes.
                    int nPick = 50;
                    while (msgQueue.Count > 0 && nPick > 0) //没处理完！
                    {
                        WorkFlow.IMsg obj = msgQueue.Dequeue();
                        // Every message on this queue is expected to carry a ProtocalBag. Any
                        // other content throws an invalid cast, which abandons the rest of that pass.
                        ProtocalBag bag = (ProtocalBag)obj.MsgContent;
                        Queue<ProtocalBag> curSess = null;
                        // The first bag from a session creates its queue, and later bags from that
                        // session line up behind the unfinished ones.
                        if (dccBagQueues.Contains(bag.FromWhere))
                            curSess = (Queue<ProtocalBag>)dccBagQueues[bag.FromWhere];
                        else
                        {
                            curSess = new Queue<ProtocalBag>();
                            dccBagQueues[bag.FromWhere] = curSess;
                        }
                        curSess.Enqueue(bag);


                        nPick--;
                    }
                    bool bIfClear = false;//3分钟清理一次
                    TimeSpan ts = DateTime.Now - dtClearTimer;
                    // TimeSpan.Minutes is the minutes part, so 3 min 5 s gives 3 and triggers a
                    // clear; with passes every 10 ms or so, the gap stays far below an hour, where
                    // that part would wrap to 0.
                    if (ts.Minutes >= 3)
                    {
                        dtClearTimer = DateTime.Now;
                        bIfClear=true;
                    }
                    List<session> lstNeedClear = new List<session>();

                    // Each session moves at most one step per pass: either a new head is
                    // delivered, or a finished head is dequeued and the bag behind it waits for
                    // the next pass.
                    IEnumerator ie = dccBagQueues.Keys.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        Queue<ProtocalBag> curSess = (Queue<ProtocalBag>)dccBagQueues[ie.Current];
                        if (curSess.Count > 0)
                        {
                            ProtocalBag bag = curSess.Peek();
                            if (bag.Delivered)
                            {
                                if (bag.Finished)
                                {
                                    curSess.Dequeue();
                                    // A session is marked for removal only on a clear pass and
                                    // only when this was its last bag.
                                    if (bIfClear && curSess.Count <= 0)//确实空闲了
                                    {
                                        lstNeedClear.Add(bag.FromWhere);
                                    }
                                }
                            }
                            else
                            {
                                // Delivered is set before dispatch, so the bag is never sent
                                // twice, even if no broadcaster exists or dispatch throws.
                                bag.Delivered = true;
                                DCCProtocalBagAnalyserAndDispatcher(bag);
                            }
                        }
                        else if (bIfClear)
                            lstNeedClear.Add((session)ie.Current);
                    }
                    // Removal waits until the enumeration is over, because changing a Hashtable
                    // while enumerating its keys throws.
                    if (bIfClear)
                    {
                        foreach (session ss in lstNeedClear)
                        {
                            Queue<ProtocalBag> curSess = (Queue<ProtocalBag>)dccBagQueues[ss];
                            curSess.Clear();
                            dccBagQueues.Remove(ss);
                        }
                    }//end of if clear
                  }
                  catch (Exception ex)
                  {
                    if (log != null)
                        log.WriteLogWithCurTime("CDCCBagDispatcher-" + ex.Message);
                  }
                }
            }
            catch (Exception ex)
            {
                if (log != null)
                    log.WriteLogWithCurTime("CDCCBagDispatcher-" + ex.Message);
            }
        }

        /// <summary>
        /// Wraps the bag in a CMsg of type ProtocalBag for the downstream broadcaster. With none
        /// set, the bag is dropped, yet its session still waits on Finished.
        /// </summary>
        protected void DCCProtocalBagAnalyserAndDispatcher(ProtocalBag bag)
        {
            if (msgBroadcastor != null)
            {
                WorkFlow.CMsg outmsg = new WorkFlow.CMsg();
                outmsg.MsgType = WorkFlow.EMsgType.ProtocalBag;
                outmsg.MsgContent = bag;
                msgBroadcastor.BroadcastMsg(outmsg);
            }
        }

        #region IMsgBroadCastor 成员

        /// <summary>
        /// ProtocalBag messages sent to this dispatcher run through the inherited ExeInstruction
        /// and are not forwarded; every other type is passed on to msgBroadcastor when one is set.
        /// </summary>
        public virtual void BroadcastMsg(WorkFlow.CMsg msg)
        {
            switch (msg.MsgType)
            {
                case WorkFlow.EMsgType.ProtocalBag:
                    {
                        ExeInstruction(msg);
                        return;
                    }
                default:
                    break;
            }
            if (msgBroadcastor != null)
                msgBroadcastor.BroadcastMsg(msg);
        }

        #endregion
    }

    #region netbag
    public class GeneralNetBag : ProtocalBag
    {
        public override ProtocalBag ParseProtocalBagFromBytes(byte[] protocalBytes)
        {
            // Frame layout is 4 fixed marker bytes, a 4-byte length equal to content + 5, a 4-byte
            // syncId, 1 MsgType byte, then the content, with integers in BitConverter's machine
            // byte order. The marker and length field are not checked, and content is every byte
            // after offset 13; a 23-byte frame with length field 15 gives CntLen 10 and a 10-byte
            // Cnt.
            if (protocalBytes == null || protocalBytes.Length < 13)
                return null;
            MsgType = protocalBytes[12];

            CntLen = BitConverter.ToInt32(protocalBytes, 4);
            CntLen -= 5;
            syncId = BitConverter.ToInt32(protocalBytes, 8);

            byte[] realBytes = new byte[protocalBytes.Length - 13];

            Array.Copy(protocalBytes, 13, realBytes, 0, protocalBytes.Length - 13);

            if (bEncrypt)
                realBytes = Globals.GeneralEncryptor.Discrypt(realBytes);

            Cnt = realBytes;

            // Unlike the base class, this fills and returns the same instance rather than a copy.
            return this;
        }

        public override byte[] GetBytes()
        {
            byte[] realBytes = new byte[Cnt.Length + 13];
            int pos = 0;

            Array.Copy(new byte[] { 0x5A, 0x5F, 0x5D, 0x5C }, realBytes, 4);
            pos += 4;

            // The length field uses Cnt's plain length, not its encrypted form: 10 content bytes
            // give a length field of 15 and a 23-byte frame.
            int lenCnt = Cnt.Length + 5;
            Array.Copy(BitConverter.GetBytes(lenCnt), 0, realBytes, pos, 4);
            pos += 4;

            Array.Copy(BitConverter.GetBytes(syncId), 0, realBytes, pos, 4);
            pos += 4;

            realBytes[pos] = MsgType;
            pos++;

            if (Cnt.Length != 0)
            {
                byte[] cntBytes = Cnt;

                if (bEncrypt)
                    cntBytes = Globals.GeneralEncryptor.Encrypt(cntBytes);
                Array.Copy(cntBytes, 0, realBytes, pos, cntBytes.Length);
            }
            pos += Cnt.Length;

            return realBytes;
        }
    }
   
    public class LinkOptions
    {
        public bool isIpOrDsn = true;
        public string ipAddr = "";
        public string dsn = "";
        public string dsnIP = "";
        public string dccPort = "9009";
        public string dccUserName = "";
        public string dccPwd = "";
        public void LoadFromAppCfg(Globals.SimpleCfgFile appCfg,Globals.CusStrResourceCulture res)
        {
            // IPORDSN changes the mode only when present: "1" gives true and any other value gives
            // false.
            if (appCfg.Contains("IPORDSN"))
                isIpOrDsn = (appCfg["IPORDSN"] == "1");
            ipAddr = appCfg.GetValue("IP地址");
            dccPort = appCfg.GetValue("端口号");
            dccUserName = appCfg.GetValue("用户名");
            dccPwd = appCfg.GetValue("密码");
            string tmpDnsOption = appCfg.GetValue("defaultDNS");
            if (tmpDnsOption != null)
            {
                // That stored value is swapped for its localized string from res. Any other value
                // is used as the DSN itself, and a missing entry leaves dsn unchanged.
                if (tmpDnsOption == "连接到厂家数据中心")
                {
                    dsn = res.GetString("连接到厂家数据中心");
                }
                else
                {
                    dsn = tmpDnsOption;
                }
            }
        }
        
    }

    public class NetWorkCommon
    {
        /// <summary>
        /// CntLen is set to the serialized length, which matches what ParseProtocalBagFromBytes
        /// reports for the frame. bEncrypt stays at the base default of true, so GetBytes encrypts
        /// the content.
        /// </summary>
        public static GeneralNetBag SerialObj2Bag(object obj)
        {
            GeneralNetBag bagObj = new GeneralNetBag();
            bagObj.Cnt = Globals.SerializationUnit.SeriWtag(obj,true);
            bagObj.CntLen = bagObj.Cnt.Length;
            return bagObj;
        }
    }
    #endregion
}
