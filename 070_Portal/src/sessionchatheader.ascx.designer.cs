public partial class Controls_sessionchatheader
{
  protected System.Web.UI.WebControls.LinkButton lnkButtonRefresh;
  protected System.Web.UI.WebControls.LinkButton lnkButtonFirst;
  protected System.Web.UI.WebControls.LinkButton lnkButtonPrev;
  protected System.Web.UI.WebControls.Label lblPageSelection;
  protected System.Web.UI.WebControls.Label lblOf;
  protected System.Web.UI.WebControls.Label lblPageSelectionItemCount;
  protected System.Web.UI.WebControls.LinkButton lnkButtonNext;
  protected System.Web.UI.WebControls.LinkButton lnkButtonLast;
}
