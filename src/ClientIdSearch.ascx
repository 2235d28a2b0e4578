<%@ Control Language="C#" AutoEventWireup="true" CodeFile="ClientIdSearch.ascx.cs" Inherits="ClientIdSearch" %>
Client Id <asp:TextBox ID="txtClientId" runat="server" MaxLength="20" />
<asp:DropDownList ID="ddlGroupId" runat="server" />
