<%@ WebService Language="C#" CodeBehind="AutoCompleteWebServices.asmx.cs" Class="IxtaBex.ApplicationLogic.WebServices.AutoCompleteWebServices" %>
