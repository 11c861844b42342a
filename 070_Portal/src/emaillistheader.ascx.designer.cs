public partial class Controls_emaillistheader
{
    protected global::System.Web.UI.WebControls.LinkButton lnkButtonSearch;

    protected global::System.Web.UI.WebControls.LinkButton lnkButtonFirst;

    protected global::System.Web.UI.WebControls.LinkButton lnkButtonPrev;

    protected global::System.Web.UI.WebControls.Label lblPageSelection;

    protected global::System.Web.UI.WebControls.Label lblOf;

    protected global::System.Web.UI.WebControls.Label lblPageSelectionItemCount;

    protected global::System.Web.UI.WebControls.LinkButton lnkButtonNext;

    protected global::System.Web.UI.WebControls.LinkButton lnkButtonLast;
}
