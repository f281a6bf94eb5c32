/*
 * Wraps a serial port behind the ITransitionImp interface. Open attaches the port's receive
 * callback to RecvData and opens the port with parameters parsed from the stored open string.
 * TransData writes outgoing bytes only while the port is open, and RecvData raises RcvedEvent for
 * data whose port id matches IID. VComInterface reuses all of this, but it opens the paired port
 * named with a "Pair" suffix and strips "pair" from incoming ids before the base match.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;


using PeldeZa.CusClass.TransManager.DataStruct;

namespace PeldeZa
{
    namespace CusClass
    {
        namespace TransManager
        {
            namespace DataStruct
            {
                //接口实现：coom接口 相应的函数实现
                class COMInterface : ITransitionImp  
                {
                    //打开参数
                    protected string openPara = "";

                    //端口句柄
                    public CSerialPortForNoProtocal comPort = new CSerialPortForNoProtocal();


                    /// <summary>
                    /// Leaves IType, IID and openPara at their defaults; the VComInterface
                    /// constructor runs this one implicitly before it sets those fields itself.
                    /// </summary>
                    public COMInterface() 
                    {
                    }

                    public COMInterface(string id, string openPara)
                    {
                        this.IType = ETransitionInterfaceType .COM_ETI    ;
                        this.IID = id ;
                        this.openPara = openPara;
                    }
                    //_____________________端口处理相关函数_____________//
                    //接口发送数据处理函数
                    public override void TransData(Byte [] tranData,ITransition i) 
                    {
                        try
                        {
                            

                            // Empty arrays are skipped, and a closed port drops the data silently;
                            // a null array throws inside the try and is swallowed, so nothing is
                            // sent and the caller gets no error.
                            if (tranData.Length > 0)
                            {
                                
                                    if (comPort.IsOpen)
                                    {
                                        comPort.SendData (tranData , 0 , tranData.Length );
                                    }
                                
                            }

                        }
                        catch (Exception)
                        {
                        }
                    }

                    protected virtual void RecvData(string comid, Byte[] recvData)
                    {
                        //若对像匹配，接收信号，则激发接收信号
                        try
                        {
                            // The id match ignores case through ToUpper, so a port reported as
                            // "com3" matches IID "COM3". Null or empty data, or no subscriber,
                            // raises nothing, and exceptions thrown by subscribers are swallowed
                            // here.
                            if (comid.ToUpper() == this.IID.ToUpper() && this.RcvedEvent != null && recvData != null&& recvData.Length > 0)
                            {
                                this.RcvedEvent(this, recvData);
                            }

                        }
                        catch (Exception)
                        {
                        }
                        
                    }

                    

                    public override bool Open()
                    {

                        // The callback is attached before the port opens, so data arriving right
                        // after Open already reaches RecvData; Open returns the port's own open
                        // result.
                        comPort.dataRcved = this.RecvData;
                        return comPort.Open(new VelriFen.Globals.CComParas(openPara));

                    }

                    public override void Close()
                    {
                        comPort.Close();


                    }

                    /// <summary>
                    /// The getter reports the live port state; a value given to the setter goes to
                    /// the base property and is not what this getter returns.
                    /// </summary>
                    public override bool IsOpened
                    {
                        get
                        {
                            return comPort.IsOpen;
                        }
                        set
                        {
                            base.IsOpened = value;
                        }
                    }

                }
                class VComInterface : COMInterface
                {
                    public VComInterface(string id, string openPara)
                    {
                        this.IType = ETransitionInterfaceType.VCOM_ETI;
                        this.IID = id;
                        this.openPara = openPara;
                    }

                    public override bool Open()
                    {

                        comPort.dataRcved = this.RecvData;


                        // With a port name of "COM5", the paired name opened here is "COM5Pair".
                        VelriFen.Globals.CComParas cp = new VelriFen.Globals.CComParas(openPara);
                        //虚拟端口打开的配对端口
                        cp.comPort = cp.comPort + "Pair";


                        return comPort.Open(cp);

                    }

                    /// <summary>
                    /// Removes the substring "pair" from the reported id before the base class
                    /// compares the rest with IID.
                    /// </summary>
                    protected override void RecvData(string comid, Byte[] recvData)
                    {
                        //收到的
                        comid = comid.Replace("pair", "");

                        base.RecvData(comid, recvData);
                    }

                }
  
            }
        }
    }

}
