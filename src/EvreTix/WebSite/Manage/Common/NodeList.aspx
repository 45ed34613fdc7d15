<%@ Page Language="C#" Inherits="manage_Common_NodeList" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <title>选择节点</title>
    <script type="text/javascript" src="/JS/SelectNode.js"></script>
</head>
<body>
<form id="form1" runat="server">
<table>
    <tr id="TreeRow" runat="server"><td><asp:TreeView ID="tvNav" runat="server" /></td></tr>
    <tr id="nodeTBT" runat="server"><td>
        <asp:Repeater ID="nodeRepeater" runat="server"><ItemTemplate>
            <input type="checkbox" name="Item" value="<%# Eval("NodeID") %>" relName="<%# HttpUtility.HtmlEncode(Eval("NodeName").ToString()) %>" /><%# HttpUtility.HtmlEncode(Eval("NodeName").ToString()) %><br />
        </ItemTemplate></asp:Repeater>
        <input type="button" id="sureBtn" runat="server" visible="false" value="确定" onclick="SureSelect()" />
    </td></tr>
</table>
<div id="SelectedNodes"></div>
</form>
</body>
</html>
