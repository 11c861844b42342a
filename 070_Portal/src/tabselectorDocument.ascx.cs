/*
 * Switches between a document's data and markups tabs and stores the index in session "doctab", so
 * the choice carries over to later requests; the first load restores it and the link clicks update
 * it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_tabselectordocument : System.Web.UI.UserControl
{
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            int tab = 0;

            object val = Session["doctab"];
            if (val != null)
            {
                try
                {
                    // A stored value that cannot be converted leaves the data tab at index 0.
                    tab = Convert.ToInt32(val);
                }
                catch
                {
                }
            }

            SelectTab(tab);
        }
    }

    protected void lnkDocumentData_Click(object sender, EventArgs e)
    {
        Session["doctab"] = 0;
        SelectTab(0);
    }

    protected void lnkDocumentMarkups_Click(object sender, EventArgs e)
    {
        Session["doctab"] = 1;
        SelectTab(1);
    }

    /// <summary>
    /// Unselected tabs get the class "meetingtab_unsel" and the selected one gets "doctab_sel"; any
    /// index other than 1 shows the data tab.
    /// </summary>
    protected void SelectTab(int tabIndex)
    {
        divDocumentData.Attributes["class"] = "meetingtab_unsel";
        divDocumentMarkups.Attributes["class"] = "meetingtab_unsel";

        panelDocumentData.Visible = false;
        panelDocumentMarkups.Visible = false;

        switch (tabIndex)
        {
            case 0:
                divDocumentData.Attributes["class"] = "doctab_sel";
                panelDocumentData.Visible = true;
                break;
            case 1:
                divDocumentMarkups.Attributes["class"] = "doctab_sel";
                panelDocumentMarkups.Visible = true;
                break;
            default:
                divDocumentData.Attributes["class"] = "doctab_sel";
                panelDocumentData.Visible = true;
                break;
        }
    }
}
