<%@ Page Language="C#" Inherits="manage_AddOn_StructTree" %>
<!DOCTYPE html>
<html>
<head>
    <title>选择组织结构</title>
    <script type="text/javascript" src="/JS/SelectNode.js"></script>
</head>
<body>
<form id="form1" runat="server">
<table>
    <tr id="NavigationRow" runat="server"><td><asp:TreeView ID="tvNav" runat="server" /></td></tr>
</table>
<div id="SelectedNodes"></div>
</form>
</body>
</html>
