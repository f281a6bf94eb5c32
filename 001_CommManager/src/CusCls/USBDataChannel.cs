/*
 * Runs USB send and receive requests as messages through the inherited process-flow environment,
 * and keeps each request's outcome in currentEnv.status. SendData and RecvData wrap their
 * arguments in a ComMsg and post it with SendDataToPrcsEnv, and ProcessEachMsg then handles
 * SEND_CMD and RECV_CMD. Reports from the static HidManager event are decoded by the resolver
 * delegate and written into currentEnv.processBf. RecvData sets resolver before it posts its
 * message, then polls until the status leaves NORMAL or its timer runs out, and returns
 * processBf.dataContent only when bDataValid is set.
 */
using System;
using USBOperation.HIDDevice;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.QForA;
using System.Threading;
using System.Windows.Forms;

namespace CommManager.CusCls
{
    public class USBDataChannel : GeneralProcessFlowEnv, IDataChannel
    {
        public USBDataChannel()
            :base()
        {
            // resolver starts null, so both the data handler and the RECV_CMD branch return early
            // until RecvData assigns one.
            this.resolver = null;
            // These are static events, so every instance receives each device removal and each
            // data report.
            HidManager.OnDeviceRemoved += new EventHandler(USBDataChannel_OnDeviceRemoved);
            HidManager.OnDataRecvedEvent += new EventHandler<DataRecvedArgus>(USBDataChannel_OnDataRecved);
        }

