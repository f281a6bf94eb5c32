/*
 * Prints a configuration list when the control is clicked. GetPrtDic builds the print dictionary,
 * starting from UICntDicRef.Dic3 and overlaying the exe's "print" folder and each module's "print"
 * folder in that order. GetPrintItemInfos reads the "PrintInfos" entry and keeps the items whose
 * optional Vi condition passes. It groups their control dictionaries by PrintCategary and turns
 * each control's text into PrintItemInfo lines. The click handler stores the dictionary and lines
 * on the shared PrintCfgImplement before calling printCfg, which lays the lines out in two columns
 * per page. GetPrtStrs reuses the same path to build a name-to-value map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.Core;
using VelriFen.ControllerFrame.Printing;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintCfg : VelriFen.ControllerFrame.Controllers.ControlClickCon
    {
        /// <summary>
        /// This printer is reused across clicks. Its printDic and printItems are replaced on each
        /// click before printCfg runs.
        /// </summary>
        protected PrintCfgImplement prtor = new PrintCfgImplement();
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            UICntDic prtDic = GetPrtDic();
            // Without a current config file or UI dictionary there is nothing to print, and the
            // click does nothing.
            if (prtDic == null) return;
            List<PrintItemInfo> items = GetPrintItemInfos(prtDic, "PrintInfos");

            prtor.printDic = prtDic;
            prtor.printItems = items;


            prtor.printCfg();
        }

        public UICntDic GetPrtDic()
        {
            if(ConfigFileManager.Current==null)return null;
            if (UICntDicRef.Dic == null) return null;
            // UIDicEncrypt stays false when it is missing or does not parse as a bool.
            bool bCryptDown = false; bool.TryParse(AppCfg["UIDicEncrypt"], out bCryptDown);
            UICntDic rst = UICntDicRef.Dic3.MakeACopyOtherThanCtrlCnt();
            // The exe-level print folder is overlaid without an existence check. Module folders
            // come from the comma-separated ModulePath: for example, "ModA,ModB" tries
            // "<exe>\ModA\print" and then "<exe>\ModB\print", and any folder that does not exist
            // is skipped.
            rst.OverWrite(CCommon.GetExeDirPath() + "\\print", bCryptDown, false);
            ConfigFile curCfg = ConfigFileManager.Current as ConfigFile;
            List<string> modulePath = CCommon.StrSplitToList(curCfg.ModulePath, ",");
            if (modulePath != null && modulePath.Count > 0)
            {
                foreach (string item in modulePath)
                {
                    string dirItem = item + "\\print";
                    if (System.IO.Directory.Exists(CCommon.GetExeDirPath() + "\\" + dirItem))
                    {
                        rst.OverWrite(CCommon.GetExeDirPath() + "\\" + dirItem, bCryptDown, false);
                    }
                }
            }
            // Deeper parsing runs once, after every overlay has been applied.
            rst.ParseUICntsDeeper();
            return rst;
        }

        /// <summary>
        /// Each PrintItemList entry is either "cntName" or "vi,cntName", split at the first comma.
        /// For example, "A,B,C" gives vi "A" and cntName "B,C". A vi that is a reference in the
        /// dictionary is replaced by the text of the referenced object.
        /// </summary>
        public List<PrintItemInfo> GetPrintItemInfos(UICntDic uiDicTmp, string prtDicKey, bool bSortLineback = true)
        {
            List<PrintItemInfo> items = new List<PrintItemInfo>();

            Dictionary<string, List<Hashtable>> controlCategoryCauseByCntName = new Dictionary<string, List<Hashtable>>();
            if (uiDicTmp.Contains(prtDicKey))
            {
                Hashtable curPrtCnt = uiDicTmp[prtDicKey] as Hashtable;
                if (curPrtCnt != null
                    && curPrtCnt.Contains("PrintItemList")
                    && curPrtCnt["PrintItemList"] is List<string>)
                {
                    List<string> printItemList = curPrtCnt["PrintItemList"] as List<string>;
                    foreach (string printCollection in printItemList)
                    {
                        string vi = "";
                        string cntName = "";
                        if (printCollection.Contains(","))
                        {
                            vi = printCollection.Substring(0, printCollection.IndexOf(","));
                            cntName = printCollection.Substring(printCollection.IndexOf(",") + 1);
                            if (uiDicTmp.IsRef(vi))
                            {
                                Object viObj = uiDicTmp.GetRefObject(vi);
                                if (viObj != null) vi = viObj.ToString();
                            }
                            
                        }
                        else cntName = printCollection;

                        // The condition is checked on a small table holding the print entry's
                        // Addrs and Exps plus this Vi, evaluated against Mems. Entries without a
                        // vi always pass.
                        bool bViChkPass = false;
                        if (vi != "")
                        {
                            Hashtable chkPath=new Hashtable();
                            if(curPrtCnt.Contains("Addrs")) chkPath["Addrs"] = curPrtCnt["Addrs"];
                            if(curPrtCnt.Contains("Exps")) chkPath["Exps"] = curPrtCnt["Exps"];
                            chkPath["Vi"] = vi;
                            bViChkPass = UIElePsr.ParseVi(chkPath, Mems, bViChkPass);
                        }
                        else bViChkPass = true;
                        if (bViChkPass)
                        {
                            // An entry is skipped when its name is not in the dictionary, its
                            // element is not of type "Cnt", or it has no PrintCategary.
                            if (!uiDicTmp.Contains(cntName)) continue;
                            UICntEle cntele = uiDicTmp.UICnts[cntName];
                            if (cntele.type != "Cnt") continue;
                            Hashtable hashref = cntele.cnt as Hashtable;
                            if (!hashref.Contains("PrintCategary")) continue;
                            // CntName defaults to the whole list entry, including any vi prefix.
                            // It is written into the control's own hashtable.
                            if (!hashref.Contains("CntName")) hashref["CntName"] = printCollection;
                            string categoryStr = hashref["PrintCategary"].ToString();
                            // Controls are grouped by category string, and the same hashtable
                            // reference is added only once per category.
                            if (controlCategoryCauseByCntName.ContainsKey(categoryStr))
                            {
                                List<Hashtable> control = controlCategoryCauseByCntName[categoryStr];
                                if (!control.Contains(hashref)) control.Add(hashref);
                            }
                            else
                            {
                                List<Hashtable> control = new List<Hashtable>();
                                control.Add(hashref);
                                controlCategoryCauseByCntName[categoryStr] = control;
                            }
                        }


                    }
                }
            }
            // Second pass: in each category, a control yields text only if its Controllers list is
            // non-empty and its first controller implements IGetTextFromHashTable. All other
            // controllers in the list are ignored.
            if (controlCategoryCauseByCntName.Count > 0)
            {
                foreach (String cateItemKey in controlCategoryCauseByCntName.Keys)
                {
                    List<Hashtable> controlRefs = controlCategoryCauseByCntName[cateItemKey];

                    foreach (Hashtable controlRef in controlRefs)
                    {
                        if (!controlRef.Contains("Controllers"))
                        {
                            continue;
                        }

                        List<ControllerBase> ctrlManSets = controlRef["Controllers"] as List<ControllerBase>;
                        if (ctrlManSets == null || ctrlManSets.Count <= 0) continue;

                        ControllerBase conItem = ctrlManSets[0];
                        if (conItem is IGetTextFromHashTable)
                        {
                            string text = (conItem as IGetTextFromHashTable).GetTextFromCtrlDic(controlRef);
                            // With bSortLineback the text is split at "\r\n", keeping empty
                            // pieces; otherwise the whole text becomes one item. Empty pieces are
                            // turned into a single space below, so each still becomes an item.
                            List<string> lines = null; if (bSortLineback) lines = CCommon.StrSplitToList(text, "\r\n", StringSplitOptions.None);
                            else lines = new List<string>() { text };
                            foreach (string lineStr in lines)
                            {
                                string tmpStr = lineStr;
                                if (tmpStr == "") tmpStr = " ";
                                PrintItemInfo item = new PrintItemInfo(tmpStr);
                                // Fonts start from PrintItemInfo's default (黑体, 12). FamilyName
                                // keeps the size, FontSize keeps the family, and FontStyle applies
                                // last as FontStyle flags; for example, 1 is Bold and 3 is Bold
                                // and Italic.
                                if (controlRef.Contains("FamilyName")) item.ft = new Font(controlRef["FamilyName"].ToString(), item.ft.Size);
                                float fontSizeTmp = item.ft.Size;
                                if(controlRef.Contains("FontSize") && float.TryParse(controlRef["FontSize"].ToString(), out fontSizeTmp))
                                   item.ft = new Font(item.ft.FontFamily, fontSizeTmp);
                                ushort fontStyleTmp = 0;
                                if (controlRef.Contains("FontStyle") && ushort.TryParse(controlRef["FontStyle"].ToString(), out fontStyleTmp))
                                    item.ft = new Font(item.ft.FontFamily, item.ft.Size,(FontStyle)fontStyleTmp);

                                items.Add(item);
                            }
                        }
                    }
                    // Every category ends with a "   " separator item, even if none of its
                    // controls produced text.
                    items.Add(new PrintItemInfo("   "));
                }
            }
            return items;
        }

        /// <summary>
        /// Each call rebuilds the print dictionary and returns the text before the first "=" mapped
        /// to the text after it. Lines with no "=", or starting with "=", are skipped. A repeated
        /// name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, string> GetPrtStrs(string prtDicKey, bool bSortLineback = true)
        {
            Dictionary<string, string> rst = new Dictionary<string, string>();
            UICntDic prtDic = GetPrtDic();
            if (prtDic == null) return rst;
            List<PrintItemInfo> items = GetPrintItemInfos(prtDic, prtDicKey,bSortLineback);
            if (items == null || items.Count <= 0) return rst;
            foreach (PrintItemInfo item in items)
            {
                int index = item.txt.IndexOf("=");
                if (index > 0) rst.Add(item.txt.Substring(0, index), item.txt.Substring(index + 1));
            }
            return rst;
        }




    }

    /// <summary>
    /// Turns printItems into pages of StringPrint items in printPages, with a title on the first
    /// page and a page number footer on every page.
    /// </summary>
    public class PrintCfgImplement : VelriFen.ControllerFrame.Printing.PrintBase
    {
        public List<PrintItemInfo> printItems = new List<PrintItemInfo>();
        public UICntDic printDic = new UICntDic();

        protected override void ConstructPrintPages(System.Drawing.Printing.PrintPageEventArgs e)
        {
            base.ConstructPrintPages(e);
            Rectangle bounds = new Rectangle(e.PageBounds.X, e.PageBounds.Y, e.PageBounds.Width, e.PageBounds.Height);

            // The layout uses a 20-unit margin. Inflate(-40,-40) shrinks each dimension by 80, and
            // then the origin is moved to (20,20). For example, an 850x1100 page gives a 770x1020
            // area spanning 20 to 790 across.
            baseX = 20; baseY = 20; bounds.Inflate((int)-baseX * 2, (int)-baseY * 2);
            bounds.X = (int)baseX; bounds.Y = (int)baseY;
            float maxWidthToPrint = bounds.Left;
            float maxHeightToPrint = bounds.Top;

            Font fontTile = new Font("黑体", 20, FontStyle.Bold);
            Font fontLine = new Font("宋体", 10, FontStyle.Bold);
            float titleHeight = e.Graphics.GetSize(1, fontTile).Height;
            float lineHeight = e.Graphics.GetSize(1, fontLine).Height;
            List<ItemPrintBase> curPrtItems = new List<ItemPrintBase>();
            // The first page list is created before any item is placed. Later pages are appended
            // as the layout overflows.
            printPages.AddLast(curPrtItems);
            curX = maxWidthToPrint;
            curY = maxHeightToPrint;
            string titleStr = "xxxx";
            titleStr = MethodDependSpringAndUIDic.GetModuleVersionTxt();
            // The title is the module version text unless printDic has a non-null "配置打印页标题版本号"
            // entry. Either value is then placed into the localized "{0}模块配置清单" format.
            if (printDic != null && printDic.Contains("配置打印页标题版本号") && printDic["配置打印页标题版本号"] != null)
                titleStr = printDic["配置打印页标题版本号"].ToString();

            titleStr = string.Format(StrRes.GetString("{0}模块配置清单"), titleStr);


            curPrtItems.Add(new StringPrint(fontTile, new SolidBrush(Color.Black), new PointF(curX, curY), titleStr));
            curY += titleHeight;

            // Only the first page reserves room for the title plus 10 units. Pages added later use
            // the full bounds (see the reset below).
            Rectangle curPageBounds = new Rectangle(bounds.X, bounds.Y + (int)titleHeight + 10, bounds.Width, bounds.Height - (int)titleHeight - 10);
            curX = curPageBounds.X;
            curY = curPageBounds.Y;

            bool bOnCol1 = true;
            // Each item's text is wrapped into rows no wider than half the content width.
            int col1width = curPageBounds.Width / 2;

            StringBuilder outStrB = new StringBuilder();
            foreach (PrintItemInfo item in printItems)
            {
                SizeF szPrtItemHeight = e.Graphics.GetSize(1, item.ft);
                float itemHeight = szPrtItemHeight.Height;

                List<string> rows = e.Graphics.Split2RowByRowLen(item.txt, item.ft, col1width);
                foreach (string strIn in rows)
                {
                    // A row that would reach the bottom of the area goes first to the top of the
                    // right column, then to a new page starting in the left column. Every row
                    // advances by its item's font height, measured once per item.
                    if (curY + itemHeight < curPageBounds.Bottom)
                    {
                    }
                    else
                    {//需要换页
                        if (bOnCol1)//从第二排开始
                        {
                            bOnCol1 = false;
                            curX = curPageBounds.Left + curPageBounds.Width / 2;
                            curY = curPageBounds.Top;
                        }
                        else
                        {
                            curPrtItems = new List<ItemPrintBase>();
                            printPages.AddLast(curPrtItems);
                            curPageBounds = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
                            bOnCol1 = true;
                            curX = curPageBounds.X;
                            curY = curPageBounds.Y;
                        }
                    }
                    curPrtItems.Add(new StringPrint(item.ft, new SolidBrush(Color.Black), new PointF(curX, curY), strIn));

                    curY += itemHeight;
                }

            }

            // Footers are added only after layout, so the total page count is known. Each "第 i 页,共
            // n 页" text is right-aligned at bounds.Right, 5 units below bounds.Bottom.
            List<Object> pages = printPages.ToList();
            for(int i=0;i<pages.Count;i++)
            {
                titleStr = string.Format("{0:-2}",StrRes.GetString("第")) + string.Format("{0:D}",(i+1)) + string.Format("{0:-4}",StrRes.GetString("页"))
                    +","+ string.Format("{0:-2}",StrRes.GetString("共")) + string.Format("{0:D}",pages.Count) + string.Format("{0:-2}",StrRes.GetString("页"));
                SizeF szStr = e.Graphics.GetSizeStr(titleStr, fontLine);
                curX = bounds.Right-szStr.Width;
                curY = bounds.Bottom + 5;
                curPrtItems = pages[i] as List<ItemPrintBase>;
                curPrtItems.Add(new StringPrint(fontLine, new SolidBrush(Color.Black), new PointF(curX, curY), titleStr));
            }

            // Printing starts from the first laid-out page.
            if (printPages.Count > 0) curPrintPage=printPages.First;


        }

    }

}
