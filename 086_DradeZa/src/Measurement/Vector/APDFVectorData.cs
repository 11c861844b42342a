/*
 * Abstract base for vector collectors: derived classes receive paths together with a
 * transformation matrix, and update a flag from optional content groups.
 */
using Mirilix.Core.Graphics;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.PathBuilder;
using System.Collections.Generic;

namespace DradeZa.Measurement.Vector
{
    public abstract class APDFVectorData
    {
        #region Internal Methods
        internal abstract void PushVector(PDFPath pPath, BBMatrix pCTM);
        internal abstract void UpdateOptionalContentFlag(List<IOCGroup> pOptionalContentList);
        #endregion Internal Methods
    }
}
