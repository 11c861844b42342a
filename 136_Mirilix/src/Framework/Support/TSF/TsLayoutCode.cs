/*
 * Layout codes numbered implicitly from 0: create, change and destroy.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("7899D7C4-5F07-493C-A89A-FAC8E777F476")]
    public enum TsLayoutCode
    {
        TS_LC_CREATE,
        TS_LC_CHANGE,
        TS_LC_DESTROY
    }
}
