/*
 * Controller base that holds a name-keyed dictionary of DataGridViews and adds no behaviour of its
 * own.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen;
using VelriFen.CtrlRelCls;

namespace CommManager.Controllers.General
{
    public class DGVColViCon : ControllerBase
    {
        protected Dictionary<string, DataGridView> dgvDic = new Dictionary<string, DataGridView>();
    }
}
