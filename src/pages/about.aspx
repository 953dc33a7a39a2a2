<%@ Page language="c#" Codebehind="about.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.about" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>关于</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<h4>关于 WebBillPrinter</h4>
		<p>WebBillPrinter 是保险票据的网页打印系统: 选择票据模板打印凭证, 记录打印的凭证号和保险单号,
			查询打印历史, 作废打印错误的凭证。</p>
	</body>
</HTML>
