<%@ Page Language="C#" Inherits="manage_Common_ShowFlash" %>
<!DOCTYPE html>
<html>
<head><title>Flash</title></head>
<body>
<form id="form1" runat="server">
    <asp:TextBox ID="txtBL" runat="server" />
    <embed src="<%= HttpUtility.HtmlEncode(Request.QueryString["path"]) %>" type="application/x-shockwave-flash" />
</form>
</body>
</html>
