using System;
using System.Runtime.InteropServices;
using Mirilix.Interop.swpublished;
using Mirilix.Interop.sldworks;
using SelviDex;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.AltaTia
{

    /// <summary>
    /// A derived class with a unique GUID to allow evaluation and production versions.
    /// </summary>
    [Guid("6E365B73-DFDA-4C38-9234-B871999B2021"), ComVisible(true)]
    public class PushbuttonPlus : PushbuttonPlusBase
    {
        public PushbuttonPlus()
        {
            // Overrides the base default "SolidWorks". ConnectToSW passes this value to
            // SetNativeApp. The class's own GUID lets it register as a separate COM add-in.
            _nativeApp = "SolidWorks2021";
        }
    }
}
