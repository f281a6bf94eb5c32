/*
 * Collects static WinForms helpers and one stateful pager. DynamicLoadUIIntoTabCtrl and
 * CusEventManager use reflection on types and events given by name, and ClearEvent reaches into
 * Control's private handler list. CSharpPrintWindow copies a window into a Bitmap through GDI and
 * user32 calls. DataGridViewOp shows, orders and sizes grid columns from name lists, and
 * GetColumnWidth produces the "Name=Width" strings that CoorColumnWidth reads back. DGVPager keeps
 * every row in listOfRow, binds one page at a time to its grid and raises PagerBase events, while
 * ListViewOperator finds, upserts and removes list items by sub-item text under a lock on the
 * ListView.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows.Forms;
using System;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using VelriFen.UCs;
using System.Drawing.Drawing2D;
using System.Data;
using VelriFen.Globals;
namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 动态加载控件类
    /// </summary>
    public class CommonCtrlOperator
    {
        /// <summary>
        /// 动态加载用户控件到Tab控件
        /// </summary>
        /// <param name="tab">Tab控件</param>
        /// <param name="dllName">包含加载控件的DLL名</param>
        /// <param name="typeName">包含加载控件的类名</param>
        /// <param name="pageName">加载在Tab控件上的页面名称</param>
        public static void DynamicLoadUIIntoTabCtrl(TabControl tab, string dllName, string typeName, string pageName)
        {
            // Any failure is swallowed: a missing file, an unknown type name (GetType returns null
            // and CreateInstance throws), or a type not derived from UCBase. The page is added to
            // the tab only at the end, so a failure leaves the tab unchanged.
            try
            {
                //读取程序集
                Assembly asmb = Assembly.LoadFrom(dllName);
                Type type = asmb.GetType(typeName);

                TabPage page = new TabPage(pageName);
                page.Name = pageName;
                //默认使用父类型
                UCBase uc = (UCBase)Activator.CreateInstance(type);
                page.Controls.Add(uc);
                // Fill docking sizes the control to the page, and the transparent back color lets
                // the page background show through.
                uc.Dock = DockStyle.Fill;
                uc.BackColor = Color.Transparent;
                uc.BringToFront();

                tab.TabPages.Add(page);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 清除控件已经挂载的事件
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="eventname">事件名称</param>
        public static void ClearEvent(Control control,string eventname)
        {
            // A null control or an empty event name returns without doing anything.
            if (control == null) return;
            if (String.IsNullOrEmpty(eventname)) return;

            // publicFlags is wide enough to reach the protected Events property. nonpublicFlags
            // finds the private static key objects that WinForms uses to index its handler list.
            BindingFlags publicFlags = 
                BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
            BindingFlags nonpublicFlags = BindingFlags.Static | BindingFlags.NonPublic;

            // get a reference to the type of the System.Windows.Forms.Control class
            Type controlType = typeof(Control);

            // retrieve the properties of the controlType class -- to include the non-public properties
            PropertyInfo pi = controlType.GetProperty("Events", publicFlags);

            // retrieve the EventHandlerList object supported by the controlType class
            EventHandlerList ehl =
                (EventHandlerList)pi.GetValue(control, null);

            // retrieve the non-public static key field of the event
            FieldInfo fi = typeof(System.Windows.Forms.Control).GetField("Event" + eventname, nonpublicFlags);
            // The key field is looked up by the name "Event" + eventname, so "Click" gives
            // "EventClick". The lookup is on Control itself, and GetField on typeof(Control) does
            // not search derived control types. If no such field exists, nothing is cleared.
            if (fi == null) return;

            // get the delegate registered under that key in our current instance
            Delegate d = ehl[fi.GetValue(control)];

            // No delegate under the key means no handlers are attached, so there is nothing to
            // remove.
            if (d == null) return;
            EventInfo ei = controlType.GetEvent(eventname);

            // iterate through the invocation list of the retrieved delegate              
            foreach (Delegate dh in d.GetInvocationList())
            {
                // remove the delegate from the event 
                ei.RemoveEventHandler(control, dh);
            }
        }


    }

    /// <summary>
    /// Declares the GDI and user32 entry points that GetWindowBitmap uses to render a control's
    /// window into a bitmap.
    /// </summary>
    public class CSharpPrintWindow
    {
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        [DllImport("user32.dll")]
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        /// <summary>
        /// Builds a memory DC compatible with the control's window DC and selects a bitmap of the
        /// control's size into it. PrintWindow then draws the window into that DC, and
        /// Bitmap.FromHbitmap makes a GDI+ copy so the native handles can be released before
        /// returning. Reading control.Handle creates the window handle if it does not exist yet.
        /// </summary>
        public static Bitmap GetWindowBitmap(Control control)
        {
            IntPtr controlHandle = control.Handle;

            IntPtr dc = GetWindowDC(controlHandle);

            IntPtr compatibleBitmap = CreateCompatibleBitmap(dc, control.Width, control.Height);

            IntPtr hBitmap = CreateCompatibleDC(dc);
            SelectObject(hBitmap, compatibleBitmap);

            // Flag 0 asks for the whole window, including the non-client area, rather than the
            // client area only.
            PrintWindow(controlHandle, hBitmap, (uint)0);

            Bitmap bitmap = Bitmap.FromHbitmap(compatibleBitmap);

            // The DC from GetWindowDC is passed to DeleteDC here, and the compatible bitmap handle
            // is freed with DeleteObject.
            DeleteDC(dc);
            DeleteDC(hBitmap);
            DeleteObject(compatibleBitmap);

            return bitmap;
        }
    }

    /// <summary>
    /// 简易事件管理器
    /// </summary>
    public class CusEventManager
    {
        /// <summary>
        /// 增加事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        public static void AddEvent(object obj, string eventName, Delegate handler)
        {
            // Type.GetEvent(name) finds only public events, including inherited ones. A null
            // object or handler, an empty name or an unknown event makes the call a silent no-op.
            if (obj == null || handler == null) return;
            if (String.IsNullOrEmpty(eventName)) return;
            EventInfo eInfo = obj.GetType().GetEvent(eventName);
            if (eInfo == null) return;
            eInfo.AddEventHandler(obj, handler);
            return;

 
        }
        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="eventName"></param>
        /// <param name="handler"></param>
        public static void RemoveEvent(object obj, string eventName, Delegate handler)
        {
            // Uses the same lookup and no-op rules as AddEvent. Delegates match by target and
            // method, so the handler passed here must be equal to the one added.
            if (obj == null || handler == null) return;
            if (String.IsNullOrEmpty(eventName)) return;
            EventInfo eInfo = obj.GetType().GetEvent(eventName);
            if (eInfo == null) return;
            eInfo.RemoveEventHandler(obj, handler);
            return;
        }

    }

    /// <summary>
    /// Stateless DataGridView helpers keyed on column names.
    /// </summary>
    public class DataGridViewOp
    {
        /// <summary>
        /// 选中某一列的行（通过某一列）
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="colName"></param>
        /// <param name="value"></param>
        public static void SelectRowByColumn(DataGridView dgv, String colName, object value, Boolean bSelAll = false)            
        {
            // Adds to the current selection without clearing it, and with bSelAll false only the
            // first matching row is selected. Equals here is object.Equals, so boxed numbers match
            // by value, but an int 5 matches neither a long 5 nor the string "5".
            foreach (DataGridViewRow row in dgv.Rows)
            {
                if (Equals(row.Cells[colName].Value, value))
                {
                    row.Selected = true;
                    if (!bSelAll) break;
                }
            }
        }

        /// <summary>
        /// 修正DGV视图
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="colViLs"></param>
        public static void CoorColumnVi(DataGridView dgv, List<String> colViLs)
        {
            // A null or empty list hides every column.
            if (colViLs == null || colViLs.Count <= 0) 
            {
                foreach (DataGridViewColumn col in dgv.Columns)//修改列是否显示，以及显示顺序
                {
                    col.Visible = false;
                }
            }
            else
            {
                // This pass hides columns that are absent from the list. Listed columns are made
                // visible and ordered in the loop below.
                foreach (DataGridViewColumn col in dgv.Columns)//修改列是否显示，以及显示顺序
                {
                    if (!colViLs.Contains(col.Name))
                        col.Visible = false;
                }
                
                // DisplayIndex follows the list order. For example, ["B","A"] shows B first and
                // then A, and names that do not exist are skipped.
                int dispIdx = 0;
                for (int j = 0; j < colViLs.Count; j++)
                {
                    if (dgv.Columns.Contains(colViLs[j]))
                    {
                        dgv.Columns[colViLs[j]].Visible = true;
                        dgv.Columns[colViLs[j]].DisplayIndex = dispIdx++;
                    }
                }
            }
        }

        /// <summary>
        /// 修正DGV视图列宽度
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="colsWidth"></param>
        public static void CoorColumnWidth(DataGridView dgv, List<String> colsWidth)
        {
            // 修正列宽度
            if (colsWidth != null && colsWidth.Count > 0)
            {
                foreach (string colW in colsWidth)
                {
                    // Each entry has the form "Name=Width", as produced by GetColumnWidth. Entries
                    // without '=' are skipped.
                    if (!colW.Contains("=")) continue;

                    int w = 30;
                    // Splits at the first '=': "Price=80" gives column "Price" and width 80.
                    // "Price=abc" fails TryParse and leaves the width unchanged, and unknown
                    // column names are ignored too.
                    string col = colW.Substring(0, colW.IndexOf("="));
                    if (int.TryParse(colW.Substring(colW.IndexOf("=") + 1), out w))
                    {
                        if (dgv.Columns.Contains(col)) dgv.Columns[col].Width = w;
                    }

                }
            }
        }

        /// <summary>
        /// 获取DGV列宽度
        /// </summary>
        /// <param name="dgv"></param>
        /// <returns></returns>
        public static List<string> GetColumnWidth(DataGridView dgv)
        {
            List<String> lsColInfos = new List<String>();

            foreach (DataGridViewColumn col in dgv.Columns)
            {
                // The output follows dgv.Columns order, not display order.
                lsColInfos.Add(col.Name + "=" + col.Width.ToString());
            }
             
            return lsColInfos;
        }
    }

    #region "分页"
    /// <summary>
    /// Client-side pager. listOfRow holds every row in display order, and InitialBind copies one
    /// page of them into a clone of dtInfo and binds that clone to dgvObj. dtInfo supplies the
    /// schema and the primary key column used to keep selections and build curIDs. Sorting, adding
    /// and removing work on listOfRow, and the grid is rebound only when the visible page is
    /// affected.
    /// </summary>
    public class DGVPager : PagerBase
    {
        /// <summary>
        /// The grid to bind. InitialBind does nothing while it is null.
        /// </summary>
        public DataGridView dgvObj = null;
        private DataTable _dtInfo=null;
        /// <summary>
        /// Needs a primary key, because the first key column identifies rows for selection and
        /// curIDs.
        /// </summary>
        public DataTable dtInfo
        {
            get { return _dtInfo; }
            set { _dtInfo = value; }
        }
        /// <summary>
        /// The full in-memory record set. Its order is the order pages are cut from, so sorting it
        /// reorders every page.
        /// </summary>
        public List<DataRow> listOfRow = new List<DataRow>();

        /// <summary>
        /// True for the duration of InitialBind. It is reset in the finally block even when binding
        /// returns early or throws.
        /// </summary>
        public bool bIsBinding = false;
        /// <summary>
        /// A comma-terminated list of the IDs on the current page, such as "7,8,9,". UpdateRecord
        /// and RemoveRecord test it with a substring search.
        /// </summary>
        protected string curIDs = "";
        #region "主功能函数"
        public virtual void InitialBind(DataGridView dgvObj, DataTable dtInfo, int initialPage, int pageSize)
        {
        }

        /// <summary>
        /// 初始化数据然后绑定到DGV上。
        /// </summary>
        /// <param name="bindPageCount">绑定第N页</param>
        /// <remarks>
        /// 对外调用侧没有传参数时都调用此函数; 更新记录，重新绑定。尽量不进行查询操作
        /// </remarks>
        public virtual void InitialBind(int bindPageCount)
        {            
            bIsBinding = true;
            try
            {                
                if (dgvObj == null || pageSize <= 0 )
                {
                    return;
                }

                // Counts come from listOfRow, not dtInfo. For example, 45 rows with pageSize 20
                // give 45 % 20 = 5, which is not 0, so pageCount = 2 + 1 = 3.
                nMax = listOfRow.Count;//内存数据               

                //计算总体分页的情况               
                pageCount = nMax % pageSize == 0 ? nMax / pageSize : nMax / pageSize + 1;

                OnPagerEvent(new PagerEventArgus(EPagerEventType.RecordCountChange, nMax));
                // The clamp below maps a page above pageCount to the last page, and a page below 1
                // to page 1 when rows exist. With no rows pageCount is 0, so a request of 1 or
                // more becomes page 0 and no rows are copied.
                OnPagerEvent(new PagerEventArgus(EPagerEventType.PageCountChange, pageCount));

                //超出页数时指向最后一页
                if (bindPageCount > pageCount)
                    pageCurrent = pageCount;
                else if (bindPageCount < 1 && nMax > 0)
                    pageCurrent = 1;
                else
                    pageCurrent = bindPageCount;                         

                //取出数据源前的结构定义
                DataTable outDt = dtInfo.Clone();

                string curids = "";
                // PrimaryKey[0] throws when dtInfo has no primary key. The catch then skips
                // binding, so the grid keeps its old data.
                string idCol = dtInfo.PrimaryKey[0].ColumnName;
                //记录出当前页面被选中的项目
                List<string> lsSelectedID = new List<string>();
                // Selected IDs are captured before DataSource is replaced, because rebinding to a
                // new table recreates the grid rows.
                if (dgvObj.SelectedRows != null && dgvObj.SelectedRows.Count > 0
                    && idCol != null && idCol != "")
                {
                    foreach (DataGridViewRow row in dgvObj.SelectedRows)
                        if (!row.IsNewRow)
                            lsSelectedID.Add(row.Cells[idCol].Value.ToString());
                }

                //取出数据源到输出中（copy数据取出的速度比直接从数据库中取出速度快）
                if (pageCurrent > 0)
                {
                    // Copies indices (pageCurrent-1)*pageSize up to min(pageCurrent*pageSize,
                    // nMax) - 1. For example, page 3 of 45 rows at size 20 copies indices 40..44.
                    // ImportRow copies each row into outDt, so listOfRow's rows stay in their own
                    // table.
                    for (int i = (pageCurrent - 1) * pageSize; i < nMax && i < pageCurrent * pageSize; i++)
                    {
                        outDt.ImportRow(listOfRow[i]);
                        curids += listOfRow[i][idCol].ToString() + ",";
                    }
                }

                curIDs = curids;

                if (outDt != null)
                {
                    dgvObj.DataSource = outDt;
                    dgvObj.Refresh();
                }

                //处理选中
                if (lsSelectedID.Count > 0 && idCol != null && idCol != "")
                    if (dgvObj.MultiSelect)//多选情况
                    {
                        // A multi-select grid reselects every row whose ID was selected before and
                        // deselects all others. A single-select grid selects only the first match.
                        foreach (DataGridViewRow row in dgvObj.Rows)
                        {
                            if (!row.IsNewRow && lsSelectedID.Contains(row.Cells[idCol].Value.ToString()))
                                row.Selected = true;
                            else
                            {
                                row.Selected = false;
                            }
                        }
                    }
                    else
                    {
                        foreach (DataGridViewRow row in dgvObj.Rows)
                        {
                            if (!row.IsNewRow && lsSelectedID.Contains(row.Cells[idCol].Value.ToString()))
                            {
                                row.Selected = true;
                                break;
                            }
                        }
                    }


                // PageCurrentChange is raised last, only after a successful bind. An exception
                // skips it.
                OnPagerEvent(new PagerEventArgus(EPagerEventType.PageCurrentChange, pageCurrent));
            }
            catch (Exception)
            {
            }
            finally
            {
                bIsBinding = false;
            }
        }
        /// <summary>
        /// 分页的排序算法
        /// </summary>
        /// <param name="columnName">加入排序的列名</param>
        /// <param name="s">加入排序的方式，有SortOrder.Ascending，SortOrder.Descending两种情况</param>
        public void SortList(string columnName, SortOrder s)
        {
            // cmpColumnName is shared state read by CompareAB, so it must be set before Sort runs.
            // List.Sort is not stable, so rows with equal keys may change order. After sorting,
            // the grid returns to page 1.
            cmpColumnName = columnName;
            if (s == SortOrder.Ascending)
                listOfRow.Sort(CompareAB);
            else
                listOfRow.Sort(CompareABDesc);

            InitialBind(1);
        }

        /// <summary>
        /// An empty string makes every comparison return equal.
        /// </summary>
        protected string cmpColumnName = "";
        protected int CompareABDesc(DataRow x, DataRow y)
        {
            return -CompareAB(x, y);
        }
        /// <summary>
        /// 排序逐行比较，不能进行绑定操作
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        protected int CompareAB(DataRow x, DataRow y)
        {
            if (cmpColumnName == "")
                return 0;

            // Null rows sort before non-null rows.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
            }

            object xValue = null;
            object yValue = null;
            // A row whose table lacks the column is treated like a null value and sorts first.
            if (x.Table.Columns.Contains(cmpColumnName))
                xValue = x[cmpColumnName];
            if (y.Table.Columns.Contains(cmpColumnName))
                yValue = y[cmpColumnName];

            if (xValue == null && yValue == null)
                return 0;
            else if (xValue == null && yValue != null)
                return -1;
            else if (xValue != null && yValue == null)
                return 1;

            if (x.Table.Columns[cmpColumnName].DataType.Equals(typeof(DateTime)))
            {
                // DBNull sorts first. The expression gives 0 when both values are DBNull, -1 when
                // only x is, and 1 when only y is.
                if (xValue is DBNull || yValue is DBNull)
                    return (xValue is DBNull ? 0 : 1) - (yValue is DBNull ? 0 : 1);
                DateTime xTime = (DateTime)xValue;
                DateTime yTime = (DateTime)yValue;

                return xTime.CompareTo(yTime);
            }
            else if (x.Table.Columns[cmpColumnName].DataType.IsValueType)//数值情况
            {
                // Other value-type columns are compared as doubles through their string form. A
                // value that does not parse becomes 0; DBNull, for example, gives an empty string,
                // so it sorts with zeros.
                double xDouble, yDouble;
                double.TryParse(xValue.ToString(), out xDouble);
                double.TryParse(yValue.ToString(), out yDouble);
                return xDouble.CompareTo(yDouble);
            }
            else
            {
                // All other types use a culture-sensitive comparison of ToString(), so DBNull
                // compares as the empty string.
                return string.Compare(xValue.ToString(), yValue.ToString());
            }
        }

        /// <summary>
        /// 添加记录,在listOfRow中添加记录
        /// </summary>
        /// <param name="dr"></param>
        public virtual void AddRecord(DataRow dr)
        {
            // When the last page is showing, a full rebind recounts and may show the new row; this
            // includes the unbound state, where both values are 0. Otherwise only the counts
            // change, and only RecordCountChange is raised. For example, 40 rows at size 20 while
            // on page 1 give nMax 41 and pageCount 3.
            listOfRow.Add(dr);
            if (pageCurrent == pageCount)
            {
                InitialBind(pageCurrent);
            }
            else
            {
                nMax++;
                //计算总体分页的情况
                pageCount = nMax % pageSize == 0 ? nMax / pageSize : nMax / pageSize + 1;

                OnPagerEvent(new PagerEventArgus(EPagerEventType.RecordCountChange, nMax));


            }
        }

        /// <summary>
        /// 基于内存更新
        /// </summary>
        /// <param name="dr"></param>
        public virtual void UpdateRecord(DataRow dr)
        {
            // Requires a bound page. The result of CCommon.UpdateDTRow is used as a row position,
            // and the grid row is refreshed only if it lies in the current page's range, such as
            // 20..39 on page 2 at size 20.
            if (pageCurrent <= 0 || dtInfo == null)
                return;

            int index = VelriFen.Globals.CCommon.UpdateDTRow(dtInfo, dr);
            if (index > 0 && index >= (pageCurrent - 1) * pageSize
                && index < pageCurrent * pageSize)
            {
                VelriFen.Globals.CCommon.UpdateDGVR(dgvObj, dr);
            }
        }
        /// <summary>
        /// 基于数据库的更新,字符串形式的主键
        /// </summary>
        /// <param name="dr"></param>
        public virtual void UpdateRecord(DataRow dr, string value)
        {
            if (pageCurrent <= 0 || value == null)
                return;

            // The key string is checked against curIDs by substring search, and the grid row is
            // updated while locking on dgvObj.
            if (curIDs.ToString().Contains(value) && pageCurrent > 0)
            {
                lock (dgvObj)
                    VelriFen.Globals.CCommon.UpdateDGVR(dgvObj, dr);
            }
        }

        /// <summary>
        /// 移除记录
        /// </summary>
        /// <param name="dr"></param>
        /// <remarks>
        /// 移除记录的时候如果移除一条已经在当前页，重新绑定当前页，其余情况不重新绑定
        /// </remarks>
        public virtual void RemoveRecord(DataRow dr,string value)
        {
            // The row leaves listOfRow whether or not it is on screen. nMax and pageCount are
            // recomputed only by a rebind, which happens only when value occurs in curIDs.
            if (pageCurrent <= 0 || dr == null) 
                return;

            if (listOfRow.Contains(dr))
                listOfRow.Remove(dr);            
            
            if (curIDs.ToString().Contains(value))
            {
                InitialBind(pageCurrent);
                return;
            }
        }
        public virtual void Clear()
        {
            // With an empty list, InitialBind(1) resets to page 0 and binds an empty clone of
            // dtInfo.
            listOfRow.Clear();
            InitialBind(1);
        }
        public virtual void RemoveRecord(string value)
        {
            if (pageCurrent <= 0 || dtInfo == null || value == null)
            {
                return;
            }
        }
        #endregion


        /// <summary>
        /// Paging relies on InitialBind's clamping. PageNext on the last page rebinds the same
        /// page, and PagePre on page 1 stays on page 1 when rows exist.
        /// </summary>
        public override void PagePre()
        {
            InitialBind(pageCurrent - 1);
        }
        public override void PageNext()
        {
            InitialBind(pageCurrent + 1);
        }
        public override void PageTo(int pageToNo)
        {
            InitialBind( pageToNo);
        }

    }

    #endregion

    #region "ListView帮助类"

    /// <summary>
    /// Each method locks on the ListView instance itself, so these helpers serialize their calls on
    /// one list. Monitor locks are reentrant, which lets the add, update and delete helpers call
    /// FindItemInList while already holding the lock.
    /// </summary>
    public class ListViewOperator
    {

        /// <summary>
        /// 当前选择值
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static Object[] CurItemObj( ListView listView)
        {
            // Returns null, not an empty array, when nothing is selected. Otherwise the array
            // holds each selected item's Tag in SelectedItems order.
            Object[] orgObjs = null;
            lock (listView)
            {
                if (listView.SelectedItems.Count > 0)
                {
                    orgObjs = new Object[listView.SelectedItems.Count];
                    for (int i = 0; i < listView.SelectedItems.Count; i++)
                    {
                        orgObjs[i] = listView.SelectedItems[i].Tag;
                    }
                }
            }

            return orgObjs;
        }

        /// <summary>
        /// 所有值
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static Object[] ListObj( ListView listView)
        {
            // Returns every item's Tag in list order, or null when the list is empty.
            Object[] orgObjs = null;
            lock (listView)
            {
                if (listView.Items.Count > 0)
                {
                    orgObjs = new Object[listView.Items.Count];
                    for (int i = 0; i < listView.Items.Count; i++)
                    {
                        orgObjs[i] = listView.Items[i].Tag;
                    }
                }
            }

            return orgObjs;
        }
        /// <summary>
        /// 当前选择项
        /// </summary>
        /// <param name="listView"></param>
        /// <returns></returns>
        public static ListViewItem[] CurItem(ListView listView)
        {
            // Returns the selected items themselves, or null when none is selected.
            ListViewItem[] orgObjs = null;
            lock (listView)
            {
                if (listView.SelectedItems.Count > 0)
                {
                    orgObjs = new ListViewItem[listView.SelectedItems.Count];
                    for (int i = 0; i < listView.SelectedItems.Count; i++)
                    {
                        orgObjs[i] = listView.SelectedItems[i];
                    }
                }
            }

            return orgObjs;
        }

        /// <summary>
        /// 增加对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="listView"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void AddObjToListView(Object obj, ListView listView, String key, String value, FillListViewItem fillItemCallBack)
        {
            // Upserts by key. An existing item whose sub-item named key has the text value is
            // refilled in place; otherwise a new item is filled and appended. The callback
            // receives lvi by ref and may replace it, and the item is added only if it does not
            // already belong to a ListView.
            lock (listView)
            {
                ListViewItem lvi = FindItemInList(listView, key, value);
                if (lvi == null)
                    lvi = new ListViewItem();
                if (fillItemCallBack != null)
                    fillItemCallBack(obj, ref lvi);

                lvi.Tag = obj;
                if (lvi.ListView == null)
                    listView.Items.Add(lvi);
            }
        }

        public static void AddSubItemToListItem(ListViewItem lvi, string itemName, string itemValue)
        {
            // Sub-items are found by Name, so the name given here is what FindItemInList's key
            // parameter matches.
            if (!lvi.SubItems.ContainsKey(itemName))
            {
                ListViewItem.ListViewSubItem dtuInfo = new ListViewItem.ListViewSubItem();
                dtuInfo.Name = itemName;
                lvi.SubItems.Add(dtuInfo);
            }

            lvi.SubItems[itemName].Text = itemValue;

        }
        /// <summary>
        /// 更新对象
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="listView"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void UpdateDTUInfoInList(ListView listView, String key, String value, Object obj, FillListViewItem fillItemCallBack)
        {
            // Only updates an existing item. A missing key leaves the list unchanged.
            lock (listView)
            {
                ListViewItem lvi = FindItemInList(listView, key, value);
                if (lvi != null)
                {
                    if (fillItemCallBack != null)
                        fillItemCallBack(obj, ref lvi);
                    lvi.Tag = obj;
                }
            }
        }

        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void DelDTUInfoInList(ListView listView, String key, String value)
        {
            lock (listView)
            {
                // Removes only the first matching item.
                ListViewItem lvi = FindItemInList(listView, key, value);
                if (lvi != null)
                {
                    listView.Items.Remove(lvi);
                }
            }
        }

        /// <summary>
        /// 检索属性
        /// </summary>
        /// <param name="listView"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static ListViewItem FindItemInList(ListView listView, String key, String value)
        {
            ListViewItem lvi = null;
            lock (listView)
            {
                // A linear scan that returns the first item whose sub-item named key has exactly
                // value as its text, or null.
                for (int i = 0; i < listView.Items.Count; i++)
                {
                    if (listView.Items[i].SubItems[key].Text == value)
                    {
                        lvi = listView.Items[i];
                        break;
                    }
                }
            }
            return lvi;
        }

        /// <summary>
        /// Callback that writes obj's data into lvi. The ref parameter lets it substitute a
        /// different item.
        /// </summary>
        public delegate void FillListViewItem(Object obj, ref ListViewItem lvi);
    }
    #endregion
}
