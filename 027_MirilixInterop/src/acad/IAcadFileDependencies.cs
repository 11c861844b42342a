/*
 * Declares IAcadFileDependencies, a COM-imported interface over a collection of AcadFileDependency
 * entries. The collection can be read through Item or foreach, searched with IndexOf, and changed
 * with CreateEntry, RemoveEntry and UpdateEntry. CreateEntry and IndexOf return an int index, and
 * RemoveEntry and UpdateEntry take one.
 */
namespace Mirilix.Interop.acad {
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Reflection;
    
    
    [System.Reflection.DefaultMemberAttribute("Item")]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(4160)))]
    [System.Runtime.InteropServices.GuidAttribute("106E55B3-5690-48CD-92A0-C3B0AB75358A")]
    [System.Runtime.InteropServices.ComImportAttribute()]
    public interface IAcadFileDependencies : IEnumerable {
        
        object Application {
            get;
        }
        
        int Count {
            get;
        }
        
        /// <summary>
        /// Item takes an object key passed as a VARIANT, while RemoveEntry and UpdateEntry take a
        /// plain int index.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        AcadFileDependency Item(object Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(-4)]
        [System.Runtime.InteropServices.TypeLibFuncAttribute(((short)(65)))]
        new IEnumerator GetEnumerator();
        
        /// <summary>
        /// IndexOf takes the same Feature and FullFileName pair as this method. The int it returns
        /// is the value to pass to RemoveEntry or UpdateEntry.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        int CreateEntry(string Feature, string FullFileName, bool AffectsGraphics, bool noIncrement);
        
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        int IndexOf(string Feature, string FullFileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        void RemoveEntry(int Index, bool forceRemove);
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        void UpdateEntry(int Index);
    }
}
