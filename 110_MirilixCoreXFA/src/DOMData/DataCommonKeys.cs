/*
 * Internal constants for the names "dataGroup" and "dataValue", which are compiled into callers as
 * literals.
 */
namespace Mirilix.Core.XFA.DOMData
{
    internal static class DataCommonKeys
    {
        public const string KEY_DATAGROUP = "dataGroup";
        public const string KEY_DATAVALUE = "dataValue";
    }
}
