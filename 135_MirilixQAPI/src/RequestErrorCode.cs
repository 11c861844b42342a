/*
 * Holds one request error code, Exception, with the value 800.
 */
namespace Mirilix.Q.API
{
    public enum RequestErrorCode
    {
        Exception = 800
    }
}
