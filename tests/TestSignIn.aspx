<%@ Page Language="C#" %>
<%-- Test-only page: the fixture places it in the web root of a test run and removes it afterwards.
     It sets the session as Login.aspx does after a good login (tests begin behind the licence check),
     then opens the shell. Query string: UserId, RoleId (default 1, 1). --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        string userId = Request.QueryString["UserId"] ?? "1";
        string roleId = Request.QueryString["RoleId"] ?? "1";
        Session["Lang"] = IxtaBex.ApplicationLogic.DatabaseLayer.DatabaseOperationClass.GetLangPack();
        Session["UserId"] = userId;
        Session["RoleId"] = roleId;
        Session["UserLoggedIn"] = userId;
        IxtaBex.ApplicationLogic.SecurityLayer.SecurityClass.UpdateUserOnlineTimeStatus(userId, 1);
        Response.Redirect(Request.QueryString["Next"] ?? "~/Sites/Default.aspx");
    }
</script>
