/*
 * Shows two grids on the first request: bill templates with their insurer and creation time, and
 * print history. Both are read from an Access database through OLE DB, using the connection string
 * in the DBConnectionString app setting. Selecting a row in either grid reloads that grid's table,
 * looks up the ID for the chosen row and stores it in a hidden field. The link handlers then
 * redirect to a popup page with that ID. Database failures during loading or selection send the
 * user to the configured ErrorPageUrl, with the exception message URL-encoded in the query string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Configuration;

namespace WebBillPrinter.pages
{
    /// <summary>
    /// _default 的摘要说明。
    /// </summary>
    public class _default : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid DataGridBills;
        protected System.Web.UI.WebControls.DataGrid DataGridHistory;
        protected System.Web.UI.WebControls.LinkButton billSrcUrl;
        /// <summary>
        /// Holds the PJ ID found by DataGridBills_SelectedIndexChanged; billSrcUrl_Click passes it
        /// to the printer popup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden billID;
        /// <summary>
        /// Holds the DY ID found by DataGridHistory_SelectedIndexChanged; historySrcUrl_Click
        /// passes it to the history popup.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlInputHidden historyID;
        protected System.Web.UI.WebControls.LinkButton historySrcUrl;
        protected System.Web.UI.HtmlControls.HtmlInputButton openPrinter;


        private void Page_Load(object sender, System.EventArgs e)
        {
            // The grids are filled only on the first request; on postbacks each selection handler
            // reloads the table it needs.
            if (!IsPostBack) 
            {
                try
                {
                    refreshHistoryDataGrid();
                    refreshBillsDataGrid();
                }
                catch (Exception exp)
                {
                    // Reached when either refresh fails; URL-encoding keeps spaces or & in the
                    // message from breaking the query string.
                    Response.Redirect(ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(exp.Message));
                }
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load and selection handlers are
            // attached before those events fire.
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

            this.DataGridHistory.SelectedIndexChanged += new System.EventHandler(this.DataGridHistory_SelectedIndexChanged);
            this.DataGridBills.SelectedIndexChanged += new System.EventHandler(this.DataGridBills_SelectedIndexChanged);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
		
        /// <summary>
        /// Copies PJMB, NAME and CJSJ from every DEFAULT_BILLS row into a table with three display
        /// columns, binds it to DataGridBills and returns it. The first column, the bill name, is
        /// the key that DataGridBills_SelectedIndexChanged reads by row index.
        /// </summary>
        private DataTable refreshBillsDataGrid()
        {
            DataTable dtBills=new DataTable("Bills");
            dtBills.Columns.Add("票据名称");
            dtBills.Columns.Add("所属保险公司");
            dtBills.Columns.Add("创建时间");
            string connectionSource=ConfigurationSettings.AppSettings.Get("DBConnectionString");
            OleDbConnection connectionToAccess=new OleDbConnection(connectionSource);
            try
            {
                connectionToAccess.Open();
                string mySqlString="SELECT * FROM DEFAULT_BILLS";
                OleDbCommand commandBills=new OleDbCommand(mySqlString,connectionToAccess);
                OleDbDataReader readerBills=commandBills.ExecuteReader();
                DataRow row;
                while(readerBills.Read())
                {
                    row=dtBills.NewRow();
                    row["票据名称"]=readerBills["PJMB"];
                    row["所属保险公司"]=readerBills["NAME"];
                    row["创建时间"]=readerBills["CJSJ"];
                    dtBills.Rows.Add(row);
                }
                connectionToAccess.Close();

                this.DataGridBills.DataSource=dtBills;
                this.DataGridBills.DataBind();

                return dtBills;
            }
            finally
            {
                // The finally block closes the connection when Open, the query or the binding
                // throws; calling Close on an already closed connection does nothing.
                connectionToAccess.Close(); 
            }
        }

        /// <summary>
        /// Same pattern as refreshBillsDataGrid for DEFAULT_HISTORY: print time (DYSJ) goes in the
        /// first column and bill name (PJMB) in the second. The print time is the key used by
        /// DataGridHistory_SelectedIndexChanged.
        /// </summary>
        private DataTable refreshHistoryDataGrid()
        {
            DataTable dtHistory=new DataTable("History");
            dtHistory.Columns.Add("打印时间");
            dtHistory.Columns.Add("票据名称");

            string connectionSource=ConfigurationSettings.AppSettings.Get("DBConnectionString");
            OleDbConnection connectionToAccess=new OleDbConnection(connectionSource);
            try
            {
                connectionToAccess.Open();
                string mySqlString="SELECT * FROM DEFAULT_HISTORY";
                OleDbCommand commandHistory=new OleDbCommand(mySqlString,connectionToAccess);
                OleDbDataReader readerHistory=commandHistory.ExecuteReader();
                DataRow row;
                while(readerHistory.Read())
                {
                    row=dtHistory.NewRow();
                    row["打印时间"]=readerHistory["DYSJ"];
                    row["票据名称"]=readerHistory["PJMB"];
                    dtHistory.Rows.Add(row);
                }
                connectionToAccess.Close();

                this.DataGridHistory.DataSource=dtHistory;
                this.DataGridHistory.DataBind();

                return dtHistory;
            }
            finally
            {
                connectionToAccess.Close(); 
            }
        }
        public void billSrcUrl_Click(object sender, System.EventArgs e)
        {
            // Sends whatever the last selection stored in billID, with no check on the value.
            Response.Redirect("../pop/printer.aspx?id="+this.billID.Value);
        }
        public void historySrcUrl_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("../pop/history.aspx?id="+this.historyID.Value);
        }

        private void DataGridBills_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The grid's rows are not kept between requests, so the table is reloaded to turn
            // SelectedIndex back into a row. This picks the intended row only while DEFAULT_BILLS
            // returns its rows in the same order as when the grid was shown.
            DataTable dtBills=refreshBillsDataGrid();
            string connectionSource=ConfigurationSettings.AppSettings.Get("DBConnectionString");
            OleDbConnection connectionToAccess=new OleDbConnection(connectionSource);
            try
            {
                connectionToAccess.Open();
                string mySqlString="SELECT PJID FROM PJ WHERE PJMB = ?";
                OleDbCommand commandBills=new OleDbCommand(mySqlString,connectionToAccess);
                // Column 0 is the bill name. OLE DB binds parameters by position, so this value
                // fills the single ? placeholder and the @PJMB name plays no part in the match.
                commandBills.Parameters.AddWithValue("@PJMB",dtBills.Rows[this.DataGridBills.SelectedIndex].ItemArray[0].ToString());
                OleDbDataReader readerBills=commandBills.ExecuteReader();
                // The result of Read is not checked. With no matching PJ row, reading PJID throws
                // and the catch redirects to the error page; with several matches, the first row's
                // ID is kept.
                readerBills.Read();
                this.billID.Value=readerBills["PJID"].ToString();
            }
            catch (Exception exp)
            {
                Response.Redirect(ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(exp.Message));
            }
            finally
            {
                connectionToAccess.Close(); 
            }
        }

        private void DataGridHistory_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reloads the history table for the same reason as the bills handler, with the same
            // row-order requirement.
            DataTable dtHistory=refreshHistoryDataGrid();
            string connectionSource=ConfigurationSettings.AppSettings.Get("DBConnectionString");
            OleDbConnection connectionToAccess=new OleDbConnection(connectionSource);
            try
            {
                connectionToAccess.Open();
                string mySqlString="SELECT DYID FROM DY WHERE DYSJ = ?";
                OleDbCommand commandHistory=new OleDbCommand(mySqlString,connectionToAccess);
                // The first column holds the print time as text. It is parsed back into a DateTime
                // and bound as an OLE DB Date, so the lookup compares dates rather than strings;
                // text that fails to parse throws into the catch.
                commandHistory.Parameters.Add("@DYSJ",OleDbType.Date).Value=Convert.ToDateTime(dtHistory.Rows[this.DataGridHistory.SelectedIndex].ItemArray[0].ToString());
                OleDbDataReader readerHistory=commandHistory.ExecuteReader();
                readerHistory.Read();
                this.historyID.Value=readerHistory["DYID"].ToString();
            }
            catch (Exception exp)
            {
                Response.Redirect(ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(exp.Message));
            }
            finally
            {
                connectionToAccess.Close(); 
            }
        }
    }
}
