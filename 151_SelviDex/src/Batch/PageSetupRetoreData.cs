/*
 * Groups a drawing's custom page settings, page setup type and name with its native document.
 */
namespace SelviDex.Batch
{
    public class PageSetupRetoreData
    {
        public string[] DrawingCustomSettings { get; set; }

        public pbPageSetupTypeEnu DrawingPageSetupType { get; set; }

        public string DrawingPageSetupName { get; set; }

        public ANativeDoc NativeDoc { get; set; }
    }
}
