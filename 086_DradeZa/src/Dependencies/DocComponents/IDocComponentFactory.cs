using Mirilix.Core.Utilities.Extensions;
using DradeZa.Util;

namespace DradeZa.Dependencies.DocComponents
{
}
