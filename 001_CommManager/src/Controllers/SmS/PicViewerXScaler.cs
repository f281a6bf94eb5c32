/*
 * Wires picture viewers and scale buttons that are registered through the controller base, keeping
 * each viewer's horizontal range in the shared AppCfg. A viewer is indexed by its "ViewerName"
 * entry and gets its saved XMax/XMin back when added, while any other control gets a click
 * handler. A click looks up the sender's settings, finds the named viewer, widens or narrows its X
 * range, and writes the new range to AppCfg. A viewer must be added before clicks can reach it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pictureView;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen;

namespace CommManager.Controllers.SmS
{
    //快速显示比例调节命令控制器
    public class PicViewerXScaler : ControllerBase
    {

        /// <summary>
        /// Keyed by viewer name; adding another viewer with the same name replaces the earlier
        /// entry.
        /// </summary>
        protected Dictionary<string, CFalse3DPicViewer> picWnds = new Dictionary<string, CFalse3DPicViewer>();

        //重载父类的添加ui元素的函数
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // Controls already registered are skipped, so the click handler is never attached
            // twice.
            if (ctrlDics.ContainsKey(ctrl) == true)
            {
                return;
            }

            base.AddUIEle(ctrl, ctrlDic);

            if (ctrl is CFalse3DPicViewer == true)
            {
                if (ctrlDic.Contains("ViewerName") == true)
                {
                    string strName = ctrlDic["ViewerName"].ToString();

                    picWnds[strName] = (ctrl as CFalse3DPicViewer);

                    // Both keys must be present; a stored value that double.Parse cannot read
                    // makes it throw.
                    if (base.AppCfg.Contains(strName + "XMax") == true
                        && base.AppCfg.Contains(strName + "XMin") == true)
                    {
                        picWnds[strName].XMax = double.Parse(base.AppCfg[strName + "XMax"].ToString());
                        picWnds[strName].XMin = double.Parse(base.AppCfg[strName + "XMin"].ToString());
                    }
                }
            }
            else if (ctrl is Control == true)
            {
                (ctrl as Control).Click += new EventHandler(PicViewerXScaler_Click);
            }
        }

        //移除
        public override void RemoveUIEle(object ctrl)
        {

            base.RemoveUIEle(ctrl);

            if (ctrl is Control == true)
            {
                (ctrl as Control).Click -= new EventHandler(PicViewerXScaler_Click);
            }
        }

        //响应X方向缩放按键事件
        void PicViewerXScaler_Click(object sender, EventArgs e)
        {
            // Clicks from controls that are not registered are ignored.
            if (ctrlDics.ContainsKey(sender) == false)
            {
                return;
            }

            Hashtable ht = ctrlDics[sender];
            // If a setting is missing or the named viewer has not been added yet, the click does
            // nothing.
            if (ht.Contains("ViewerName") == false
                || ht.Contains("OpType") == false
                || picWnds.ContainsKey(ht["ViewerName"].ToString()) == false)
            {
                return;
            }

            string strName = ht["ViewerName"].ToString();
            CFalse3DPicViewer fvWnd = picWnds[strName];

            // Any OpType other than these two values has no effect.
            switch (ht["OpType"].ToString())
            {
                case "XBigger":
                    fvWnd.MakeXBigger();
                    // Saved as strings so that AddUIEle can parse them back when the viewer is
                    // added again.
                    base.AppCfg[strName + "XMax"] = fvWnd.XMax.ToString();
                    base.AppCfg[strName + "XMin"] = fvWnd.XMin.ToString();
                    break;
                case "XSmaller":
                    fvWnd.MakeXSmaller();
                    base.AppCfg[strName + "XMax"] = fvWnd.XMax.ToString();
                    base.AppCfg[strName + "XMin"] = fvWnd.XMin.ToString();
                    break;
            }
        }
    }
}
