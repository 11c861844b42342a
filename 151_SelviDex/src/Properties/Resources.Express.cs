// The Express blueprint panel (GUI/Express/BluePrintControl.cs) reads its texts through
// Resources.GetServerBP(), GetReadingFileBP(), GetFilesCopiedBP(), GetPostButton() and
// GetWaitingDataBP(). They read the strings of the same name from Properties/Resources.resx (plain words).
namespace SelviDex.Properties {
    public partial class Resources {
        
        /// <summary>Progress text while the order file is fetched from the BluePrint server.</summary>
        public static string GetServerBP() {
            return ResourceManager.GetString("ServerBP", resourceCulture);
        }
        
        /// <summary>Progress text while the order number is read from that file.</summary>
        public static string GetReadingFileBP() {
            return ResourceManager.GetString("ReadingFileBP", resourceCulture);
        }
        
        /// <summary>Progress text once the order is read.</summary>
        public static string GetFilesCopiedBP() {
            return ResourceManager.GetString("FilesCopiedBP", resourceCulture);
        }
        
        /// <summary>Text of the publish button while the blueprint panel is shown.</summary>
        public static string GetPostButton() {
            return ResourceManager.GetString("PostButton", resourceCulture);
        }
        
        /// <summary>Title of the progress dialog while the order is fetched.</summary>
        public static string GetWaitingDataBP() {
            return ResourceManager.GetString("WaitingDataBP", resourceCulture);
        }
    }
}
