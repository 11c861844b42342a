using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Types;
using DradeZa.Document3D;
using DradeZa.Document3D.Component;
using DradeZa.ECM;
using DradeZa.Interfaces;
using DradeZa.Managers;
using DradeZa.Util;

namespace DradeZa.Dependencies.DocComponents
{
}
