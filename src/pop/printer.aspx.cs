/*
 * Prepares the print page for one bill template and records each completed print. On first load it
 * reads the template's PJMB, CJSJ and NAME. It gathers the not-yet-voided KPPZ values and the BXDH
 * values already used under the template's GS into pipe-separated hidden fields. It proposes the
 * next BXDH after the largest one and fills hidden fields with the ini path, print method and
 * configured service settings. OcxAfterPrint_Click inserts a DY row, reads its identity on the
 * same connection, and then inserts one PER row per printed KPPZ with consecutive BXDH values from
 * getNextString. PrintMethod switches the range fields between batch and single mode.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;

namespace WebBillPrinter.pop
{
	/// <summary>
	/// printer 的摘要说明。
	/// </summary>
	public class printer : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.LinkButton Rename;

		protected System.Web.UI.HtmlControls.HtmlInputHidden billID;
		protected System.Web.UI.HtmlControls.HtmlInputHidden ocxPath;
		protected System.Web.UI.HtmlControls.HtmlInputHidden ocxMethod;
		protected System.Web.UI.WebControls.Label PJMB;
		protected System.Web.UI.WebControls.LinkButton OcxAfterPrint;
		protected System.Web.UI.HtmlControls.HtmlInputText ocxPageHeight;
		protected System.Web.UI.HtmlControls.HtmlInputText ocxPageWidth;
		protected System.Web.UI.HtmlControls.HtmlInputHidden WebServiceAddress;
		protected System.Web.UI.HtmlControls.HtmlInputHidden WebServiceInterval;
		protected System.Web.UI.WebControls.Label NAME;
		protected System.Web.UI.WebControls.Label CJSJ;
		protected System.Web.UI.WebControls.DropDownList PrintMethod;
		protected System.Web.UI.WebControls.Label KPPZFrom;
		protected System.Web.UI.WebControls.Label KPPZEnd;
		protected System.Web.UI.WebControls.Label BXDHFrom;
		protected System.Web.UI.WebControls.Label BXDHEnd;
		protected System.Web.UI.HtmlControls.HtmlInputText KPPZ1;
		protected System.Web.UI.HtmlControls.HtmlInputText KPPZ2;
		protected System.Web.UI.HtmlControls.HtmlInputText BXDH1;
		protected System.Web.UI.HtmlControls.HtmlInputText BXDH2;
		protected System.Web.UI.HtmlControls.HtmlGenericControl ocxInfo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden yx_KPPZ;
		protected System.Web.UI.HtmlControls.HtmlInputHidden KPPZ;
		protected System.Web.UI.HtmlControls.HtmlInputHidden yx_BXDH;
		protected System.Web.UI.HtmlControls.HtmlInputHidden BXDH;
		protected System.Web.UI.HtmlControls.HtmlInputHidden WebPrinterCodeBaseUrl;

		#region Web 窗体设计器生成的代码
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack){
				#region 初始化打印页面
				// Takes the first query string value whatever its key, parsed as a 16-bit integer;
				// this parsed number is what enters the SQL below. It is parsed before any try
				// block.
				int PJ_ID=Convert.ToInt16(Request.QueryString[0]);

				this.billID.Value=PJ_ID.ToString();
				#region 初始化票据模板、名称和创建时间
				string strConn=System.Configuration.ConfigurationSettings.AppSettings.Get("DBConnectionString");

				OleDbConnection SqlCon;
				SqlCon=new OleDbConnection(strConn);
				// One connection object is reused and opened and closed around each of the four
				// queries below.
				SqlCon.Open();
				try{
					String strSql="SELECT * FROM DEFAULT_BILLS WHERE PJID = " + PJ_ID;
					OleDbCommand SqlCmd=new OleDbCommand(strSql,SqlCon);
					OleDbDataReader SqlDr=SqlCmd.ExecuteReader();
					
					// The return value of Read is not checked; with no DEFAULT_BILLS row, the
					// column read throws and the catch redirects with the message.
					SqlDr.Read();
					this.PJMB.Text=SqlDr["PJMB"].ToString();
					this.CJSJ.Text=SqlDr["CJSJ"].ToString();
					this.NAME.Text=SqlDr["NAME"].ToString();					
				}
				catch(Exception Ex){
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				finally{SqlCon.Close();}
				//更新打印页面的数据
				#endregion
				#region 初始化未作废的凭证编号数据
				SqlCon.Open();
				try{
					string KPPZs="";
					// Takes KPPZ from every PER row with ZFID 1, across all print records and
					// templates.
					String strSql="SELECT DISTINCT KPPZ FROM PER WHERE ZFID = 1";
					OleDbCommand SqlCmd=new OleDbCommand(strSql,SqlCon);
					OleDbDataReader SqlDr=SqlCmd.ExecuteReader();
					
					while(SqlDr.Read()){
						// Each value is followed by a bar, so two codes give "A|B|".
						KPPZs=KPPZs+SqlDr["KPPZ"].ToString()+"|";
					}
					yx_KPPZ.Value=KPPZs;
				}
				catch(Exception Ex){
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				finally{SqlCon.Close();}
				//读入未作废的凭证编号数据
				#endregion
				#region 初始化已发行的保险单号编号
				SqlCon.Open();
				try{
					string BXDHs="";
					// The subquery picks the GS of this template, so the list covers BXDH values
					// printed under any template of that GS.
					String strSql="SELECT DISTINCT PER.BXDH FROM (GS INNER JOIN PJ ON GS.GSID = PJ.GSID) INNER JOIN (DY INNER JOIN PER ON DY.DYID = PER.DYID) ON PJ.PJID = DY.PJID WHERE (([PJ].[GSID]=[GS].[GSID]) AND ([GS].[GSID]=(SELECT TOP 1 GS.GSID FROM GS,PJ WHERE GS.GSID = PJ.GSID AND PJ.PJID = "+this.billID.Value+")))";
					OleDbCommand SqlCmd=new OleDbCommand(strSql,SqlCon);
					OleDbDataReader SqlDr=SqlCmd.ExecuteReader();
					
					while(SqlDr.Read()){
						BXDHs=BXDHs+SqlDr["BXDH"].ToString()+"|";
					}
					yx_BXDH.Value=BXDHs;
				}
				catch(Exception Ex){
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				finally{SqlCon.Close();}
				//读入已发行的保险单编号数据
				#endregion
				#region 初始化打印页面的保险单编号数据
				SqlCon.Open();
				try{
					String strSql="SELECT MAX(PER.BXDH) AS MAX_VALUE FROM (GS INNER JOIN PJ ON GS.GSID = PJ.GSID) INNER JOIN (DY INNER JOIN PER ON DY.DYID = PER.DYID) ON PJ.PJID = DY.PJID WHERE (([PJ].[GSID]=[GS].[GSID]) AND ([GS].[GSID]=(SELECT TOP 1 GS.GSID FROM GS,PJ WHERE GS.GSID = PJ.GSID AND PJ.PJID = "+this.billID.Value+")))";
					OleDbCommand SqlCmd=new OleDbCommand(strSql,SqlCon);
					OleDbDataReader SqlDr=SqlCmd.ExecuteReader();
					
					SqlDr.Read();
					// An empty maximum, meaning nothing has been issued yet, leaves BXDH1
					// unchanged. Otherwise the proposal is the successor, so "0099" gives "0100".
					if(SqlDr["MAX_VALUE"].ToString()!="")
						this.BXDH1.Value=getNextString(SqlDr["MAX_VALUE"].ToString());
				}
				catch(Exception Ex){
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				finally{SqlCon.Close();}
				//更新打印页面的保险单编号数据
				#endregion
				#region 调用服务器端ActiveX打印控件的程序支持
				String apppath=System.Configuration.ConfigurationSettings.AppSettings.Get("HostFolder");
				// Colons in the mapped path are replaced with "$", so a path beginning "C:\"
				// becomes "C$\".
				this.ocxPath.Value=this.Server.MapPath("../bills/"+PJMB.Text+".ini").Replace(":","$");
				// "0" is the batch mode value, matching the first branch of
				// PrintMethod_SelectedIndexChanged.
				this.ocxMethod.Value="0";
				#endregion
				#region 初始化打印页面Web Server上的curl及锁定服务的参数
				this.BXDH2.Disabled=true;
				this.WebServiceAddress.Value=System.Configuration.ConfigurationSettings.AppSettings.Get("WebServiceUrl");
				this.WebServiceInterval.Value=System.Configuration.ConfigurationSettings.AppSettings.Get("WebServiceInterval");
				this.WebPrinterCodeBaseUrl.Value=System.Configuration.ConfigurationSettings.AppSettings.Get("WebPrinterCodeBaseUrl");
				#endregion
				#endregion
			}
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.PrintMethod.SelectedIndexChanged += new System.EventHandler(this.PrintMethod_SelectedIndexChanged);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
		#endregion
		public void OcxAfterPrint_Click(Object sender,EventArgs e){

			// Trimming the outer bars and dropping empty entries turns "|a||b|" into ["a","b"].
			// With no codes, nothing is recorded.
			string[] kppzs=this.KPPZ.Value.Trim('|').Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);

			if(kppzs.Length>=1){
                #region 连接数据库建立记录集
				string strConn=System.Configuration.ConfigurationSettings.AppSettings.Get("DBConnectionString");

				OleDbConnection SqlCon=new OleDbConnection(strConn);
				SqlCon.Open();
				OleDbCommand SqlCmd=SqlCon.CreateCommand();
				OleDbTransaction SqlTran = SqlCon.BeginTransaction();
				SqlCmd.Connection =SqlCon;
				SqlCmd.Transaction=SqlTran;
				#endregion
				#region 插入打印记录
				DateTime DYSJ=DateTime.Now;
				try{
					// PJID is inserted as quoted text. The DY insert is committed on its own
					// before its id is read.
					SqlCmd.CommandText="INSERT INTO DY(PJID,DYSJ) VALUES('"+this.billID.Value.Replace("'","''")+"','"+DYSJ.ToString().Trim()+"')";
					SqlCmd.ExecuteNonQuery();
					SqlTran.Commit();
				}
				catch(Exception Ex){
					SqlTran.Rollback();
					SqlCon.Close();
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				//插入打印记录; 成功时连接不关, 下面在同一连接上取本次的打印记录号
				#endregion
				int DYID=0;
				#region 获取打印记录
				try{
					// @@IDENTITY gives the last identity generated on this connection, which is
					// the DY row just inserted. It must therefore run before the connection is
					// closed.
					String strSql="SELECT @@IDENTITY AS DYID";
					OleDbCommand SqlCmd2=new OleDbCommand(strSql,SqlCon);
					OleDbDataReader SqlDr=SqlCmd2.ExecuteReader();
					SqlDr.Read();
					DYID=Convert.ToInt32(SqlDr["DYID"]);
				}
				catch(Exception Ex){
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));}
				finally{SqlCon.Close();}
				//获取本次插入的打印记录
				#endregion
				#region 将打印的保险单号和凭证号插入记录集
				SqlCon.Open();
				// A fresh transaction on the reopened connection, so either all PER rows of this
				// print are stored or none are.
				SqlTran = SqlCon.BeginTransaction();
				SqlCmd.Connection =SqlCon;
				SqlCmd.Transaction=SqlTran;
				try{
					string BXDH = BXDH1.Value;
					for(int i=0;i<kppzs.Length;i++){
						// ZFID '1' marks each new entry as not voided, which is the state the void
						// handlers look for.
						SqlCmd.CommandText="INSERT INTO PER(KPPZ,DYID,ZFID,BXDH)VALUES('"+kppzs[i].Replace("'","''")+"','"+DYID+"','1','"+BXDH.Replace("'","''")+"')";

						SqlCmd.ExecuteNonQuery();
						// The BXDH advances after each row; starting from "0098", three codes get
						// "0098", "0099" and "0100".
						BXDH = getNextString(BXDH);
					}
					SqlTran.Commit();
				}
				catch(Exception Ex){
					SqlTran.Rollback();
					Response.Redirect(System.Configuration.ConfigurationSettings.AppSettings.Get("ErrorPageUrl")+"?msg="+Server.UrlEncode(Ex.Message));
				}
				finally{SqlCon.Close();}
				#endregion
			}
		}

		/// <summary>
		/// 根据当前的字符串，生成下一个字符串。允许前面为0。
		/// </summary>
		/// <param name="parm">当前的字符串</param>
		/// <returns></returns>
		private string getNextString(string parm){
			// Keeps the string length when the leading zeros can absorb a carry. "0012" gives
			// "0013", "0099" gives "0100", and "999" gives "1000", since with no leading zeros
			// there is nothing to drop.
			int zeroCount=getZeroCount(parm); 	//parm中位于最前面的0的个数
			long parm_int=getEffectiveInt(parm);	//parm除去了最前面的0之外剩下的部分
			long parm_int_next=parm_int+1;
			int int_L1=parm_int.ToString().Length;		//parm_int的位数
			int int_L2=parm_int_next.ToString().Length;	//parm_int+1的位数
			string result=parm_int_next.ToString();

			// No carry into a new digit, so all the leading zeros are put back.
			if(int_L1==int_L2){	//如果增加了1之后，还是那么多位数，则增加1得到的数值的字符串的长度和parm的字符串的长度一致
				for(int i=0;i<zeroCount;i++)
					result="0"+result;
			}else{	//如果增加了1之后，变成多位数了，则增加1得到的数值的字符串补上0的数量是：parm的字符串的长度和增加1得到的数值字符串的长度比较，得到相差的数值。
				// The number gained a digit, so one fewer zero is added back; with zeroCount 0
				// this loop does not run.
				for(int i=0;i<zeroCount-1;i++)
					result="0"+result;
			}
			return result;
		}
		/// <summary>
		/// 除去含有0的字符串，得到有意义的部分是数值字符串，然后得到其数值
		/// </summary>
		/// <param name="parm"></param>
		/// <returns></returns>
		private long getEffectiveInt(string parm){
			int zeroCount=getZeroCount(parm);
			// Parses what follows the leading zeros; any non-digit text throws.
			return Convert.ToInt64(parm.Substring(zeroCount,parm.Length-zeroCount));
		}

		private int getZeroCount(string parm){
			int count=0;
			while(true)
				if(parm.Length>1 && parm.Substring(0,1)=="0"){
					parm=parm.Substring(1,parm.Length-1);	//去掉最前面的一位
					count++;			//如果最前面为0，则添加到计数里面
				}else{
					break;
				}
			return count;
		}

		private void PrintMethod_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// "0" is batch mode: it shows the range-end fields and clears the page-count text. Any
			// other value is single mode, which hides them and sets ocxMethod to "1".
			if(this.PrintMethod.SelectedValue=="0")
			{//Bach 开始
				KPPZFrom.Visible=true;
				KPPZEnd.Visible=true;
				KPPZ2.Visible=true;
				BXDHFrom.Visible=true;
				BXDHEnd.Visible=true;
				BXDH2.Visible=true;
				this.ocxMethod.Value="0";
				this.ocxInfo.InnerText="";
			}//Bach 结束
			else
			{//Single 开始
				KPPZFrom.Visible=false;
				KPPZEnd.Visible=false;
				KPPZ2.Visible=false;
				BXDHFrom.Visible=false;
				BXDHEnd.Visible=false;
				BXDH2.Visible=false;
				this.ocxMethod.Value="1";
				this.ocxInfo.InnerText="打印页数共 1 页";
			}//Single 结束
		}
	}
}
