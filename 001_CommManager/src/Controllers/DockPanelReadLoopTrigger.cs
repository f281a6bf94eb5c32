/*
 * Drives the polling loop from what the DockPanel shows. Every pane activation, content change or
 * window visibility change runs two steps. First, each window's visibility is written as 1 or 0
 * into the memory unit named by its ViAddr. Then, if the set of shown windows changed, their Tag
 * configurations are merged into one dictionary and passed to ReadLooper.Switch2ReadLoop.
 * RebootReadLoop resends the last dictionary, and can also open a window through DockPanelCntsCon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using CommManager.CusCls;
using VelriFen.ControllerFrame;
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.Globals;
using VelriFen.Frms;

namespace CommManager.Controllers
{
    public class DockPanelReadLoopTrigger : ControllerBase, IRebootReadLoop
    {
        protected IReadLooper readLooper = null;
        public virtual IReadLooper ReadLooper
        {
            get
            {
                // Looked up lazily from the Spring.net container. While no ReadLooper object is
                // registered the field stays null and the lookup is retried on the next get.
                if (readLooper == null && SpringIoc.Cxt !=null && SpringIoc.Cxt.ContainsObject("ReadLooper"))
                    readLooper = SpringIoc.Cxt["ReadLooper"] as IReadLooper;
                return readLooper;
            }
            set
            {
                readLooper = value;
            }
        }
        protected DockPanel dockPanel = null;
        /// <summary>
        /// The shown windows from the last rebuild; used to skip rebuilding when the set has not
        /// changed.
        /// </summary>
        protected List<Control> cntLs = new List<Control>();
        /// <summary>
        /// Last merged polling dictionary; stays null until the first rebuild, and RebootReadLoop
        /// resends it.
        /// </summary>
        protected Hashtable loopDic = null;
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            // Only a DockPanel is handled; other elements are ignored, and the base method is not
            // called.
            if (ctrl is DockPanel)
            {
                dockPanel = ctrl as DockPanel;
                dockPanel.ContentAdded += new EventHandler<DockContentEventArgs>(dockPanel_ContentAdded);
                dockPanel.ContentRemoved += new EventHandler<DockContentEventArgs>(dockPanel_ContentRemoved);
                dockPanel.ActiveContentChanged += new EventHandler(dockPanel_ActiveContentChanged);
                dockPanel.ActiveDocumentChanged += new EventHandler(dockPanel_ActiveDocumentChanged);
            }
        }
        protected virtual void ConsHashtableAndTrigger()
        {
            // Without a looper nothing is merged and cntLs keeps its old value, so a later call
            // still sees the change.
            if (ReadLooper == null)
                return;
            List<Control> tmpCnts = GetActiveCnts(dockPanel).Cast<Control>().ToList();
            // The dictionary is rebuilt only when CmpLsCtrlLsCtrl reports that the current shown
            // windows differ from the saved list.
            if (!CCommon.CmpLsCtrlLsCtrl(tmpCnts, cntLs))
            {
                cntLs = tmpCnts;
                loopDic = new Hashtable();
                // 首先将有AbsoluteTime项目的Hashtable的项提取出来；
                // 取AbsoluteTime值谁大的Hashtable为优先控制轮询设置，其他项通过Merge得以复制抽象信息；
                int bigestDelay = 0;
                foreach (Control cnt in cntLs)
                {
                    if (cnt.Tag == null || !(cnt.Tag is Hashtable))
                        continue;
                    Hashtable ht = cnt.Tag as Hashtable;
                    IEnumerator ie = ht.Keys.GetEnumerator();
                    while (ie.MoveNext())
                    {
                        // AbsoluteTime and ExAddrs get special merging. Every other key is copied
                        // as it is, so for those keys the last window in cntLs wins.
                        if (ie.Current.ToString() == "AbsoluteTime")
                        {
                            // AbsoluteTime is a comma list of numbers. Its first number counts as
                            // the delay only when the list has at least three numbers; otherwise
                            // the delay is 0 and never beats the starting value. For example,
                            // "500,1,2" and "200,3,4" keep "500,1,2". On a tie, the earlier
                            // window's value stays.
                            List<ulong> lsTs = CCommon.ConvertStrList2ULongList(CCommon.StrSplitToList(ht["AbsoluteTime"].ToString(), ","));
                            int delay = 0;
                            if (lsTs != null && lsTs.Count >= 3)
                            {
                                delay = (int)lsTs[0];
                            }
                            if (delay > bigestDelay)
                            {
                                bigestDelay = delay;
                                loopDic["AbsoluteTime"] = ht["AbsoluteTime"].ToString();
                            }
                            continue;
                        }
                        else if (ie.Current.ToString() == "ExAddrs")
                        {
                            // ExAddrs lists from all shown windows are concatenated into copies,
                            // so the lists in the windows' Tags are not changed. Duplicate
                            // addresses are kept.
                            if (loopDic.Contains("ExAddrs"))
                            {
                                List<MemAddress> lsTmp = UIElePsr.CopyLsAddrs(loopDic["ExAddrs"] as List<MemAddress>);
                                lsTmp.AddRange(ht["ExAddrs"] as List<MemAddress>);
                                loopDic["ExAddrs"] = lsTmp;
                            }
                            else
                                loopDic["ExAddrs"] = UIElePsr.CopyLsAddrs(ht["ExAddrs"] as List<MemAddress>);
                        }
                        else
                            loopDic[ie.Current.ToString()] = ht[ie.Current];
                    }
                }
                // The looper receives a new dictionary on each rebuild.
                ReadLooper.Switch2ReadLoop(loopDic);
            }
        }
        // 获取当前系统中显示暴露的的DockContent
        public static List<DockContent> GetActiveCnts(DockPanel dockPanel)
        {
            List<DockContent> ret = new List<DockContent>();
            // Collects each pane's active content once, in pane order. These are the windows
            // counted as shown.
            foreach (DockPane pane in dockPanel.Panes)
            {
                if (pane != null && pane.ActiveContent != null
                    && !ret.Cast<IDockContent>().Contains(pane.ActiveContent)
                    )
                    ret.Add(pane.ActiveContent as DockContent);
            }
            return ret;
        }

        /// <summary>
        /// 将各窗体当前是否显示同步到其ViAddr对应的内存地址；
        /// </summary>
        protected virtual void DockCntVisibleSync()
        {
            // 首先查找panel下当前所有显示的content；
            List<IDockContent> visiCnts = new List<IDockContent>();
            // Same collection as GetActiveCnts, but kept as IDockContent so Contains can test each
            // panel content.
            foreach (DockPane pane in dockPanel.Panes)
            {
                if (pane != null && pane.ActiveContent != null
                    && !visiCnts.Contains(pane.ActiveContent)
                    )
                    visiCnts.Add(pane.ActiveContent);
            }
            // When no pane shows anything, no ViAddr is written and the previous values stay.
            if (visiCnts.Count <= 0)
                return;

            foreach (DockContent cnt in dockPanel.Contents)
            {
                // Only windows whose Tag hashtable holds a MemUnit under ViAddr are synced.
                if (!(cnt.Tag != null && cnt.Tag is Hashtable && (cnt.Tag as Hashtable).Contains("ViAddr"))
                    || !((cnt.Tag as Hashtable)["ViAddr"] is MemUnit)
                    )
                    continue;
                MemAddress addr = ((cnt.Tag as Hashtable)["ViAddr"] as MemUnit).ToMemAddr();
                // Writes 1 for a shown window and 0 otherwise, then announces the change so
                // readers of that address update.
                Mems.SetAlignmentValue(addr, (ulong)(visiCnts.Contains(cnt) ? 1 : 0));
                SendMemChangeMsg(addr);
            }

        }
        void dockPanel_ActiveDocumentChanged(object sender, EventArgs e)
        {
            (dockPanel as Control).Refresh();
            // Visibility is written before the loop is rebuilt; the other three handlers keep this
            // order too.
            DockCntVisibleSync();
            ConsHashtableAndTrigger();
        }

        void dockPanel_ActiveContentChanged(object sender, EventArgs e)
        {
            (dockPanel as Control).Refresh();
            DockCntVisibleSync();
            ConsHashtableAndTrigger();
        }

        void dockPanel_ContentRemoved(object sender, DockContentEventArgs e)
        {
            // Detaches the VisibleChanged handler that dockPanel_ContentAdded attached to this
            // window's form.
            e.Content.DockHandler.Form.VisibleChanged -= new EventHandler(dockPanel_ActiveContentChanged);
            (dockPanel as Control).Refresh();
            DockCntVisibleSync();
            ConsHashtableAndTrigger();
        }

        void dockPanel_ContentAdded(object sender, DockContentEventArgs e)
        {
            // A window becoming shown or hidden in its pane changes the shown pages as well; under
            // Mono the panel raises no ActiveContentChanged for it (ContentAdded comes before the
            // pane shows the new window).
            e.Content.DockHandler.Form.VisibleChanged += new EventHandler(dockPanel_ActiveContentChanged);
            (dockPanel as Control).Refresh();
            DockCntVisibleSync();
            ConsHashtableAndTrigger();
        }
        

        public void RebootReadLoop(object deviceInfo)
        {
            // Resends the last merged dictionary after a reboot; when no rebuild has happened yet,
            // nothing is resent.
            if (loopDic != null) ReadLooper.Switch2ReadLoop(loopDic);
            // When the LinkModel's DataChIndex equals 3, the window configured under 数据中心菜单项T is
            // passed to ControlWndByDic. This requires both that entry and a DockPanelCntsCon in
            // the container.
            if (SpringIoc.Cxt.ContainsObject("LinkModel")
                &&(SpringIoc.Cxt["LinkModel"] as CommManager.CusCls.LinkModel).DataChIndex == 3
                )
            {
                if (UICntDicRef.Dic.Contains("数据中心菜单项T")
                    && SpringIoc.Cxt.ContainsObject("DockPanelCntsCon")
                    )
                    (SpringIoc.Cxt["DockPanelCntsCon"] as DockPanelCntsCon).ControlWndByDic(UICntDicRef.Dic["数据中心菜单项T"] as Hashtable);
            }
        }
    }
}
