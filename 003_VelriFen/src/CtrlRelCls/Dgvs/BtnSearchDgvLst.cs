/*
 * Filters the rows of a pageable grid list by the text in a search box when a button is clicked.
 * The filter expression comes from the fltrGetor handler when one is attached; otherwise
 * searchFmtStr is used with the text as argument 0. The expression is run with DataTable.Select
 * over the grid's unfiltered dtOriginal, the matching rows replace the pager's row list, and page
 * 1 is bound again. When filterAppCfg is non-empty the search text is saved in the application
 * configuration under that key, so a new instance can put it back into the box. IsFit applies the
 * same filter to a single object.
 */
using System;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.UCs;
using VelriFen.ControllerFrame;
using WorkEnvironment = VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.CtrlRelCls.Dgvs
{
    public class BtnSearchDgvLst
    {
        private Button btn = null;
        private TextBox txtSearch = null;
        private UCDGVPagableList dgv = null;
        protected string searchFmtStr = "";
        protected string filterAppCfg = "";
        protected string searchText = "";//add on 2013-6-19
        /// <summary>
        /// Receives the raw search text and returns a full filter expression; an empty result means
        /// no filtering is done.
        /// </summary>
        public delegate string filterGeter(string str);
        public event filterGeter fltrGetor = null;
        public BtnSearchDgvLst()
        {}
        public string SearchFmtStr
        {
            get { return searchFmtStr; }
            set { searchFmtStr = value; }
        }
        public string FilterAppCfg
        {
            get { return filterAppCfg; }
            set { filterAppCfg = value; }
        }
        /// <summary>
        /// With a non-empty filterAppCfg the getter rereads the configuration on every call and the
        /// setter writes through to it, so the stored value is the source of truth.
        /// </summary>
        public string SearchText
        {
            get 
            {
                if (filterAppCfg != "")
                    searchText = WorkEnvironment.CWorkEnvRef.env.AppCfg[filterAppCfg];
                return searchText;
            }
            set 
            {
                searchText = value;
                if (filterAppCfg != "")
                    WorkEnvironment.CWorkEnvRef.env.AppCfg.SetValue(filterAppCfg, value);
            }
        }
        public BtnSearchDgvLst(Button btn,
            TextBox txtSearch,
            UCDGVPagableList dgv,
            string searchFmtStr,
            string filterAppCfg)
        {
            this.btn = btn;
            this.btn.Click += new EventHandler(btn_Click);
            this.txtSearch = txtSearch;
            this.dgv = dgv;
            this.searchFmtStr = searchFmtStr;
            this.filterAppCfg = filterAppCfg;
            // Only fills the box; the grid stays unfiltered until the button is clicked.
            if (SearchText != null && SearchText != "")
                txtSearch.Text = SearchText;
        }
        /// <summary>
        /// Doubles single quotes so the text stays inside a quoted literal in the filter; for
        /// example it's becomes it''s.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
                return value;
            return value.Replace("'", "''");
        }
        public void btn_Click(object sender, EventArgs e)
        {
            try
            {
                // A Tag hashtable with BEmpty set to "1" counts as empty whatever the box holds,
                // and all the original rows are restored.
                if (txtSearch.Text == "" || (txtSearch.Tag != null
                    && (txtSearch.Tag as System.Collections.Hashtable).Contains("BEmpty")
                    && (txtSearch.Tag as System.Collections.Hashtable)["BEmpty"].ToString() == "1"))
                {
                    if (dgv.dtOriginal != null && dgv.dtOriginal.Rows.Count > 0)
                    {
                        dgv.pager.listOfRow.Clear();
                        foreach (System.Data.DataRow dr in dgv.dtOriginal.Rows)
                            dgv.pager.listOfRow.Add(dr);
                    }
                    dgv.pager.InitialBind(1);
                    SearchText = "";
                }
                else
                {
                    string str = "";
                    if (txtSearch.Text != "")
                    {
                        // With no handler, a format such as Name LIKE '%{0}%' and the text ab give
                        // Name LIKE '%ab%'.
                        if (fltrGetor != null)
                            str = fltrGetor(txtSearch.Text);
                        else str = string.Format(searchFmtStr, EscapeFilterValue(txtSearch.Text));
                    }
                    // When the handler returns an empty expression the grid rows are left as they
                    // are, but the text is still saved.
                    if (str != "")
                    {
                        System.Data.DataRow[] drs = dgv.dtOriginal.Select(str);
                        if (drs != null && drs.Length > 0)
                        {
                            dgv.pager.listOfRow.Clear();
                            foreach (System.Data.DataRow dr in drs)
                                dgv.pager.listOfRow.Add(dr);
                            dgv.pager.InitialBind(1);
                        }
                        else
                        {
                            // No match clears the list, so page 1 binds empty instead of keeping
                            // the previous result.
                            dgv.pager.listOfRow.Clear();
                            dgv.pager.InitialBind(1);
                        }
                    }
                    SearchText = txtSearch.Text;
                }
            }
            catch (Exception ex)
            {
                // Errors such as a malformed expression thrown by Select are logged, and the grid
                // keeps its previous rows.
                WorkEnvironment.CWorkEnvRef.env.LogWraper.WriteLogWithTime("search:" + ex.Message);
            }
        }
        /// <summary>
        /// Builds a one-row table from the object's schema and runs the current filter on it. With
        /// no search text or an empty expression, every non-null object fits.
        /// </summary>
        public bool IsFit(VelriFen.CtrlRelCls.IDataObjForDataGridView obj)
        {
            if (obj == null) return false;
            string str = "";
            if (SearchText != "")
            {
                if (fltrGetor != null)
                    str = fltrGetor(SearchText);
                else str = string.Format(searchFmtStr, EscapeFilterValue(SearchText));
            }
            if (str != "")
            {
                System.Data.DataTable dt = obj.GetDtScheme();
                CCommon.DTAddRow(dt, obj.toDataRow(WorkEnvironment.CWorkEnvRef.env.StrRes));
                System.Data.DataRow[] drs = dt.Select(str);
                if (drs != null && drs.Length > 0)
                {
                    return true;
                }
                else return false;
            }
            return true;
        }
    }
}
