public partial class emailtemplatedata
{
    protected global::System.Web.UI.WebControls.TextBox txtTemplateName;

    protected global::System.Web.UI.WebControls.TextBox txtTemplateSubject;

    protected global::System.Web.UI.WebControls.TextBox txtTemplateText;

    protected global::System.Web.UI.WebControls.CheckBox htmlContentCheckBox;

    protected global::System.Web.UI.WebControls.Label lblNameMessage;

    protected global::System.Web.UI.WebControls.Label lblTextMessage;

    protected global::System.Web.UI.WebControls.Label lblErrorMessage;
}
