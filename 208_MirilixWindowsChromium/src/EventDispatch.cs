/*
 * Immutable pair of a key and an optional parameter, built by EventDispatchParser from a
 * dispatched call.
 */
namespace Mirilix.Windows.Chromium
{
    internal class EventDispatch
    {
        public EventDispatch (string key, string param = null) { _key = key; _param = param; }

        public string  Key => _key;
        public string Param => _param;
        private string _key, _param;
    }
}
