<%@ Control Language="C#" %>
<w:GroupArea ID="gaAdjustmentInfo" runat="server" />
