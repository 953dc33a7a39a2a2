<%@ Page language="c#" Codebehind="_default.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pages._default" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>主页</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			<h4>票据模板</h4>
			<asp:DataGrid id="DataGridBills" runat="server" CellPadding="3" BorderWidth="1px">
				<SelectedItemStyle BackColor="#FFCC66"></SelectedItemStyle>
				<Columns>
					<asp:ButtonColumn Text="选择" CommandName="Select"></asp:ButtonColumn>
				</Columns>
			</asp:DataGrid>
			<INPUT id="billID" type="hidden" runat="server">
			<asp:LinkButton id="billSrcUrl" runat="server" OnClick="billSrcUrl_Click">打印选中的票据</asp:LinkButton>
			<h4>最近打印</h4>
			<asp:DataGrid id="DataGridHistory" runat="server" CellPadding="3" BorderWidth="1px">
				<SelectedItemStyle BackColor="#FFCC66"></SelectedItemStyle>
				<Columns>
					<asp:ButtonColumn Text="选择" CommandName="Select"></asp:ButtonColumn>
				</Columns>
			</asp:DataGrid>
			<INPUT id="historyID" type="hidden" runat="server">
			<asp:LinkButton id="historySrcUrl" runat="server" OnClick="historySrcUrl_Click">查看选中打印的详细</asp:LinkButton>
		</form>
	</body>
</HTML>
