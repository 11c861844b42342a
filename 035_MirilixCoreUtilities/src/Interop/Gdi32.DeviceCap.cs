// GetDeviceCaps indexes that 194_Mirilix's FormsUtil reads through GDI32.DeviceCap, which the
// core's GDI32 did not declare (values from wingdi.h).
namespace Mirilix.Core.Utilities.Interop
{
    public static partial class GDI32
    {
        public enum DeviceCap
        {
            HORZRES = 8,
            VERTRES = 10,
            LOGPIXELSX = 88,
            LOGPIXELSY = 90,
        }
    }
}
