/*
 * Base class for pagers. It holds page size, record and page counts and the current page in public
 * fields, and raises PagerEvent notifications through OnPagerEvent. The navigation methods do
 * nothing here and are overridden by subclasses such as DGVPager.
 */
using System.Windows.Forms;
using VelriFen.Globals;

namespace VelriFen.CtrlRelCls
{
    public class PagerBase
    {
        #region 赋值属性
        public int pageSize = 20;   //记录每页多少行，每次绑定都要用
        /// <summary>
        /// nMax is the total record count. pageCount and pageCurrent are 1-based, and DGVPager uses
        /// 0 when no page is bound.
        /// </summary>
        public int nMax = 0;
        public int pageCount = 0;
        public int pageCurrent = 0;
        public int nCurrent = 0;
        #endregion
        #region 事件
        public event PagerEvent pagerEventHandler;
        public PagerBase()
        {
            // Subscribing a no-op handler at construction gives the event a subscriber from the
            // start, so OnPagerEvent invokes it without a null check.
            this.pagerEventHandler = new PagerEvent(defaultPageEventHandler);
        }
        #endregion
        #region 供分页界面使用，免于与分页内部界面进行直接交互
        public virtual void PagePre()
        {
            return;
        }
        public virtual void PageNext()
        {
            return;
        }
        public virtual void PageTo(int pageToNo)
        {
            return;
        }
        #endregion

        #region
        protected virtual void defaultPageEventHandler(object sender, PagerEventArgus e)
        {
            return;
        }
        #endregion
        #region 主要逻辑函数
        protected void OnPagerEvent(PagerEventArgus e)
        {
            this.pagerEventHandler(this, e);
        }
        #endregion
    }

}
