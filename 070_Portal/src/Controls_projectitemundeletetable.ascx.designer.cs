public partial class Controls_projectitemundeletetable
{
    protected global::Controls_projectitemundeletetableheader projectitemundeletetableheader;
    protected global::Controls_projectitemundeletetablesearch projectitemundeletetablesearch;
    protected global::System.Web.UI.WebControls.GridView documentGrid;
    protected global::System.Web.UI.WebControls.Panel panelNoDocuments;
}
