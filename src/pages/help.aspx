<%@ Page language="c#" Codebehind="help.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.help" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>帮助</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<h4>常见问题</h4>
		<div id="div" runat="server"></div>
		<INPUT id="ocxPath" type="hidden" runat="server"> <INPUT id="ocxMethod" type="hidden" runat="server">
	</body>
</HTML>
