/*
 * Parameterless handler signature for a change of view selection.
 */
namespace SelviDex
{
    public delegate void OnViewSelectionChangeDelegate();
}
