<%@ Control Language="C#" %>
<w:SearchGridLayout ID="sglContainer" runat="server">
    <w:EditBox ID="ebCode" runat="server" ToolTip="Code" Bind="LineItemSetup.Code" />
    <w:Grid ID="gdLineItemSetupResults" runat="server">
        <w:GridColumn ID="gcCode" runat="server" Caption="Code" Bind="LineItemSetup.Code" />
        <w:GridColumn ID="gcDescription" runat="server" Caption="Description" Bind="LineItemSetup.Description" />
    </w:Grid>
</w:SearchGridLayout>
