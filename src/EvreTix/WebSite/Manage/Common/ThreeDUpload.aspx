<%@ Page Language="C#" Inherits="EvreTix.WebSite.Manage.Common.ThreeDUpload" %>
<!DOCTYPE html>
<html>
<head><title>上传3D图片</title></head>
<body>
<form id="form1" runat="server">
    <asp:FileUpload ID="FupFile" runat="server" />
    <asp:Button ID="BtnUpload" runat="server" Text="上传" OnClick="BtnUpload_Click" />
    <asp:HiddenField ID="HdnCID" runat="server" />
    <asp:HiddenField ID="HdnType" runat="server" />
</form>
</body>
</html>
