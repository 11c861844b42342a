public partial class Didgeridoo
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
