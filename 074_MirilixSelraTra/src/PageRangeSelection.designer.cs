using System.Windows.Forms;

namespace Mirilix.SelraTra
{
}
