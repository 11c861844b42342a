public partial class Controls_sessionreassignowner
{
    protected global::System.Web.UI.WebControls.Panel panelReassignOwner;
    protected global::System.Web.UI.WebControls.Label PromptLabel;
    protected global::System.Web.UI.WebControls.Label GoodResultLabel;
    protected global::System.Web.UI.WebControls.Label BadResultLabel;
    protected global::System.Web.UI.WebControls.Button btnApply;
    protected global::System.Web.UI.WebControls.TextBox txtNewOwnerEmail;
}
