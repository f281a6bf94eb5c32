/*
 * Lists HID devices found by USBVid and USBPid in combo boxes and opens the shared USBDataChannel
 * on the device the user picks. dicCurUSBs keeps one DeviceViewItem per device path across
 * refreshes, so each device keeps its ordinal and label. AddUIEle loads the list and hooks
 * selection changes. An UpdateUI message, or an MT_toolprocess_update_image message whose content
 * is "UpdateUSB", reloads every registered box. A selection closes any other open path and opens
 * the new one, stores that path in AppCfg when Open succeeds, and then asks RebootReadLoop to
 * restart polling for UsbDeviceType; later reloads use the stored path to preselect the same
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using CommManager.CusCls;
using System.Collections;
using USBOperation;
using LControllerCommonCls.CusCls;

namespace CommManager.Controllers
{
    /// <summary>
    /// USB设备下拉列表控制器
    /// </summary>
    public class USBPortCon : ControllerBase
    {
        /// <summary>
        /// Both ToolStripComboBox and plain ComboBox are supported; for the tool-strip form, the
        /// inner ComboBox receives the items and the handler.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ToolStripComboBox)
            {
                ComboBox combo = (ctrl as ToolStripComboBox).ComboBox;
                // The list is filled before the handler is attached, so this first fill does not
                // trigger it; LoadHIDToCommbox calls the handler itself when the box started
                // empty.
                LoadHIDToCommbox(combo);
                combo.SelectedIndexChanged += new EventHandler(USBPortCon_SelectedIndexChanged);
            }
            if (ctrl is ComboBox)
            {
                LoadHIDToCommbox(ctrl);
                (ctrl as ComboBox).SelectedIndexChanged += new EventHandler(USBPortCon_SelectedIndexChanged);
            }
        }

        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ToolStripComboBox)
            {
                ComboBox combo = (ctrl as ToolStripComboBox).ComboBox;
                // Detaching with a new delegate instance works because delegates compare equal by
                // target and method.
                combo.SelectedIndexChanged -= new EventHandler(USBPortCon_SelectedIndexChanged);
            }
            if (ctrl is ComboBox)
            {
                (ctrl as ComboBox).SelectedIndexChanged -= new EventHandler(USBPortCon_SelectedIndexChanged);
            }
        }

        /// <summary>
        /// USB设备管道
        /// </summary>
        protected USBDataChannel usbCh = new USBDataChannel();
        public USBDataChannel USBDataCh
        {
            get { return usbCh; }
            set { usbCh = value; }
        }

        /// <summary>
        /// Vendor and product IDs passed to HIDDevice.FindDevice and to USBDeMan for finding and
        /// numbering devices.
        /// </summary>
        protected int usbVid = 0x483;
        public int USBVid
        {
            get { return usbVid; }
            set { usbVid = value; }
        }
        protected int usbPid = 0x5750;
        public int USBPid
        {
            get { return usbPid; }
            set { usbPid = value; }
        }

        /// <summary>
        /// AppCfg key under which the last successfully opened device path is stored and read back.
        /// </summary>
        protected string lastSelStringPersistent = "lastUSBDevPath";
        public string LastSelStringPersistent
        {
            get { return lastSelStringPersistent; }
            set { lastSelStringPersistent = value; }
        }

        protected string usbDeviceType = "";
        public string UsbDeviceType
        {
            get { return usbDeviceType; }
            set { usbDeviceType = value; }
        }

        /// <summary>
        /// Optional; while it is null, selecting a device does not restart any read loop.
        /// </summary>
        protected IRebootReadLoop rebootReadLoop = null;
        public IRebootReadLoop RebootReadLoop
        {
            get { return rebootReadLoop; }
            set { rebootReadLoop = value; }
        }

        /// <summary>
        /// Maps device path to view item; items for paths no longer found are disposed and removed
        /// on the next reload.
        /// </summary>
        protected Dictionary<string, DeviceViewItem> dicCurUSBs = new Dictionary<string, DeviceViewItem>();

        /// <summary>
        /// 选中USB设备变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void USBPortCon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Accepts either control type as sender, because LoadHIDToCommbox passes the combo
            // object it received.
            ComboBox combo = null;
            if (sender is ComboBox)
                combo = sender as ComboBox;
            else if (sender is ToolStripComboBox)
                combo = (sender as ToolStripComboBox).ComboBox;
            if(combo == null)
                return;
            DeviceViewItem selectedDevice = null;
            // The no-device prompt is a plain string, not a DeviceViewItem, so selecting it takes
            // the branch that closes the channel.
            if (combo.SelectedItem is DeviceViewItem)
                selectedDevice = combo.SelectedItem as DeviceViewItem;
            if (selectedDevice != null)
            {
                // Reselecting the path that is already open leaves the channel as it is.
                if (USBDataCh.IsOpened && USBDataCh.DevicePath == selectedDevice.ID)
                {
                }
                else 
                {
                    if (USBDataCh.IsOpened)
                        USBDataCh.Close();
                    USBDataCh.DevicePath = selectedDevice.ID;
                    // The path is remembered in AppCfg only after Open returns true.
                    if (USBDataCh.Open() == false)
                        ;
                    else
                        AppCfg.SetValue(LastSelStringPersistent, selectedDevice.ID);//记忆上次最后选择的USb设备
                }
            }
            else 
            {
                if (USBDataCh.IsOpened)
                    USBDataCh.Close();
            }
            // The read loop restarts even when the device was already open, but not when the
            // selection holds no device.
            if(RebootReadLoop != null && selectedDevice != null)
                RebootReadLoop.RebootReadLoop(UsbDeviceType);
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            switch (msg.MsgType)
            {
                case EMsgType.MT_toolprocess_update_image: 
                    string content = msg.MsgContent.ToString();
                    // Only the content "UpdateUSB" turns this message into UpdateUI; the type is
                    // changed on the message itself and the method re-enters. Other contents are
                    // ignored.
                    if (content == "UpdateUSB")
                    {
                        msg.MsgType = EMsgType.UpdateUI;
                        MsgHandlerBody(msg);
                    }
                    break;
                case EMsgType.UpdateUI:
                    // ctrlDics yields KeyValuePair<object, Hashtable> entries, so every registered
                    // control is reloaded in turn.
                    IEnumerator dicIt = ctrlDics.GetEnumerator();
                    while (dicIt.MoveNext())
                    {
                        KeyValuePair<object, Hashtable> pair = (KeyValuePair<object, Hashtable>)dicIt.Current;
                        if (pair.Key is ToolStripComboBox)
                        {
                            ComboBox combo = (pair.Key as ToolStripComboBox).ComboBox;
                            LoadHIDToCommbox(combo);
                        }
                        if (pair.Key is ComboBox)
                        {
                            LoadHIDToCommbox(pair.Key);
                        }
                    }
                    break;
                default:
                    base.MsgHandlerBody(msg);
                    break;
            }
        }

        protected FRUSBDeviceManager usbDeMan = new FRUSBDeviceManager();
        /// <summary>
        /// USB设备管理器
        /// </summary>
        public FRUSBDeviceManager USBDeMan
        {
            get { return usbDeMan; }
            set { usbDeMan = value; }
        }

        /// <summary>
        /// Key selector that orders devices by ordinal for display.
        /// </summary>
        protected UInt32 sortUsbDe(DeviceViewItem d)
        {
            return d.Ordinal;
        }


        /// <summary>
        /// 获取HID并加载到下拉列表
        /// </summary>
        /// <param name="cmb"></param>
        protected void LoadHIDToCommbox(object cmb)
        {
            ComboBox combo = cmb as ComboBox;

            // Syncs dicCurUSBs with these paths in three passes: drop missing paths, add new ones,
            // then relabel all of them.
            List<string> fileBaseArr = USBOperation.HIDDevice.FindDevice(USBVid, USBPid);
            List<string> delDevs = new List<string>();
            foreach (var item in dicCurUSBs.Keys)
            {
                if (fileBaseArr.Contains(item) == false)//设备不存在,删除
                {
                    delDevs.Add(item);
                }
            }
            // Removals are collected first, because a dictionary cannot be changed while its keys
            // are being enumerated.
            foreach (var item in delDevs)
            {
                dicCurUSBs[item].Dispose();
                dicCurUSBs.Remove(item);
            }
            //添加USB设备
            foreach (var item in fileBaseArr)
            {
                if (dicCurUSBs.ContainsKey(item) == false)
                {
                    DeviceViewItem newItem = new DeviceViewItem();
                    newItem.ID = item;
                    // The ordinal is fixed when the item is first added and stays the same on
                    // later reloads.
                    newItem.Ordinal = USBDeMan.GetUSBDeviceOrdinal(USBVid, USBPid, item);
                    dicCurUSBs.Add(item, newItem);
                }
            }
            foreach (var item in dicCurUSBs.Values)
                item.ViewStr = StrRes.GetString("设备") + item.Ordinal;
            //清空下拉列表
            bool runSelectEvent = false;
            // Checked before Clear so the first fill can open a device through the handler. A box
            // that still shows the no-device prompt has one item, so it does not count as empty.
            if (combo.Items.Count == 0 && dicCurUSBs.Count > 0)
                runSelectEvent = true;
            combo.Items.Clear();
            if (dicCurUSBs.Count > 0)
            {
                List<DeviceViewItem> arr = dicCurUSBs.Values.OrderBy(sortUsbDe).ToList();

                DeviceViewItem searchResult = null;
                dicCurUSBs.TryGetValue(AppCfg[LastSelStringPersistent] == null ? "" : AppCfg[LastSelStringPersistent], out searchResult);
                                
                // When no stored path matches a current device, the lowest-ordinal device, arr[0],
                // is preselected.
                if (searchResult == null)
                {
                    searchResult = arr[0];
                }
                // Items show ViewStr and carry ID as their value.
                CCommon.BindDDLWithObjArr(combo, arr.ToArray<object>(), searchResult, "ViewStr", "ID");
                if(runSelectEvent)
                    USBPortCon_SelectedIndexChanged(cmb, new EventArgs());
            }
            else
            {
                //删除已记录的文件夹
                USBDeMan.DeleteUSBDeviceDir(USBVid, USBPid);

                // With no devices, the channel is closed and its path blanked, and a prompt string
                // becomes the only item and is selected.
                if (USBDataCh.IsOpened)
                {
                    USBDataCh.Close();
                }
                USBDataCh.DevicePath = "";
                string prompt = StrRes.GetString("没有发现USB设备");
                combo.Items.Add(prompt);
                combo.SelectedItem = prompt;
            }
        }
    }
}
