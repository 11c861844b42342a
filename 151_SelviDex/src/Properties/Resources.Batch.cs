// The batch stamp dialog (Batch/BatchAddStampForm.cs) reads its labels and messages through these
// properties. They read the strings of the same name from Properties/Resources.resx (plain words).
namespace SelviDex.Properties {
    public partial class Resources {
        
        /// <summary>Tool tip of the stamp preview while no stamp is drawn.</summary>
        public static string BatchStatus_Idle {
            get { return ResourceManager.GetString("BatchStatus_Idle", resourceCulture); }
        }
        
        /// <summary>Label before the stamp's name.</summary>
        public static string MsgLabelName {
            get { return ResourceManager.GetString("MsgLabelName", resourceCulture); }
        }
        
        /// <summary>Label before the stamp's author.</summary>
        public static string MsgLabelAuthor {
            get { return ResourceManager.GetString("MsgLabelAuthor", resourceCulture); }
        }
        
        /// <summary>Label before the stamp's size.</summary>
        public static string MsgLabelSize {
            get { return ResourceManager.GetString("MsgLabelSize", resourceCulture); }
        }
        
        /// <summary>Label before the stamp's creation date.</summary>
        public static string MsgLabelDate {
            get { return ResourceManager.GetString("MsgLabelDate", resourceCulture); }
        }
        
        /// <summary>Message when OK is pressed with no stamp selected.</summary>
        public static string TEXT_STAMP_EX_NO_STAMP_SELECTED {
            get { return ResourceManager.GetString("TEXT_STAMP_EX_NO_STAMP_SELECTED", resourceCulture); }
        }
        
        /// <summary>Message when the selected stamp file is gone.</summary>
        public static string TEXT_STAMP_EX_STAMP_NOT_FOUND {
            get { return ResourceManager.GetString("TEXT_STAMP_EX_STAMP_NOT_FOUND", resourceCulture); }
        }
        
        /// <summary>Message when the same stamp is already in the batch.</summary>
        public static string WARN_ADD_DUPLICATE {
            get { return ResourceManager.GetString("WARN_ADD_DUPLICATE", resourceCulture); }
        }
    }
}
