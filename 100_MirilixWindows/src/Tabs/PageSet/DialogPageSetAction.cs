/*
 * Lists the actions the page set dialog can perform; the enum is internal, so only code in this
 * assembly can use it.
 */
using System.Xml.XPath;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using Mirilix.Windows.Tabs.Studio.Sessions.Services;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using System.Xml.Serialization;
using DradeZa.Annotations;

namespace Mirilix.Windows.Tabs.PageSet
{
    internal enum DialogPageSetAction
    {
        /// <summary>
        /// None is the zero value, so a field of this type that was never assigned reads as None.
        /// </summary>
        None,
        SaveAs,
        Save,
        Open
    }
}
