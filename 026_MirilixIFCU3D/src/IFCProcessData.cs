namespace Mirilix.IFC.U3D
{
    using System;

    using Mirilix.IFC.Base;
	
    /// <summary>
    /// Delegate for processing a single IFC object notification.
    /// </summary>
    public delegate void ProcessingIfcObjectHandler(IFCBasicObject ifcObject, int index, int itemCount);
}
