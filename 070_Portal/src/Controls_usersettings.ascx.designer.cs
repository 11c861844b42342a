public partial class Controls_usersettings
{
    protected global::System.Web.UI.WebControls.Label lblEmail;
    protected global::System.Web.UI.WebControls.TextBox txtDefaultName;
    protected global::System.Web.UI.WebControls.Label lblUpdateMessage;
    protected global::System.Web.UI.WebControls.CheckBox validatedCheckBox;
    protected global::System.Web.UI.WebControls.Label createSessionLabel;
    protected global::System.Web.UI.WebControls.DropDownList createSessionDropDown;
    protected global::System.Web.UI.WebControls.Label createProjectLabel;
    protected global::System.Web.UI.WebControls.DropDownList createProjectDropDown;
    protected global::System.Web.UI.WebControls.Label serverAccessLabel;
    protected global::System.Web.UI.WebControls.DropDownList serverAccessDropDown;
    protected global::System.Web.UI.WebControls.Panel panelRoles;
    protected global::System.Web.UI.WebControls.Label panelRolesLabel;
    protected global::System.Web.UI.WebControls.CheckBoxList checkBoxList;
    protected global::System.Web.UI.WebControls.Button btnUpdateData;
    protected global::System.Web.UI.WebControls.Label FailedAttemptsLabel;
    protected global::System.Web.UI.WebControls.Button btnClearLoginAttempts;
    protected global::System.Web.UI.WebControls.Label updateDataErrorMsg;
}
