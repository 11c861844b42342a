using System.Windows.Forms;
using MessageBox = System.Windows.Forms.MessageBox;
using Mirilix.Core.Utilities;
using Excel = Microsoft.Office.Interop.Excel;
using Mirilix.Core.Logger;
using Mirilix.SelraTra.Properties;
using Mirilix.Core.Localization;

namespace Mirilix.SelraTra
{
}
