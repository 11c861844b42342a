using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Actions;
using DradeZa.Dependencies;

namespace DradeZa.JavaScript.Data
{
}
