<%@ Page language="c#" Codebehind="printer.aspx.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pop.printer" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>打印票据</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
		<script language="javascript">
		// 打印后回发之前, 把打印的凭证号(10位, 前面补0)用 | 连起来填入 KPPZ:
		// 批量打印为 KPPZ1 到 KPPZ2 的每一个号, 单张打印为 KPPZ1.
		function fillKPPZ()
		{
			var from = parseInt(document.getElementById("KPPZ1").value, 10);
			var end = document.getElementById("KPPZ2");
			var to = (document.getElementById("PrintMethod").value == "0" && end) ? parseInt(end.value, 10) : from;
			var list = "";
			for (var i = from; i <= to; i++)
			{
				var s = "" + i;
				while (s.length < 10) s = "0" + s;
				list = list + s + "|";
			}
			document.getElementById("KPPZ").value = list;
		}
		</script>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<table cellpadding="3">
				<tr><td>票据模板:</td><td><asp:Label id="PJMB" runat="server"></asp:Label></td></tr>
				<tr><td>保险公司:</td><td><asp:Label id="NAME" runat="server"></asp:Label></td></tr>
				<tr><td>创建时间:</td><td><asp:Label id="CJSJ" runat="server"></asp:Label></td></tr>
				<tr>
					<td>打印方式:</td>
					<td>
						<asp:DropDownList id="PrintMethod" runat="server" AutoPostBack="True">
							<asp:ListItem Value="0" Selected="True">批量</asp:ListItem>
							<asp:ListItem Value="1">单张</asp:ListItem>
						</asp:DropDownList>
					</td>
				</tr>
				<tr>
					<td>凭证号:</td>
					<td>
						<asp:Label id="KPPZFrom" runat="server">从</asp:Label><INPUT id="KPPZ1" type="text" runat="server">
						<asp:Label id="KPPZEnd" runat="server">到</asp:Label><INPUT id="KPPZ2" type="text" runat="server">
					</td>
				</tr>
				<tr>
					<td>保险单号:</td>
					<td>
						<asp:Label id="BXDHFrom" runat="server">从</asp:Label><INPUT id="BXDH1" type="text" runat="server">
						<asp:Label id="BXDHEnd" runat="server">到</asp:Label><INPUT id="BXDH2" type="text" runat="server">
					</td>
				</tr>
				<tr>
					<td>纸张:</td>
					<td>高 <INPUT id="ocxPageHeight" type="text" size="5" runat="server"> 宽 <INPUT id="ocxPageWidth" type="text" size="5" runat="server"></td>
				</tr>
			</table>
			<div id="ocxInfo" runat="server"></div>
			<asp:LinkButton id="OcxAfterPrint" runat="server" OnClick="OcxAfterPrint_Click" OnClientClick="fillKPPZ();">打印</asp:LinkButton>
			<INPUT id="billID" type="hidden" runat="server"> <INPUT id="ocxPath" type="hidden" runat="server">
			<INPUT id="ocxMethod" type="hidden" runat="server"> <INPUT id="yx_KPPZ" type="hidden" runat="server">
			<INPUT id="KPPZ" type="hidden" runat="server"> <INPUT id="yx_BXDH" type="hidden" runat="server">
			<INPUT id="BXDH" type="hidden" runat="server"> <INPUT id="WebServiceAddress" type="hidden" runat="server">
			<INPUT id="WebServiceInterval" type="hidden" runat="server"> <INPUT id="WebPrinterCodeBaseUrl" type="hidden" runat="server">
		</form>
	</body>
</HTML>
