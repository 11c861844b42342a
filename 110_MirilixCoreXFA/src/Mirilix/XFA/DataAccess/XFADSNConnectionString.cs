/*
 * Declares XFADSNConnectionString as an internal class with no members.
 */
namespace Mirilix.XFA.DataAccess
{
    class XFADSNConnectionString
    {
    }
}
