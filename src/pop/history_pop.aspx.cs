/*
 * Shows the print entries of one print record from HISTORY_POP, lets the user filter and page
 * them, and marks entries as voided, either one at a time or across a numeric range of KPPZ codes.
 * Every request first reads and normalises the record id; the first load then builds a WHERE
 * fragment. That fragment is kept in ViewState so that later paging and refreshes reuse the last
 * search instead of the current box contents. The shared history object fills the grid and counts
 * rows. After each rebind, ShowGridPageInfo refreshes the page labels and SetHiddenValue copies
 * the selected row into the hidden fields that the single-void handler reads.
 */
namespace WebBillPrinter.pop
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;

	/// <summary>
	///		[历史打印信息查询界面之POP 窗口]的摘要说明。
	/// </summary>
	public class history_pop : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DropDownList ddl_ZF;
		protected System.Web.UI.WebControls.TextBox tb_KPPZ;
		protected System.Web.UI.WebControls.TextBox tb_BXDH;
		protected System.Web.UI.HtmlControls.HtmlInputButton btn_Search;
		protected System.Web.UI.WebControls.DataGrid DataGrid_DY;
		protected System.Web.UI.WebControls.Label Label_Count;
		protected System.Web.UI.WebControls.Label Label_PageNow;
		protected System.Web.UI.WebControls.Label Label_PageCount;
		protected System.Web.UI.WebControls.TextBox tb_PageGo;
		protected System.Web.UI.HtmlControls.HtmlInputButton btn_PageGo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_Where;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_Sort;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_KPPZ;
		protected System.Web.UI.HtmlControls.HtmlInputHidden hidden_ID;
		protected System.Web.UI.WebControls.LinkButton Link_Delete;
		protected System.Web.UI.WebControls.Label L_PJMB;
		protected System.Web.UI.WebControls.Label L_NAME;
		protected System.Web.UI.WebControls.Label L_DYSJ;
		protected System.Web.UI.WebControls.TextBox tb_StartKP;
		protected System.Web.UI.WebControls.TextBox tb_EndKP;
		protected System.Web.UI.WebControls.LinkButton Link_DelMany;

		#region 私有数据
		/// <summary>
		/// Starts with spaces so it can be appended straight after the WHERE fragment from
		/// getSqlWhere.
		/// </summary>
		private string m_strSortString = "  order by KPPZ";
		/// <summary>
		/// Set on every request by GetPageSess; holds digits only, because it is the text of a
		/// parsed long.
		/// </summary>
		private string m_strDYID = "";
		/// <summary>
		/// Used only for its FillGrid and countIt helpers, which take the grid plus the WHERE and
		/// sort fragments built here.
		/// </summary>
		private WebBillPrinter.pages.history his = new WebBillPrinter.pages.history();
		#endregion

		#region Web 窗体页面显示函数
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用于设置页面的用户代码
			GetPageSess();
			// Filters, header labels and the grid are built only on the first load; postbacks rely
			// on view state and the event handlers below.
			if (!this.Page.IsPostBack) firstShow();
		}
		#endregion
			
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
		///		设计器支持所需的方法 - 不要使用
		///		代码编辑器修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Link_Delete.Click += new System.EventHandler(this.Link_Delete_Click);
			this.Link_DelMany.Click += new System.EventHandler(this.Link_DelMany_Click);
			this.DataGrid_DY.PageIndexChanged += new DataGridPageChangedEventHandler(this.DataGrid_DY_PageIndexChanged);
			this.DataGrid_DY.SelectedIndexChanged += new System.EventHandler(this.DataGrid_DY_SelectedIndexChanged);
			this.btn_Search.ServerClick += new System.EventHandler(this.btn_Search_ServerClick);
			this.btn_PageGo.ServerClick += new System.EventHandler(this.btn_PageGo_ServerClick);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 获取显示页面的数据函数
		/// <summary>
		/// 获取页面参数中的打印记录号
		/// </summary>
		private void GetPageSess()
		{
			try
			{
				// A missing "id" makes Trim throw, and non-numeric text makes ToInt64 throw; both
				// send the user back to the history list. The round trip normalises the value, so
				// " 0042 " becomes "42".
				m_strDYID = Convert.ToInt64(this.Page.Request.QueryString["id"].Trim()).ToString();
			}
			catch
			{this.Response.Redirect("../pages/history.aspx");}
		}
		#endregion

		#region 显示页面
		private void firstShow()
		{
			//显示基础信息
			ShowBaseInfo(m_strDYID.Trim());
			//初始化查询条件
			tb_KPPZ.Text = "";
			tb_BXDH.Text = "";
			//设置传递隐藏变量为0
			this.hidden_ID.Value = "";
			this.hidden_KPPZ.Value = "";
			//设置转向页面组件为空
			this.tb_PageGo.Text = "";
			//加载全部数据
			string strWhere;
			// At first load the boxes were just cleared, so the result depends only on DYID and
			// the default ZF selection.
			strWhere = this.getSqlWhere();
			//设置传递隐藏变量Where值
			this.hidden_Where.Value = strWhere;
			// The ViewState copy is what GetCurrentWhere reads on postbacks; hidden_Where is only
			// a page-visible copy.
			this.ViewState["Where"] = strWhere;
			//显示页面标记为页头
			this.DataGrid_DY.CurrentPageIndex = 0;
			//显示查询结果
			his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
			this.DataGrid_DY.DataBind();
			//显示当前的查询结果总记录数
			string strRowCount = his.countIt(strWhere).ToString().Trim();
			// Counted with the same WHERE fragment, so this is the total for the filter, not the
			// number of rows on the current page.
			this.Label_Count.Text = strRowCount;
			//显示页面
			this.ShowGridPageInfo();
			//清空转向页面解释
			this.tb_PageGo.Text = "";
		}

		/// <summary>
		/// 显示表头信息
		/// </summary>
		/// <param name="strID"></param>
		private void ShowBaseInfo(string strID)
		{
			//L_PJMB ;L_NAME ;L_DYSJ
			L_PJMB.Text = this.GetOneItemFromOneTable("DYID","HISTORY_IFRAME","PJMB",this.m_strDYID.Trim()).Trim();
			// Each label runs its own query and connection; a failed lookup leaves that label
			// empty.
			L_NAME.Text = this.GetOneItemFromOneTable("DYID","HISTORY_IFRAME","NAME",this.m_strDYID.Trim()).Trim();
			L_DYSJ.Text = this.GetOneItemFromOneTable("DYID","HISTORY_IFRAME","DYSJ",this.m_strDYID.Trim()).Trim();
		}

		/// <summary>
		/// 构建数据库检索条件语句
		/// </summary>
		/// <returns></returns>
		private string getSqlWhere()
		{
			string strReturn;
			// Starts with "from" so the helpers can put their own select list in front; the
			// padding spaces keep tokens apart when pieces are joined.
			strReturn = "  from  HISTORY_POP   " ;
			strReturn = strReturn + "   where DYID" + "=" + this.m_strDYID.Trim()  + "  "; 		//先添加子查询条件
			string strZFSM = this.ddl_ZF.SelectedValue.ToLower().Trim();
			string strKPPZ = this.tb_KPPZ.Text.Trim();
			string strBXDH = this.tb_BXDH.Text.Trim();
			// The dropdown value is lower-cased before comparing, so "ALL" also means no ZFSM
			// filter. Any other value is inserted lower-cased.
			if(strZFSM.Trim() != "all")
				strReturn = strReturn + "  and ZFSM='" + strZFSM.Trim().Replace("'","''") + "'" + "  "; 
			// The pattern has only a leading %, so it matches codes that end with the typed text.
			// For example, "123" matches "0000000123".
			if(strKPPZ.Trim() != "")
				strReturn = strReturn + "  and KPPZ like '%" + strKPPZ.Trim().Replace("'","''") + "'" + "  "; 
			if(strBXDH.Trim() != "")
				strReturn = strReturn + "  and BXDH " + " = '" + strBXDH.Trim().Replace("'","''") + "'" + "  "; 

			// Example for DYID 42, ZF "all", KPPZ "12", BXDH empty: "  from  HISTORY_POP
			// where DYID=42    and KPPZ like '%12'  ".
			return strReturn;
		}

		/// <summary>
		/// 获取当前查询所用的检索条件语句
		/// </summary>
		/// <returns></returns>
		private string GetCurrentWhere()
		{
			// Null only when no search was stored in view state; in that case the fragment is
			// rebuilt from the current filter controls.
			object objWhere = this.ViewState["Where"];
			if(objWhere == null)
				return this.getSqlWhere();
			return (string)objWhere;
		}

		/// <summary>
		/// 显示当前的页头页尾
		/// </summary>
		private void ShowGridPageInfo()
		{
			int PageNow,PageCount;
			// If reading the grid fails, the labels keep their previous values.
			try
			{
				PageCount = this.DataGrid_DY.PageCount;						//当前DataGrid总页数 
				// CurrentPageIndex is zero-based; add one for display.
				PageNow = this.DataGrid_DY.CurrentPageIndex+1;				//当前DataGrid页序号
			}
			catch
			{return;}
			this.Label_PageCount.Text = PageCount.ToString();
			this.Label_PageNow.Text = PageNow.ToString();
		}

		/// <summary>
		/// 获取指定表条件指定项目的值
		/// 适合涉及一张物理表
		/// </summary>
		/// <param name="strK">条件字段名称</param>
		/// <param name="strTable">参数表名称</param>
		/// <param name="strItem">项目名称</param>
		/// <param name="strPara">条件参数</param>
		/// <returns></returns>
		public string GetOneItemFromOneTable(string strK,string strTable,string strItem ,string strPara)
		{
			string strReturn = "";
			string strSql;
			string strConn;
			OleDbConnection myOleCon;
			OleDbCommand myOleCmd;

			// strPara is inserted without quotes, so it must be numeric text. The callers here
			// pass m_strDYID.
			strSql =	 " select  "  + strItem + "  from  "  + strTable + "  " ;
			strSql = strSql  + "  where  "  + strK + " ="  + strPara.Trim() + "  " ;
			strConn = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionString"];
			myOleCon = new OleDbConnection();
			myOleCon.ConnectionString = strConn;
			myOleCmd = new OleDbCommand(strSql,myOleCon);
			try
			{
				myOleCon.Open();
				// With no matching row, ExecuteScalar gives null and ToString throws. The catch
				// then returns "", the same result as any database failure.
				strReturn  = myOleCmd.ExecuteScalar().ToString().Trim();
			}
			catch
			{
				myOleCon.Close();
				return ""; 
			}
			myOleCon.Close();
			return strReturn.Trim();
		}
		/// <summary>
		/// 将数据库的true和false转换成中文字符显示的函数
		/// </summary>
		/// <param name="strPara"></param>
		/// <returns></returns>
		public string GetZFTrueFalseToChn(string strPara)
		{
			string strReturn = "";
			// Maps the ZFID codes written by the void handlers: 2 becomes the voided text, 1 the
			// not-voided text, and anything else an empty string.
			if(strPara.ToLower().Trim() == "2") strReturn = "已作废";
			else if(strPara.ToLower().Trim() == "1") strReturn = "未作废";
			else
				strReturn = "";
			return strReturn.Trim();
		}
		#endregion
		
		#region DataGrid 事件
		private void DataGrid_DY_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			//检索数据显示
			string strWhere;
			string strSort;
			strWhere = this.GetCurrentWhere();
			strSort = this.m_strSortString;
			// Set before FillGrid so the grid binds the requested page and not the old one.
			this.DataGrid_DY.CurrentPageIndex = e.NewPageIndex;
			this.his.FillGrid(this.DataGrid_DY,strWhere,strSort);
			this.DataGrid_DY.DataBind();
			//设置DataGrid 页面信息
			this.ShowGridPageInfo();
			//重设跳转和DataGrid 中选择 状态
			this.SetHiddenValue();
		}
		#endregion

		#region 查询事件
		private void btn_Search_ServerClick(object sender, System.EventArgs e)
		{
			//获取查询条件
			string strWhere;
			// A search replaces the stored fragment with one built from the current boxes. The
			// page goes back to 0 because the old index may exceed the new page count.
			strWhere = this.getSqlWhere();
			//设置传递隐藏变量Where值
			this.hidden_Where.Value = strWhere;
			this.ViewState["Where"] = strWhere;
			//显示页面标记为页头
			this.DataGrid_DY.CurrentPageIndex = 0;
			//显示查询结果
			his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
			this.DataGrid_DY.DataBind();
			//显示当前的查询结果总记录数
			string strRowCount = his.countIt(strWhere).ToString().Trim();
			this.Label_Count.Text = strRowCount;
			//显示页面
			this.ShowGridPageInfo();
			//重设跳转和DataGrid 中选择 状态
			this.SetHiddenValue();
		}
		#endregion

		#region 页面跳转数据显示函数
		private void btn_PageGo_ServerClick(object sender, System.EventArgs e)
		{
			// Saved so a page number that cannot be shown can be rolled back.
			int OldPageIndex = this.DataGrid_DY.CurrentPageIndex;

			string PageGoString = tb_PageGo.Text.Trim();
			int PageGoValue;
			string strPagGo;
			
			// The box is 1-based; empty or non-numeric text shows an alert and returns without
			// rebinding.
			try
			{PageGoValue = Convert.ToInt32(PageGoString.Trim()) - 1;}
			catch
			{ 
				strPagGo = "该页不存在!";
				this.Response.Write("<script language=JavaScript>alert('" + strPagGo +" ')</script>");
				return;
			}
			//检索数据显示
			string strWhere;
			string strSort;
			strWhere = this.GetCurrentWhere();
			strSort = this.m_strSortString;
			try
			{
				// Negative or too-large indexes fail inside this try. For example, with 3 pages,
				// input "5" gives index 4, which is at least PageCount, so the catch restores the
				// old page.
				this.DataGrid_DY.CurrentPageIndex = PageGoValue;
				this.his.FillGrid(this.DataGrid_DY,strWhere,strSort);
				this.DataGrid_DY.DataBind();
				// Mono's DataGrid shows a page past the last one empty, where .NET's throws: throw as .NET does.
				if(this.DataGrid_DY.CurrentPageIndex>=this.DataGrid_DY.PageCount) throw new HttpException("Invalid CurrentPageIndex value.");
			}
			catch
			{
				this.DataGrid_DY.CurrentPageIndex = OldPageIndex;
				this.his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
				this.DataGrid_DY.DataBind();
				strPagGo = "该页不存在!";
				this.Response.Write("<script language=JavaScript>alert('" + strPagGo +" ')</script>");
			}
			finally
			{
				//设置DataGrid 页面信息
				this.ShowGridPageInfo();
				//重设跳转和DataGrid 中选择 状态
				this.SetHiddenValue();
			}
		}
		#endregion

		#region DataGrid 中选择 状态控制函数
		private void DataGrid_DY_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Selecting a row only refreshes the hidden fields; the void itself is a separate
			// postback.
			this.SetHiddenValue();
		}
		/// <summary>
		/// 设置隐藏域中的凭证号和ID
		/// </summary>
		private void SetHiddenValue()
		{
			try
			{
				string strKPPZ;
				string strID;
				// Depends on the grid's column order, with cell 5 as KPPZ and cell 4 as DYID.
				// Reordering the grid columns changes what gets voided.
				strKPPZ = this.DataGrid_DY.SelectedItem.Cells[5].Text.Trim();	//获取选中行中的凭证号
				strID = this.DataGrid_DY.SelectedItem.Cells[4].Text.Trim();		//获取选中行中的打印记录号
				this.hidden_KPPZ.Value = strKPPZ.Trim();
				this.hidden_ID.Value = strID.Trim();
			}
			catch
			{			//DataGrid.SelectedItem 不存在时出异常
				this.hidden_ID.Value = "";
				this.hidden_KPPZ.Value = "";
			}
		}
		#endregion

		#region 删除选中凭证操作函数
		/// <summary>
		/// 删除操作按钮操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Link_Delete_Click(Object sender, EventArgs e)
		{
			string strID;									//待删除的选中记录的DYID
			string strKPPZ;									//待删除的选中记录的KPPZ
			DateTime ZFSJ=System.DateTime.Now;				//作废时间
			//操作前的设置
			int OldPageIndex = this.DataGrid_DY.CurrentPageIndex;		//作废操作前的页面PgIndex值
			//开始作废过程
			strID   = this.hidden_ID.Value.Trim();		//获取传递的参数DYID值
			strKPPZ = this.hidden_KPPZ.Value.Trim();		//获取传递的参数KPPZ值
			// An empty hidden_ID, meaning no row is selected, also fails this check and redirects.
			if(strID.Trim() != this.m_strDYID.Trim()) 
				this.Response.Redirect("../pages/error.aspx?msg=页面参数与选取的票据不符,作废操作无效!");	//比较操作表头和操作记录所属批次,不符合则无效
			else
			{
				// The time is written as a text literal in the server's default DateTime format.
				string strSql = "  update PER set ZFID=2, ZFSJ='" + ZFSJ.ToString().Trim() + "'   " ;	//刷新操作
				strSql = strSql + "  where  DYID" + "=" + this.m_strDYID.Trim()  + "  "; 				//DYID记录号待定
				// The ZFID=1 condition limits the update to entries not yet voided, so voiding the
				// same entry twice changes nothing the second time.
				strSql = strSql + "  and  KPPZ='" + strKPPZ.Trim().Replace("'","''") + "' and ZFID=1 " + "  ";  			//凭证号待定

				// Only a database error counts as failure; an update that matches no row still
				// returns true.
				if(this.DBWork(strSql))
				{ //数据库操作成功
					//检索数据显示
					string strWhere;
					string strSort;
					strWhere = this.GetCurrentWhere();
					strSort = this.m_strSortString;
					try
					{
						// Stays on the page shown before the void. If rebinding there throws, the
						// catch drops back one page, or to page 0.
						this.DataGrid_DY.CurrentPageIndex = OldPageIndex;
						this.his.FillGrid(this.DataGrid_DY,strWhere,strSort);
						this.DataGrid_DY.DataBind();
					}
					catch
					{
						if(OldPageIndex >0)
							this.DataGrid_DY.CurrentPageIndex = OldPageIndex - 1;
						else
							this.DataGrid_DY.CurrentPageIndex = 0;
						this.his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
						this.DataGrid_DY.DataBind();
					}
					finally
					{
						//设置DataGrid 页面信息
						this.ShowGridPageInfo();
						//重设跳转和DataGrid 中选择 状态
						this.SetHiddenValue();
					}
				}
				else
				{//数据库操作失败
					this.Response.Redirect("../pages/error.aspx?msg=数据库连接失败,操作已被取消!");
				}
			}
		}

		#endregion

		#region 数据库操作函数
		/// <summary>
		/// 作废操作专用数据库操作函数
		/// </summary>
		/// <param name="strSql"></param>
		/// <returns></returns>
		public bool DBWork(string strSql)
		{
			// Opens and closes its own connection per call. Any exception during open or execute
			// is reported as false, not thrown.
			string  strCmd = " " + strSql + " ";
			string strConn = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionString"];

			OleDbConnection myOleCon;
			OleDbCommand myOleCmd;
			myOleCon = new OleDbConnection();
			myOleCon.ConnectionString = strConn;
			myOleCmd = new OleDbCommand(strCmd,myOleCon);

			try
			{
				myOleCon.Open();
				myOleCmd.ExecuteNonQuery();
			}
			catch
			{
				myOleCon.Close();
				return false;
			}
			myOleCon.Close();
			return true;
		}
		#endregion

		#region 批量作废函数
		/// <summary>
		/// 批量删除的按钮函数
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Link_DelMany_Click(Object sender, EventArgs e)
		{
			// Both bounds must be plain non-negative integers; the codes they produce are matched
			// as 10-digit zero-padded text.
			string strStartKP = this.tb_StartKP.Text.Trim();		//起始批量开票凭证号
			string strEndKP   = this.tb_EndKP.Text.Trim();		//结束批量开票凭证号
			DateTime ZFSJ=System.DateTime.Now;								//作废时间
			//操作前的设置
			int OldPageIndex = this.DataGrid_DY.CurrentPageIndex;			//作废操作前的页面PgIndex值
			//转换数据格式以便循环次数使用
			UInt64 uintStartKP=0;
			UInt64 uintEndKP=0;
			UInt64 uintLoop=0;
			try
			{
				// Empty, negative or non-numeric text throws here and redirects with the input
				// error.
				uintStartKP = Convert.ToUInt64(strStartKP);					//纯数字转换验证操作
				uintEndKP   = Convert.ToUInt64(strEndKP);
				// Unsigned subtraction cannot go below zero, so the check after this try rejects
				// end < start before the loop uses the count. Example: start 5 and end 7 give
				// uintLoop 2, and the loop runs for i = 0, 1, 2, covering 3 codes.
				uintLoop    = uintEndKP - uintStartKP;						//批量删除循环次数统计
			}
			catch
			{this.Response.Redirect("../pages/error.aspx?msg=操作失败!输入的票据号错误!"); }
			if(uintEndKP<uintStartKP) this.Response.Redirect("../pages/error.aspx?msg=操作失败!起始开票凭证号必须小于等于结束开票凭证号!");
			//开始批量作废过程
			//加入数据库操作
			string strCon = System.Configuration.ConfigurationSettings.AppSettings["DBConnectionString"];		//连接数据库
			OleDbConnection myOleCon;
			OleDbCommand myOleCmd;	
			OleDbTransaction myOletan;
			string strWork = "  ";
			myOleCon = new OleDbConnection();
			myOleCon.ConnectionString = strCon;
			myOleCmd = new OleDbCommand(strWork,myOleCon);
			myOleCmd.Connection=myOleCon;
			try{myOleCon.Open();}
			catch
			{
				myOleCon.Close();
				this.Response.Redirect("../pages/error.aspx?msg=操作失败!数据库连接失败!");
			}
			// All updates share one transaction, so either every code in the range is voided or
			// none is.
			myOletan=myOleCon.BeginTransaction();

			myOleCmd.Transaction=myOletan;
			try
			{
				//循环处理
				for(ulong i=0;i<=uintLoop;i++)
				{
					UInt64 OPKPZ=uintStartKP+i;											//开票凭证号操作值
					// For example, 123 becomes "0000000123". Numbers longer than 10 digits are not
					// padded or cut.
					string opKPZ=OPKPZ.ToString().Trim().PadLeft(10,'0');				//开票凭证号SQL操作字符串
					string strSql = " update PER set ZFID=2, ZFSJ='" + ZFSJ.ToString().Trim() + "'   " ;	//刷新操作
					// Same condition as the single void: this record's DYID and still not voided.
					// Codes with no matching row affect no rows and do not stop the loop.
					strSql = strSql + "  where (((PER.ZFID)=1) AND ((PER.DYID)=" + this.m_strDYID.Trim() 
						+") AND ((PER.KPPZ)='" + opKPZ.Trim() +"'))  ";		//SQL作废条件语句
					myOleCmd.CommandText=strSql;									//进行该凭证号的作废操作
					myOleCmd.ExecuteNonQuery();
				}
				myOletan.Commit();												//成功提交操作
			}
			catch(Exception w)
			{
				// Any failing statement undoes the updates already run in this batch.
				myOletan.Rollback();											//有一次不成功,则放弃全部操作
				myOleCon.Close();
				this.Response.Redirect("../pages/error.aspx?msg=操作失败!" + Server.UrlEncode(w.Message) );
			}
			myOleCon.Close();
			//处理作废后显示集合
			//检索数据显示
			string strWhere;
			strWhere = this.GetCurrentWhere();
			try
			{
				// Same refresh as the single void: keep the old page, and fall back one page if
				// rebinding fails.
				this.DataGrid_DY.CurrentPageIndex = OldPageIndex;
				this.his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
				this.DataGrid_DY.DataBind();
			}
			catch
			{
				if(OldPageIndex >0)
					this.DataGrid_DY.CurrentPageIndex = OldPageIndex - 1;
				else
					this.DataGrid_DY.CurrentPageIndex = 0;
				this.his.FillGrid(this.DataGrid_DY,strWhere,this.m_strSortString);
				this.DataGrid_DY.DataBind();
			}
			finally
			{
				//设置DataGrid 页面信息
				this.ShowGridPageInfo();
				//重设跳转和DataGrid 中选择 状态
				this.SetHiddenValue();
			}
		}
		#endregion
}
}
