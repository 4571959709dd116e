<%@ Page Language="C#" Inherits="Welririx.UI.Web.AppletPage" %>
<%@ Register TagPrefix="b" TagName="AdjustmentApprovalHistory" Src="~/AdjustmentInfoviewer/AdjustmentApprovalHistory.ascx" %>
<html>
<body>
    <asp:PlaceHolder ID="uccAdjustmentInformation" runat="server" />
    <asp:Panel ID="tpAdjustmentDetails" runat="server">
        <asp:Panel ID="tPageApprovalHistory" runat="server" ToolTip="Approval History">
            <b:AdjustmentApprovalHistory ID="ucApprovalHistory" runat="server" />
        </asp:Panel>
        <asp:Panel ID="tPageAdjustmentTransactions" runat="server" ToolTip="Transactions" />
        <asp:Panel ID="tPagePackagedAdjustments" runat="server" ToolTip="Packaged Adjustments" />
    </asp:Panel>
</body>
</html>
