namespace Mirilix.Redline.Properties {
    
    
    // partial: the class header (attributes, ResourceManager, Culture) stands once, in Resources.cs
    internal partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Extra Small
        /// </summary>
        internal static string ExtraSmall {
            get {
                return ResourceManager.GetString("ExtraSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Small
        /// </summary>
        internal static string Small {
            get {
                return ResourceManager.GetString("Small", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium
        /// </summary>
        internal static string Medium {
            get {
                return ResourceManager.GetString("Medium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Large
        /// </summary>
        internal static string Large {
            get {
                return ResourceManager.GetString("Large", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add
        /// </summary>
        internal static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is already a hatch pattern called '{0}'.
        /// </summary>
        internal static string ThereIsAlreadyAHatchPatternCalled0 {
            get {
                return ResourceManager.GetString("ThereIsAlreadyAHatchPatternCalled0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoCAD Pattern Files (*.pat)|*.pat
        /// </summary>
        internal static string AutoCadPatternFilesPatFilePAT {
            get {
                return ResourceManager.GetString("AutoCadPatternFilesPatFilePAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The pattern file you have just imported has patterns with the same names as patterns in this set. These patterns have not been imported:
        /// </summary>
        internal static string ThePatternFileYouHaveJustImportedHasPatternsWithTheSameNameThesePatterns {
            get {
                return ResourceManager.GetString("ThePatternFileYouHaveJustImportedHasPatternsWithTheSameNameThesePatterns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following patterns could not be converted and have not been transferred:
        /// </summary>
        internal static string TheFollowingPatternsCouldNotBeConvertedAndHaveNotBeenTransfered {
            get {
                return ResourceManager.GetString("TheFollowingPatternsCouldNotBeConvertedAndHaveNotBeenTransfered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A critical error occurred and the pattern file could not be opened.
        /// </summary>
        internal static string ACriticalErrorOccurredAndThePatternFileCouldNotBeOpened {
            get {
                return ResourceManager.GetString("ACriticalErrorOccurredAndThePatternFileCouldNotBeOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A hatch pattern name cannot be blank.
        /// </summary>
        internal static string AHatchPatternNameCannotBeBlank {
            get {
                return ResourceManager.GetString("AHatchPatternNameCannotBeBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot use this name for a hatch pattern since there is another pattern already called that.
        /// </summary>
        internal static string YouCannotUseThisNameForAHatchPatternSinceThereIsAnotherPatternAlreadyCalled {
            get {
                return ResourceManager.GetString("YouCannotUseThisNameForAHatchPatternSinceThereIsAnotherPatternAlreadyCalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file size of {0} cannot be reduced.
        /// </summary>
        internal static string IDM_ERROR_FILE_SIZE_IS_ZERO {
            get {
                return ResourceManager.GetString("IDM_ERROR_FILE_SIZE_IS_ZERO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The form data could not be exported to the CSV file.
        /// </summary>
        internal static string IDS_CSV_EXPORT_FAILED {
            get {
                return ResourceManager.GetString("IDS_CSV_EXPORT_FAILED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveUp24 {
            get {
                object obj = ResourceManager.GetObject("MoveUp24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveDown24 {
            get {
                object obj = ResourceManager.GetObject("MoveDown24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Delete24 {
            get {
                object obj = ResourceManager.GetObject("Delete24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Add24 {
            get {
                object obj = ResourceManager.GetObject("Add24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap SelectApply {
            get {
                object obj = ResourceManager.GetObject("SelectApply", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap HatchLine {
            get {
                object obj = ResourceManager.GetObject("HatchLine", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap HatchDotSmall {
            get {
                object obj = ResourceManager.GetObject("HatchDotSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap HatchDotLarge {
            get {
                object obj = ResourceManager.GetObject("HatchDotLarge", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DeleteAll {
            get {
                object obj = ResourceManager.GetObject("DeleteAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveUp {
            get {
                object obj = ResourceManager.GetObject("MoveUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap MoveDown {
            get {
                object obj = ResourceManager.GetObject("MoveDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Sort {
            get {
                object obj = ResourceManager.GetObject("Sort", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
