/*
 * Wraps a single boolean result in the IsTrue property.
 */
namespace Mirilix.Licensing.Client.Responses
{
    public class BooleanResponse
    {
        public bool IsTrue { get; set; }
    }
}
