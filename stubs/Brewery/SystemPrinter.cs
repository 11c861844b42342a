// Plain stand-in for the Brewery's COM printer class Mirilix.Brewery.SystemPrinter (ProgID
// "Mirilix.Brewery.SystemPrinter", a COM server of the engine): the
// device that sets up the Mirilix PostScript driver's page, colour, forms and DPI. Only the members
// that 151's PushbuttonPub calls, with the signatures 148's ISystemPrinter gives them. It keeps the
// driver name it is given; what needs the printer device throws NotSupportedException, which
// PushbuttonPub's callers catch (they answer -1, "Exception" or no forms).
// Compiled into the core (035_MirilixCoreUtilities.csproj) beside 129.
using System;

namespace Mirilix.Brewery
{
    public class SystemPrinter
    {
        private string m_sDriverName = "";

        public void SetDriverName(string pDriverName)
        {
            m_sDriverName = pDriverName;
        }

        public int ResetPageToLetter() { throw NoDevice(); }

        public int DoSetDrawingColor(int pColor) { throw NoDevice(); }

        public int DoSetPageEx(double pWidth, double pHeight, int pOrientation, int pResolution, int pColor) { throw NoDevice(); }

        public string GetPrinterName() { throw NoDevice(); }

        /// <summary>The default printer's paper name ("Letter", "A4"): read from the printer device.</summary>
        public static string GetDefaultPageSize() { throw new NotSupportedException("The default printer is not available here."); }

        public int DoGetForms() { throw NoDevice(); }

        public uint GetFormFlags(int pIndex) { throw NoDevice(); }

        public uint GetFormSizeX(int pIndex) { throw NoDevice(); }

        public uint GetFormSizeY(int pIndex) { throw NoDevice(); }

        public string GetFormName(int pIndex) { throw NoDevice(); }

        public int GetDPI() { throw NoDevice(); }

        public void SetDPI(int pDPI) { throw NoDevice(); }

        private NotSupportedException NoDevice()
        {
            return new NotSupportedException("The printer device (driver '" + m_sDriverName + "') is not available here.");
        }
    }
}
