using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Exception = System.Exception;
using ED = System.Collections.Generic.List<System.Collections.Generic.List<System.Tuple<string,string>>>;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
using Viewport = Autodesk.AutoCAD.DatabaseServices.Viewport;
using Mirilix.AcadAddin;


namespace Mirilix.AcadAECObjectHandler
{
    /*
     * This class implements the interface provided by the Add-In (Mirilix.AcadAddin.IAECObjectHandler) to help transfer AEC objects.
     */
    public partial class AECObjectHandler : IAECObjectHandler
    {
    }

    /*
     * Data class for block attributes
     */
    public class MultiViewBlockAttributes
    {
        /*
         * Ids of all block instances
         */
        public List<ObjectId> BlockInstancesIds { get; }

        /*
         * Transformation that determines the rotation of block instances
         */
        public Matrix3d BlockTransform { get; }

        /*
         * Transformation that determines the scaling of block instances
         */
        public Matrix3d BlockScaleTransform { get; }

        public MultiViewBlockAttributes(List<ObjectId> blockInstancesIds, Matrix3d blockTransform,
            Matrix3d blockScaleTransform)
        {
            // The list is stored by reference, not copied, so later changes the caller makes to it
            // show through BlockInstancesIds. The property has no setter, but the list itself
            // stays mutable, and null is accepted without a check.
            BlockInstancesIds = blockInstancesIds;
            // Matrix3d is a struct, so both transforms are copied here; changing the caller's
            // matrices afterwards does not affect this instance.
            BlockTransform = blockTransform;
            BlockScaleTransform = blockScaleTransform;
        }
    }
}
