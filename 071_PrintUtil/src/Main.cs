/*
 * Wraps native printing calls in Module1 for managed callers. PrintInfo fetches the printer list
 * once, when it is constructed. Each Printer keeps both managed and native copies of its name,
 * port and driver, and loads its paper list when it is built. It uses the native copies for
 * capability queries and to create a DeviceContext for a chosen paper, copy count and collate
 * flag. DeviceContext holds the raw device handle and forwards document and page calls to it, in
 * the usual GDI order: StartDocW, then StartPage and EndPage for each page, then EndDoc.
 */
using System;
namespace PrintUtil
{
    public class DeviceContext
    {
        /// <summary>
        /// Raw device handle that every method passes to Module1; this class never changes or
        /// closes it.
        /// </summary>
        private unsafe HDC__* _hDC;
        public unsafe DeviceContext(HDC__* hDC)
        {
            _hDC = hDC;
        }
        public unsafe int asLong()
        {
            return (int) _hDC;
        }
        public unsafe Size measurableSize()
        {
            // Pairs two device-capability queries on the same handle into a Size; each int result
            // is cast to uint, so a negative return would wrap to a large value.
            return new Size ((uint) Module1.GetDeviceCaps(_hDC, 4),
                (uint) Module1.GetDeviceCaps(_hDC, 6));
        }
        public unsafe Size pixelSize()
        {
            return new Size ((uint) Module1.GetDeviceCaps(_hDC, 8),
                (uint) Module1.GetDeviceCaps(_hDC, 10));
        }
        public unsafe Size resolution()
        {
            return new Size ((uint) Module1.GetDeviceCaps(_hDC, 88),
                (uint) Module1.GetDeviceCaps(_hDC, 90));
        }
        // Called by 091_PrintDWF; absent from the decompiled source, built on the StartDocW import.
        public unsafe int StartDocW(string docName, string output)
        {
            // Pinning keeps both string pointers fixed while the native call reads them; a null
            // string yields a null pointer here.
            fixed (char* name = docName, file = output)
            {
                _DOCINFOW docInfo = new _DOCINFOW ();
                // Sets cbSize to the struct's own size, and leaves any fields not set below at
                // zero from the default constructor.
                docInfo.cbSize = sizeof (_DOCINFOW);
                docInfo.lpszDocName = name;
                docInfo.lpszOutput = file;
                return Module1.StartDocW (_hDC, &docInfo);
            }
        }
        public unsafe void EndDoc()
        {
            Module1.EndDoc (_hDC);
        }
        public unsafe bool StartPage()
        {
            // Turns the native int result into a bool, where any nonzero value counts as success.
            return Module1.StartPage (_hDC) != 0;
        }
        public unsafe bool EndPage()
        {
            return Module1.EndPage (_hDC) != 0;
        }
        public unsafe void testDraw()
        {
            Module1.DrawTest (_hDC);
        }
        public void Release()
        {
            GC.SuppressFinalize (this);
        }
    }
    public sealed class Printer : ListNode
    {
        private List _papers;
        private string _name;
        private unsafe char* _ungcName;
        private string _port;
        private unsafe char* _ungcPort;
        private string _driver;
        private unsafe char* _ungcDriver;
        public unsafe Printer(char* name, char* port, char* driver)
        {
            // Managed copies serve the accessors and ToString, while the native copies below are
            // passed to Module1 calls after the constructor returns.
            _name = new string (name);
            _port = new string (port);
            _driver = new string (driver);
            int byteCount;
            char* nameEnd = name;
            while (*nameEnd != 0)
            {
                nameEnd++;
            }
            // The count includes the terminator: for "LPT1", the loop stops after 4 chars, so
            // nameLength is 5 and byteCount is 10.
            int nameLength = (int) (nameEnd - name) + 1;
            if ((uint) nameLength <= 0x7fffffffu)
            {
                byteCount = nameLength << 1;
            }
            else
            {
                // An out-of-range length gives -1, which becomes 0xFFFFFFFF when cast to uint for
                // the allocation.
                byteCount = -1;
            }
            void* nameBuffer = Module1.@new ((uint) byteCount);
            _ungcName = (char*) nameBuffer;
            Module1.wcscpy_s ((char*) nameBuffer, (uint) nameLength, name);
            char* portEnd = port;
            while (*portEnd != 0)
            {
                portEnd++;
            }
            int portLength = (int) (portEnd - port) + 1;
            if ((uint) portLength <= 0x7fffffffu)
            {
                byteCount = portLength << 1;
            }
            else
            {
                byteCount = -1;
            }
            void* portBuffer = Module1.@new ((uint) byteCount);
            _ungcPort = (char*) portBuffer;
            Module1.wcscpy_s ((char*) portBuffer, (uint) portLength, port);
            char* driverEnd = driver;
            while (*driverEnd != 0)
            {
                driverEnd++;
            }
            int driverLength = (int) (driverEnd - driver) + 1;
            if ((uint) driverLength <= 0x7fffffffu)
            {
                byteCount = driverLength << 1;
            }
            else
            {
                byteCount = -1;
            }
            void* driverBuffer = Module1.@new ((uint) byteCount);
            _ungcDriver = (char*) driverBuffer;
            Module1.wcscpy_s ((char*) driverBuffer, (uint) driverLength, driver);
            // The paper list is read once here from the caller's name and port pointers, not from
            // the native copies.
            _papers = Module1.PaperList (name, port);
        }
        public List papers()
        {
            return _papers;
        }
        public string driver()
        {
            return _driver;
        }
        public string port()
        {
            return _port;
        }
        public string name()
        {
            return _name;
        }
        public override string ToString()
        {
            return _name;
        }
        public unsafe int maxCopies()
        {
            return Module1.MaxCopies (_ungcName, _ungcPort);
        }
        public unsafe bool supportCollate()
        {
            return Module1.IsColor (_ungcName, _ungcPort);
        }
        /// <summary>
        /// The Paper supplies its number and orientation; the native driver and name buffers
        /// identify the device.
        /// </summary>
        public unsafe DeviceContext createDC(Paper paper, int numCopies, bool collate)
        {
            return Module1.CreateDCEx (_ungcDriver, _ungcName, paper.paperNum(),
                paper.orientation(), numCopies, collate);
        }
        public void Release()
        {
            GC.SuppressFinalize (this);
        }
    }
    public sealed class PrintInfo
    {
        private List _printers;
        public PrintInfo()
        {
            // Later calls to printers() return this same list, with no refresh.
            _printers = Module1.GetPrintersInfo();
        }
        public List printers()
        {
            return _printers;
        }
    }
}
