<%@ Control Language="C#" %>
<w:Grid ID="grdApprovalHistory" runat="server">
    <w:GridColumn ID="gcStatus" runat="server" Caption="Status" />
    <w:GridColumn ID="gcAdjustmentApprovalKey" runat="server" Caption="Approval" />
    <w:GridColumn ID="gcStatusBy" runat="server" Caption="By" />
    <w:GridColumn ID="gcStatusDate" runat="server" Caption="Date" />
    <w:GridColumn ID="gcComments" runat="server" Caption="Comments" />
    <w:GridColumn ID="gcApprovalLevel" runat="server" Caption="Approval Level" />
</w:Grid>
