/*
 * Binds serial-port setting combo boxes to a parameter string kept in AppCfg and writes each
 * change back to it. Each box's control dictionary names the AppCfg key (ComStrKey) and the field
 * the box edits (EditItem). On registration the string is parsed into a CComParas, the box is
 * filled with that field's choices and current value, and a selection handler is attached. On each
 * selection the handler re-reads the string, replaces the one field, stores the whole string
 * again, and gives the shared LinkModel the new object when it uses that key. RemoveUIEle detaches
 * the handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen;
using System.IO.Ports;
using CommManager.CusCls;

namespace CommManager.Controllers.COM
{
    public class ComParasEdit : ControllerBase
    {
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            if (ctrl is ComboBox)
            {
                // Only boxes whose key is non-empty and already present in AppCfg are filled; any
                // other box stays empty and gets no handler.
                if (ctrlDic.Contains("ComStrKey") && ctrlDic["ComStrKey"].ToString() != "" && env.AppCfg.Contains(ctrlDic["ComStrKey"].ToString()))
                {
                    CComParas cmp = null;
                    string paasStr = env.AppCfg.GetValue(ctrlDic["ComStrKey"].ToString());
                    // An empty or null stored string also leaves the box unfilled and without a
                    // handler.
                    if (paasStr != null && paasStr != "")
                        cmp = new CComParas(paasStr);
                    else
                        return;
                    string editItem = "";
                    if (ctrlDic.Contains("EditItem"))
                        editItem = ctrlDic["EditItem"].ToString();
                    if (editItem == "")
                        return;
                    // Port names, baud rates and data bits come from the parsed CComParas, while
                    // Parity offers only Odd, Even and None and StopBits only One and Two. An
                    // unknown EditItem still gets the handler attached below.
                    switch (editItem)
                    {
                        case "Name":
                            {
                                ComboBox cb = ctrl as ComboBox;
                                object[] ports = cmp.comPorts;
                                CCommon.BindDDLWithObjArr(cb, ports, cmp.comPort);
                            }; break;
                        case "Baudrate":
                            {
                                CCommon.BindDDLWithIntArr(ctrl as ComboBox, cmp.baudRates, cmp.baudRate);
                            }; break;
                        case "DataBits":
                            {
                                CCommon.BindDDLWithIntArr(ctrl as ComboBox, cmp.dataBits, cmp.dataBit);
                            }; break;
                        case "Parity":
                            {
                                CCommon.BindDDLWithObjArr(ctrl as ComboBox, new object[] { Parity.Odd, Parity.Even, Parity.None }, cmp.parity);
                            }; break;
                        case "StopBits":
                            {
                                CCommon.BindDDLWithObjArr(ctrl as ComboBox , new object[] { StopBits.One, StopBits.Two }, cmp.stopBit);
                            }; break;
                        default: break;
                    }
                    (ctrl as ComboBox).SelectedIndexChanged += new EventHandler(ComParasEdit_SelectedIndexChanged);
                }
            }
        }
        /// <summary>
        /// Removing a handler that was never attached does nothing in .NET, so boxes that AddUIEle
        /// skipped can pass through here.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            base.RemoveUIEle(ctrl);
            if (ctrl is ComboBox)
            {
                (ctrl as ComboBox).SelectedIndexChanged -= new EventHandler(ComParasEdit_SelectedIndexChanged);
            }
        }
        private void ComParasEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            Hashtable ctrlDic = null;
            if (ctrlDics.ContainsKey(sender))
                ctrlDic = ctrlDics[sender];
            else
                return;
            string editItem = "";
            if (ctrlDic.Contains("EditItem"))
                editItem = ctrlDic["EditItem"].ToString();
            if (editItem == "")
                return;
            ComboBox cb = (sender as ComboBox);
            CComParas cmp = null;
            // The object is rebuilt from the stored string on every change, so boxes sharing one
            // key build on each other's edits: each reads the string the last one wrote.
            string paasStr = env.AppCfg.GetValue(ctrlDic["ComStrKey"].ToString());
            if (paasStr != null && paasStr != "")
                cmp = new CComParas(paasStr);
            else
                return;
            switch (editItem)
            {
                case "Name":
                    {
                        // The port is taken from the box text, so a typed name is kept as well as
                        // a picked one; empty text leaves the old port.
                        if (cb.Text != "")
                            cmp.comPort = cb.Text;
                    }; break;
                case "Baudrate":
                    {
                        // These casts expect the items that BindDDLWithIntArr and
                        // BindDDLWithObjArr put in the box in AddUIEle: KeyValuePair<int,string>
                        // for the numbers and KeyValuePair<object,string> for the enums.
                        if (cb.SelectedItem != null)
                            cmp.baudRate = ((KeyValuePair<int, string>)cb.SelectedItem).Key;
                    }; break;
                case "DataBits":
                    {
                        if (cb.SelectedItem != null)
                            cmp.dataBit = ((KeyValuePair<int, string>)cb.SelectedItem).Key;
                    }; break;
                case "Parity":
                    {
                        if (cb.SelectedItem != null)
                            cmp.parity =(Parity) ((KeyValuePair<object, string>)cb.SelectedItem).Key;
                    }; break;
                case "StopBits":
                    {
                        if (cb.SelectedItem != null)
                            cmp.stopBit = (StopBits)((KeyValuePair<object, string>)cb.SelectedItem).Key;
                    }; break;
                default: break;
            }
            // The string is written back even when no field changed, for example when the
            // selection was cleared.
            base.AppCfg.SetValue(ctrlDic["ComStrKey"].ToString(), cmp.ToString());
            // The link opens its port with its own copy and writes that copy back under its key when
            // it stops, so the copy follows the edit: the next open uses it and it is kept.
            LinkModel linkModel = SpringIoc.Cxt.ContainsObject("LinkModel") ? SpringIoc.Cxt["LinkModel"] as LinkModel : null;
            if (linkModel != null && linkModel.COMParaPersistent == ctrlDic["ComStrKey"].ToString())
                linkModel.SerialPort.comPara = linkModel.ComParas = cmp;
        }
    }
}
