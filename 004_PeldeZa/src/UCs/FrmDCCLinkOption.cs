/*
 * Form whose constructor only builds its designer layout; it exposes a public SimpleCfgFile,
 * AppCfg.
 */
using System.Windows.Forms;
using VelriFen.Globals;

namespace PeldeZa.UCs
{
    public partial class FrmDCCLinkOption : Form
    {
        public SimpleCfgFile AppCfg = new SimpleCfgFile();

        public FrmDCCLinkOption()
        {
            InitializeComponent();
        }
    }
}
