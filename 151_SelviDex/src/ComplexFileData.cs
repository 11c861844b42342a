/*
 * A plain data record of strings describing one file: its layout, page setup name, the name to
 * display, setup file, type, origin and category.
 */
namespace SelviDex
{
    public class ComplexFileData
    {
        public string Filename{ get; set; }
        public string Layout { get; set; }
        public string PageSetup { get; set; }
        public string PageSetupToDisplay {get; set;}
        public string PageSetupFile {get; set;}
        public string FileType {get; set;}
        public string Origin {get; set;}
        public string Category { get; set; }
    }
}
