using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommManager.Controllers;
using CommManager.Controllers.SmS;
using CommManager.CusCls.General;
using CommManager.Frms;
using pictureView;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.Globals;
using VelriFen.ModbusBase;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Tests.CommManager
{
    // The speed monitor page, from the shipped configuration, against the controller stand-in's code-70 samples.
    public class SpeedMonitorTests
    {
        /// <summary>Hands the monitor's sample buffer the replies given and returns the samples it makes of them.</summary>
        class Samples : SingleDataRealMonitorNoSysTime
        {
            public System.Collections.Generic.List<ushort> Of(params ModbusSlaveCmd[] replies)
            {
                rBuffTmp.AddRange(replies);
                return GetSpeedData();
            }
        }

        [Fact]
        public void TheSpeedPageDrawsTheControllersSamples()
        {
            using (StartTests.Program p = new StartTests.Program(""))
            {
                // The page as its tree node docks it; the samples (raw 7250-7750, drawn x0.2) reach the live chart.
                Form page = p.Page("转速监控节点", "转速监控页面");
                CFalse3DPicViewer chart = (CFalse3DPicViewer)page.Controls.Find("转速实时曲线", true)[0];
                StartTests.WaitFor(() => chart.arrS.Count > 0, 100);
                Assert.Equal(1, chart.arrS.Count);
                foreach (YDataInfo y in chart.arrS.Values)
                    Assert.InRange(y.yArr[y.yArr.Length - 1], 1450, 1550);

                // The playback speed starts at normal (1000 per mille), and 快放 halves the factor (twice
                // the speed) from the first playback on.
                SingleDataRealMonitorNoSysTime monitor = (SingleDataRealMonitorNoSysTime)SpringIoc.Cxt["SpeedMonitor"];
                Assert.Equal(1000, monitor.PlaybackTimeMulti);
                ((Button)StartTests.Bound(page, "转速快放")).PerformClick();
                Assert.True(StartTests.WaitFor(() => monitor.PlaybackTimeMulti == 500), monitor.PlaybackTimeMulti.ToString());

                // A reply missed (address 102): a straight line fills the gap, then the next block's own samples.
                Samples samples = new Samples();
                samples.Of(new ModbusSlaveCmd { iPara = 100, wordCount = 2, addrCnt = new ushort[] { 10, 10 } });
                Assert.Equal(new ushort[] { 15, 20, 20 }, samples.Of(new ModbusSlaveCmd { iPara = 103, wordCount = 2, addrCnt = new ushort[] { 20, 20 } }));
            }
        }
    }
}
