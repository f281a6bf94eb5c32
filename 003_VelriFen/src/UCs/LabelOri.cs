using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// A label whose text is shown as it is: the language switch records no original text for it,
    /// so it is never translated.
    /// </summary>
    public class LabelOri : Label
    {
    }
}
