<%@ Page language="c#" Codebehind="error.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.error" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>错误</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<h4>操作出错</h4>
		<asp:Label id="errorMsg" runat="server" ForeColor="Red"></asp:Label>
	</body>
</HTML>
