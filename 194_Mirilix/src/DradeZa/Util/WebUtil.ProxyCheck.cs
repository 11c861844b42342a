// WebUtilInfo (194 and 207) installs a proxy check through WebUtil.OnProxyRequiredCheck /
// WebUtil.HandlerProxyRequired. ProxyRequired asks the installed check first.
namespace Mirilix.Core.Utilities
{
    public static partial class WebUtil
    {
        public delegate bool HandlerProxyRequired();

        public static HandlerProxyRequired OnProxyRequiredCheck;
    }
}
