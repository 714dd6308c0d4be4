<%@ Application Inherits="WebUI.MvcApplication" Language="C#" %>
