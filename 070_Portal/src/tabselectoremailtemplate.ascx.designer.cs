public partial class Controls_tabselectoremailtemplate
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmailTemplateData;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divEmailTemplateSendTest;

    protected global::System.Web.UI.WebControls.Panel panelData;

    protected global::System.Web.UI.WebControls.Panel panelSendTest;
}
