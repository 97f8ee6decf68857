<%@ Application Codebehind="Global.asax.cs" Inherits="IxtaBex.Global" Language="C#" %>
