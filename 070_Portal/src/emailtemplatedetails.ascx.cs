/*
 * Details control for the template named by the "etid" parameter. Page_Load parses the id and
 * fetches that template. The back link returns to EmailTemplates.aspx on its first tab.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;

public partial class Controls_emailtemplatedetails : System.Web.UI.UserControl
{

    // email template ID
    private string m_sEmailTemplateID = String.Empty;


    protected void Page_Load(object sender, EventArgs e)
    {
        m_sEmailTemplateID = Request.Params["etid"];

        StudioData oData = new StudioData("Mirilix-Studio/1.0");
        int iErrCode = 0;
        string sErrMsg = String.Empty;

        int iEmailTemplateID = -1;
        try
        {
            // A missing parameter gives 0, not -1, because Convert.ToInt32 maps null to 0;
            // non-numeric text keeps -1.
            iEmailTemplateID = Convert.ToInt32(m_sEmailTemplateID);
        }
        catch (Exception)
        {

        }

        EmailTemplateData emailTemplate = null;

        emailTemplate = oData.GetEmailTemplateByID(iEmailTemplateID, out iErrCode, out sErrMsg);

    }

    protected void lnkBack2EmailTemplates_Click(object sender, EventArgs e)
    {
        Response.Redirect("EmailTemplates.aspx?tab=0", true);
    }

}
