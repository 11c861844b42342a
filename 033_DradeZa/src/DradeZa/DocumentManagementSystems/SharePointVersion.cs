/*
 * Version values, with Unknown as the default zero value.
 */
namespace DradeZa.DocumentManagementSystems
{
    public enum SharePointVersion
    {
        Unknown,
        SP_2007,
        SP_2010,
        SP_2013,
        SP_FUTURE
    }
}
