/*
 * A navigation shell page: each menu click posts back, points the server-side iframe at a sub-page
 * and replaces the caption above the frame. Image buttons and link buttons come in pairs, and both
 * members of a pair pass the same index to OpenSubForm and write the same caption markup.
 * OpenSubForm is the only place that maps an index to a URL. A failure while setting the frame
 * source sends the frame to the error page, carrying the exception message in the query string.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

namespace WebBillPrinter
{
	/// <summary>
	/// The protected control fields are bound to the server controls declared in the page markup.
	/// The handlers below read and write them on postback.
	/// </summary>
	public class _default : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ImageButton ibtnSetup;
		protected System.Web.UI.WebControls.LinkButton lbtnSetup;
		protected System.Web.UI.WebControls.LinkButton lbtnAbout;
		protected System.Web.UI.WebControls.ImageButton ibtnAbout;
		protected System.Web.UI.WebControls.LinkButton lbtnHelp;
		protected System.Web.UI.WebControls.ImageButton ibtnMain;
		protected System.Web.UI.WebControls.ImageButton ibtnHistory;
		protected System.Web.UI.WebControls.LinkButton lbtnHistory;
		protected System.Web.UI.WebControls.ImageButton ibtnBills;
		protected System.Web.UI.WebControls.LinkButton lbtnBills;
		protected System.Web.UI.HtmlControls.HtmlGenericControl div_FrameTitle;
		protected System.Web.UI.WebControls.LinkButton lbtnMain;
		protected System.Web.UI.HtmlControls.HtmlGenericControl subpageiframe;

		private void Page_Load(object sender, System.EventArgs e)
		{
			try
			{
			}
			catch (Exception ex)
			{
				// The frame is pointed at the error page with the exception message appended as
				// the msg query value.
				string strURL = "pages/error.aspx?msg=" + ex.Message;
				subpageiframe.Attributes.Add("src",strURL);
			}

		}

		/// <summary>
		/// InitializeComponent wires the click handlers and Page_Load before base.OnInit runs the
		/// rest of the lifecycle. Without it, none of the handlers below would fire.
		/// </summary>
		protected override void OnInit(System.EventArgs e)
		{
			
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.ibtnMain.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnMain_Click);
			this.lbtnMain.Click += new System.EventHandler(this.lbtnMain_Click);
			this.ibtnHistory.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnHistory_Click);
			this.lbtnHistory.Click += new System.EventHandler(this.lbtnHistory_Click);
			this.ibtnBills.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnData_Click);
			this.lbtnBills.Click += new System.EventHandler(this.lbtnData_Click);
			this.ibtnSetup.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnSetup_Click);
			this.lbtnSetup.Click += new System.EventHandler(this.lbtnSetup_Click);
			this.ibtnAbout.Click += new System.Web.UI.ImageClickEventHandler(this.ibtnAbout_Click);
			this.lbtnAbout.Click += new System.EventHandler(this.lbtnAbout_Click);
			this.lbtnHelp.Click += new System.EventHandler(this.lbtnHelp_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}

		/// <summary>
		/// Each handler sets the frame first and then overwrites the caption div's inner HTML with
		/// an icon and a label.
		/// </summary>
		private void ibtnMain_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			OpenSubForm(0);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconHomeGray16.gif\" align=absMiddle>&nbsp;主页"; 
		}
		private void ibtnHistory_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			
			OpenSubForm(1);	
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconReportsGray16.gif\" align=absMiddle>&nbsp;历史"; 
		}

		/// <summary>
		/// The Bills buttons are wired to the Data handlers and open index 2.
		/// </summary>
		private void ibtnData_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			OpenSubForm(2);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconBills16.gif\" align=absMiddle>&nbsp;数据"; 
		}

		private void ibtnSetup_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			// None of the handlers on this page passes index 3, so that case in OpenSubForm is
			// reached only by other callers.
			OpenSubForm(4);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconSettingsGray16.gif\" align=absMiddle>&nbsp;系统";
		}

		private void ibtnAbout_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			OpenSubForm(5);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconUpdatesGray16.gif\" align=absMiddle>&nbsp;关于";
		}

		private void lbtnMain_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(0);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconHomeGray16.gif\" align=absMiddle>&nbsp;主页"; 
		}

		private void lbtnHistory_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(1);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconReportsGray16.gif\" align=absMiddle>&nbsp;历史"; 
		}

		private void lbtnData_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(2);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconBills16.gif\" align=absMiddle>&nbsp;数据"; 
		}

		private void lbtnSetup_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(4);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconSettingsGray16.gif\" align=absMiddle>&nbsp;系统";
		}

		private void lbtnAbout_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(5);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconUpdatesGray16.gif\" align=absMiddle>&nbsp;关于";
		}

		/// <summary>
		/// Help has only a link button, with no image-button partner.
		/// </summary>
		private void lbtnHelp_Click(object sender, System.EventArgs e)
		{
			OpenSubForm(6);
			div_FrameTitle.InnerHtml = "&nbsp;&nbsp;<IMG src=\"images/IconHelpGray16Padded.gif\" align=absMiddle>&nbsp;帮助";
		}
	  /// <summary>
	  /// 子页面分发函数
	  /// </summary>
	  /// <param name="iFlag">
	  /// 0:主页面,1:日志历史纪录,2:SAP数据,3:打印机信息,4:设置,5:关于,6:帮助
	  /// </param>
		public void OpenSubForm(int iFlag)
		{
			// A flag outside 0–6 matches no case, so the frame's src is set to this empty string.
			string strURL = "";

			switch (iFlag)
			{
				case 0:
					strURL = "pages/default.aspx";
					break;
				case 1:
					strURL = "pages/history.aspx";
					break;
				case 2:
					// Unlike the other cases, this URL is read from the appSettings entry on every
					// call, so it is set in configuration rather than in code.
					strURL = ConfigurationSettings.AppSettings.Get("SapDBReaderUrl");
					break;
				case 3:
					strURL = "pages/printer.aspx";
					break;
				case 4:
					strURL = "pages/config.aspx";
					break;
				case 5:
					strURL = "pages/about.aspx";
					break;
				case 6:
					strURL = "pages/help.aspx";
					break;
			}

			try
			{
                // The attribute is written out when the iframe renders, so after the postback the
                // browser loads the chosen page inside the frame.
                subpageiframe.Attributes.Add("src", strURL);
			}
			catch (Exception ex)
			{
				// If setting the attribute throws, the frame is sent to the error page, with the
				// exception message passed as the msg value.
				string strTmp = "pages/error.aspx?msg=" + ex.Message;
				subpageiframe.Attributes.Add("src", strTmp);
			}

		}
    }
}
