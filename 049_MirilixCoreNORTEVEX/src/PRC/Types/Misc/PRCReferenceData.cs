/*
 * Wraps either a topology reference (206) or a PRC base reference (205), chosen by a leading type
 * code. IsTopoReference records which one is present.
 */
using System;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using Mirilix.Core.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCReferenceData
    {

        public bool IsTopoReference { get; private set; }
        public PRCReferenceOnTopology TopoReference { get; private set; }
        public PRCReferenceOnPRCBase NonTopoReference { get; private set; }

        public PRCReferenceData()
        {
            TopoReference = null;
            NonTopoReference = null;
        }

        internal static PRCReferenceData Read(PRCReader prcReader)
        {
            PRCReferenceData newRef = new PRCReferenceData();
            prcReader.Indent("ReferenceData");
            uint nType = prcReader.ReadUnsignedInteger("Type");
            // Read consumes the code itself and calls the nested readers with pReadType false.
            newRef.IsTopoReference = (nType == 206u);
            if (nType == 206u)
            {
                newRef.TopoReference = PRCReferenceOnTopology.Read(prcReader, false);
            }
            else if (nType == 205u)
            {
                newRef.NonTopoReference = PRCReferenceOnPRCBase.Read(prcReader, false);
            }
            else
            {
                // Any code other than 205 or 206 throws, so nothing after it is read.
                throw new Exception("invalid type in referencedata");
            }
            prcReader.Dedent("ReferenceData");
            return newRef;
        }

        /// <summary>
        /// No code is written here, because each nested Write emits its own 206 or 205. That
        /// matches what Read consumes.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            if(this.IsTopoReference)
            {
                this.TopoReference.Write(pWriter);
            }
            else
            {
                this.NonTopoReference.Write(pWriter);
            }

        }

    }
}
