public partial class Controls_projectwholeundeletetable
{
    protected global::Controls_projectwholeundeletetableheader projectwholeundeletetableheader;
    protected global::Controls_projectwholeundeletetablesearch projectwholeundeletetablesearch;
    protected global::System.Web.UI.WebControls.GridView documentGrid;
    protected global::System.Web.UI.WebControls.Panel panelNoDocuments;
}
