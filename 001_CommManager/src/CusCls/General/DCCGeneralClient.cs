/*
 * Runs the client side of a DCC data-centre link as a process-flow environment. Start chains the
 * pieces together. The analyser's asynchronous resolver passes bags to bagResovlerRoute, which
 * hands them to the online keeper. The keeper also serves as the analyser's broadcaster and
 * forwards to this object. This object then rebroadcasts through msgPipe. The route, analyser and
 * keeper are started in that order and stopped in reverse after the server link is closed.
 * SendDataThroughDTU wraps raw bytes in a DCC bag addressed to a DTU and sends it through the
 * analyser.
 */
using System;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.Controllers;
using CommManager.Controllers;
using System.IO.Ports;
using PeldeZa.CusClass.DCCLink;
using PeldeZa;
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.Win32;
using VelriFen.NetWork;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.CtrlRelCls;
using PeldeZa.CusClass;

namespace CommManager.CusCls.General
{
    public class DCCGeneralClient : GeneralProcessFlowEnv, IMsgBroadCastor
    {
        public MsgDispatcher msgPipe = new MsgDispatcher ();
        public dccAnalyserForClient dccAnalyserForC = new dccAnalyserForClient();
        public DCCClientOnlineKeeper dispather = new DCCClientOnlineKeeper();
        public DCCBagResolverImdia bagResovlerRoute = new DCCBagResolverImdia();
        public override void Start()
        {
            // An exception from any wiring or start step ends Start silently, and the steps after
            // it are not run.
            try
            {
                dispather.dccAnalyserForC = dccAnalyserForC;
                dccAnalyserForC.msgBroadcastor = dispather;
                dispather.frmMsgBroadcastor = this;
                DCCBagResolverAsyn asynR=new DCCBagResolverAsyn();
                this.dccAnalyserForC.Resolver = asynR;
                asynR.dataMsgPipe = this.bagResovlerRoute;
                bagResovlerRoute.dccBagMsgPipe=dispather;
                this.dccAnalyserForC.log = env.LogWraper.LogFile;
                this.bagResovlerRoute.log = env.LogWraper.LogFile;
                this.bagResovlerRoute.Start();
                this.dccAnalyserForC.Start();
                this.dispather.Start();
            }
            catch (Exception )
            { 
            }
        }
        public override void Stop()
        {
            // The server link is closed only when connected; the three parts are stopped either
            // way.
            if (dccAnalyserForC.IsConnected) dccAnalyserForC.CloseLinkToServer();
            dccAnalyserForC.Stop();
            this.bagResovlerRoute.Stop();
            dispather.Stop();
        }
        public void SendDataThroughDTU(object data, string dtuid)
        {
            DCCProtocalBag bag = new DCCProtocalBag();
            bag.MsgType = DCCProtocalBag.DCCMsgTypes.SendMsgForDTU;
            bag.DTUID = dtuid;
            // data must be a byte array for this cast to succeed.
            bag.Cnt = (byte[])data;
            // The length is cast to ushort, so it wraps above 65535; for example, 70000 bytes
            // gives CntLen 4464.
            bag.CntLen = (ushort)bag.Cnt.Length;
            dccAnalyserForC.SendToDCCServer(bag);
        }
        #region IMsgBroadCastor 成员

        public void BroadcastMsg(CMsg msg)
        {
            // Messages arriving from the online keeper are rebroadcast through msgPipe.
            msgPipe.BroadcastMsg(msg);
        }

        #endregion
    }
}
