/*
 * Shows one stored alarm record in a fixed window, using the temporary memory image rather than
 * live memory. On load it clears that image and has the attached alertionRd object fill it. It
 * then rebuilds the alert, stop and trip list boxes as translated items and colors each column
 * header by whether its list has entries. Finally it redraws every control in the base refresh
 * container from the same image.
 */
namespace LControllerCommonCls.Frms
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using VelriFen.Globals;
    using VelriFen.Real_Mem_Ctrl;
    using VelriFen.UCs;
    using VelriFen.WorkFlow;
    using LControllerCommonCls.CusClsRef;

    public partial class FrmHisAlertioinView :FrmBaseLocal
    {
        /// <summary>
        /// The getter always reads base.env.model.MemTmp, whatever was last assigned, so the
        /// assignment in the load handler has no effect on what later reads return.
        /// </summary>
        public override CommonControlMem Mems
        {
            get
            {
                return base.env.model.MemTmp;
            }
            set
            {
                this.mems = value;
            }
        }

        public FrmHisAlertioinView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The steps run in a fixed order: clear memory, fill the record, copy one word, rebuild
        /// the lists, then refresh the remaining controls. The lists and the refresh both read the
        /// filled image, so moving the fill later would show stale or zero data.
        /// </summary>
        private void FrmHisAlertioinView_Load(object sender, EventArgs e)
        {
            // When alertionRd is still null, the whole handler is skipped and the form keeps the
            // placeholder texts set by the designer.
            if (this.alertionRd != null)
            {
                this.Mems = base.env.model.MemTmp;
                // 0x400 is 1024 words, all zero, written from offset 0. Words that the fill does
                // not overwrite then read as zero instead of keeping values from an earlier
                // record.
                ushort[] values = new ushort[0x400];
                this.Mems.SetUshortValues(base.env.model.RAMMemName, 0, values);
                this.alertionRd.FillHisParaInTmpMem();
                ushort idxTmp = 0;
                // The copy to 0x3f2 happens only when the read succeeds. On failure that slot
                // keeps the zero written by the clear above.
                if (this.Mems.GetUshortValue(base.env.model.RAMMemName, 0x23, ref idxTmp))
                {
                    this.Mems.SetUshortValue(base.env.model.RAMMemName, 0x3f2, idxTmp);
                }
                bool allNormal = false;
                List<Control> lstNormalCtrls = new List<Control> { this.lbAlertion, this.lbStop, this.lbJump };
                // The three lists are rebuilt only when IsGenNormal returns false for them.
                // Otherwise they keep their current items.
                allNormal = base.UIFuncs.IsGenNormal(lstNormalCtrls);
                if (!allNormal)
                {
                    List<string> fmtVal = CtrlMemOp.GetFormattedDisplays(base.env.model.MemTmp.GetCtrlCnt(this.lbAlertion.Name), base.env.model.MemTmp);
                    List<KeyValuePairItem<string, string>> comboSrc = new List<KeyValuePairItem<string, string>>();
                    foreach (string tmp in fmtVal)
                    {
                        // Null or empty display strings are skipped, so a record with no active
                        // entries leaves the list empty and its header silver. Each kept string
                        // becomes the key, paired with its resource text.
                        if ((tmp != null) && (tmp != ""))
                        {
                            KeyValuePairItem<string, string> item = new KeyValuePairItem<string, string>(tmp, res.GetString(tmp));
                            comboSrc.Add(item);
                        }
                    }
                    // The current selection is passed to the binding call along with the new
                    // items.
                    CCommon.BindListBoxWithObjArr(this.lbAlertion, comboSrc, this.lbAlertion.SelectedItem);
                    if (this.lbAlertion.Items.Count > 0)
                    {
                        this.lblAlertion1.ForeColor = Color.Black;
                        this.lblAlertion1.BackColor = Color.Yellow;
                    }
                    else
                    {
                        this.lblAlertion1.ForeColor = Color.Black;
                        this.lblAlertion1.BackColor = Color.Silver;
                    }
                    fmtVal = CtrlMemOp.GetFormattedDisplays(base.env.model.MemTmp.GetCtrlCnt(this.lbStop.Name), base.env.model.MemTmp);
                    comboSrc.Clear();
                    foreach (string tmp in fmtVal)
                    {
                        if ((tmp != null) && (tmp != ""))
                        {
                            KeyValuePairItem<string, string> item = new KeyValuePairItem<string, string>(tmp, res.GetString(tmp));
                            comboSrc.Add(item);
                        }
                    }
                    CCommon.BindListBoxWithObjArr(this.lbStop, comboSrc, this.lbStop.SelectedItem);
                    if (this.lbStop.Items.Count > 0)
                    {
                        // The header is recolored only when neither its fore nor back color is
                        // already red. A header that is already red keeps its colors unchanged.
                        if ((this.lblStop1.ForeColor != Color.Red) && (this.lblStop1.BackColor != Color.Red))
                        {
                            this.lblStop1.ForeColor = Color.White;
                            this.lblStop1.BackColor = Color.Red;
                        }
                    }
                    else
                    {
                        this.lblStop1.ForeColor = Color.Black;
                        this.lblStop1.BackColor = Color.Silver;
                    }
                    fmtVal.Clear();
                    fmtVal = CtrlMemOp.GetFormattedDisplays(base.env.model.MemTmp.GetCtrlCnt(this.lbJump.Name), base.env.model.MemTmp);
                    comboSrc.Clear();
                    foreach (string tmp in fmtVal)
                    {
                        if ((tmp != null) && (tmp != ""))
                        {
                            KeyValuePairItem<string, string> item = new KeyValuePairItem<string, string>(tmp, res.GetString(tmp));
                            comboSrc.Add(item);
                        }
                    }
                    CCommon.BindListBoxWithObjArr(this.lbJump, comboSrc, this.lbJump.SelectedItem);
                    if (this.lbJump.Items.Count > 0)
                    {
                        // Same rule as the stop header, using the color built from 0xc0, 0, 0xc0.
                        // If that color is already on either side, nothing changes.
                        if ((this.lblJump1.ForeColor != Color.FromArgb(0xc0, 0, 0xc0)) && (this.lblJump1.BackColor != Color.FromArgb(0xc0, 0, 0xc0)))
                        {
                            this.lblJump1.ForeColor = Color.White;
                            this.lblJump1.BackColor = Color.FromArgb(0xc0, 0, 0xc0);
                        }
                    }
                    else
                    {
                        this.lblJump1.ForeColor = Color.Black;
                        this.lblJump1.BackColor = Color.Silver;
                    }
                }
                // This refresh runs whether or not the lists were rebuilt. Each control shows its
                // value from MemTmp.
                foreach (Control tmpCtrl in base.refreshCtrlContainer)
                {
                    CtrlMemOp.ShowControlEachControledByMem(tmpCtrl, base.env.model.MemTmp);
                    CtrlMemOp.TryLoadAllViewStyleControlDataEach(tmpCtrl, base.env.model.MemTmp);
                }
            }
        }

        private void groupBox6_Enter(object sender, EventArgs e)
        {
        }

        private void groupBox7_Enter(object sender, EventArgs e)
        {
        }

        protected override void LoadSepcialCtrlData(object addr)
        {
        }

        private void label1_Click(object sender, EventArgs e)
        {
        }

        private void label2_Click(object sender, EventArgs e)
        {
        }

        public override void MsgHandlerBody(CMsg msg)
        {
        }
        
        /// <summary>
        /// The caller assigns this before the form loads. The load handler does nothing while it is
        /// null.
        /// </summary>
        public CusClsRef.AlertionRdViewObj alertionRd = null;
    }
}
