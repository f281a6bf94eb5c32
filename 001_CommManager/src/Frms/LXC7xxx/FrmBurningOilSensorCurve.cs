/*
 * Specializes the inherited FrmTempSensorCurve form for a fuel level curve: its designer code
 * retitles it, caps the chart Y axis and numericUpDown1 at 255, and hides the kPa input.
 */
using System;
using System.Windows.Forms;

namespace CommManager.Frms.LXC7xxx
{
    /// <summary>
    /// 燃油
    /// </summary>
    public partial class FrmBurningOilSensorCurve : CommManager.Frms.LXC7xxx.FrmTempSensorCurve
    {
        public FrmBurningOilSensorCurve()
        {
            // Applies those overrides to the inherited controls and attaches the Load and label3
            // Click handlers.
            InitializeComponent();
        }

        private void FrmBurningOilSensorCurve_Load(object sender, EventArgs e)
        {

        }

        private void label3_Click(object sender, EventArgs e)
        {

        }
    }
}
