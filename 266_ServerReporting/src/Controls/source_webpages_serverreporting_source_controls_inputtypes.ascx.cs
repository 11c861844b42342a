/*
 * Exposes the input-type drop-down's chosen position as a zero-based SelectedIndex, not its value,
 * for the job list and graph filters.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ServerReporting.Controls
{
    public class InputTypes : System.Web.UI.UserControl
    {
        protected DropDownList DropDownListInputTypes;

        protected void Page_Load(object sender, EventArgs e)
        {

        }

        public int Selection
        {
            get
            {
                return this.DropDownListInputTypes.SelectedIndex;
            }
        }
    }
}
