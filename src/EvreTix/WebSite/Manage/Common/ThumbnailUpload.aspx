<%@ Page Language="C#" Inherits="manage_Common_ThumbnailUpload" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><title>上传缩略图</title></head>
<body>
<form id="form1" runat="server">
    <asp:FileUpload ID="FupFile" runat="server" />
    <asp:RequiredFieldValidator ID="ValFile" runat="server" ControlToValidate="FupFile" ErrorMessage="请指定一个上传文件" Display="Dynamic" />
    <asp:Button ID="BtnUpload" runat="server" Text="上传" OnClick="BtnUpload_Click" />
    <asp:HiddenField ID="CategoryIdField" runat="server" />
    <asp:HiddenField ID="HdnType" runat="server" />
</form>
</body>
</html>
