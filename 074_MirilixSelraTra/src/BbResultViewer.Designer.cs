using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Mirilix.SelraTra
{
}
