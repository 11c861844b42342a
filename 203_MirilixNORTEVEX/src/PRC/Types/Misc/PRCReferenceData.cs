using System;
using System.Linq;

namespace Mirilix.NORTEVEX.PRC.Types.Misc
{
    /// <summary>
    /// Container for the reference data
    /// </summary>
    public class PRCReferenceData
    {
        private bool isTopoReference;
        private PRCReferenceOnTopology topoReference;
        private PRCReferenceOnPRCBase nonTopoReference;

        /// <summary>
        /// Indicates whether or not the reference is a toporeference or a non-toporeference.
        /// </summary>
        public bool IsTopoReference
        {
            get
            {
                return this.isTopoReference;
            }
            private set
            {
                isTopoReference = value;
            }
        }

        /// <summary>
        /// Gets the topological reference definition
        /// </summary>
        public PRCReferenceOnTopology TopoReference
        {
            get
            {
                return topoReference;
            }
            private set
            {
                topoReference = value;
            }
        }

        /// <summary>
        /// Gets the non-topological reference definition
        /// </summary>
        public PRCReferenceOnPRCBase NonTopoReference
        {
            get
            {
                return nonTopoReference;
            }
            private set
            {
                nonTopoReference = value;
            }
        }

        /// <summary>
        /// Initializes the reference data with null values.
        /// </summary>
        public PRCReferenceData()
        {

            this.TopoReference = null;
            this.NonTopoReference = null;

        }

        /// <summary>
        /// Reads the reference data from the given file
        /// </summary>
        /// <param name="file">the file from which to read</param>
        /// <returns>returns a newly initialized PRCReferenceData</returns>
        internal static PRCReferenceData Read(PRCReader file)
        {
            // Exactly one of TopoReference and NonTopoReference is set on a successful read,
            // chosen by the type code, and the other stays null.
            PRCReferenceData refdata = new PRCReferenceData();

            file.Indent("ReferenceData");

            // The type code picks the reference kind: 206 reads a topology reference and 205 reads
            // a general model item reference.
            uint iRefType = file.ReadUnsignedInteger("Type");
            refdata.IsTopoReference = iRefType == 206u;

            // Any other code aborts the read with an exception, so a caller never gets a
            // half-filled reference object.
            if (iRefType == 206u)
            {
                // The false argument is passed on to the nested reader; the same literal is passed
                // for both kinds.
                refdata.TopoReference = PRCReferenceOnTopology.Read(file, false);
            }
            else if (iRefType == 205u)
            {
                refdata.NonTopoReference = PRCReferenceOnPRCBase.Read(file, false);
            }
            else
            {
                throw new Exception("invalid type in referencedata");
            }

            file.Dedent("ReferenceData");

            return refdata;

        }

        /// <summary>
        /// Writes the PRC entity reference data to a file
        /// </summary>
        /// <param name="file">the file to write to</param>
        internal void Write(PRCWriter file)
        {
            // Write emits no type code, so a reader expecting the 205 or 206 code first gets
            // whatever the nested writer puts out. A PRCReferenceData built with the public
            // constructor has IsTopoReference false and NonTopoReference null, so Write throws on
            // it.
            if (this.IsTopoReference)
            {
                this.TopoReference.Write(file);
            }
            else
            {
                this.NonTopoReference.Write(file);
            }
        }
    }
}
