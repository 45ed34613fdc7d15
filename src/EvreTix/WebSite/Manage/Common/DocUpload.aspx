<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Common.DocUpload" %>
<!DOCTYPE html>
<html>
<head><title>上传文件</title></head>
<body>
<form id="form1" runat="server">
    <asp:FileUpload ID="FupFile" runat="server" />
    <asp:Button ID="BtnUpload" runat="server" Text="上传" OnClick="BtnUpload_Click" />
    <asp:HiddenField ID="HiddenField1" runat="server" />
</form>
</body>
</html>
