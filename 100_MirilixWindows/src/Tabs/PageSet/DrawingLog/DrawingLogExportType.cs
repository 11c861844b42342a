/*
 * Lists the formats a drawing log can be exported to: XLSX, PDF and CSV.
 */
using System.Windows.Forms;
using Mirilix.Core;
using DradeZa;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.ViewModels;

namespace Mirilix.Windows.Tabs.PageSet.DrawingLog
{
    public enum DrawingLogExportType
    {
        XLSX,
        PDF,
        CSV
    }
}
