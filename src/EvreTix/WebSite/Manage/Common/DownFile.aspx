<%@ Page Language="C#" Inherits="manage_Common_DownFile" %>
