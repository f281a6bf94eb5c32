/*
 * Hides and re-shows tab pages while keeping their original order. TabCtrlVisibleManager registers
 * each TabControl once, indexing every page it has at that moment by page object, Text and Name,
 * and takes a snapshot of the page order. The lookup methods map a page, name or text to its
 * TabPageInfo and pass it to VisiblePageFromPageInfo, which removes a page to hide it and
 * reinserts it to show it. Pages added to a tab after registration are unknown to the manager.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Globals;
using System.Collections;
namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 控制Tab控件的页面添加与显示移除
    /// </summary>
    public class TabPageInfo
    {
        public TabControl tab;  //tab控件，为了改控件上加减页面
        /// <summary>
        /// The page's position when its tab was registered.
        /// </summary>
        public int index;       //该用户控件的原始位置
        public TabPage tabPage; //用户控件
        public TabPage preTabPage;//该用户控件原始位置上的一个用户控件。由于是基于顺序链表的，插入在该页面后面
    }

    /// <summary>
    /// 页面管理类，将一个Tab控件绑定到这个类上，然后可以通过这个类进行
    /// 管理Tab控件的显示
    /// </summary>
    /// <remarks>
    /// 之所以需要实例化。是为了以后可以扩充其他操作，如动态删减页面时候用到的数据结构
    /// </remarks>
    public class TabCtrlVisibleManager
    {
        /// <summary>
        /// 页面关联的信息
        /// </summary>
        public Hashtable pageInfos = new Hashtable();
        /// <summary>
        /// Maps each registered TabControl to a List&lt;TabPage&gt; of its pages in original order.
        /// This list decides where a shown page is reinserted.
        /// </summary>
        public Hashtable pageOrder = new Hashtable();
        /// <summary>
        /// 按页面文本索引的页面信息
        /// </summary>
        /// <remarks>
        /// 之所以需要这个表，是为了减少页面操作时候的一次循环
        /// </remarks>
        public Hashtable pageInfosFromText = new Hashtable();
        public Hashtable pageInfoFromName = new Hashtable();
        public List<TabControl> tabList = new List<TabControl>();
        #region "Tab控件管理" 
        public void AddTabCtrl(TabControl tab)
        {
            // A tab already in tabList is ignored, so its snapshot is taken only once.
            if (tab == null || tabList.Contains(tab))
                return;

            for (int i = 0; i < tab.TabPages.Count; i++)
            {
                TabPageInfo pageInfo = new TabPageInfo();
                pageInfo.tab = tab;
                pageInfo.index = i;
                pageInfo.tabPage = tab.TabPages[i];
                
                // The three tables share one TabPageInfo per page. When two registered pages share
                // a Text or Name, the later one overwrites the earlier entry in that table.
                pageInfos[tab.TabPages[i]] = pageInfo;
                pageInfosFromText[tab.TabPages[i].Text] = pageInfo;
                pageInfoFromName[tab.TabPages[i].Name] = pageInfo;
            }
            BakeupPages(tab);
            tabList.Add(tab);
        }
        /// <summary>
        /// 对多个Tab控件进行注册
        /// </summary>
        /// <param name="tabs"></param>
        public void AddTabCtrls(TabControl[] tabs)
        {
            foreach (TabControl tab in tabs)
            {
                AddTabCtrl(tab);
            }
        }
        /// <summary>
        /// 备份原始页面结构
        /// </summary>
        /// <param name="tab"></param>
        protected void BakeupPages(TabControl tab)
        {
            List<TabPage> pages = new List<TabPage>();
            foreach (TabPage page in tab.TabPages)
                pages.Add(page);

            if (pageOrder.Contains(tab))
                pageOrder.Remove(tab);

            pageOrder[tab] = pages;
        }
        #endregion

        #region "控制Tab页面可见"
        protected void VisiblePageFromPageInfo(TabPageInfo pageInfo, bool bVisible)
        {
            if (bVisible)
            {
                // Showing a page that is already visible does nothing.
                if (pageInfo.tab.TabPages.Contains(pageInfo.tabPage))
                    return;

                List<TabPage> pages = (List<TabPage>)pageOrder[pageInfo.tab];
                // The page is reinserted right after the nearest earlier page, in original order,
                // that is still on the tab, or at index 0 if there is none. For example, with
                // original A, B, C, D and B and C hidden, showing C finds A at index 0 and inserts
                // at 1, giving A, C, D. Showing B then inserts after A, restoring A, B, C, D.
                int insertIndex = -1;//记录插入的位置
                int curIndex = pages.IndexOf(pageInfo.tabPage);
                if (curIndex > 0)
                {
                    for (int i = curIndex - 1; i >= 0; i--)
                        if (pageInfo.tab.TabPages.Contains(pages[i]))
                        {
                            insertIndex = pageInfo.tab.TabPages.IndexOf(pages[i]);
                            break;
                        }
                }

                // A page missing from the snapshot is left hidden.
                if (curIndex < 0)//页面名出现问题
                {
                    return;
                }

                if (insertIndex >= 0)
                {
                    pageInfo.tab.TabPages.Insert(insertIndex + 1, pages[curIndex]);
                }
                else
                {
                    pageInfo.tab.TabPages.Insert(0, pages[curIndex]);
                }
            }
            else //隐藏某个页
            {
                // Hiding only removes the page from the tab. The TabPage object stays in the
                // snapshot and the tables, so it can be shown again.
                if (pageInfo.tab.TabPages.Contains(pageInfo.tabPage))
                    pageInfo.tab.TabPages.Remove(pageInfo.tabPage);
            }
        }
        /// <summary>
        /// 显示或者隐藏某些页面
        /// </summary>
        /// <param name="pageName">页面名字</param>
        /// <param name="bVisible">显示的时候使用的设置</param>
        public void VisiblePageFromName(string pageName, bool bVisible)
        {
            // Unknown names are ignored. The array and text variants apply the same rule to each
            // entry.
            if (pageInfoFromName.Contains(pageName))
            {
                TabPageInfo pageInfo = (TabPageInfo)pageInfoFromName[pageName];
                VisiblePageFromPageInfo(pageInfo, bVisible);
            }
        }
        /// <summary>
        /// 显示或者隐藏多个页面
        /// </summary>
        /// <param name="pageNames"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromNames(string[] pageNames, bool bVisible)
        {
            foreach (string pageName in pageNames)
            {
                if (pageInfoFromName.Contains(pageName))
                {
                    TabPageInfo pageInfo = (TabPageInfo)pageInfoFromName[pageName];
                    VisiblePageFromPageInfo(pageInfo, bVisible);
                }
            }
        }
        /// <summary>
        /// 文本寻址
        /// </summary>
        /// <param name="pageText"></param>
        /// <param name="bVisible"></param>
        public void VisiblePageFromText(string pageText, bool bVisible)
        {
            if (pageInfosFromText.Contains(pageText))
            {
                TabPageInfo pageInfo = (TabPageInfo)pageInfosFromText[pageText];
                VisiblePageFromPageInfo(pageInfo, bVisible);
            }
        }
        public void VisiblePageFromTexts(string[] pageTexts, bool bVisible)
        {
            foreach (string pageText in pageTexts)
            {
                if (pageInfosFromText.Contains(pageText))
                {
                    TabPageInfo pageInfo = (TabPageInfo)pageInfosFromText[pageText];
                    VisiblePageFromPageInfo(pageInfo, bVisible);
                }
            }
        }
        public void VisibleFromPage(TabPage page, bool bVisible)
        {
            // Looks up the page object directly, so it works even when Text or Name is blank or
            // duplicated.
            if (pageInfos.Contains(page))
            {
                TabPageInfo pageInfo = (TabPageInfo)pageInfos[page];
                VisiblePageFromPageInfo(pageInfo, bVisible);
            }
        }
        public void VisibleFromPages(TabPage[] pages, bool bVisible)
        {
            foreach (TabPage page in pages)
            {
                if (pageInfos.Contains(page))
                {
                    TabPageInfo pageInfo = (TabPageInfo)pageInfos[page];
                    VisiblePageFromPageInfo(pageInfo, bVisible);
                }
            }
        }
        #endregion
    }
}
