<%@ Control Language="C#" Inherits="Welririx.Billing.AdjustmentLookup" %>
<w:SearchGridLayout ID="sglContainer" runat="server">
    <w:GroupArea ID="gaLookup" runat="server" Title="Adjustment Lookup">
        <w:DropDownBox ID="ddAdjustment" runat="server" ToolTip="Adjustment" />
        <w:DropDownBox ID="ddAdjustmentStatus" runat="server" ToolTip="Status">
            <w:DropDownItem Text="" Value="" />
            <w:DropDownItem Text="Submitted" Value="Submitted" />
            <w:DropDownItem Text="PreApproval" Value="PreApproval" />
            <w:DropDownItem Text="Approved" Value="Approved" />
            <w:DropDownItem Text="Rejected" Value="Rejected" />
        </w:DropDownBox>
        <w:EditBox ID="ebAccount" runat="server" ToolTip="Account" Bind="Adjustment.Account.Number" />
        <w:EditBox ID="ebLineItem" runat="server" ToolTip="Line Item" Bind="Adjustment.LineItem.LineItemKey" />
        <w:EditBox ID="ebAdjustmentType" runat="server" ToolTip="Adjustment Type" Bind="Adjustment.AdjustmentTypeSetup.Code" />
        <w:EditBox ID="ebReason" runat="server" ToolTip="Reason" Bind="Adjustment.Reason.Code" />
        <w:EditBox ID="ebBillingCycle" runat="server" ToolTip="Billing Cycle" Bind="Adjustment.Account.BillingCycle.Code" />
        <w:EditBox ID="ebAdjustmentDate" runat="server" ToolTip="Adjustment Date" Bind="Adjustment.AdjustmentDateTime" />
    </w:GroupArea>
    <w:GroupArea ID="gaAdjustmentResults" runat="server" Title="Adjustments">
        <w:Grid ID="gdAdjustmentResults" runat="server">
            <w:GridColumn ID="gcAdjustmentKey" runat="server" Caption="ID" Bind="Adjustment.AdjustmentKey" />
            <w:GridColumn ID="gcAdjustedDate" runat="server" Caption="Adjusted" Bind="Adjustment.AdjustmentDateTime" />
            <w:GridColumn ID="gcAdjustmentStatus" runat="server" Caption="Status" Bind="Adjustment.Status" />
            <w:GridColumn ID="gcAmount" runat="server" Caption="Amount" Bind="Adjustment.Amount" />
            <w:GridColumn ID="gcReason" runat="server" Caption="Reason" Bind="Adjustment.Reason.Code" />
            <w:GridColumn ID="gcAccount" runat="server" Caption="Account" Bind="Adjustment.Account.Number" />
            <w:GridColumn ID="gcLineItem" runat="server" Caption="Line Item" Bind="Adjustment.LineItem.LineItemKey" />
            <w:GridColumn ID="gcDesignator" runat="server" Caption="Designator" Bind="Adjustment.TransactionDesignator" />
        </w:Grid>
    </w:GroupArea>
</w:SearchGridLayout>
