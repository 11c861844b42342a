using System.Runtime.InteropServices;

namespace Mirilix.Windows.Utilities.SensorAPI
{
    //This is a simple structure that overlays the existing Win32 SYSTEMTIME structure.
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct SYSTEMTIME
    {
        /// <summary>
        /// Field order and the 16-bit width of every field must match the native layout, or
        /// sequential marshaling misreads the timestamp.
        /// </summary>
        internal short wYear;
        internal short wMonth;
        internal short wDayOfWeek;
        internal short wDay;
        internal short wHour;
        internal short wMinute;
        internal short wSecond;
        internal short wMilliseconds;
    }  
}
