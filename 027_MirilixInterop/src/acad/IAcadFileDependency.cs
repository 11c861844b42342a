/*
 * Declares IAcadFileDependency, a COM-imported interface with only getters for one dependency
 * entry: file names and paths, a feature name, two GUIDs given as strings, two flags, and int
 * counters. No member carries a DispIdAttribute, so declaration order alone fixes each getter's
 * slot.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    
    
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.GuidAttribute("06C6BAB4-7178-4531-B55D-26F7FECD4B2C")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IAcadFileDependency {
        
        string FullFileName {
            get;
        }
        
        string FileName {
            get;
        }
        
        string FoundPath {
            get;
        }
        
        /// <summary>
        /// Both GUID values arrive as strings, not System.Guid, so callers parse them before
        /// comparing by value.
        /// </summary>
        string FingerprintGuid {
            get;
        }
        
        string VersionGuid {
            get;
        }
        
        string Feature {
            get;
        }
        
        bool IsModified {
            get;
        }
        
        bool AffectsGraphics {
            get;
        }
        
        int Index {
            get;
        }
        
        /// <summary>
        /// TimeStamp, FileSize and ReferenceCount are 32-bit signed ints, so they are limited to
        /// the range of int.
        /// </summary>
        int TimeStamp {
            get;
        }
        
        int FileSize {
            get;
        }
        
        int ReferenceCount {
            get;
        }
    }
}
