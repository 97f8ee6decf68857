namespace IxtaBex
{
    public partial class Login
    {
        protected global::Ext.Net.ResourcePlaceHolder ResourcePlaceHolder1;

        protected global::System.Web.UI.WebControls.Literal PageTitle;

        protected global::Ext.Net.ResourceManager ResourceManager1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlInputText UserName;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Password;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor ForgotPasswordLink;

        protected global::System.Web.UI.WebControls.Button LoginButton;

        protected global::System.Web.UI.WebControls.Label CompanyInfoLabel;
    }
}
