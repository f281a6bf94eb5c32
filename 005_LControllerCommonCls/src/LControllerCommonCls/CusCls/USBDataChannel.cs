using System;
using System.Collections.Generic;
using System.Threading;
using VelriFen.WorkFlow;
using VelriFen.NetWork;
using VelriFen.Globals;
using VelriFen.QForA;
using USBOperation;
using LControllerCommonCls.WorkFlow;
namespace LControllerCommonCls.CusCls
{
    /// <summary>
    /// USB控制器中的数据通道实现,数据通道中一个基本的过程
    /// 在USB控制器中
    /// </summary>
    public class USBDataChannel : LControllerCommonCls.WorkFlow.GeneralProcessFlowLocal,
        VelriFen.QForA.IDataChannel
    {
        /// <summary>
        /// HidHelper主操作类
        /// </summary>
        private HIDDevice hidManager = new HIDDevice();
        //接收到的数据位于该队列中
        protected Queue<Byte[]> userDataQueue = new Queue<Byte[]>();
        //缓存芯数据
        protected VelriFen.NetWork.CusByteArray recvBuff = new CusByteArray();
        //接受数据解析代理
        protected VelriFen.QForA.DelResolveRecvBuff _resolver = null;
        /// <summary>
        /// 能否中断正在操作
        /// </summary>
        protected bool _bOpCanceled = false;
        /// <summary>
        /// 标识当前数据通道是否正在忙碌
        /// </summary>
        protected bool _bIsBusy = false;
        /// <summary>
        /// 是否刚通道开启
        /// </summary>
        protected bool bNewOpened = false; 
        /// <summary>
        /// 关闭后的处理过程
        /// </summary>
        public event VelriFen.WorkFlow.afterProcess AfterClosed;
        /// <summary>
        /// 打开成功后的动作
        /// </summary>
        public event VelriFen.WorkFlow.afterProcess AfterOpened;
        /// <summary>
        /// 构造函数
        /// </summary>
        public USBDataChannel()
        {
            sleepMS = 1;
            hidManager.OnDataRecved += 
                new EventHandler<HIDDevice.DataRecvedArgus>(USBDataChannel_OnDataRecved);
            hidManager.OnDeviceRemoved += 
                new EventHandler( USBDataChannel_OnDeviceRemoved);
        }

        private void USBDataChannel_OnDeviceRemoved(object sender, EventArgs e)
        {
            Close();
        }

        private void USBDataChannel_OnDataRecved(object sender, HIDDevice.DataRecvedArgus e)
        {
            lock (userDataQueue)
            {
                userDataQueue.Enqueue(e.recvedData);
            }//lock
        }//USBDataChannel_OnDataRecved

        /// <summary>
        /// 分给每个消息的处理
        /// </summary>
        /// <param name="msg"></param>
        protected override void ProcessEachMsg(IMsg msg)
        {
            try
            {
                switch ((int)msg.MsgContent)
                {

                    case 1://消息打开指定的DevicePath通道，输出参数==是否打开成功
                        msg.RetPara = false;
                        msg.RetPara = hidManager.Initialise(DevicePath);//打开
                        break;
                    case 2://写操作，输入参数:byte[],输出参数：
                        if (IsOpened)
                        {
                            hidManager.Write((byte[])msg.Para);
                        }
                        break;
                    case 3://关闭通道,输入参数:
                        if (IsOpened)
                        {
                            ClearBrokenData();
                            hidManager.Dispose();
                        }
                        break;
                    case 4://查询是否打开,输出参数:是否打开
                        break;
                }//switch
            }
            catch (Exception ex)
            {
            }
            finally
            {
                base.ProcessEachMsg(msg);
            }
        }//ProcessEachMsg

        public VelriFen.QForA.DelResolveRecvBuff resolver
        {
            get
            {
                return _resolver;
            }
            set
            {
                _resolver = value;
            }
        }//resolver
        /// <summary>
        /// 清除坏数据
        /// </summary>
        public void ClearBrokenData()
        {
            this.recvBuff.Clear();
            lock (userDataQueue)
            {
                userDataQueue.Clear();
            }
        }

        public void Close()
        {
            ClearBrokenData();
            hidManager.Dispose();
        }//Close
        /// <summary>
        /// 指明端口是否正确打开
        /// </summary>
        public bool IsOpened
        {
            get
            {
                return hidManager.opened;
            }
        }//IsOpened
        /// <summary>
        /// USB通道的设备路径
        /// </summary>
        public string DevicePath
        {
            get
            {
                return hidManager.DevicePath;
            }
            set
            {
                hidManager.DevicePath = value;
            }
        }
        /// <summary>
        /// 使用设置好的参量打开通道
        /// </summary>
        /// <returns>若打开成功则返回true反之返回false</returns>
        public bool Open()
        {
            if (DevicePath == null || DevicePath == "") 
                return false;
            bool ret = hidManager.Initialise(DevicePath);
            if (ret)
            {
                if (AfterOpened != null)
                    AfterOpened(this, null);
            }//if
            return ret;
        }//Open

        private void openPostor(object para, object retPara)
        {
            ManualResetEvent evtCtrler = (ManualResetEvent)para;
            evtCtrler.Set();
        }//openPostor

        /// <summary>
        /// 从数据通道的里接收数据,一次仅接收一帧数据
        /// <param name="responseTime">响应时间限制</param>
        /// <param name="resolveRef">解析对象</param>
        /// <returns>接收到的数据帧，内部包含解析后的对象</returns>
        /// </summary>
        public object RecvData(int responseTime, 
            object resolveRef)
        {
            object resolveData;
            if (resolver == null) return null;

            recvBuff.Clear();
            resolveData = null;
            int rcvResult = 0;
            long curCount = (long)Environment.TickCount;
            long curCount1 = curCount;
            long stableTime = curCount;
            while(true)//only receive one pack at one time
            {
                if (bOpCanceled)
                {//外部停止的代码实现
                    return null;
                }//if
                Byte[] singleMsg = null;
                lock (userDataQueue)
                {
                    if (userDataQueue.Count > 0)
                    {
                        singleMsg =  userDataQueue.Dequeue();
                    }//if
                }//lock
                if (singleMsg != null)//有数据
                {
                    //@@Note:此处将数据追加，不清除，这样上次的数据就会存在于缓存中
                    recvBuff.Add(singleMsg);
                    rcvResult = resolver(recvBuff, resolveRef, ref resolveData);

                    if ( rcvResult == 1)//数据尚不完整
                    {
                        curCount1 = (long)Environment.TickCount; //@@Note:Environment.TickCount溢出的问题
                        if ((curCount1 - curCount + 2147483647) % 2147483647 >= responseTime)
                        {
                            return null;
                        }//if
                    }
                    else if (rcvResult == 2)//接收到了合格数据
                    {
                        return resolveData;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    curCount1 = (long)Environment.TickCount;
                    if ((curCount1 - curCount + 2147483647) % 2147483647 >= responseTime)
                    {
                        return null;
                    }//if
                }//else
            }//while
        }//Recv
        /// <summary>
        /// 将数据发送到数据链路中
        /// </summary>
        /// <param name="data">数据帧</param>
        public void SendData(Object data)
        {
            hidManager.Write((byte[])data);
        }//Recv
        /// <summary>
        /// 能否中断正在操作,值为真则可能处理过程可能被人干预
        /// </summary>
        public bool bOpCanceled
        {
            get
            {
                return _bOpCanceled;
            }
            set
            {
                _bOpCanceled = value;
            }
        }//bOpCancelable
        /// <summary>
        /// 标识当前数据通道是否正在忙碌(Spring设置),值为真则忙
        /// </summary>
        public bool bIsBusy
        {
            get
            {
                return _bIsBusy;
            }
            set
            {
                _bIsBusy = value;
            }
        }//bIsBusy

        /// <summary>
        /// 通道是否在设置后刚刚打开
        /// </summary>
        public bool BNewOpened
        {
            get
            {
                return bNewOpened;
            }
            set
            {
                bNewOpened = value;
            }
        }//bNewOpened
    }
}
