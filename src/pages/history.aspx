<%@ Page language="c#" Codebehind="history.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages.history" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>打印历史</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
		<script language="javascript">
		function pickDate(field)
		{
			window.open("../calendarselect.aspx?field=" + field, "calendar", "width=260,height=120");
		}
		</script>
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<table cellpadding="3">
				<tr>
					<td>保险公司:</td><td><asp:DropDownList id="ddl_Dep" runat="server"></asp:DropDownList></td>
					<td>票据名称:</td><td><asp:TextBox id="tb_PJMB" runat="server"></asp:TextBox></td>
				</tr>
				<tr>
					<td>打印日期:</td>
					<td colspan="3">
						<asp:TextBox id="tb_DateStart" runat="server" Columns="10"></asp:TextBox><INPUT type="button" value="..." onclick="pickDate('tb_DateStart')">
						到 <asp:TextBox id="tb_DateEnd" runat="server" Columns="10"></asp:TextBox><INPUT type="button" value="..." onclick="pickDate('tb_DateEnd')">
						<INPUT id="btn_Search" type="button" value="查询" runat="server">
					</td>
				</tr>
			</table>
			<asp:DataGrid id="DataGrid_DY" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="10" CellPadding="3" BorderWidth="1px">
				<SelectedItemStyle BackColor="#FFCC66"></SelectedItemStyle>
				<PagerStyle Mode="NumericPages"></PagerStyle>
				<Columns>
					<asp:ButtonColumn Text="选择" CommandName="Select"></asp:ButtonColumn>
					<asp:BoundColumn DataField="PJMB" HeaderText="票据名称"></asp:BoundColumn>
					<asp:BoundColumn DataField="NAME" HeaderText="保险公司"></asp:BoundColumn>
					<asp:BoundColumn DataField="DYID" HeaderText="打印编号"></asp:BoundColumn>
					<asp:BoundColumn DataField="DYSJ" HeaderText="打印时间"></asp:BoundColumn>
				</Columns>
			</asp:DataGrid>
			共 <asp:Label id="Label_Count" runat="server"></asp:Label> 条记录,
			第 <asp:Label id="Label_PageNow" runat="server"></asp:Label> 页 / 共 <asp:Label id="Label_PageCount" runat="server"></asp:Label> 页
			转到第 <asp:TextBox id="tb_PageGo" runat="server" Columns="3"></asp:TextBox> 页 <INPUT id="btn_PageGo" type="button" value="转到" runat="server">
			<asp:LinkButton id="Link_More" runat="server">详细</asp:LinkButton>
			<INPUT id="hidden_Where" type="hidden" runat="server"> <INPUT id="hidden_Sort" type="hidden" runat="server">
			<INPUT id="hidden_ID" type="hidden" runat="server">
		</form>
	</body>
</HTML>
