public partial class Controls_documentdata
{
    protected global::System.Web.UI.WebControls.Label lblDocumentName;

    protected global::System.Web.UI.WebControls.Label lblDocumentSource;

    protected global::System.Web.UI.WebControls.Label lblDocumentSize;

    protected global::System.Web.UI.WebControls.Label lblDocumentLocation;

    protected global::System.Web.UI.WebControls.Label lblDocumentUploaded;

    protected global::System.Web.UI.WebControls.Label lblDocumentCRC;

    protected global::System.Web.UI.WebControls.Label lblDocumentStatus;

    protected global::System.Web.UI.WebControls.Button ButtonRecover;
}
