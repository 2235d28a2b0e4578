<%-- Stand-in for the back office's sign-in service, which is not rebuilt here: a user id and a group
     id, no password. It loads that user from the database into the session and returns to the page
     it came from. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="CommonFT" %>
<script runat="server">
    protected void btnSignIn_Click(object sender, EventArgs e)
    {
        if (SessionManager.LoadLoggedinUser(txtUserId.Text.Trim(), txtGroupId.Text.Trim()))
        {
            Response.Redirect(Request.QueryString["ReturnUrl"] ?? "~/src/frmModifyNCTDetails.aspx");
        }
        lblMsg.Text = "No such user in that group.";
    }
</script>
<!DOCTYPE html>
<html>
<head><title>Sign in (stand-in)</title></head>
<body>
<form id="form1" runat="server">
User Id <asp:TextBox ID="txtUserId" runat="server" />
Group Id <asp:TextBox ID="txtGroupId" runat="server" />
<asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
<asp:Label ID="lblMsg" runat="server" ForeColor="Red" />
</form>
</body>
</html>
