/*
 * A FrmBaseController subclass with no members of its own beyond an empty InitializeComponent,
 * which the constructor does not call, so all its behaviour comes from the base form.
 */
using System.Windows.Forms;
using VelriFen.Frms;
using VelriFen.Globals;

namespace CommManager.Frms.LXC7xxx
{
    public class FrmTreeNavi : FrmBaseController
    {
        #region 重载/非自动生成
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion


        #region 自动生成
        private void InitializeComponent()
        {
        }
        #endregion

        #region 构造函数
        public FrmTreeNavi()
            : base()
        {
        }
        #endregion
    }
}
