<%@ Page language="c#" Codebehind="Default.aspx.cs" AutoEventWireup="false" Inherits="WebBillPrinter._default" %>
<!DOCTYPE HTML PUBLIC "-//W3C//DTD HTML 4.0 Transitional//EN" >
<HTML>
	<HEAD>
		<title>票据打印系统</title>
		<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
	</HEAD>
	<body style="MARGIN: 0px">
		<form id="Form1" method="post" runat="server">
			<table width="100%" height="100%" cellspacing="0" cellpadding="4">
				<tr bgcolor="#dde4ee">
					<td>
						<asp:ImageButton id="ibtnMain" runat="server" ImageUrl="images/IconHomeGray16.gif" ImageAlign="AbsMiddle"></asp:ImageButton>
						<asp:LinkButton id="lbtnMain" runat="server">主页</asp:LinkButton>&nbsp;
						<asp:ImageButton id="ibtnHistory" runat="server" ImageUrl="images/IconReportsGray16.gif" ImageAlign="AbsMiddle"></asp:ImageButton>
						<asp:LinkButton id="lbtnHistory" runat="server">历史</asp:LinkButton>&nbsp;
						<asp:ImageButton id="ibtnBills" runat="server" ImageUrl="images/IconBills16.gif" ImageAlign="AbsMiddle"></asp:ImageButton>
						<asp:LinkButton id="lbtnBills" runat="server">数据</asp:LinkButton>&nbsp;
						<asp:ImageButton id="ibtnSetup" runat="server" ImageUrl="images/IconSettingsGray16.gif" ImageAlign="AbsMiddle"></asp:ImageButton>
						<asp:LinkButton id="lbtnSetup" runat="server">系统</asp:LinkButton>&nbsp;
						<asp:ImageButton id="ibtnAbout" runat="server" ImageUrl="images/IconUpdatesGray16.gif" ImageAlign="AbsMiddle"></asp:ImageButton>
						<asp:LinkButton id="lbtnAbout" runat="server">关于</asp:LinkButton>
					</td>
					<td align="right">
						<IMG src="images/IconHelpGray16Padded.gif" align="absMiddle">
						<asp:LinkButton id="lbtnHelp" runat="server">帮助</asp:LinkButton>
					</td>
				</tr>
				<tr>
					<td colspan="2"><div id="div_FrameTitle" runat="server">&nbsp;&nbsp;<IMG src="images/IconHomeGray16.gif" align="absMiddle">&nbsp;主页</div></td>
				</tr>
				<tr>
					<td colspan="2" height="100%">
						<iframe id="subpageiframe" runat="server" src="pages/default.aspx" width="100%" height="100%" frameborder="0"></iframe>
					</td>
				</tr>
			</table>
		</form>
	</body>
</HTML>
