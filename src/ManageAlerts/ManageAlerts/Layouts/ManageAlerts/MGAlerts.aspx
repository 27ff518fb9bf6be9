<%@ Page Language="C#" Inherits="ManageAlerts.Layouts.ManageAlerts.MGAlerts" %>
<%@ Register TagPrefix="SharePoint" Namespace="Microsoft.SharePoint.WebControls" Assembly="Microsoft.SharePoint" %>
<!DOCTYPE html>
<html>
<head><title>Manage Alerts</title></head>
<body>
<form runat="server">
<asp:ScriptManager runat="server" />
<asp:UpdatePanel ID="UpdatePanel1" runat="server">
<ContentTemplate>
<p>List: <asp:DropDownList ID="Lists" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Lists_SelectedIndexChanged" /></p>
<p>Alerts of the list:</p>
<asp:GridView ID="Users" runat="server" />
<asp:Label ID="Attention" runat="server" />
<p>User: <SharePoint:PeopleEditor ID="PeopleEditor1" runat="server" /> <asp:LinkButton ID="Links" runat="server" Text="Show alerts" OnClick="Links_Click" /></p>
<p>Alerts of the user:</p>
<asp:GridView ID="AlertsGR" runat="server" />
<asp:Label ID="Attention1" runat="server" />
</ContentTemplate>
</asp:UpdatePanel>
</form>
</body>
</html>
