/*
 * Toolstrip renderer that draws no border and fills the whole client area with the strip's back
 * color instead of the base background.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VelriFen.UCs.Inherit
{
    public class CusBorderTSPro : ToolStripProfessionalRenderer
    {

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(e.BackColor), e.ToolStrip.ClientRectangle);

        }


    }
}
