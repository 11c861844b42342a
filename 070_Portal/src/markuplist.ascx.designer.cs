public partial class Controls_markuplist
{
    protected global::System.Web.UI.WebControls.GridView markupGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoMarkups;
}
