using Mirilix.Core.Utilities.DataTypes;
using Mirilix.Core.Utilities.Devices;
using Mirilix.Core.Utilities.Exceptions;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.FormSupport;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Misc;
using Mirilix.Core.Utilities.Preferences;
using DradeZa.Actions;
using Mirilix.Core.Utilities.Types;
using Mirilix.Core.Utilities.DataTypes.Document;
using Mirilix.Core.Utilities.ExportClient.Transport;
using Mirilix.Core.Utilities.FormSupport.DataRecorderScripting;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript.Data
{
}
