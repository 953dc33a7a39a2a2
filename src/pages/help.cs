/*
 * On every request, reads all rows of the QA table and builds an HTML table with one question row
 * and one answer row per entry, then puts it into the div control. It also fills two hidden fields
 * for a client-side control: the physical path of the bills template file and a method value.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Data.OleDb;

namespace WebBillPrinter.pages
{
    public class help : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlInputHidden ocxPath;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ocxMethod;
        protected System.Web.UI.HtmlControls.HtmlGenericControl div;

        private void Page_Load(object sender, System.EventArgs e)
        {
            //根据数据库全部初始化常见问题
            string strBody="<table class='Text'>";
            string connectionSource=ConfigurationSettings.AppSettings.Get("DBConnectionString");
            OleDbConnection connectionToAccess=new OleDbConnection(connectionSource);
            try
            {
                //读取数据库问答信息
                connectionToAccess.Open();
                string mySqlString="SELECT * FROM QA";
                OleDbCommand quesList=new OleDbCommand(mySqlString,connectionToAccess);
                OleDbDataReader readerQA=quesList.ExecuteReader();
                string strItem="";
                string strID="";
                string strQ="";
                string strA="";
                while (readerQA.Read())
                {
                    strID=readerQA["ID"].ToString();
                    strQ=readerQA["Q"].ToString();
                    strA=readerQA["A"].ToString();

                    // The ids img<ID> and div<ID> tie each question's icon to its answer block;
                    // for example, ID 7 gives img7 and div7. Question and answer text is inserted
                    // exactly as stored.
                    strItem="<tr><td width='25px' align='right'><img id=img"+strID+" src='../images/IconHelpBlank16Padded.gif' align='absMiddle'></td><td>"+strQ+"</td><tr>";
                    strItem=strItem+"<tr><td></td><td><div id=div"+strID+">"+strA+"</td></tr>";
                    
                    strBody=strBody+strItem;
                }
                strBody=strBody+"</table>";
                connectionToAccess.Close();
            }
            finally
            {
                connectionToAccess.Close();
            }
            // If the query throws, the finally block closes the connection and the exception
            // leaves Page_Load, so the div is never filled.
            this.div.InnerHtml=strBody;

            //填充个人API参数
            string hostFolder=ConfigurationSettings.AppSettings.Get("HostFolder");
            //填充模板文件
            this.ocxPath.Value=Server.MapPath("../bills/template.ini").Replace(":","$");
            // The template path set just above has each colon replaced by $; for example,
            // C:\site\bills\template.ini becomes C$\site\bills\template.ini.
            this.ocxMethod.Value="1";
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
