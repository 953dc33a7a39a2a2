/*
 * Lets a user view and edit six appSettings entries: database connection string, SAP reader URL,
 * error page URL, control code base URL, web service URL and service interval. On the first
 * request the current values are trimmed into text boxes. On save, the interval is checked to be
 * an unsigned integer. Then the Web.config under the folder named by the ServerPath setting is
 * loaded as XML, the matching add elements get the new values, and the file is written back. A
 * failure redirects to error.aspx with a message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Configuration;
using System.Xml;


namespace WebBillPrinter.pages
{
	public class config : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox tb_SapURL;
		protected System.Web.UI.WebControls.TextBox tb_ErroURL;
		protected System.Web.UI.WebControls.TextBox tb_ContrlURL;
		protected System.Web.UI.WebControls.TextBox tb_ServiceURL;
		protected System.Web.UI.WebControls.TextBox tb_TimeDis;
		protected System.Web.UI.WebControls.LinkButton Update;
		protected System.Web.UI.WebControls.TextBox tb_DBPath;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			if (!Page.IsPostBack)
				firstShow();
		}

		protected override void OnInit(EventArgs e)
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
			this.Load += new System.EventHandler(this.Page_Load);
		}

		private void firstShow()
		{
			//读取配置文件里的数据
			string DBPath=ConfigurationSettings.AppSettings["DBConnectionString"];
			string SapURL=ConfigurationSettings.AppSettings["SapDBReaderUrl"];
			string ErrURL=ConfigurationSettings.AppSettings["ErrorPageUrl"];
			string ContrlURL=ConfigurationSettings.AppSettings["WebPrinterCodeBaseUrl"];
			string ServiceURL=ConfigurationSettings.AppSettings["WebServiceUrl"];
			string TimeDis=ConfigurationSettings.AppSettings["WebServiceInterval"];

			// Each setting is trimmed, so a key missing from appSettings gives null and throws a
			// NullReferenceException here.
			tb_DBPath.Text=DBPath.Trim();
			tb_SapURL.Text=SapURL.Trim();
			tb_ErroURL.Text=ErrURL.Trim();
			tb_ContrlURL.Text=ContrlURL.Trim();
			tb_ServiceURL.Text=ServiceURL.Trim();
			tb_TimeDis.Text=TimeDis.Trim();

		}//firstShow填初值

		public void btn_Save_ServerClick(object sender, System.EventArgs e)
		{
			//1。取得所有文本内容，并进行格式检查
			string DBPath=tb_DBPath.Text.Trim();
			string SapURL=tb_SapURL.Text.Trim();
			string ErrURL=tb_ErroURL.Text.Trim();
			string ContrlURL=tb_ContrlURL.Text.Trim();
			string ServiceURL=tb_ServiceURL.Text.Trim();
			string TimeDis=tb_TimeDis.Text.Trim();

			//获得主配置文件路径
			string mainWebConfigFile="/"+ConfigurationSettings.AppSettings["ServerPath"];

			// Convert.ToUInt64 only validates; its result is discarded. "30" passes, while "-5",
			// "abc" or an empty box fail. Response.Redirect ends the request, so the file write
			// below is not reached.
			try
			{
				Convert.ToUInt64(TimeDis);
			}
			catch
			{
				Response.Redirect("error.aspx?msg="+"操作失败!服务刷新间隔的格式错误!");
			}
			try
			{
				//换掉配置文件
				XmlDocument doc=new XmlDocument();
				// With XmlResolver set to null, loading does not fetch external DTDs or entities
				// referenced by the file.
				doc.XmlResolver=null;
				doc.Load(Server.MapPath(mainWebConfigFile)+@"\Web.config");

				XmlNode cfg=doc["configuration"];
				XmlNode appst=cfg["appSettings"];

				// Only add elements are examined. Keys other than the six are left untouched, and
				// a key absent from the file is not created.
				foreach(XmlNode ele in appst)
				{
					if (ele.Name!="add") continue;
					if(ele.Attributes.GetNamedItem("key").Value=="DBConnectionString")
					{
						ele.Attributes.GetNamedItem("value").Value=DBPath;
					}
					if(ele.Attributes.GetNamedItem("key").Value=="SapDBReaderUrl")
					{
						ele.Attributes.GetNamedItem("value").Value=SapURL;
					}
					if(ele.Attributes.GetNamedItem("key").Value=="ErrorPageUrl")
					{
						ele.Attributes.GetNamedItem("value").Value=ErrURL;
					}
					if(ele.Attributes.GetNamedItem("key").Value=="WebPrinterCodeBaseUrl")
					{
						ele.Attributes.GetNamedItem("value").Value=ContrlURL;
					}
					if(ele.Attributes.GetNamedItem("key").Value=="WebServiceUrl")
					{
						ele.Attributes.GetNamedItem("value").Value=ServiceURL;
					}
					if(ele.Attributes.GetNamedItem("key").Value=="WebServiceInterval")
					{
						ele.Attributes.GetNamedItem("value").Value=TimeDis;
					}
				}
				// Saving Web.config makes ASP.NET restart the application, so later requests read
				// the new values.
				doc.Save(Server.MapPath(mainWebConfigFile)+@"\Web.config");
			}
			catch(Exception ee)
			{
				// Any load, parse or save failure, such as no write access to the file, is
				// reported with the exception text appended.
				Response.Redirect("error.aspx?msg="+"操作失败!"+ee.Message);
			}
		}

	}
}
