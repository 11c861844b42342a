public partial class Controls_markupresourcelist
{
    protected global::Controls_markupresourcelistheader markupresourcelistheader;

    protected global::Controls_markupresourcelistsearch markupresourcelistsearch;

    protected global::System.Web.UI.WebControls.GridView markupResourceGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoMarkupResources;
}
