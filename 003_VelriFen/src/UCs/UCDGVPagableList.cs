using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;
using VelriFen.Globals;

namespace VelriFen.UCs
{
    /// <summary>
    /// A grid of record objects shown page by page. dtOriginal holds every record's row, the pager
    /// holds the rows currently listed (all of them, or a search result) and binds one page of them,
    /// and htForRecordObj maps each record's ID to its object.
    /// </summary>
    public class UCDGVPagableList : UCBaseController
    {
        public DataGridView dataGridView1;
        private Panel pnlPager;
        private Button btnPre;
        private Button btnNext;
        private Label lblPage;
        private System.ComponentModel.IContainer components = null;

        public DGVPager pager = new DGVPager();
        public DataTable dtOriginal = null;
        public Hashtable htForRecordObj = new Hashtable();
        /// <summary>
        /// Passed to each record when it builds its row; with bOpenCulture on it also translates
        /// the column headers.
        /// </summary>
        public ResourceCulture res = null;
        public bool bOpenCulture = false;
        protected IDataObjForDataGridView recordObj = null;

        public UCDGVPagableList()
            : base()
        {
            InitializeComponent();
            pager.dgvObj = dataGridView1;
            pager.pagerEventHandler += new PagerEvent(pager_pagerEventHandler);
        }

        /// <summary>
        /// The prototype that new records are copied from. Setting it takes its table layout, so
        /// the grid shows its columns before any record arrives.
        /// </summary>
        public IDataObjForDataGridView RecordObj
        {
            get { return recordObj; }
            set
            {
                recordObj = value;
                if (value != null)
                {
                    dtOriginal = value.GetDtScheme();
                    pager.dtInfo = dtOriginal;
                }
            }
        }

        /// <summary>
        /// Adds the record's row to dtOriginal and to the listed rows, and files the object under
        /// its ID. With bBind on, the page is rebound when the row lands on the page shown.
        /// </summary>
        public virtual void AddObj(IDataObjForDataGridView obj, bool bBind)
        {
            if (dtOriginal == null)
            {
                dtOriginal = obj.GetDtScheme();
                pager.dtInfo = dtOriginal;
            }
            DataRow dr = dtOriginal.Rows.Add(obj.toDataRow(res).ItemArray);
            htForRecordObj[obj.ID] = obj;
            if (bBind)
                pager.AddRecord(dr);
            else
                pager.listOfRow.Add(dr);
        }

        /// <summary>
        /// The objects of the selected rows, found through the key column. Never null.
        /// </summary>
        public List<IDataObjForDataGridView> GetCurObjs()
        {
            List<IDataObjForDataGridView> ret = new List<IDataObjForDataGridView>();
            if (dtOriginal == null || dtOriginal.PrimaryKey.Length == 0)
                return ret;
            string idCol = dtOriginal.PrimaryKey[0].ColumnName;
            foreach (DataGridViewRow row in dataGridView1.SelectedRows)
            {
                object id = row.Cells[idCol].Value;
                if (id != null && htForRecordObj.Contains(id.ToString()))
                    ret.Add(htForRecordObj[id.ToString()] as IDataObjForDataGridView);
            }
            return ret;
        }

        /// <summary>
        /// Removes every record and shows an empty page.
        /// </summary>
        public virtual void Clear()
        {
            htForRecordObj.Clear();
            if (dtOriginal != null)
                dtOriginal.Rows.Clear();
            pager.Clear();
        }

        /// <summary>
        /// Sorts all listed rows ascending by the column at index and shows the first page.
        /// </summary>
        public void SortColum(int index)
        {
            pager.SortList(dtOriginal.Columns[index].ColumnName, SortOrder.Ascending);
        }

        private void pager_pagerEventHandler(object sender, PagerEventArgus e)
        {
            lblPage.Text = pager.pageCurrent.ToString() + "/" + pager.pageCount.ToString();
        }

        private void btnPre_Click(object sender, EventArgs e)
        {
            pager.PagePre();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            pager.PageNext();
        }

        private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            if (bOpenCulture && res != null)
            {
                foreach (DataGridViewColumn col in dataGridView1.Columns)
                    col.HeaderText = res.GetString(col.Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.pnlPager = new System.Windows.Forms.Panel();
            this.btnPre = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.lblPage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.pnlPager.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView1_DataBindingComplete);
            // 
            // pnlPager
            // 
            this.pnlPager.Controls.Add(this.lblPage);
            this.pnlPager.Controls.Add(this.btnNext);
            this.pnlPager.Controls.Add(this.btnPre);
            this.pnlPager.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlPager.Name = "pnlPager";
            this.pnlPager.Size = new System.Drawing.Size(400, 24);
            // 
            // btnPre
            // 
            this.btnPre.Location = new System.Drawing.Point(2, 1);
            this.btnPre.Name = "btnPre";
            this.btnPre.Size = new System.Drawing.Size(30, 22);
            this.btnPre.Text = "<";
            this.btnPre.Click += new System.EventHandler(this.btnPre_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(34, 1);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(30, 22);
            this.btnNext.Text = ">";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // lblPage
            // 
            this.lblPage.AutoSize = true;
            this.lblPage.Location = new System.Drawing.Point(70, 6);
            this.lblPage.Name = "lblPage";
            this.lblPage.Text = "0/0";
            // 
            // UCDGVPagableList
            // 
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.pnlPager);
            this.Name = "UCDGVPagableList";
            this.Size = new System.Drawing.Size(400, 250);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.pnlPager.ResumeLayout(false);
            this.pnlPager.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
