namespace IxtaBex.Sites.Charts
{
    public partial class DualChart
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
