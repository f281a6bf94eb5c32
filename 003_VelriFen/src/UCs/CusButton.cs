using System.Drawing;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// Button that carries a curve as two word arrays (xAxis, yAxis) for the controllers that load,
    /// edit and save it. ImageTransColor makes that colour of the image transparent.
    /// </summary>
    public class CusButton : Button
    {
        public ushort[] xAxis = null;
        public ushort[] yAxis = null;
        protected Color imageTransColor = Color.Empty;

        /// <summary>
        /// Applies to the image set before it: the image is replaced by a copy whose pixels of this
        /// colour are transparent, so a shared resource image is left as it is.
        /// </summary>
        public Color ImageTransColor
        {
            get { return imageTransColor; }
            set
            {
                imageTransColor = value;
                if (Image != null && value != Color.Empty)
                {
                    Bitmap bmp = new Bitmap(Image);
                    bmp.MakeTransparent(value);
                    Image = bmp;
                }
            }
        }
    }
}
