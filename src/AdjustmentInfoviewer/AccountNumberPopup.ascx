<%@ Control Language="C#" %>
<w:SearchGridLayout ID="sglContainer" runat="server">
    <w:EditBox ID="ebAccountNumber" runat="server" ToolTip="Account" Bind="Account.Number" />
    <w:Grid ID="gdAccountResults" runat="server">
        <w:GridColumn ID="gcAccountNumber" runat="server" Caption="Account" Bind="Account.Number" />
        <w:GridColumn ID="gcAccountKey" runat="server" Caption="Key" Bind="Account.AccountKey" />
    </w:Grid>
</w:SearchGridLayout>
