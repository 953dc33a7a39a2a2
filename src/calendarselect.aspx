<%@ Page language="c#" Codebehind="calendarselect.aspx.cs" AutoEventWireup="false" Inherits="WebBillPrinter.calendarselect" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>选择日期</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
		<script language="javascript">
		// 打开本页的是 calendarselect.aspx?field=<日期框的 id>: 选中的日期按 月/日/年 写回该框.
		function pick(value)
		{
			var d = value.split("-");
			var field = location.search.replace(/^.*[?&]field=([^&]*).*$/, "$1");
			window.opener.document.getElementById(field).value = d[1] + "/" + d[2] + "/" + d[0];
			window.close();
		}
		</script>
	</HEAD>
	<body>
		<input id="date" type="date" onchange="pick(this.value)">
	</body>
</HTML>
