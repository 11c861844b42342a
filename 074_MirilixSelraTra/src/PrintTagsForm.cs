using Microsoft.Office.Interop.Excel;
using System.Collections.Concurrent;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.SelraTra.Properties;
using Color = System.Drawing.Color;
using Mirilix.Core.Utilities;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;

namespace Mirilix.SelraTra
{
}
