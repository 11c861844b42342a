/*
 * Defines a callback signature that receives a single action object.
 */
namespace Mirilix.Windows.Dialogs.Actions
{
    public delegate void DialogCallbackDelegate(DradeZa.Actions.AAction  action);
}
