<%@ Page language="c#" Codebehind="config.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.config" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>系统设置</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<table cellpadding="3">
				<tr><td>数据库连接:</td><td><asp:TextBox id="tb_DBPath" runat="server" Columns="60"></asp:TextBox></td></tr>
				<tr><td>SAP 数据地址:</td><td><asp:TextBox id="tb_SapURL" runat="server" Columns="60"></asp:TextBox></td></tr>
				<tr><td>错误页面地址:</td><td><asp:TextBox id="tb_ErroURL" runat="server" Columns="60"></asp:TextBox></td></tr>
				<tr><td>打印控件地址:</td><td><asp:TextBox id="tb_ContrlURL" runat="server" Columns="60"></asp:TextBox></td></tr>
				<tr><td>服务地址:</td><td><asp:TextBox id="tb_ServiceURL" runat="server" Columns="60"></asp:TextBox></td></tr>
				<tr><td>服务刷新间隔:</td><td><asp:TextBox id="tb_TimeDis" runat="server" Columns="10"></asp:TextBox></td></tr>
			</table>
			<asp:LinkButton id="Update" runat="server" OnClick="btn_Save_ServerClick">保存</asp:LinkButton>
		</form>
	</body>
</HTML>
