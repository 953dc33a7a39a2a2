/*
 * Searches print records in HISTORY_IFRAME by bill name, company and print date range, showing
 * them newest first in a paged DataGrid with total-count and page labels. The filter becomes a
 * shared "from … where …" SQL fragment: FillGrid prefixes it with select * and appends the sort,
 * while countIt prefixes it with count(*). The fragment is kept in ViewState, so paging and page
 * jumps reuse the last searched filter. Selecting a row stores its fourth-cell ID in a hidden
 * field, and the More link redirects to the history popup with it.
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
    /// history 的摘要说明。
    /// </summary>
    public class history : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label Label_Count;
        protected System.Web.UI.WebControls.Label Label_PageCount;
        protected System.Web.UI.WebControls.Label Label_PageNow;
        protected System.Web.UI.WebControls.TextBox tb_PageGo;
        protected System.Web.UI.WebControls.DropDownList ddl_Dep;
        
		protected System.Web.UI.HtmlControls.HtmlInputButton btn_PageGo;
        protected System.Web.UI.WebControls.DataGrid DataGrid_DY;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_Where;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_Sort;
		protected System.Web.UI.WebControls.TextBox tb_DateStart;
        protected System.Web.UI.WebControls.TextBox tb_DateEnd;
        protected System.Web.UI.WebControls.TextBox tb_PJMB;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_ID;
        protected System.Web.UI.WebControls.LinkButton Link_More;
        protected System.Web.UI.HtmlControls.HtmlInputButton btn_Search;

        /// <summary>
        /// FillGrid calls append this so each page lists the latest print time first; countIt does
        /// not use it.
        /// </summary>
        string m_strSortString="  order by DYSJ  desc  ";

        private void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
                firstShow();
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Link_More.Click += new System.EventHandler(this.Link_More_Click);
            this.DataGrid_DY.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.DataGrid_DY_PageIndexChanged);
            this.DataGrid_DY.SelectedIndexChanged += new System.EventHandler(this.DataGrid_DY_SelectedIndexChanged);
            this.btn_Search.ServerClick += new System.EventHandler(this.btn_Search_ServerClick);
            this.btn_PageGo.ServerClick += new System.EventHandler(this.btn_PageGo_ServerClick);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        
        /// <summary>
        /// Runs only on the first request. It fills the company list, sets both dates to today,
        /// builds and stores the filter, then loads page one, the total count and the page labels,
        /// and clears any selected ID. Because both dates are today's, getSqlWhere gets parseable
        /// values here and needs no try.
        /// </summary>
        private void firstShow()
        {
            Bind_ddlDep(ddl_Dep);   
            DateTime dtnow=DateTime.Now;
			tb_DateStart.Text=dtnow.ToShortDateString().Trim();
            tb_DateEnd.Text=dtnow.ToShortDateString().Trim();
			string strWhere=getSqlWhere();
            
			//隐藏Sql
			hidden_Where.Value=strWhere;
			// The paging handlers read the fragment from ViewState, not from the filter boxes, so
			// edits to the boxes take effect only after Search.
			ViewState["Where"]=strWhere;

			//填充数据
			DataGrid_DY.CurrentPageIndex=0;
			FillGrid(DataGrid_DY,strWhere,m_strSortString);
			//绑定数据
			DataGrid_DY.DataBind();

			// The total comes from a separate count(*) over the same fragment; a failed count
			// shows 0.
			string strRowCount=countIt(strWhere).ToString().Trim();
			Label_Count.Text  =   strRowCount;
			ShowGridPageInfo();
			tb_PageGo.Text  =   "";

			//Hidden
			hidden_ID.Value="";
        }

		/// <summary>
		/// Returns the start box re-formatted by DateTime's default ToString, or an empty string
		/// when it does not parse. An empty string later makes getSqlWhere throw.
		/// </summary>
		private string getStartDate()
		{
			string  dtstart=tb_DateStart.Text.Trim();
			try
			{
				dtstart=(Convert.ToDateTime(dtstart.Trim())).ToString().Trim();
			}
			catch
			{
				dtstart="";
			}
			return dtstart.Trim();
		}

		private string getEndDate()
		{
			string dtend=tb_DateEnd.Text.Trim();
			try
			{
				// One day is added so the range ends at the next midnight: an end day D becomes
				// D+1 at 00:00, and DYSJ < D+1 keeps every print made on D.
				dtend=(Convert.ToDateTime(dtend.Trim())).AddDays(1).ToString().Trim();
			}
			catch
			{
				dtend="";
			}

			return dtend.Trim();
		}

        //譬依数据库而构
        private string getSqlWhere()
		{
            // The fragment starts with from so callers can prefix either select * or select
            // count(*).
            string strSql="  from  HISTORY_IFRAME   ";

            //公司名称
            string dep=ddl_Dep.SelectedValue.Trim();

            //票据名称
            string strPJMB=tb_PJMB.Text.Trim();

            //打印日期
            string dtstart=getStartDate().Trim();
            string dtend=getEndDate().Trim();

            // Single quotes in the bill name are doubled for the Access string literal. An empty
            // box gives like '%%', which matches every non-null name.
            strSql=strSql+"   where PJMB like '%"+strPJMB.Trim().Replace("'","''")+"%'  ";
            // The # marks delimit Access date literals. Convert.ToDateTime throws FormatException
            // on the empty string from a failed parse, which btn_Search_ServerClick reports as a
            // bad date format.
            strSql=strSql+"  and DYSJ>=#"+Convert.ToDateTime(dtstart)+"# and DYSJ<#"+Convert.ToDateTime(dtend)+"#   ";

            // "0" is the value of the all item added by Bind_ddlDep and means no company filter.
            if (dep.Trim()!="0")  strSql=strSql+"  and NAME='"+dep.Trim().Replace("'","''")+"'  ";
            
			return strSql;
        }

        /// <summary>
        /// Shows the page count and the 1-based current page; if reading either throws, the labels
        /// keep their previous text.
        /// </summary>
        private void ShowGridPageInfo()
        {
			int Count,PageIndex;
			try 
			{
				Count   =   DataGrid_DY.PageCount;
				PageIndex   =   DataGrid_DY.CurrentPageIndex+1;
			}
			catch
			{
				return;
			}
			Label_PageCount.Text  =   Count.ToString();
			Label_PageNow.Text  =   PageIndex.ToString();
		}


        /// <summary>
        /// If the connection cannot open, the list is left empty, without even the all item.
        /// Otherwise the all item with value "0" comes first, then one item per GS row with the
        /// trimmed NAME as both text and value, and the first item is selected.
        /// </summary>
        public void Bind_ddlDep(System.Web.UI.WebControls.DropDownList ddl)
        {
            ddl.Items.Clear();
            string strcom=" select * from GS";
            String connectionSource=ConfigurationSettings.AppSettings["DBConnectionString"];
            OleDbConnection connectionToAccess=new OleDbConnection();
            connectionToAccess.ConnectionString=connectionSource;
            OleDbCommand cmd=new OleDbCommand(strcom,connectionToAccess);
            OleDbDataAdapter adapt=new OleDbDataAdapter();
            adapt.SelectCommand=cmd;
            DataSet objCODataSet=new DataSet();

            try{connectionToAccess.Open();}
            catch{connectionToAccess.Close();return ;}
            try{adapt.Fill(objCODataSet,"Tyk_zj");}
            finally{connectionToAccess.Close();}
            
            ListItem liAll=new ListItem();
            liAll.Text="全部";
            liAll.Value="0";
            ddl.Items.Add(liAll);

            foreach(DataRow dr in objCODataSet.Tables["Tyk_zj"].Rows)
            {
                string tpN=dr["NAME"].ToString().Trim();//取得公司名称
                ListItem li=new ListItem();
                li.Text=tpN.Trim();
                li.Value=tpN.Trim();
                ddl.Items.Add(li);

            }
            try
            {
                ddl.Items[0].Selected=true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only sets the data source; callers must call DataBind. On a database error the error is
        /// swallowed and the grid's previous DataSource is left in place.
        /// </summary>
        public void FillGrid(System.Web.UI.WebControls.DataGrid Grid,string strWhere,string strSort)
        {
            string strcom=" select *  "+strWhere+" "+strSort+" ";
            String connectionSource=ConfigurationSettings.AppSettings["DBConnectionString"];
            OleDbConnection connectionToAccess=new OleDbConnection();
            
            connectionToAccess.ConnectionString=connectionSource;//url表示的是你的access数据库文件的路径
            OleDbCommand cmd=new OleDbCommand(strcom,connectionToAccess);

            OleDbDataAdapter adapt=new OleDbDataAdapter();
            adapt.SelectCommand=cmd;
            DataSet objCODataSet=new DataSet();
            
            try
            {
                connectionToAccess.Open();	
                adapt.Fill(objCODataSet,"Tyk_zj");
            }
            catch
            {
                connectionToAccess.Close();
                return ; 
            }
            connectionToAccess.Close();
            Grid.DataSource=objCODataSet.Tables["Tyk_zj"];
        }//公用

        /// <summary>
        /// Runs count(*) over the given fragment and returns 0 if the query fails.
        /// </summary>
        public int countIt(string strSql)
		{
			int intCount=0;
			string strCount="0";
			string strC=" select count(*) "+strSql+" ";
											
			String connectionSource=ConfigurationSettings.AppSettings["DBConnectionString"];
			OleDbConnection connectionToAccess=new OleDbConnection();
			connectionToAccess.ConnectionString=connectionSource;//url表示的是你的access数据库文件的路径
			OleDbCommand cmd=new OleDbCommand(strC,connectionToAccess);
			
			try
			{
				connectionToAccess.Open();	
				strCount=cmd.ExecuteScalar().ToString().Trim();
			}
			catch
			{
				connectionToAccess.Close();
				return intCount;
			}
			connectionToAccess.Close();
			intCount=Convert.ToInt32(strCount.Trim());

			return intCount;
		}

        private void DataGrid_DY_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            // Uses the fragment saved by the last search, not the current filter boxes.
            string strWhere=Convert.ToString(ViewState["Where"]);
            string strSort=m_strSortString;
            DataGrid_DY.CurrentPageIndex=e.NewPageIndex;
            FillGrid(DataGrid_DY,strWhere,strSort);
            DataGrid_DY.DataBind();

            ShowGridPageInfo();
			// After rebinding, the hidden ID is refreshed from whatever row is still selected.
			SetHiddenValue();
        }

        private void btn_Search_ServerClick(object sender, System.EventArgs e)
        {
			string strWhere;
			try
			{
				// Bad dates make getSqlWhere throw; the alert is written into the response, and
				// the stored filter and grid stay as they were.
				strWhere=getSqlWhere();
			}
			catch
			{
				string strW="日期格式不正确!";
				Response.Write("<script language=JavaScript>alert('"+strW+" ')</script>");
				return;
			}
			//隐藏Sql
			hidden_Where.Value=strWhere;
			ViewState["Where"]=strWhere;

            //填充数据
            DataGrid_DY.CurrentPageIndex=0;
            // A new search always starts from the first page.
            FillGrid(DataGrid_DY,strWhere,m_strSortString);

            DataGrid_DY.DataBind();

            string strRowCount=countIt(strWhere).ToString().Trim();
            Label_Count.Text  =   strRowCount;
            ShowGridPageInfo();
			SetHiddenValue();
        }

		private void btn_PageGo_ServerClick(object sender, System.EventArgs e)
        {
			int PageStart   =   DataGrid_DY.CurrentPageIndex;//当前的页面位置
			string strPage  =   tb_PageGo.Text.Trim();

			int PageGoValue;
			try
			{
				// The box is 1-based: entering 3 gives page index 2. Non-numeric or empty input
				// shows the alert and leaves the grid unchanged.
				PageGoValue=Convert.ToInt32(strPage.Trim())-1;
			}
			catch
			{
				//记录高级Alert 输出
				string strW="该页不存在!";
				Response.Write("<script language=JavaScript>alert('"+strW+" ')</script>");
				return;
			}
									

			//取得历史纪录
			string strWhere=Convert.ToString(ViewState["Where"]);
			string strSort=m_strSortString;
			
			try
			{
				DataGrid_DY.CurrentPageIndex   =   PageGoValue;
				FillGrid(DataGrid_DY,strWhere,strSort);	
				DataGrid_DY.DataBind();
				// Mono's DataGrid shows a page past the last one empty, where .NET's throws: throw as .NET does.
				if(DataGrid_DY.CurrentPageIndex>=DataGrid_DY.PageCount) throw new HttpException("Invalid CurrentPageIndex value.");
			}
			catch
			{
				// For an out-of-range page, such as 0 or one past the last, the previous page
				// index is restored and the grid rebound before the alert.
				DataGrid_DY.CurrentPageIndex   =   PageStart;
				FillGrid(DataGrid_DY,strWhere,m_strSortString);
				DataGrid_DY.DataBind();
				//记录高级Alert 输出
				string strW="该页不存在!";
				Response.Write("<script language=JavaScript>alert('"+strW+" ')</script>");
			}
			finally
			{
				// Runs on both the success and failure paths, so the labels and hidden ID follow
				// the page actually shown.
				ShowGridPageInfo();
				SetHiddenValue();
			}
        }

		private void DataGrid_DY_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			// Cells[3], the fourth grid column, holds the record ID that Link_More_Click passes to
			// the popup.
			string strItemID=DataGrid_DY.SelectedItem.Cells[3].Text.Trim();

			hidden_ID.Value=strItemID.Trim();
        }

		/// <summary>
		/// After a rebind SelectedItem may be null; the resulting exception clears the hidden ID
		/// instead of leaving an old one.
		/// </summary>
		private void SetHiddenValue()
		{
			try
			{
				string strID=DataGrid_DY.SelectedItem.Cells[3].Text.Trim();
				hidden_ID.Value=strID.Trim();
			}
			catch
			{
				hidden_ID.Value="";
			}
		}

		public void Link_More_Click(object sender, System.EventArgs e)
		{
			string strID=hidden_ID.Value.Trim();
			// The ID is passed as stored; with no row selected it is empty.
			Response.Redirect("../pop/history.aspx?id="+strID.Trim());
		}
    }
}
