<%@ Page language="c#" Codebehind="history_pop.aspx.cs" AutoEventWireup="false" Inherits="WebBillPrinter.pop.history_pop" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>打印详细</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body>
		<form id="Form1" method="post" runat="server">
			票据模板: <asp:Label id="L_PJMB" runat="server"></asp:Label>
			保险公司: <asp:Label id="L_NAME" runat="server"></asp:Label>
			打印时间: <asp:Label id="L_DYSJ" runat="server"></asp:Label>
			<table cellpadding="3">
				<tr>
					<td>状态:</td>
					<td>
						<asp:DropDownList id="ddl_ZF" runat="server">
							<asp:ListItem Value="all" Selected="True">全部</asp:ListItem>
							<asp:ListItem Value="false">未作废</asp:ListItem>
							<asp:ListItem Value="true">已作废</asp:ListItem>
						</asp:DropDownList>
					</td>
					<td>凭证号:</td><td><asp:TextBox id="tb_KPPZ" runat="server"></asp:TextBox></td>
					<td>保险单号:</td><td><asp:TextBox id="tb_BXDH" runat="server"></asp:TextBox></td>
					<td><INPUT id="btn_Search" type="button" value="查询" runat="server"></td>
				</tr>
			</table>
			<asp:DataGrid id="DataGrid_DY" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="10" CellPadding="3" BorderWidth="1px">
				<SelectedItemStyle BackColor="#FFCC66"></SelectedItemStyle>
				<PagerStyle Mode="NumericPages"></PagerStyle>
				<Columns>
					<asp:ButtonColumn Text="选择" CommandName="Select"></asp:ButtonColumn>
					<asp:BoundColumn DataField="BXDH" HeaderText="保险单号"></asp:BoundColumn>
					<asp:TemplateColumn HeaderText="状态">
						<ItemTemplate><%# GetZFTrueFalseToChn(DataBinder.Eval(Container.DataItem, "ZFID").ToString()) %></ItemTemplate>
					</asp:TemplateColumn>
					<asp:BoundColumn DataField="ZFSJ" HeaderText="作废时间"></asp:BoundColumn>
					<asp:BoundColumn DataField="DYID" HeaderText="打印编号"></asp:BoundColumn>
					<asp:BoundColumn DataField="KPPZ" HeaderText="凭证号"></asp:BoundColumn>
				</Columns>
			</asp:DataGrid>
			共 <asp:Label id="Label_Count" runat="server"></asp:Label> 张凭证,
			第 <asp:Label id="Label_PageNow" runat="server"></asp:Label> 页 / 共 <asp:Label id="Label_PageCount" runat="server"></asp:Label> 页
			转到第 <asp:TextBox id="tb_PageGo" runat="server" Columns="3"></asp:TextBox> 页 <INPUT id="btn_PageGo" type="button" value="转到" runat="server">
			<asp:LinkButton id="Link_Delete" runat="server">作废</asp:LinkButton>
			<br>
			凭证号从 <asp:TextBox id="tb_StartKP" runat="server" Columns="10"></asp:TextBox>
			到 <asp:TextBox id="tb_EndKP" runat="server" Columns="10"></asp:TextBox>
			<asp:LinkButton id="Link_DelMany" runat="server">批量作废</asp:LinkButton>
			<INPUT id="hidden_Where" type="hidden" runat="server"> <INPUT id="hidden_Sort" type="hidden" runat="server">
			<INPUT id="hidden_KPPZ" type="hidden" runat="server"> <INPUT id="hidden_ID" type="hidden" runat="server">
		</form>
	</body>
</HTML>
