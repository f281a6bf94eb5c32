/*
 * Time-axis viewer subclass whose constructor only presets the x axis name and clears its unit
 * name.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace pictureView
{
    public partial class CQuShiTu : C2DPicViewerXTime
    {
        public CQuShiTu()
        {
            InitializeComponent();
            this.xCoordinateName = "检测时间";
            this.xCoordinateUnitName = "";
        }
    }
}
