<%@ Page language="c#" Codebehind="designer.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.designer" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>票据设计</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<h4>票据设计</h4>
		<p>每个票据模板的版式保存在 bills 目录下与模板同名的 .ini 文件中, 由客户端的打印控件读取和设计。</p>
	</body>
</HTML>
