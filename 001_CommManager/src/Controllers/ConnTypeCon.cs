/*
 * Fills link-type combo boxes with USB, data-center and serial-port choices, and writes the user's
 * choice into the shared LinkModel. AddUIEle hooks the inner ComboBox's selection and drop-down
 * events and then binds its items. MsgHandlerBody rebinds every registered combo when the language
 * changes. Before each such rebind it sets bLanReBind, so the selection event raised by the rebind
 * is ignored. A real selection sets LinkModel.DataChIndex (1 serial, 2 USB, 3 data center), opens
 * the channel where needed, shows only the matching settings strip and asks RebootReadLoop to
 * restart for DeviceType.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VelriFen.ControllerFrame;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using CommManager.CusCls;
using Spring.Context;
using Spring.Context.Support;
using VelriFen.Globals;
using System.IO.Ports;

namespace CommManager.Controllers
{
    public class ConnTypeCon : ControllerBase
    {
        /// <summary>
        /// Link kinds offered as items. Their numeric form lives in LinkModel.DataChIndex, and
        /// BindComm and cmb_SelectedIndexChanged both keep the mapping COM = 1, USB = 2, DataCenter
        /// = 3.
        /// </summary>
        public enum ConnType
        {
            USB,
            COM,
            DataCenter
        }
        /// <summary>
        /// Only LanguageChanged is handled. Every combo in ctrlDics is rebound, ToolStripComboBox
        /// through its inner ComboBox, so the ViewStr texts fetched from StrRes come out in the new
        /// language.
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            EMsgType msgType = msg.MsgType;
            if (msgType== EMsgType.LanguageChanged)
            {
                foreach (object cmbObj in ctrlDics.Keys)
                    if (cmbObj is ToolStripComboBox)
                    {
                        // Set before binding so that cmb_SelectedIndexChanged treats the selection
                        // change caused by the rebind as a no-op, rather than switching the link
                        // or reopening the channel.
                        bLanReBind = true;
                        BindComm((cmbObj as ToolStripComboBox).ComboBox);
                    }
                    else if (cmbObj is ComboBox)
                    {
                        bLanReBind = true;
                        BindComm(cmbObj as ComboBox);
                    }
                
            }
        }
        /// <summary>
        /// One combo item: Type is the link kind, Value is the port name for COM items and empty
        /// otherwise, and ViewStr is the shown text. ID returns the item itself so the whole item
        /// can act as the bound value.
        /// </summary>
        public class ConnTypeEle
        {
            protected ConnType type;

            public ConnType Type
            {
                get { return type; }
                set { type = value; }
            }
            protected string _value = "";
            public string Value
            {
                get { return _value; }
                set { _value = value; }
            }
            public ConnTypeEle ID
            {
                get { return this; }
            }

            protected string viewStr = "";
            public string ViewStr
            {
                get { return viewStr; }
                set { viewStr = value; }
            }
            /// <summary>
            /// Items match on Type and Value alone, and ViewStr is ignored: two COM items for the
            /// same port name are equal whatever text they display.
            /// </summary>
            public override bool Equals(object obj)
            {
                ConnTypeEle retEle = (ConnTypeEle)obj;
                if (this.type == retEle.type
                    && this.Value == retEle.Value)
                    return true;
                return false;
            }
        }
        private bool bLanReBind = false;
        protected LinkModel linkModel = null;

        protected ToolStrip comSetting = null;
        protected ToolStrip usbSetting = null;
        protected ToolStrip dcSetting = null;
        protected IRebootReadLoop rebootReadLoop = null;
        protected string deviceType = "";
        /// <summary>
        /// Fetched lazily from the Spring context under the name LinkModel on first read. It stays
        /// null while there is no context or no such object, and an explicitly set value is used
        /// without consulting the context.
        /// </summary>
        public virtual LinkModel LinkModel
        {
            get
            {
                if (linkModel == null
                    && SpringIoc.Cxt != null
                    && SpringIoc.Cxt.ContainsObject("LinkModel"))
                    linkModel = SpringIoc.Cxt["LinkModel"] as LinkModel;
                return linkModel;
            }
            set
            {
                linkModel = value;
            }
        }
        /// <summary>
        /// Builds items in a fixed order: USB, then data center, then one item per serial port,
        /// each group only when its settings strip is set. It selects the item that matches the
        /// current DataChIndex, and for serial also the configured port. Example: DataChIndex 1
        /// with comPort COM3 selects the COM3 item. If nothing matches, the first item is selected,
        /// and with no items the combo is not bound at all.
        /// </summary>
        protected void BindComm(ComboBox cmb)
        {
            object bindSelectObj = null;
            ConnTypeEle retEle = null;
            List<object> lsConnTypeEle = new List<object>();
            if (USBSetting != null)
            {
                retEle = new ConnTypeEle();
                retEle.Type = ConnType.USB;
                retEle.ViewStr = StrRes.GetString("USB 连接");               
                lsConnTypeEle.Add(retEle);
                if (LinkModel.DataChIndex == 2)
                    bindSelectObj = retEle;

            }
            if (DCSetting != null)
            {
                retEle = new ConnTypeEle();
                retEle.Type = ConnType.DataCenter;
                retEle.ViewStr = StrRes.GetString("通过数据中心连接");
                lsConnTypeEle.Add(retEle);
                if(LinkModel.DataChIndex==3)
                    bindSelectObj = retEle;
            }
            if (ComSetting != null)
            {
                List<string> portNames = new List<string>(SerialPort.GetPortNames());
                // The configured port too when the system does not list it (a pty under Linux),
                // so that binding does not switch the link to the first listed port.
                if (!portNames.Contains(LinkModel.ComParas.comPort))
                    portNames.Add(LinkModel.ComParas.comPort);
                foreach (string str in portNames)
                {
                    retEle = new ConnTypeEle();
                    retEle.Type = ConnType.COM;
                    retEle.ViewStr = str;
                    retEle.Value = str;
                    lsConnTypeEle.Add(retEle);
                    if (LinkModel.DataChIndex == 1
                        && LinkModel.ComParas.comPort == retEle.Value)
                        bindSelectObj = retEle;
                }
            }
            if (bindSelectObj == null && lsConnTypeEle.Count > 0)
                bindSelectObj = lsConnTypeEle[0];
            if (lsConnTypeEle.Count > 0)
            {
                // ViewStr is the display member and ID (the item itself) is the value member.
                // bindSelectObj is here always one of the listed items.
                CCommon.BindDDLWithObjArr(cmb, lsConnTypeEle.ToArray(), bindSelectObj, "ViewStr", "ID");
            }

            return;

        }
        /// <summary>
        /// Both control kinds end up hooking a plain ComboBox, so handlers always see a ComboBox
        /// sender. The handlers are attached before BindComm and bLanReBind is not set, so any
        /// selection change raised by this first bind is handled like a user choice.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ToolStripComboBox)
            {
                ComboBox cmb = (ctrl as ToolStripComboBox).ComboBox;
                cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);
                cmb.DropDown += new EventHandler(cmb_DropDown);
                BindComm(cmb);
            }
            else if (ctrl is ComboBox)
            {
                ComboBox cmb = ctrl as ComboBox;
                cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);
                cmb.DropDown += new EventHandler(cmb_DropDown);
                BindComm(cmb);
            }


        }
        /// <summary>
        /// Detaching with freshly built delegates works because delegate equality compares the
        /// target object and the method.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ToolStripComboBox)
            {
                ComboBox cmb = (ctrl as ToolStripComboBox).ComboBox;
                cmb.SelectedIndexChanged -= new EventHandler(cmb_SelectedIndexChanged);
                cmb.DropDown -= new EventHandler(cmb_DropDown);
            }
            else if (ctrl is ComboBox)
            {
                ComboBox cmb = ctrl as ComboBox;
                cmb.SelectedIndexChanged -= new EventHandler(cmb_SelectedIndexChanged);
                cmb.DropDown -= new EventHandler(cmb_DropDown);
            }
        }

        public ToolStrip ComSetting
        {
            get { return comSetting; }
            set { comSetting = value; }
        }

        public ToolStrip USBSetting
        {
            get { return usbSetting; }
            set { usbSetting = value; }
        }

        public ToolStrip DCSetting
        {
            get { return dcSetting; }
            set { dcSetting = value; }
        }
        
        private void cmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Consumes the one selection change expected from a language rebind and clears the
            // flag.
            if(bLanReBind)
            {
                bLanReBind = false;
                
            }
            else{
                ComboBox cmb = null;
                if (sender is ComboBox)
                    cmb = sender as ComboBox;
                else if (sender is ToolStripComboBox)
                    cmb = (sender as ToolStripComboBox).ComboBox;
                if (cmb == null) return;
                ConnTypeCon.ConnTypeEle retCon = cmb.SelectedItem as ConnTypeCon.ConnTypeEle;
                if (retCon != null)
                {
                    // COM sets the index and port and then calls Open every time, so the channel
                    // follows a newly chosen port. Data center opens only if the channel is not
                    // already open, and USB opens nothing here.
                    if (retCon.Type == ConnType.COM)
                    {
                        LinkModel.DataChIndex = 1;
                        LinkModel.ComParas.comPort = retCon.Value;
                        LinkModel.DataChannel.Open();
                    }
                    else if (retCon.Type == ConnType.USB)
                    {
                        LinkModel.DataChIndex = 2;
                    }
                    else if (retCon.Type == ConnType.DataCenter)
                    {
                        LinkModel.DataChIndex = 3;
                        if(!LinkModel.DataChannel.IsOpened)
                        LinkModel.DataChannel.Open();
                    }

                    // At most one settings strip stays visible: the one for the chosen index.
                    // Strips that are null are skipped.
                    if (comSetting != null)
                    {
                        comSetting.Visible = (LinkModel.DataChIndex == 1);
                    }
                    if (USBSetting != null)
                    {
                        USBSetting.Visible = (LinkModel.DataChIndex == 2);
                    }
                    if (dcSetting != null)
                    {
                        dcSetting.Visible = (LinkModel.DataChIndex == 3);
                    }
                    // Switching to USB also requests a fresh USB device list.
                    if (USBSetting != null && LinkModel.DataChIndex == 2)
                        UpdateUSB();
                }
                // Runs after every selection change that is not a rebind, even when the selected
                // item is not a ConnTypeEle.
                if (RebootReadLoop != null)
                    RebootReadLoop.RebootReadLoop(DeviceType);
                
            }
        }

        /// <summary>
        /// The USB devices are listed again when the link list opens and when the USB strip shows: the Win32
        /// device-change notice (FrmMainBase.WndProc), whose message this sends, does not come under Mono.
        /// </summary>
        private void cmb_DropDown(object sender, EventArgs e)
        {
            if (USBSetting != null)
                UpdateUSB();
        }

        /// <summary>
        /// Makes no direct call. It broadcasts an MT_toolprocess_update_image message with content
        /// UpdateUSB, and whichever other controller handles that message does the refresh.
        /// </summary>
        protected void UpdateUSB()
        {
            CMsg msg = new CMsg();
            msg.MsgType = EMsgType.MT_toolprocess_update_image;
            msg.MsgContent = "UpdateUSB";
            BroadMsgToOtherControllers(msg);
        }

        public IRebootReadLoop RebootReadLoop
        {
            get { return rebootReadLoop; }
            set { rebootReadLoop = value; }
        }


        public string DeviceType
        {
            get { return deviceType; }
            set { deviceType = value; }
        }

    }
}
