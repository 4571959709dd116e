<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustmentLineItemPopup" %>
<w:SearchGridLayout ID="sglContainer" runat="server">
    <w:EditBox ID="ebLineItemKey" runat="server" ToolTip="Line Item" Bind="Adjustment.LineItem.LineItemKey" />
    <w:Grid ID="gdLineItemResults" runat="server">
        <w:GridColumn ID="gcLineItem" runat="server" Caption="Line Item" Bind="Adjustment.LineItem.LineItemKey" />
        <w:GridColumn ID="gcAdjustmentKey" runat="server" Caption="Adjustment" Bind="Adjustment.AdjustmentKey" />
        <w:GridColumn ID="gcAccount" runat="server" Caption="Account" Bind="Adjustment.Account.Number" />
        <w:GridColumn ID="gcAmount" runat="server" Caption="Amount" Bind="Adjustment.Amount" />
    </w:Grid>
</w:SearchGridLayout>
