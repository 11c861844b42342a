/*
 * Defines active and inactive states, numbered from one so the default value zero matches neither.
 */
using Newtonsoft.Json;


namespace Mirilix.Licensing.Client.Responses
{
    public enum Status
    {
        Active = 1,
        Inactive = 2
    }
}
