/*
 * Adds no members, so every setting and behavior is inherited from OperationOptions.
 */
#region Using Directives
using Mirilix.Q.API.DataModel.Operations.Base;
#endregion

namespace Mirilix.Q.API.DataModel.Operations.ScriptTasks 
{
    public class GetColumnDataOptions : OperationOptions
    {
    }
}
