/*
 * Keeps the shared DTU table env.trans.DTUList in step with the database. Add, delete and update
 * requests are wrapped as CMsg commands and given to ExeInstruction. ProcessEachMsg carries them
 * out: it checks the table and DTUInfoOp, writes the database first, and changes the table only
 * after that write succeeds. It then notifies conAnalyser and, for adds and updates, dccAnalyser.
 * Each request has a callback form and a blocking form that waits on a ManualResetEvent released
 * by addDelUpdatePostP before reading the command's RetPara. Start fills the table from the
 * database before the base flow starts, and Stop empties it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using VelriFen;
using VelriFen.NetWork;
using VelriFen.WorkFlow;

using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass.DBTrans;

namespace PeldeZa.CusClass.TransManager.Trans
{
    public class DTUInfoMan : PeldeZa.WorkFlow.GeneralProcessFlowLocal
    {
        /// <summary>
        /// Database access for DTU records: alias existence checks, add, delete, update and loading
        /// every row.
        /// </summary>
        protected DTUInfoOp dtuOperator = new DTUInfoOp();

        public DTUInfoMan()
        {
            this.eachProcessCount = 100;
        }


        #region add,readonly

        /// <summary>
        /// Callback form: nothing is returned here; the result reaches postProcessor, with
        /// callBackPara stored as the command's Para.
        /// </summary>
        public void AddDTU2List(DTUInfoForDC dtuInfo,afterProcess postProcessor,object callBackPara)
        {
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_AddDTU;
            cmd.MsgContent = dtuInfo;
            cmd.PostProcessor = postProcessor;
            cmd.Para = callBackPara;
            ExeInstruction(cmd);
        }

        /// <summary>
        /// Same as AddDTU2List, but this command type makes ProcessEachMsg skip the alias-conflict
        /// check.
        /// </summary>
        public void AddNoAliasDTU2List(DTUInfoForDC dtuInfo, afterProcess postProcessor, object callBackPara)
        {
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_AddNoAliasDTU;
            cmd.MsgContent = dtuInfo;
            cmd.PostProcessor = postProcessor;
            cmd.Para = callBackPara;
            ExeInstruction(cmd);
        }

        /// <summary>
        /// The command carries only the ID; ProcessEachMsg looks the entry up in the table itself.
        /// </summary>
        public void DelDTUFromList(string dtuid, afterProcess postProcessor, object callBackPara)
        {
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_DelDTU;
            cmd.MsgContent = dtuid;
            cmd.PostProcessor = postProcessor;
            cmd.Para = callBackPara;
            ExeInstruction(cmd);

        }

        /// <summary>
        /// The passed object is not stored; ProcessEachMsg copies its fields onto the entry already
        /// in the table.
        /// </summary>
        public void UpdateDTUInList(DTUInfoForDC dtuInfo, afterProcess postProcessor, object callBackPara)
        {
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_UpdateDTU;
            cmd.MsgContent = dtuInfo;
            cmd.PostProcessor = postProcessor;
            cmd.Para = callBackPara;
            ExeInstruction(cmd);
   
        }


        //with waitone
        public PeldeZa.CusClass.EDTUAddOpResult AddDTU2List(DTUInfoForDC dtuInfo)
        {
            EDTUAddOpResult ret = EDTUAddOpResult.Error;
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_AddDTU;
            cmd.MsgContent = dtuInfo;
            // Blocking form: the event is the command's Para, addDelUpdatePostP sets it once the
            // command has been handled, and only then is RetPara read; the calling thread waits
            // with no timeout.
            ManualResetEvent airEvt = new ManualResetEvent(false);
            cmd.PostProcessor = addDelUpdatePostP;
            cmd.Para = airEvt;
            ExeInstruction(cmd);
            airEvt.WaitOne();
            // RetPara holds the EDTUAddOpResult written by ProcessEachMsg, which presets it to
            // Error so a failure part-way still leaves a value of this type.
            ret = (EDTUAddOpResult)cmd.RetPara;
            return ret;
        }

        /// <summary>
        /// Shared post processor for every blocking form: its first argument is the command's Para,
        /// the event to release.
        /// </summary>
        private void addDelUpdatePostP(object para, object retPara)
        {
            ((ManualResetEvent)para).Set();
        }

        /// <summary>
        /// Blocking form of the add that skips the alias check.
        /// </summary>
        public EDTUAddOpResult AddNoAliasDTU2List(DTUInfoForDC dtuInfo)
        {
            EDTUAddOpResult ret = EDTUAddOpResult.Error;
            CMsg cmd = new CMsg();
            cmd.MsgType = EMsgType.MsgTrans_AddNoAliasDTU;
            cmd.MsgContent = dtuInfo;
            ManualResetEvent airEvt = new ManualResetEvent(false);
            cmd.PostProcessor = addDelUpdatePostP;
            cmd.Para = airEvt;
            ExeInstruction(cmd);
            airEvt.WaitOne();
            ret = (EDTUAddOpResult)cmd.RetPara;
            return ret;
        }


        /// <summary>
        /// Blocking delete; RetPara comes back as an EDTUDelOpResult.
        /// </summary>
        public EDTUDelOpResult DelDTUFromList(string dtuid)
        {
            EDTUDelOpResult ret = EDTUDelOpResult.Error;
            CMsg cmd = new CMsg();
            cmd.MsgType =EMsgType.MsgTrans_DelDTU;
            cmd.MsgContent = dtuid;
            ManualResetEvent airEvt = new ManualResetEvent(false);
            cmd.PostProcessor = addDelUpdatePostP;
            cmd.Para = airEvt;
            ExeInstruction(cmd);
            airEvt.WaitOne();
            ret = (EDTUDelOpResult)cmd.RetPara;
            return ret;
          
        }


        /// <summary>
        /// Blocking update; RetPara comes back as an EDTUUpdateResult.
        /// </summary>
        public EDTUUpdateResult UpdateDTUInList(DTUInfoForDC dtuInfo)
        {
            EDTUUpdateResult ret = EDTUUpdateResult.Error;
            CMsg cmd = new CMsg();
            cmd.MsgType =EMsgType.MsgTrans_UpdateDTU;
            cmd.MsgContent = dtuInfo;
            ManualResetEvent airEvt = new ManualResetEvent(false);
            cmd.PostProcessor = addDelUpdatePostP;
            cmd.Para = airEvt;
            ExeInstruction(cmd);
            airEvt.WaitOne();
            ret = (EDTUUpdateResult)cmd.RetPara;
            return ret;
        }

        #endregion add,readonly

        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                // Both add commands share this branch; they differ only in the alias check below.
                if (msg.MsgType == EMsgType.MsgTrans_AddDTU || msg.MsgType == EMsgType.MsgTrans_AddNoAliasDTU)
                {
                    // Preset to Error so that an exception later in the branch, swallowed by the
                    // empty catch, still leaves a result for the caller.
                    msg.RetPara = PeldeZa.CusClass.EDTUAddOpResult.Error;

                    EDTUAddOpResult retPara = EDTUAddOpResult.OK;

                    DTUInfoForDC dtuInfoForDC = (DTUInfoForDC)msg.MsgContent;

                    //exist?
                    lock (env.trans.DTUList)
                    {
                        // An ID already in the table gives Existing without touching the database.
                        if (env.trans.DTUList.Contains(dtuInfoForDC.ID)) retPara = EDTUAddOpResult.Existing;
                    }
                    if (retPara == EDTUAddOpResult.Existing)
                    {
                        msg.RetPara = retPara;
                        return;
                    }
                    if (msg.MsgType == EMsgType.MsgTrans_AddDTU)
                    {//exist alias
                        // Plain adds reject an alias already in the database with AliasConfict;
                        // no-alias adds skip this check.
                        if (dtuOperator.ExistAlias(dtuInfoForDC.Alias))
                        {
                            msg.RetPara = EDTUAddOpResult.AliasConfict;
                            return;
                        }
                    }
                    //add to db
                    if (dtuOperator.Add(dtuInfoForDC))
                    {
                        msg.RetPara = PeldeZa.CusClass.EDTUAddOpResult.OK;
                        lock (env.trans.DTUList)
                        {
                            // The table changes only after the database insert succeeds; indexer
                            // assignment stores the entry under its ID.
                            env.trans.DTUList[dtuInfoForDC.ID] = dtuInfoForDC;
                        }
                        // Each entry gets its own DTUTranInteface built from its ID, and the DCC
                        // mappings below attach to it.
                        dtuInfoForDC.dtuDataRcver = new DataStruct.DTUTranInteface(dtuInfoForDC.ID);
                        try
                        {
                            // Every valid DCC session whose object holds a list of DTU IDs
                            // containing this ID gets a mapping from the new DTU's receiver to
                            // that session, so sessions already listing the ID are linked to the
                            // new DTU.
                            lock (env.trans.dccServices.dccAnalyser.links)
                            {
                                List<VelriFen.NetWork.session> sList = env.trans.dccServices.dccAnalyser.links;
                                foreach (VelriFen.NetWork.session aDtu in sList)
                                {
                                    DCCSessionObj so = (DCCSessionObj)aDtu.AppObj;
                                    if (aDtu.bIsValid && so != null && so.obj != null)
                                    {
                                        //dtulist map
                                        List<string> dtuList = (List<string>)so.obj;
                                        if (dtuList.Contains(dtuInfoForDC.ID))
                                            env.trans.dccServices.dccMapManager.AddMapping(dtuInfoForDC.dtuDataRcver, new DCCSendInteface(aDtu));
                                    }
                                }
                            }
                        }
                        catch { }
                        // Mapping failures are swallowed above, so both analysers are told of
                        // every successful add.
                        env.trans.conAnalyser.DTUAdded(dtuInfoForDC);
                        env.trans.dccServices.dccAnalyser.DTUAdded(dtuInfoForDC);
                    }
                    else { msg.RetPara = PeldeZa.CusClass.EDTUAddOpResult.Error; }
                }
                if (msg.MsgType == EMsgType.MsgTrans_DelDTU)
                {
                    msg.RetPara = EDTUDelOpResult.Error;
                    EDTUDelOpResult retPara = EDTUDelOpResult.OK;
                    string dtuid = (string)msg.MsgContent;
                    // Delete works from the table entry, not the database: an ID missing from the
                    // table gives NotExisting.
                    DTUInfoForDC dtuInfoForDC = env.trans.GetDTUInfo(dtuid);
                    if (dtuInfoForDC == null)
                    {
                        msg.RetPara = EDTUDelOpResult.NotExisting;
                        return;
                    }
                    // A DTU still mapped to an interface (MapTo other than None) is refused with
                    // ExistingMapping and left in place.
                    if (dtuInfoForDC.MapTo != ETransitionInterfaceType.None)
                    {
                        msg.RetPara = EDTUDelOpResult.ExistingMapping;
                        return;
                    }
                    // The database delete comes first; only on success is the entry removed from
                    // the table and its DCC interface dropped.
                    if (dtuOperator.Delete(dtuid))
                    {
                        lock (env.trans.DTUList)
                        {
                            if (env.trans.DTUList.Contains(dtuid)) env.trans.DTUList.Remove(dtuid);
                        }
                        retPara = EDTUDelOpResult.OK;
                        env.trans.dccServices.dccMapManager.DelInte(ETransitionInterfaceType.DTU_ETI, dtuInfoForDC.ID);

                        // The deleted info is attached to the session as AppObj2 before the link
                        // is closed below.
                        if (dtuInfoForDC.relateDTUSession != null)
                            dtuInfoForDC.relateDTUSession.AppObj2 = dtuInfoForDC;
                        // An online DTU has its link closed after its entry has left the table; an
                        // offline one only loses the entry.
                        if (dtuInfoForDC.BIsOnline)
                        {
                            env.WriteLogWithTime("closelink,delete DTU info,ID:" + dtuid);
                            env.trans.dtuServices.dtuAnalyser.CloseLink(dtuInfoForDC.relateDTUSession);
                        }
                        env.trans.conAnalyser.DTUDeleted(dtuInfoForDC);
                    }
                    else retPara = EDTUDelOpResult.Error;
                    msg.RetPara = retPara;
                }
                if (msg.MsgType == EMsgType.MsgTrans_UpdateDTU)
                {
                    msg.RetPara = EDTUUpdateResult.Error;
                    EDTUUpdateResult retPara = EDTUUpdateResult.OK;
                    DTUInfoForDC dtuInfoForDC = (DTUInfoForDC)msg.MsgContent;
                    DTUInfoForDC dtuInfoForDCInHash = null;
                    lock (env.trans.DTUList)
                    {
                        // Only the lookup runs under the table lock; the entry found is kept for
                        // the field copy below.
                        if (!env.trans.DTUList.Contains(dtuInfoForDC.ID))
                        {
                            retPara = EDTUUpdateResult.NotExisting; 
                        }
                        else
                        {
                            dtuInfoForDCInHash = (DTUInfoForDC)env.trans.DTUList[dtuInfoForDC.ID];
                        }
                    }
                    if (retPara == EDTUUpdateResult.NotExisting)
                    {
                        msg.RetPara = retPara; 
                        return;
                    }

                    //exist alias
                    if (dtuOperator.ExistAlias(dtuInfoForDC.Alias,dtuInfoForDC.ID))
                    {
                        retPara = EDTUUpdateResult.AliasConfict;
                        msg.RetPara = retPara;
                        return;
                    }

                    if (dtuOperator.Update(dtuInfoForDC))
                    {
                        // Fields are copied onto the table entry under that entry's own lock, the
                        // same lock the heartbeat scan takes per DTU, so every holder of the entry
                        // sees the change; CurHBInterval and the heartbeat counters are not
                        // touched.
                        lock (dtuInfoForDCInHash)
                        {
                            dtuInfoForDCInHash.Alias = dtuInfoForDC.Alias;
                            dtuInfoForDCInHash.BHBEnabled = dtuInfoForDC.BHBEnabled;
                            dtuInfoForDCInHash.HBIntervals = dtuInfoForDC.HBIntervals;
                            dtuInfoForDCInHash.HBTimeout = dtuInfoForDC.HBTimeout;
                            dtuInfoForDCInHash.BIsValid = dtuInfoForDC.BIsValid;
                            dtuInfoForDCInHash.MapTo = dtuInfoForDC.MapTo;
                            dtuInfoForDCInHash.MappingStr = dtuInfoForDC.MappingStr;
                            dtuInfoForDCInHash.BHBEnabled = dtuInfoForDC.BHBEnabled;
                        }
                        retPara = EDTUUpdateResult.OK;
                        // Both notifications receive the passed object, not the table entry.
                        env.trans.conAnalyser.DTUUpdated(dtuInfoForDC);
                        env.trans.dccServices.dccAnalyser.DTUUpdated(dtuInfoForDC);
                    }
                    else retPara = EDTUUpdateResult.Error;
                    msg.RetPara = retPara;
                }
            }
            catch (Exception er) { }
            finally{
                // Runs after every branch, including early returns and swallowed exceptions.
                base.ProcessEachMsg(msg);
            }
        }

        public override void Start()
        {
            try
            {
                // The table is loaded before the base flow starts; a load failure is ignored and
                // the flow starts anyway.
                LoadDTUList();
            }
            catch (Exception err)
            { }
            finally { 
                base.Start();
            }
        }

        /// <summary>
        /// Only defers to the base class; the empty try block adds no setup.
        /// </summary>
        protected override void InitialRoute()
        {
            try
            {
            }
            catch (Exception err)
            { }
            finally
            {
                base.InitialRoute();
            }
        }

        public void LoadDTUList()
        {
            try
            {
                // Replaces the whole table with the database result rather than merging, so
                // entries added only in memory are dropped; if SelectAll throws, the old table
                // stays.
                env.trans.DTUList = dtuOperator.SelectAll();
                DTUInfoForDC dtuInfoForDC = null;
                System.Collections.IEnumerator enu = env.trans.DTUList.Keys.GetEnumerator();
                while (enu.MoveNext())
                {
                    dtuInfoForDC = (DTUInfoForDC)env.trans.DTUList[enu.Current];
                    // Every loaded entry needs its own receiver, as ProcessEachMsg gives to each
                    // added one.
                    dtuInfoForDC.dtuDataRcver = new PeldeZa.CusClass.TransManager.DataStruct.DTUTranInteface(dtuInfoForDC.ID);
                }
            }
            catch (Exception er)
            {
                env.WriteLogWithTime("LoadDTUList:" + er.Message);
            }
        }

        public override void Stop()
        {
            try
            {
                // Empties the shared table, so the heartbeat scan, which copies from it, finds no
                // DTUs; any exception is ignored so base.Stop still runs.
                env.trans.DTUList.Clear();
            }
            catch (Exception)
            {
            }
            base.Stop();
        }
    }
}
