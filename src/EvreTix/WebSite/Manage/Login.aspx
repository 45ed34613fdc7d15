<%@ Page Language="C#" Inherits="manage_Login" %>
<!DOCTYPE html>
<html>
<head><title>后台登录</title></head>
<body>
<form id="form1" runat="server">
    用户名：<asp:TextBox ID="TxtUserName" runat="server" /><br />
    密码：<asp:TextBox ID="TxtPassword" runat="server" TextMode="Password" /><br />
    <asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" />
    <asp:Label ID="LblMessage" runat="server" />
</form>
</body>
</html>
