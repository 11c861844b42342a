
/*
 * Groups a native document, its custom settings, sheet, setup type, drawing and tree node for one
 * page-setup switch.
 */
namespace SelviDex.Batch
{
    public class PageSetupSwitchData
    {
        public ANativeDoc NativeDoc { get; set; }
        public string[] CustomSettings { get; set; }
        public string SheetName { get; set; }
        public string SetupType { get; set; }
        public CADDrawingData Drawing { get; set; }
        public IBatchTLNode Node { get; set; }
    }
}
