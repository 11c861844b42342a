/*
 * Edit form for one email template, chosen by the "etid" request parameter. Page_Load parses the
 * id on every request and fills the fields from the stored template only on first display.
 * btnUpdate_Click checks the inputs, reloads the template and saves it. If the trimmed name
 * differs from the stored one, a new template is created under that name; otherwise the existing
 * record is updated. Results and data-layer errors appear in lblErrorMessage, and per-field
 * problems in the name and text labels.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;


public partial class emailtemplatedata : System.Web.UI.UserControl
{
    // template id, -1 is not set
    private int m_iEmailTemplateID = -1;

    protected void Page_Load(object sender, EventArgs e)
    {
        string emailTemplateID = Request.Params["etid"];
        StudioData oData = new StudioData("Mirilix-Studio/1.0");

        int iErrCode = 0;
        string sErrMsg = String.Empty;
        // try to convert email template ID
        try
        {
            // Runs on postbacks too, because btnUpdate_Click relies on m_iEmailTemplateID. A
            // missing parameter gives 0, since Convert.ToInt32 maps null to 0. Non-numeric text
            // throws, the exception is swallowed, and the id stays -1.
            m_iEmailTemplateID = Convert.ToInt32(emailTemplateID);
        }
        catch { }

        // load template data only on first load
        if (Page.IsPostBack == false)
        {
            EmailTemplateData emailTemplate = null;

            emailTemplate = oData.GetEmailTemplateByID(m_iEmailTemplateID, out iErrCode, out sErrMsg);
            // If no template comes back, the fields stay empty and no error is shown; the error
            // code and message are not used here.
            if (emailTemplate != null)
            {
                txtTemplateName.Text = emailTemplate.Name;
                txtTemplateText.Text = emailTemplate.TemplateText;
                txtTemplateSubject.Text = emailTemplate.Subject;
                // ContentType 1 maps to the HTML checkbox; any other value leaves it unchecked.
                if (emailTemplate.ContentType == 1)
                {
                    htmlContentCheckBox.Checked = true;
                }
            }
        }

    }

    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        // reseting messages
        lblErrorMessage.Text = String.Empty;
        lblNameMessage.Text = String.Empty;
        lblTextMessage.Text = String.Empty;

        // Both required fields are checked before returning, so an empty name and empty text show
        // both messages at once.
        string sEmailTemplateName = txtTemplateName.Text.Trim();
        string sEmailTemplateText = txtTemplateText.Text.Trim();
        int iErrCode = 0;

        // validate data
        if (String.IsNullOrEmpty(sEmailTemplateName))
        {
            lblNameMessage.Text = "Name can't be emtpy.";
            iErrCode = -1;
        }
        if (String.IsNullOrEmpty(sEmailTemplateText))
        {
            lblTextMessage.Text = "Text can't be emtpy.";
            iErrCode = -1;
        }
        if (iErrCode != 0)
        {   // we still have some errors
            return;
        }

        StudioData oData = new StudioData("Mirilix-Studio/1.0");
        string sErrMsg = String.Empty;

        // try to get email template from DB
        EmailTemplateData emailTemplate = null;
        // The template is read again on the update click instead of reusing the first-load values;
        // iErrCode is reused as the out value.
        emailTemplate = oData.GetEmailTemplateByID(m_iEmailTemplateID, out iErrCode, out sErrMsg);

        // update event
        if (emailTemplate != null)
        {
            bool createNewString = false;

            // check if email template name have changed - if yes, create new email template
            string newName = txtTemplateName.Text.Trim();
            // The typed name is compared trimmed, and the same trimmed name is assigned below.
            if (newName != emailTemplate.Name)
                createNewString = true;

            emailTemplate.Name = newName;
            // Unlike the name, the text and subject are saved untrimmed.
            emailTemplate.TemplateText = txtTemplateText.Text;
            emailTemplate.Subject = txtTemplateSubject.Text;

            if (htmlContentCheckBox.Checked)
            {
                emailTemplate.ContentType = 1;
            }
            else
            {
                emailTemplate.ContentType = 0;
            }


            if (createNewString == true)
            {
                // The new record gets sEmailTemplateName, the trimmed name. The loaded template
                // object only carries the other values, and the old record is not updated on this
                // path.
                oData.CreateEmailTemplate(sEmailTemplateName, emailTemplate.TemplateText, emailTemplate.Subject, emailTemplate.ContentType, out iErrCode, out sErrMsg);

                if (iErrCode != 0)
                {
                    lblErrorMessage.Text = sErrMsg;
                    return;
                }

                lblErrorMessage.Text = "A new email template was created (old name different from new name)";
            }
            else
            { 
                // On success the form stays in place with a confirmation; on failure the
                // data-layer message is shown.
                oData.UpdateEmailTemplate(emailTemplate, out iErrCode, out sErrMsg);
                if (iErrCode != 0)
                {
                    lblErrorMessage.Text = sErrMsg;
                    return;
                }

                lblErrorMessage.Text = "Email template data successfully updated!";
            }
        }
        else
        {
            // Reached whenever the lookup returns null for the parsed id.
            lblErrorMessage.Text = "Template does not exist!";
        }
    }
}
