/*
 * Picks between an email template's details and send-test tabs from the "tab" query parameter on
 * every load; link clicks switch tabs for the current request only, because nothing is stored in
 * session.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_tabselectoremailtemplate : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string tabs = Request.Params["tab"];
        int tab = 0;

        // A missing or non-numeric parameter keeps tab 0, the details tab.
        if (!string.IsNullOrEmpty(tabs))
        {
            try
            {
                tab = Convert.ToInt32(tabs);
            }
            catch
            {
            }
        }

        SelectTab(tab);
    }

    /// <summary>
    /// Any index other than 0 and 1 selects send-test, not details; for example tab=7 shows the
    /// send-test panel.
    /// </summary>
    protected void SelectTab(int tabIndex)
    {
        divEmailTemplateData.Attributes["class"] = "usertab_unsel";
        divEmailTemplateSendTest.Attributes["class"] = "usertab_unsel";
        panelData.Visible = false;
        panelSendTest.Visible = false;

        switch (tabIndex)
        {
            case 0:
                divEmailTemplateData.Attributes["class"] = "usertab_sel";
                panelData.Visible = true;
                break;
            case 1:
                divEmailTemplateSendTest.Attributes["class"] = "usertab_sel";
                panelSendTest.Visible = true;
                break;
            default:
                divEmailTemplateSendTest.Attributes["class"] = "usertab_sel";
                panelSendTest.Visible = true;
                break;
        }
    }

    /// <summary>
    /// Page_Load runs before click handlers, so this click overrides the query tab; the next
    /// postback applies the query tab again.
    /// </summary>
    protected void lnkEmailTemplateDetails_Click(object sender, EventArgs e)
    {
        SelectTab(0);
    }

    protected void lnkEmailTemplateSendTest_Click(object sender, EventArgs e)
    {
        SelectTab(1);
    }
}
