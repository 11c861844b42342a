public partial class Controls_documentmarkups
{
    protected global::Controls_documentmarkupssearch documentmarkupssearch;

    protected global::Controls_documentmarkupsheader documentmarkupsheader;

    protected global::System.Web.UI.WebControls.GridView documentMarkupGridView;

    protected global::System.Web.UI.WebControls.Panel panelNoEntries;
}
