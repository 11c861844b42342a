namespace ServerReporting
{
    public partial class ClientPrints
    {
        protected global::System.Web.UI.WebControls.DropDownList DropDownListJobStatus;

        protected global::System.Web.UI.WebControls.DropDownList DropDownListOutputTypes;

        protected global::System.Web.UI.WebControls.DropDownList DropDownListRecordsPerPage;

        protected global::ServerReporting.Controls.TimeFrameSelect ClientPrintListTimeFrame;

        protected global::System.Web.UI.WebControls.Button ButtonGenerateList;

        protected global::System.Web.UI.WebControls.GridView GridViewClientPrintList;
    }
}
