/*
 * Declares a COM-imported class whose members have no managed bodies, so the runtime forwards each
 * call to the COM object, where DispId names the member and MarshalAs sets how returns convert.
 */
namespace Mirilix.Interop.sldworks
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), ClassInterface(ClassInterfaceType.None), Guid("3FCCD60F-5C8F-4054-92EB-6749CFDB863F")]
    public class FeatureFolderClass : IFeatureFolder, FeatureFolder
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        public virtual extern int GetFeatureCount();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetFeatures();
        [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Feature IGetFeatures([In] int NumOfFeatures);
    }
}
