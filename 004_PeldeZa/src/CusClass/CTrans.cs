/*
 * Brings up and tears down the data exchange side of the program. When its workflow thread runs it
 * reads a config file for the dispatcher's server address and port, then loads the XML service
 * settings. It then starts the DTU info, mapping and console workers, starts the network services
 * if the settings ask for it, and sends each known DTU's status to the console analyser. Stop
 * takes these parts down roughly in reverse order. DTUList is shared, keyed by DTU ID, and every
 * reader here locks the table itself. MapDTUTo guards mapManager with keys made of an interface
 * type name plus an ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeldeZa.CusClass.TransManager.DataStruct;
using PeldeZa.CusClass.TransManager.Trans;
using PeldeZa.CusClass.TransManager.KernelTrans;
using System.Collections;
using System.Reflection;
using System.Configuration;
using System.IO;
using VelriFen;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using PeldeZa.WorkFlow;
using PeldeZa.CusClass.TransManager.DBTrans;
using PeldeZa.CusClass.Console;
using PerformanceComponent;


namespace PeldeZa.CusClass
{
    /// <summary>
    /// 数据交换与指令处理控件
    /// </summary>
    public class CTrans : CWorkFlowLocal
    {
        /// <summary>
        /// 服务配置读取
        /// </summary>
        public DCConfigXmlReader serverCfger = new DCConfigXmlReader();


        /// <summary>
        /// DTU信息队列
        /// </summary>
        public Hashtable DTUList = new Hashtable();

        /// <summary>
        ///  网络服务是否已经启动
        /// </summary>
        public bool bNetServicesStarted = false;

        /// <summary>
        /// DTU服务
        /// </summary>
        public DTUServices dtuServices = new DTUServices();

        /// <summary>
        /// DCC服务
        /// </summary>
        public DCCServices dccServices = new DCCServices();

        /// <summary>
        /// 控制台指令处理
        /// </summary>
        public ConsoleAnalyser conAnalyser = new ConsoleAnalyser();

        /// <summary>
        /// 终端信息管理
        /// </summary>
        public DTUInfoMan dtuInfoMan = new DTUInfoMan();


        /// <summary>
        /// 启动网络服务
        /// </summary>
        public void StartNetServices()
        {
            // Each service is started only when it is not already Running, so calling this twice
            // does not restart one.
            if (dtuServices.WorkFlowState != EWorkFlowState.Running)
                dtuServices.Start();
            // The DCC service starts only when the XML settings enable DCC listening and allow at
            // least one link; otherwise only the DTU service runs.
            if (dccServices.WorkFlowState != EWorkFlowState.Running && serverCfger.BListenDCC && serverCfger.DCCLinkAmounts > 0)
                dccServices.Start();
            bNetServicesStarted = true;

            // The status query is sent after bNetServicesStarted has changed, so the console
            // analyser handles it with the new state in place.
            ConCommand cc = new ConCommand();
            cc.cmdType = EConCommand.GetNetServicesStatus;
            conAnalyser.ProcessConCmd(cc);
        }

        /// <summary>
        /// 终止网络服务
        /// </summary>
        public void StopNetServices()
        {
            // Stops DCC before DTU, the reverse of the start order, and skips any service already
            // Stopped.
            if (dccServices.WorkFlowState != EWorkFlowState.Stopped)
                dccServices.Stop();
            if (dtuServices.WorkFlowState != EWorkFlowState.Stopped)
                dtuServices.Stop();
            bNetServicesStarted = false;

            ConCommand cc = new ConCommand();
            cc.cmdType = EConCommand.GetNetServicesStatus;
            conAnalyser.ProcessConCmd(cc);
        }




        /// <summary>
        /// 管理映射关系
        /// </summary>
        public TranInteManager mapManager = new TranInteManager();
        /// <summary>
        /// Server address and port are set in threadRouteInternal before Start; Stop stops it
        /// again.
        /// </summary>
        public PerformanceComponent.CusClsRef.CusClientBagDispather performanceDispather = new PerformanceComponent.CusClsRef.CusClientBagDispather();
        /// <summary>
        /// 映射管理 内存 + 数据库操作
        /// </summary>
        public DTUMappingMan dtuMappingMan = new DTUMappingMan();

        /// <summary>
        /// 根据终端ID获得终端信息
        /// </summary>
        /// <param name="dtuID"></param>
        /// <returns></returns>
        public DTUInfoForDC GetDTUInfo(Object dtuID)
        {
            // Hashtable.Contains throws on a null key, so null is rejected before the lookup.
            if (dtuID == null) return null;
            DTUInfoForDC di = null;
            lock (DTUList)
            {
                // Contains and the indexer run under one lock, so no other locker can remove the
                // entry between the check and the read.
                if (DTUList.Contains(dtuID))
                    di = (DTUInfoForDC)DTUList[dtuID];
                else
                    return null;
            }


            return di;
        }



        /// <summary>
        /// 映射DTU至另一个通道
        /// </summary>
        /// <param name="dtuInfo">终端信息</param>
        /// <param name="mapInterface">目标通道</param>
        /// <returns></returns>
        public EMapToResult MapDTUTo(DTUInfoForDC dtuInfo, ITransition mapInterface)
        {
            // mapManager keys are the type name joined to the ID, e.g. DTU_ETI with ID "1001"
            // gives "DTU_ETI1001"; a source DTU that is already mapped is refused first.
            if (mapManager.ExistItan(ETransitionInterfaceType.DTU_ETI.ToString() + dtuInfo.ID))
            {
                //已存在DTU映射
                return EMapToResult.DTUExistMap;
            }
            else
            {
                // Each case checks the target under the same key scheme and returns its own
                // result; a DTU target returns MapToDTUExistMap, which keeps it apart from
                // DTUExistMap for the source.
                switch (mapInterface.IType)
                {
                    case ETransitionInterfaceType.COM_ETI:

                        if (mapManager.ExistItan(ETransitionInterfaceType.COM_ETI.ToString() + mapInterface.IID))
                        {
                            //已存在COM映射
                            return EMapToResult.COMExistMap;
                        }
                        // In every case the DTU's data receiver becomes the source end of the
                        // pair.
                        mapManager.AddMapping(dtuInfo.dtuDataRcver, mapInterface);

                        break;
                    case ETransitionInterfaceType.DTU_ETI:
                        //新的此类型映射
                        if (mapManager.ExistItan(ETransitionInterfaceType.DTU_ETI.ToString() + mapInterface.IID))
                        {
                            //已存在DTU映射
                            return EMapToResult.MapToDTUExistMap;
                        }
                        mapManager.AddMapping(dtuInfo.dtuDataRcver, mapInterface);

                        break;
                    case ETransitionInterfaceType.VCOM_ETI:
                        //新的此类型映射
                        if (mapManager.ExistItan(ETransitionInterfaceType.VCOM_ETI.ToString() + mapInterface.IID))
                        {
                            //已存在VCOM映射
                            return EMapToResult.VCOMExistMap;
                        }
                        mapManager.AddMapping(dtuInfo.dtuDataRcver, mapInterface);

                        break;
                    case ETransitionInterfaceType.TCP_ETI:
                        //新的此类型映射
                        if (mapManager.ExistItan(ETransitionInterfaceType.TCP_ETI.ToString() + mapInterface.IID))
                        {
                            //已存在TCP映射
                            return EMapToResult.TCPExistMap;
                        }
                        mapManager.AddMapping(dtuInfo.dtuDataRcver, mapInterface);

                        break;
                }


                // Reached after any case that added a mapping, and also for a target type not
                // listed in the switch, which adds none.
                return EMapToResult.OK;
            }
        }

        /// <summary>
        /// 启动数据交换各项服务
        /// </summary>
        protected override void threadRouteInternal()
        {
          
            // All startup steps share this try, so an exception at any step is logged with
            // "TransStart:" and the later steps are skipped.
            try
            {
                #region//读配置文件_TCP数据接收端口//_DTU相关映射
                // The path is built from the exe directory. If the file cannot be opened,
                // InitialEnvironment and the dispatcher setup are skipped, but the rest of startup
                // still runs.
                if(env.AppCfgFile.Open(CCommon.GetExeDirPath() + "\\EvdaBex.dat",false))
                {
                    env.InitialEnvironment();

                    // ServerIP replaces the default only when it is neither null nor empty.
                    string sIP = "192.168.1.191";
                    if (env.AppCfgFile.GetValue("ServerIP") != "" && env.AppCfgFile.GetValue("ServerIP") != null)
                    {
                        sIP = env.AppCfgFile.GetValue("ServerIP");
                    }

                    ushort nPort = 8001;
                    // TryParse writes 0 into its out value when the value is missing or not a valid
                    // ushort, so nPort takes the parsed value only on success and keeps 8001 otherwise.
                    ushort nParsedPort;
                    if (ushort.TryParse(env.AppCfgFile.GetValue("Port"), out nParsedPort))
                        nPort = nParsedPort;

        

                    performanceDispather.serverIp = sIP;
                    performanceDispather.port = nPort;
                    // The dispatcher is made its own net manager's broadcaster before Start.
                    performanceDispather.netManager.msgBroadcastor = performanceDispather;
                    performanceDispather.Start();
                }
                #endregion

                env.WriteLogWithTime("start:");

                // The XML load has its own try, so a bad path or file is only logged and startup
                // goes on with whatever serverCfger already holds; the path is the assembly folder
                // plus the configFileName app setting.
                try
                {
                    string folderName = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string fileName = ConfigurationManager.AppSettings["configFileName"];
                    serverCfger.LoadXml(folderName + "\\" + fileName);
                }
                catch (Exception se)
                {
                    env.WriteLogWithTime("读配置信息:" + se.Message);
                }





                env.WriteLogWithTime("trans 111:");



                //开启DTU信息处理
                dtuInfoMan.Start();

                //开启映射处理
                dtuMappingMan.Start();

                env.WriteLogWithTime("trans 222:");




                //非设备指令解析
                conAnalyser.Start();


                env.WriteLogWithTime("trans 333:");



    


                // Network services start here only when the XML settings ask for it; otherwise
                // they stay stopped until StartNetServices is called.
                if (serverCfger.BNetServicesBootedWithServer)
                {
                    env.WriteLogWithTime("trans 444:");
                    StartNetServices();
                }


                env.WriteLogWithTime("trans 555:");
                //界面初始化终端
                List<DTUInfoForDC> lstDTU = new List<DTUInfoForDC>();
                
                // Entries are copied under the lock and refreshed after it is released, so
                // RefreshDTUStatus never runs while DTUList is locked.
                lock (env.trans.DTUList)
                {
                    IEnumerator etor = env.trans.DTUList.Keys.GetEnumerator();
                    while (etor.MoveNext())
                    {
                        lstDTU.Add((DTUInfoForDC)env.trans.DTUList[etor.Current]);
                    }

                }

                foreach (DTUInfoForDC di in lstDTU)
                {
                    env.trans.conAnalyser.RefreshDTUStatus(di);
                }

                
            }
            catch (Exception se)
            {
                env.WriteLogWithTime("TransStart:" + se.Message);
            }
            
        }


        /// <summary>
        /// base.Stop runs first, then the dispatcher, network services, console analyser, mapping
        /// worker and DTU info worker. An exception stops the sequence and is logged with
        /// "dcStopped:".
        /// </summary>
        public override void Stop()
        {
            try
            {
                base.Stop();


                performanceDispather.Stop();


                StopNetServices();



                conAnalyser.Stop();

                dtuMappingMan.Stop();

                dtuInfoMan.Stop();
            }
            catch(Exception se)
            {
                env.logFile.WriteLogWithCurTime("dcStopped:" + se.Message);
            }
        }
    }
}
