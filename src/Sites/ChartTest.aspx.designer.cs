namespace IxtaBex.Sites
{
    public partial class ChartTest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
