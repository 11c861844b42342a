using System.Xml.XPath;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels;
using Mirilix.Core.Application.Xaml.Controls;
using DradeZa;
using Mirilix.Revu.UI.Dialogs;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.Services;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Files;
using Mirilix.Studio.Client.SDK.Versions;
using Mirilix.Studio.Client.SDK.Markups;
using Mirilix.Core.Windows.Extensions;
using Mirilix.Core.Windows.Misc;
using Mirilix.Core.Windows.Prompts;
using Mirilix.Core.Windows;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Core.Utilities.OXML;
using Mirilix.Windows.Extensions;
using Mirilix.Core.Windows.Dialogs;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Studio.Client.Progress;
using System.Xml.Serialization;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Groups;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// The pending action for the page set dialog; None means nothing has been requested.
    /// </summary>
    internal enum DialogPageSetAction
    {
        None,
        SaveAs,
        Save,
        Open
    }
}
