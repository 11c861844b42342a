/*
 * Wraps a single int in a public field.
 */
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.Cache.Services
{
    class intAsClass
    {
        public int value;
    }
}
