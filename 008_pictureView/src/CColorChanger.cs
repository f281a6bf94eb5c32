using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// Colour swatch: shows its BackColor. The owner picks the colour on MouseClick.
    /// </summary>
    public class CColorChanger : UserControl
    {
    }
}
