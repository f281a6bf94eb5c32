using System;
using System.Collections;
using System.Windows.Forms;
using CommManager.CusCls;
using CommManager.Forms.COM.RelayModbus;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;

namespace CommManager.Controllers
{
    /// <summary>
    /// 主界面工具栏的连接方式切换控制器
    /// </summary>
    public partial class ConnTypeCon: ControllerBase
    {

        /// <summary>
        /// 切换连接方式
        /// </summary>
        /// <param name="msg"></param>
        public override void MsgHandlerBody(CMsg msg)
        {                     
        }

        /// <summary>
        /// 连接方式
        /// </summary>
        public virtual LinkModel LinkModel
        {
            // The link model is injected from outside, as the same property is on the main form.
            set;
            get;
        }      

        /// <summary>
        /// 配置串口下拉列表
        /// </summary>
        /// <param name="cmb"></param>
        protected void BindComm(ComboBox cmb)
        {
        }

        /// <summary>
        /// No combo box is bound here, so cmb_SelectedIndexChanged is never hooked by this class.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {            
        }
        /// <summary>
        /// Nothing is unsubscribed because AddUIEle subscribes nothing.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
        }

        /// <summary>
        /// 串口配置
        /// </summary>
        public ToolStrip ComSetting
        {
            // The serial toolbar is one of three strips, with USBSetting and DCSetting, that the
            // connection type switches between.
            set;
            get;
        }

        /// <summary>
        /// USB配置
        /// </summary>
        public ToolStrip USBSetting
        {
            set;
            get;
        }

        /// <summary>
        /// 直流界面按钮
        /// </summary>
        public ToolStrip DCSetting
        {
            set;
            get;
        }

        /// <summary>
        /// 用于重启读数据        
        /// </summary>
        public IRebootReadLoop RebootReadLoop
        {
            // Used to restart device reading after the connection type changes; it may be null if
            // never injected.
            set;
            get;
        }

        /// <summary>
        /// 通讯协议类型
        /// </summary>
        public string DeviceType
        {
            // Holds the protocol type as a plain string; no values are checked here.
            set;
            get;
        }
        /// <summary>
        /// Raised when the connection type selection changes.
        /// </summary>
        void cmb_SelectedIndexChanged(object sender, EventArgs e)
        {          
        }
   
        /// <summary>
        /// 连接类型（DTU和传统方式都算作串口方式）
        /// </summary>
        public class ConnTypeEle
        {

            /// <summary>
            /// DTU links are also reported as a serial type, as the class summary says.
            /// </summary>
            public ConnType Type
            {
                set;
                get;
            }
            public String Value
            {
                set;
                get;
            }
            /// <summary>
            /// Always null, so code that uses ID gets no element back.
            /// </summary>
            public ConnTypeEle ID
            {
                get
                {
                    return null;
                }
            }
            public string ViewStr
            {
                set;
                get;
            }
            /// <summary>
            /// Two elements are equal when their connection types and values are equal; lookups such as IndexOf or
            /// Contains match the item with the same type and port. GetHashCode is not overridden to match.
            /// </summary>
            public override bool Equals(object obj)
            {               
                ConnTypeEle other = obj as ConnTypeEle;
                return other != null && Type == other.Type && Value == other.Value;
            }
        }
    }
}
