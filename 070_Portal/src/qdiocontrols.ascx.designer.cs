public partial class Controls_qdiocontrols
{
    protected global::System.Web.UI.WebControls.Label lblQUrl;
    protected global::System.Web.UI.WebControls.Label lblQUrlText;
    protected global::System.Web.UI.WebControls.Label lblQUsername;
    protected global::System.Web.UI.WebControls.Label lblQUserText;
    protected global::System.Web.UI.WebControls.TextBox inputQControlPassword;
    protected global::System.Web.UI.WebControls.Label lblQCloudfrontTileURL;
    protected global::System.Web.UI.WebControls.Label lblCloudfrontTileURLText;
    protected global::System.Web.UI.WebControls.Label lblTileDimCutoff;
    protected global::System.Web.UI.WebControls.Label lblTileDimCutoffText;
    protected global::System.Web.UI.WebControls.Label lblTilePageCountCutoff;
    protected global::System.Web.UI.WebControls.Label lblTilePageCountCutoffText;
    protected global::System.Web.UI.WebControls.RadioButtonList enableQThumbnailRenderingRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableServerCheckinRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableFlattenRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableQSessionTilingRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableQTileRenderingRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableQSessionBulkTileRequestsRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableQBulkTileRequestsRadioList;
    protected global::System.Web.UI.WebControls.RadioButtonList enableSaveThumbnailsRadio;
    protected global::System.Web.UI.WebControls.Button cmdReAuthQ;
    protected global::System.Web.UI.WebControls.TextBox inputUpdateQUser;
    protected global::System.Web.UI.WebControls.TextBox inputConfirmQUser;
    protected global::System.Web.UI.WebControls.Button cmdUpdateQUser;
    protected global::System.Web.UI.WebControls.TextBox inputUpdateQPassword;
    protected global::System.Web.UI.WebControls.TextBox inputConfirmQPassword;
    protected global::System.Web.UI.WebControls.Button cmdUpdateQPassword;
    protected global::System.Web.UI.WebControls.TextBox inputQServerURL;
    protected global::System.Web.UI.WebControls.Button cmdUpdateQServerURL;
    protected global::System.Web.UI.WebControls.TextBox inputCloudfrontTileURL;
    protected global::System.Web.UI.WebControls.Button cmdUpdateCloudfrontTileURL;
    protected global::System.Web.UI.WebControls.TextBox inputTileDimCutoff;
    protected global::System.Web.UI.WebControls.Button cmdUpdateTileDimCutoff;
    protected global::System.Web.UI.WebControls.TextBox inputTilePageCountCutoff;
    protected global::System.Web.UI.WebControls.Button cmdUpdateTilePageCountCutoff;
    protected global::System.Web.UI.WebControls.Label lblQPortalResultText;
}
