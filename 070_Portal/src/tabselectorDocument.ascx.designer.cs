public partial class Controls_tabselectordocument
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDocumentData;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divDocumentMarkups;

    protected global::System.Web.UI.WebControls.Panel panelDocumentData;

    protected global::System.Web.UI.WebControls.Panel panelDocumentMarkups;
}