        void USBDataChannel_OnDeviceRemoved(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Decodes an incoming report with resolver. A null result, or one flagged for retry, index
        /// lost or out of range, returns without touching status, so a waiting RecvData loop keeps
        /// polling.
        /// </summary>
        protected virtual void USBDataChannel_OnDataRecved(object sender, DataRecvedArgus e)
        {
            if (!this.bIsBusy) return;
            if (this.resolver == null) return;
            this.CandleCondition();
            DataResolveStruct tmp = this.resolver(e.data);
            if (tmp == null) return;
            this.CandleCondition();
            if (tmp.bNeedRetry) return;
            if (tmp.bIndexLost) return;
            if (tmp.bOutOfRange) return;

            // Promoting NORMAL lets the single case below handle a report after a send as well as
            // during a receive. SUCCEED or FAILED match no case and the report is ignored.
            if (this.currentEnv.status == retMsgState.NORMAL)
                this.currentEnv.status = retMsgState.RESPONSE_RECV;

            switch (currentEnv.status)
            {
                case retMsgState.RESPONSE_RECV:
                    // Data is stored even when this flag is false, but RecvData then returns null
                    // instead of it.
                    this.currentEnv.processBf.bDataValid = (tmp.bFull_n_sum_n_TypeIdOK);
                    this.currentEnv.processBf.dataContent = tmp.data;
                    this.currentEnv.processBf.resolver = tmp.resolver;
                    if (tmp.bSucOrFail)
                        this.currentEnv.status = retMsgState.SUCCEED;
                    else
                        this.currentEnv.status = retMsgState.FAILED;
                    break;
            }
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            switch ((msg as ComMsg).command)
            {//通讯指令集
                case OpratCmd.SEND_CMD:
                    object sendData = (msg as ComMsg).retMsgBlock.data;

                    if (null == sendData)
                    {
                        // Fifty passes of 5 ms each wait about 250 ms when there is nothing to
                        // send.
                        for (int i = 0; i < 50; i++)
                        {
                            CandleCondition();
                            Thread.Sleep(5);
                        }
                    }
                    else
                    {
                        if (sendData is Array)
                        {
                            this.SendData(sendData);
                            // Status is set back to NORMAL after the SendData call, so the next
                            // resolved report can promote it to SUCCEED or FAILED.
                            this.currentEnv.status = retMsgState.NORMAL;
                        }
                        else
                            throw new ApplicationException("the type of data which need to be send must be array!");
                    }
                    return;
                case OpratCmd.RECV_CMD:
                    // Receiving is a two-step state machine on currentEnv.recvSte. BEGIN starts a
                    // receive, and WAITING keeps draining the buffer until StopCondition holds.
                    switch (this.currentEnv.recvSte)
                    {
                        case Recv_Step_Strategy.BEGIN:
                            currentEnv.status = retMsgState.RESPONSE_RECV;
                            currentEnv.resolver = (msg as ComMsg).retMsgBlock.resolver;
                            // Empties the MasterRoute receive buffer so bytes left from an earlier
                            // request are not resolved for this one.
                            this.ClearBrokenData();
                            object recvData = null;
                            bool bTimeOut = false;
                            if (this.resolver == null) return;
                            object tmp = this.resolver.Target;
                            if (tmp == null) return;
                            VelriFen.Singltons.LogManager.RecordUSBRecvOpen();
                            // Each time recvData reports nothing, if status is still RESPONSE_RECV
                            // the step moves to WAITING and processing returns. Any other status
                            // makes the loop try again.
                            while (!MasterRoute.recvData(ref recvData, out bTimeOut, resolver))
                            {
                                if (this.currentEnv.status == retMsgState.RESPONSE_RECV)
                                {
                                    this.currentEnv.recvSte = Recv_Step_Strategy.WAITING;
                                    this.CandleCondition();
                                    return;
                                }
                            }
                            // For example, a DataResolveStruct with bNeedRetry false and
                            // bSucOrFail true gives SUCCEED. A null result, a retry flag or
                            // bSucOrFail false gives FAILED.
                            currentEnv.status = (recvData == null || (recvData as DataResolveStruct).bNeedRetry || (recvData as DataResolveStruct).bSucOrFail == false) ? retMsgState.FAILED : retMsgState.SUCCEED;
                            return;
                        case Recv_Step_Strategy.WAITING:
                            // When the stop condition holds, the receive ends: the close is logged
                            // and the route's timeout flag is cleared.
                            if (this.StopCondition())
                            {
                                VelriFen.Singltons.LogManager.RecordUSBRecvClose();
                                MasterRoute.recvTimeOut = false;
                                return;
                            }
                            else
                            {
                                (msg as ComMsg).retMsgBlock.data = null;
                                // Resets the response buffer so the next report starts from
                                // invalid, empty data.
                                this.currentEnv.status = retMsgState.RESPONSE_RECV;
                                this.currentEnv.processBf.bDataValid = false;
                                this.currentEnv.processBf.dataContent = null;
                                this.currentEnv.processBf.resolver = null;
                                bool newTime = false;
                                // Keeps reading while recvData returns true and checks the stop
                                // condition after each read. On stop, it also dequeues one
                                // buffered entry.
                                while (MasterRoute.recvData(out newTime, resolver))
                                {
                                    if (this.StopCondition())
                                    {
                                        VelriFen.Singltons.LogManager.RecordUSBRecvClose();
                                        MasterRoute.recvTimeOut = false;
                                        MasterRoute.RecvBuffDequeue();
                                        return;
                                    }
                                }

                                // newTime sends the next RECV_CMD back through BEGIN, which clears
                                // the buffer and restarts the receive.
                                if (newTime) this.currentEnv.recvSte = Recv_Step_Strategy.BEGIN;
                                if (this.StopCondition())
                                {
                                    VelriFen.Singltons.LogManager.RecordUSBRecvClose();
                                    MasterRoute.recvTimeOut = false;
                                    return;
                                }
                            }
                            break;
                    }
                    return;
            }
        }

        public DelResolveRecvBuff resolver{get;set;}

        public void ClearBrokenData()
        {
            MasterRoute.RecvBuffClear();
        }

        public void Close()
        {
        }

        public bool IsOpened
        {
            get { return true; }
        }

        public string DevicePath { get; set; }

        public bool Open()
        {
            return true;
        }

        private void openPostor(object para, object retPara)
        {
            // A null or non-bool para counts as false and yields FAILED.
            bool resultTmp = ((para ?? null) as bool?) ?? false;
            if(resultTmp)
                this.currentEnv.status = retMsgState.SUCCEED;
            else
                this.currentEnv.status = retMsgState.FAILED;
        }

        public object RecvData(int responseTime, object resolveRef)
        {
            // The timer allows three times the response time, for example 200 gives 600.
            DisposableTimer timer = this.SetTimer(responseTime * 3);
            // Sets the shared resolver before the message is posted, because the RECV_CMD handler
            // and the data event both read it.
            resolver = (resolveRef as DelResolveRecvBuff) ?? null;
            retMsgBlock retBlock = new retMsgBlock() { data = null, resolver = resolver};

            // A response time under 100 makes a rejected post count as SUCCEED instead of FAILED.
            bool bTimeOut = (responseTime < 100);

            ComMsg msg = new ComMsg(OpratCmd.RECV_CMD, retBlock);
            bool bOk = this.SendDataToPrcsEnv(msg);
            if (!bOk)
            {
                if (bTimeOut)
                    this.currentEnv.status = retMsgState.SUCCEED;
                else
                    this.currentEnv.status = retMsgState.FAILED;
                return (this.currentEnv.processBf.bDataValid) ? this.currentEnv.processBf.dataContent : null;
            }
            do
            {
                this.CandleCondition();
            }
            while (timer.Enabled && this.currentEnv.status == retMsgState.NORMAL);

            // If the timer is still enabled, the status changed before it expired. Otherwise the
            // timeout is treated as SUCCEED, and the result still depends on bDataValid.
            if (timer.Enabled)
                timer.Enabled = false;
            else
                this.currentEnv.status = retMsgState.SUCCEED;

            while (timer.bIsBusy) System.Threading.Thread.Sleep(4);
            // Disposal happens only after the loop above has seen the timer's busy flag clear,
            // polling every 4 ms.
            timer.Dispose();
            return (this.currentEnv.processBf.bDataValid) ? this.currentEnv.processBf.dataContent : null;
        }

        /// <summary>
        /// Posts a SEND_CMD message. A failed post sets FAILED. After a successful post, a status
        /// still at NORMAL becomes SUCCEED, and any other status set while processing is kept.
        /// </summary>
        public void SendData(object data)
        {
            bool bOk = this.SendDataToPrcsEnv(new ComMsg(OpratCmd.SEND_CMD, new retMsgBlock() { data = data }));
            if (!bOk)
            {
                this.currentEnv.status = retMsgState.FAILED;
                return;
            }
            if (this.currentEnv.status == retMsgState.NORMAL)
                this.currentEnv.status = retMsgState.SUCCEED;
        }

        public bool bOpCanceled
        {
            get { return true; }
            set { }
        }

        public bool bIsBusy
        {
            get { return true; }
            set { }
        }

        public event afterProcess AfterClosed
        {
            add { }
            remove { }
        }
        public event afterProcess AfterOpened
        {
            add { }
            remove { }
        }
        public bool BNewOpened
        {
            get { return true; }
            set { }
        }
    }
}
