/*
 * Shows the stored details of one document, chosen by the "did" query parameter, and lets an
 * operator move a Failed document back to Active. The id is parsed on every request. This lets the
 * recover click, which runs after Page_Load on a postback, look the document up again in a fresh
 * database context. The labels are filled only on the first load.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core;
using log4net;
using Mirilix.Studio.Data;
using Mirilix.Core.Utilities.Collaboration;

public partial class Controls_documentdata : System.Web.UI.UserControl
{
    private String m_sDocumentID = String.Empty;

    private int m_iDocumentID;

    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
        m_sDocumentID = Request.Params["did"];
        // Convert.ToInt32 turns a missing parameter into 0. For non-numeric or out-of-range text
        // it throws, and the lookup then uses -1.
        m_iDocumentID = -1;
        try
        {
            m_iDocumentID = Convert.ToInt32(m_sDocumentID);
        }
        catch (Exception)
        {
        }

        if (!IsPostBack)
        {
            ButtonRecover.Visible = false;

            using (StudioDbContext db = StudioUtilities.CreateStudioDbContext())
            {
                Document document = db.Documents.FirstOrDefault(d => d.DocumentID == m_iDocumentID);
                if (document != null)
                {
                    lblDocumentLocation.Text = document.Location;
                    lblDocumentName.Text = document.Name;
                    lblDocumentSource.Text = document.Source;
                    lblDocumentUploaded.Text = document.Uploaded.ToString();
                    lblDocumentSize.Text = document.Size.ToString();
                    lblDocumentCRC.Text = document.CRC;
                    lblDocumentStatus.Text = Enum.GetName(typeof(DocumentStatus), document.Status);

                    // The recover button is shown only for documents whose status is Failed.
                    if (document.Status == (int)DocumentStatus.Failed)
                    {
                        ButtonRecover.Visible = true;
                    }
                }
            }
        }
    }

    protected void ButtonRecover_Click(object sender, EventArgs e)
    {
        using (StudioDbContext db = StudioUtilities.CreateStudioDbContext())
        {
            Document document = db.Documents.FirstOrDefault(d => d.DocumentID == m_iDocumentID);
            // Checks the status again in the database, so a document that is no longer Failed is
            // left unchanged.
            if ((document == null) || (document.Status != (int)DocumentStatus.Failed))
            {
                return;
            }

            document.Status = (int)DocumentStatus.Active;
            db.SaveChanges();

            ButtonRecover.Visible = false;
            // Updates the status label from the saved entity, because the labels are not refilled
            // on postback.
            lblDocumentStatus.Text = Enum.GetName(typeof(DocumentStatus), document.Status);
        }
    }

    #endregion
}
