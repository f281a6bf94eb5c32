/*
 * Keeps the stored mappings between two interface ends, A and B, and rebuilds them as live pairs
 * in env.trans.mapManager. Add and delete requests become CMsg messages handed to ExeInstruction,
 * and ProcessEachMsg handles them: it checks and changes the store through DTUMappingOp, opens or
 * removes the interfaces, updates the mappings table keyed by KeyID, and marks the DTU info of any
 * DTU end. The synchronous overloads register addDelUpdatePostP as the callback, wait on a
 * ManualResetEvent it sets, and then read RetPara. At start InitialRoute loads every stored entry
 * and rebuilds it; Stop clears all interfaces in mapManager before stopping the base workflow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using VelriFen.Globals;
using VelriFen;
using System.Threading;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass.TransManager.Trans;
using PeldeZa.CusClass.TransManager.DBTrans;
using PeldeZa.WorkFlow;
using PeldeZa.CusClass;
using VelriFen.WorkFlow;
using System.Windows.Forms;

namespace PeldeZa.CusClass.TransManager.KernelTrans
{
    /// <summary>
    /// 设备映射管理
    /// </summary>
    public class DTUMappingMan : GeneralProcessFlowLocal
    {
        /// <summary>
        /// 同时唯一操作
        /// </summary>
        DTUMappingOp mapOperator = new DTUMappingOp();

        /// <summary>
        /// 设置映射
        /// </summary>
        /// <param name="mapE">映射条目</param>
        /// <param name="postProcessor">回调函数</param>
        /// <param name="callBackPara">回调参数</param>
        public void AddMapping(MappingEntry mapE, VelriFen.WorkFlow.afterProcess postProcessor, object callBackPara)
        {
            // Returns as soon as the message is queued; the result comes later through
            // postProcessor, which gets callBackPara back.
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.AddMappingEntry;
            msg.MsgContent = mapE;
            msg.PostProcessor = postProcessor;
            msg.Para = callBackPara;
            ExeInstruction(msg);
        }

        /// <summary>
        /// 删除端口映射
        /// </summary>
        /// <param name="mapE">映射条目</param>
        /// <param name="postProcessor">回调函数</param>
        /// <param name="callBackPara">回调参数</param>
        public void DelMapping(MappingEntry mapE, VelriFen.WorkFlow.afterProcess postProcessor, object callBackPara)
        {
            // Unlike the synchronous delete, the entry is queued as given without first being
            // resolved from the mappings table.
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.DelMappingEntry;
            msg.MsgContent = mapE;
            msg.PostProcessor = postProcessor;
            msg.Para = callBackPara;
            ExeInstruction(msg);
        }


        /// <summary>
        /// 同步方式设置映射
        /// </summary>
        /// <param name="mapE">映射条目</param>
        /// <returns>结果</returns> 
        public EMapToResult AddMapping(MappingEntry mapE)
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.AddMappingEntry;
            msg.MsgContent = mapE;
            // The event starts unsignaled and travels as Para, so addDelUpdatePostP can set it
            // once the message has been handled.
            ManualResetEvent _hEvent = new ManualResetEvent(false);
            msg.PostProcessor = new afterProcess(addDelUpdatePostP);
            msg.Para = _hEvent;
            ExeInstruction(msg);

            // Waits with no timeout. RetPara holds Error unless the handler got further, because
            // ProcessEachMsg sets it to Error before any check.
            _hEvent.WaitOne();
            return (EMapToResult)msg.RetPara;
        }

        /// <summary>
        /// 添加修改删除通用回调
        /// </summary>
        /// <param name="para"></param>
        /// <param name="retPara"></param>
        private void addDelUpdatePostP(object para, object retPara)
        {
            // Para must be the ManualResetEvent set by a synchronous caller; retPara is not used.
            ManualResetEvent _hEvent = (ManualResetEvent)para;
            _hEvent.Set();
        }


        /// <summary>
        /// 同步方式删除终端映射
        /// </summary>
        /// <param name="mapE">映射条目</param>
        /// <returns>返回结果</returns>
        public EDelMapResult DelMapping(ref MappingEntry mapE)
        {
            // The stored entry is found through its A end as a DTU. When found, it replaces the
            // caller's entry through ref, so the caller sees the B end as stored. When not found,
            // MapNotExist is returned without queuing anything.
            MappingEntry origMapE = GetMappingFromDTUID(mapE.MAID);
            if (origMapE == null)
                return EDelMapResult.MapNotExist;
            mapE = origMapE;

            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.DelMappingEntry;
            msg.MsgContent = mapE;
            ManualResetEvent _hEvent = new ManualResetEvent(false);
            msg.PostProcessor = new afterProcess(addDelUpdatePostP);
            msg.Para = _hEvent;
            ExeInstruction(msg);

            bool b = false;
            // Waits in one-second steps and gives up once the workflow leaves Running, so a stop
            // does not leave this call blocked.
            while (WorkFlowState == EWorkFlowState.Running && !b)
                b = _hEvent.WaitOne(1000);

            return (EDelMapResult)msg.RetPara;

        }

        /// <summary>
        /// 获取已经存在的映射
        /// </summary>
        /// <returns></returns>
        public  List<MappingEntry> GetMappings()
        {
            // The list is a snapshot taken under the lock, but it holds the same MappingEntry
            // objects as the table.
            List<MappingEntry> list = new List<MappingEntry>();
            lock (mappings)
            {
                IEnumerator etor = mappings.Keys.GetEnumerator();
                while (etor.MoveNext())
                {
                    list.Add((MappingEntry)mappings[etor.Current]);
                }
            }
            return list;
        }

        /// <summary>
        /// Mappings are rebuilt when the workflow starts; any exception is caught so the start goes
        /// on.
        /// </summary>
        protected override void InitialRoute()
        {
            try
            {
                LoadMapping();
            }
            catch (Exception se)
            {

            }
        }

        /// <summary>
        /// 确保虚拟串口存在
        /// </summary>
        /// <param name="mapInfo"></param>
        /// <returns></returns>
        protected bool MakeSureVComCreated(MappingEntry mapInfo)
        {
            // Only a B end of VCOM type needs a port pair; for any other type the method goes
            // straight to the final true.
            if (mapInfo.MBType == ETransitionInterfaceType.VCOM_ETI)//另一端为虚拟串口时
            {
                                try
                                {
                                    bool bCreateVcom = false;

                                    //已经创建的虚拟串口对是否存在


                                    if (VirtualSerialPortOP.GetRealCOMsWithVCom().Contains(mapInfo.MBID + "Pair"))
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        //不存在创建虚拟串口对
                                        bCreateVcom = VirtualSerialPortOP.CreatePair(mapInfo.MBID, mapInfo.MBID + "Pair");

                                        //上个没做起来，但是假如是虚拟串口存在另一端 虚拟串口（对方已经建立了 端口-对方创建的端口 映射）
                                        //也可以写,此时提示报错

                                        //假如成功，等待真实串口虚拟串口对的创建
                                        if (bCreateVcom)
                                        {
                                            // After a pair is created, the list is polled once a
                                            // second for up to 20 seconds; if the pair never
                                            // appears, false is returned. A failed CreatePair or
                                            // any exception also returns false.
                                            int nSecWait = 20;
                                            DateTime dt = DateTime.Now;
                                            while (nSecWait > (DateTime.Now - dt).TotalSeconds)
                                            {
                                                if (VirtualSerialPortOP.GetRealCOMsWithVCom().Contains(mapInfo.MBID + "Pair"))
                                                    return true;
                                                //等待1秒
                                                Thread.Sleep(1000);
                                            }
                                            return false;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                        
                                    }

                                }
                                catch (Exception ex)
                                {
                                    return false;
                                }
                           
                

            }

            return true;
            
 
        }

        

        /// <summary>
        /// Handles add and delete messages; the finally block passes every message on to the base,
        /// even after an early return or an exception.
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                if (msg.MsgType == EMsgType.AddMappingEntry)
                {
                    #region 添加映射
                    // Preset to Error, so an exception partway through leaves Error as the result.
                    msg.RetPara = EMapToResult.Error;
                    
                    MappingEntry mapE = (MappingEntry)msg.MsgContent;

                    #region 已存在映射检测

                    // The A end is checked before the B end, and the end's type picks the code.
                    // For a type not in the switch, RetPara stays Error and the add still stops.
                    if (mapOperator.ExistMapTerminal(mapE.MAType, mapE.MAID))
                    {
                        switch (mapE.MAType)
                        {
                            case ETransitionInterfaceType.COM_ETI:
                                msg.RetPara = EMapToResult.COMExistMap;
                                break;
                            case ETransitionInterfaceType.DTU_ETI:
                                msg.RetPara = EMapToResult.DTUExistMap;
                                break;
                            case ETransitionInterfaceType.TCP_ETI:
                                msg.RetPara = EMapToResult.TCPExistMap;
                                break;
                            case ETransitionInterfaceType.VCOM_ETI:
                                msg.RetPara = EMapToResult.VCOMExistMap;
                                break;
                        }
                        return;
                    }

                    if (mapOperator.ExistMapTerminal(mapE.MBType, mapE.MBID))
                    {
                        switch (mapE.MBType)
                        {
                            case ETransitionInterfaceType.COM_ETI:
                                msg.RetPara = EMapToResult.COMExistMap;
                                break;
                            case ETransitionInterfaceType.DTU_ETI:
                                msg.RetPara = EMapToResult.MapToDTUExistMap;
                                break;
                            case ETransitionInterfaceType.TCP_ETI:
                                msg.RetPara = EMapToResult.TCPExistMap;
                                break;
                            case ETransitionInterfaceType.VCOM_ETI:
                                msg.RetPara = EMapToResult.VCOMExistMap;
                                break;
                        }
                        return;
                    }

                    #endregion

                    #region 数据库添加映射
                    // The entry is written to the store before any interface is opened; if that
                    // write fails, nothing else is done.
                    if (!mapOperator.Add(mapE))
                    {
                        msg.RetPara = EMapToResult.Error;
                        return;
                    }
                    #endregion

                    #region 打开虚拟对以及创建映射 并保存
                    // If building the pair fails, Error is returned and the entry is not put in
                    // mappings, though the store write above has already happened.
                    if (CreateMappingAndRelate(mapE))//是否创建了新的Open成功的
                    {                  
                        msg.RetPara = EMapToResult.OK;
                    }
                    else msg.RetPara = EMapToResult.Error;

                    if ((EMapToResult)msg.RetPara == EMapToResult.OK)
                    {
                        lock (mappings)
                        {
                            // The indexer replaces any entry that already has the same KeyID.
                            mappings[mapE.KeyID] = mapE;
                        }
                    }
                    #endregion
                    #endregion
                }
                if (msg.MsgType == EMsgType.DelMappingEntry)
                {
                    #region 删除映射
                    msg.RetPara = EDelMapResult.Error;
                    MappingEntry mapE = (MappingEntry)msg.MsgContent;

                    //删除映射关系前 是否存在关系（当客户端主动请求删除端口对时，可能存在端口已经被删除的情况）
                    if (mapOperator.ExistMappingEntry(mapE))
                    {

                        // For a VCOM B end, a trial open with MBID plus MBPara decides. If the
                        // port opens, it is closed again and the delete goes on. If the open fails
                        // or throws, the delete is refused with Error and nothing is removed.
                        bool bClosePortPair = false;//假如删除的端口对为虚拟端口对？需要关闭么
                        
                        if (mapE.MBType == ETransitionInterfaceType.VCOM_ETI)
                        {
                            try
                            {
                                CComParas sp = new CComParas(mapE.MBID + mapE.MBPara);
                                CSerialPortForNoProtocal cscm = new CSerialPortForNoProtocal();
                                if (cscm.Open(sp))
                                {
                                    cscm.Close();
                                    bClosePortPair = false;
                                }
                                else
                                {
                                    bClosePortPair = true;
                                }
                            }
                            catch(Exception se){
                                bClosePortPair = true;
                            }
                            
                        }
                        if (bClosePortPair)//不能删除
                            msg.RetPara = EDelMapResult.Error;
                        else
                        {
                            //删除映射
                            if (mapOperator.Delete(mapE))
                            {
                                // Once the store delete succeeds, the table entry, both interfaces
                                // in mapManager, any VCOM pair and any DTU mapping info are
                                // cleared, in that order.
                                msg.RetPara = EDelMapResult.OK;

                                //不论是否关闭端口 删除内存中的端口对 关闭端口对只是为了让之前节点看到端口不存在
                                lock (mappings)
                                {
                                    if (mappings.Contains(mapE.KeyID))
                                        mappings.Remove(mapE.KeyID);
                                }

                                //删除单个接口
                                env.trans.mapManager.DelInte(mapE.MAType, mapE.MAID);
                                env.trans.mapManager.DelInte(mapE.MBType, mapE.MBID);


                                #region 删除端口对（只有vcom端口才有）
                                if (mapE.MBType == ETransitionInterfaceType.VCOM_ETI)
                                {
                                    // The result of DeletePair does not change the OK already set.
                                    bool bDelete = VirtualSerialPortOP.DeletePair(mapE.MBID);//不关注时候删除端口
                                }
                                #endregion

 
                                #region//修改DTUInfo的映射信息
                                // Undoes the MappingStr and MapTo that CreateMappingAndRelate set,
                                // for each DTU end still known to env.trans.
                                if (mapE.MAType == ETransitionInterfaceType.DTU_ETI)
                                {
                                    DTUInfoForDC diDC = env.trans.GetDTUInfo(mapE.MAID);
                                    if (diDC != null)
                                    {
                                        diDC.MappingStr = "";
                                        diDC.MapTo = ETransitionInterfaceType.None;
                                    }
                                }
                                if (mapE.MBType == ETransitionInterfaceType.DTU_ETI)
                                {
                                    DTUInfoForDC diDC = env.trans.GetDTUInfo(mapE.MBID);
                                    if (diDC != null)
                                    {
                                        diDC.MappingStr = "";
                                        diDC.MapTo = ETransitionInterfaceType.None;
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                msg.RetPara = EDelMapResult.Error;
                            }
                        }
                    }
                    else
                    {
                        // Returned when the store has no such entry, e.g. the ports were already
                        // deleted.
                        msg.RetPara = EDelMapResult.MapNotExist;
                    }
                    #endregion


                }
            }
            catch(Exception se)
            {

            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }

        /// <summary>
        /// 根据终端ID获得映射
        /// </summary>
        /// <param name="dtuID"></param>
        /// <returns></returns>
        public MappingEntry GetMappingFromDTUID(string dtuID)
        {
            // Matches only entries whose A end is a DTU with this ID, so a DTU on the B end is not
            // found. Hashtable order is unspecified, so of several matches any one may come back.
            MappingEntry mapE = null;

            lock (mappings)
            {
                IEnumerator etor = mappings.Keys.GetEnumerator();
                MappingEntry curMapInfo = null;
                while (etor.MoveNext())
                {
                    curMapInfo = (MappingEntry)mappings[etor.Current];
                    if ((dtuID == curMapInfo.MAID) && (curMapInfo.MAType == ETransitionInterfaceType.DTU_ETI))
                    {
                        mapE = curMapInfo;
                        break;
                    }
                }
            }

            return mapE;

        }


        /// <summary>
        /// LoadMapping replaces this table as a whole, and each user here locks the object the
        /// field holds at that moment.
        /// </summary>
        public Hashtable mappings = new Hashtable();

        /// <summary>
        /// 从数据库中加载映射信息
        /// </summary>
        public void LoadMapping()
        {
            try
            {
                // The table from the store becomes mappings as it is. Every entry is rebuilt and
                // the results are not checked, so entries whose interfaces fail to open still stay
                // in the table.
                mappings = mapOperator.SelectAll();
                MappingEntry me = null;
                IEnumerator etor = mappings.Keys.GetEnumerator();
                while (etor.MoveNext())
                {
                    me = (MappingEntry)mappings[etor.Current];
                    CreateMappingAndRelate(me);
                }
            }
            catch(Exception se){
            }
        }


        /// <summary>
        /// 创建并打开接口
        /// </summary>
        /// <param name="itype"></param>
        /// <param name="id"></param>
        /// <param name="openPara"></param>
        /// <returns></returns>
        public ITransition CreateInteAndOpen(ETransitionInterfaceType itype, string id, string openPara)
        {
            // Returns null when the open fails or the DTU is unknown. A DTU end is not opened
            // here: the data receiver of a DTU already in DTUList is reused. The TCP case does not
            // use openPara.
            ITransition itran = null;
            switch (itype)
            {
                case ETransitionInterfaceType.COM_ETI:
                    COMInterface comInte = new COMInterface(id, openPara);
                    if (comInte.Open())
                        itran = comInte;
                    break;
                case ETransitionInterfaceType.DTU_ETI:
                    DTUInfoForDC dtuInfo = env.trans.GetDTUInfo(id);
                    if (dtuInfo != null)
                        itran = dtuInfo.dtuDataRcver;//已经开启
                    break;
                case ETransitionInterfaceType.VCOM_ETI:
                    VComInterface vcomInte = new VComInterface(id, openPara);
                    if (vcomInte.Open())
                        itran = vcomInte;
                    break;
                case ETransitionInterfaceType.TCP_ETI:
                    TcpRecvInterface tcpInte = new TcpRecvInterface(id);
                    if (tcpInte.Open())
                        itran = tcpInte;
                    break;
            }

            return itran;
        }

        /// <summary>
        /// 创建映射两端的接口并建立映射关系
        /// </summary>
        /// <param name="mapInfo"></param>
        /// <returns></returns>
        private bool CreateMappingAndRelate(MappingEntry mapInfo)
        {
            try
            {
                ITransition itranFrom = null;
                ITransition itranTo = null;

                //确保vcom被创建
                if (!MakeSureVComCreated(mapInfo))
                    return false;

                #region//创建来源端
                //当已存在时，删除这条映射关系
                if (env.trans.mapManager.ExistItan(mapInfo.MAType.ToString() + mapInfo.MAID))
                {
                    // Any interface already registered for this end is removed first, so the one
                    // opened next takes its place.
                    env.trans.mapManager.DelInte(mapInfo.MAType, mapInfo.MAID);
                }
                itranFrom = CreateInteAndOpen(mapInfo.MAType, mapInfo.MAID, mapInfo.MAID + mapInfo.MAPara);
                #endregion


                #region//创建目标端
                if (env.trans.mapManager.ExistItan(mapInfo.MBType.ToString() + mapInfo.MBID))
                {
                    env.trans.mapManager.DelInte(mapInfo.MBType, mapInfo.MBID);
                }
                // The open parameter is the end's ID joined directly to its Para, as with the
                // source end.
                itranTo = CreateInteAndOpen(mapInfo.MBType, mapInfo.MBID, mapInfo.MBID + mapInfo.MBPara);
                #endregion


     
                // If either end is null, because the DTU is unknown or an open failed, the other
                // end is closed and false is returned.
                if (itranFrom != null && itranTo != null && itranFrom.IsOpened && itranTo.IsOpened)
                {
                    // The pair is registered only when both ends exist and report open. Each DTU
                    // end then records the other end as "type id para", e.g. a B end of VCOM_ETI
                    // "COM7" with an empty Para gives "VCOM_ETI COM7 ".
                    env.trans.mapManager.AddMapping(itranFrom, itranTo);
                    
                    #region//修改DTUInfo的映射信息
                    if (mapInfo.MAType == ETransitionInterfaceType.DTU_ETI)
                    {
                        DTUInfoForDC diDC = env.trans.GetDTUInfo(mapInfo.MAID);
                        if (diDC != null)
                        {
                            diDC.MappingStr = mapInfo.MBType + " " + mapInfo.MBID + " " + mapInfo.MBPara;
                            diDC.MapTo = mapInfo.MBType;
                        }

                    }
                    if (mapInfo.MBType == ETransitionInterfaceType.DTU_ETI)
                    {
                        DTUInfoForDC diDC = env.trans.GetDTUInfo(mapInfo.MBID);
                        if (diDC != null)
                        {
                            diDC.MappingStr = mapInfo.MAType + " " + mapInfo.MAID + " " + mapInfo.MAPara;
                            diDC.MapTo = mapInfo.MAType;
                        }
                    }
                    #endregion

                    return true;
                }
                else
                {
                    if (itranFrom != null)
                        itranFrom.Close();
                    if (itranTo != null)
                        itranTo.Close();
                    return false;
                }
            }
            catch (Exception se)
            {
                // Any exception while building the pair counts as failure, so the add reports
                // Error.
                return false;
            }
            
        }

        /// <summary>
        /// All interfaces are cleared from mapManager, with any exception ignored, so base.Stop
        /// still runs.
        /// </summary>
        public override void Stop()
        {
            try
            {
                env.trans.mapManager.ClearAllInte();
            }
            catch
            {
            }
            base.Stop();
        }
    }
}
