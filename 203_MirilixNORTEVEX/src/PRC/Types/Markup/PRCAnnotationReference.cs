using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.Markup
{
    /// <summary>
    /// Annotation reference, type code 506. It holds a counted list of linked items and can only be
    /// read.
    /// </summary>
    public class PRCAnnotationReference : APRCAnnotationEntity
    {
        /// <summary>Gets or sets the linked item count.</summary>
        /// <value>The linked item count.</value>
        public uint LinkedItemCount { get; private set; }

        /// <summary>Gets or sets the linked items.</summary>
        /// <value>The linked items.</value>
        public PRCReferenceOnPRCBase[] LinkedItems { get; private set; }

        /// <summary>Gets or sets the user data.</summary>
        /// <value>The user data.</value>
        public PRCUserData UserData { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCAnnotationReference"/> class.</summary>
        public PRCAnnotationReference() : base(506)
        {
            LinkedItemCount = 0;
            LinkedItems = null;
        }

        internal static PRCAnnotationReference PRCAnnotationReferenceRead(PRCReader pReader)
        {
            PRCAnnotationReference almeliaPrcAnnotationReference = new PRCAnnotationReference();
            pReader.Indent("AnnotationReference");
            almeliaPrcAnnotationReference.ReadBase(pReader);

            // A count of 0 gives an empty array, not null. The user data follows after the last
            // linked item, so all of them must be read first.
            almeliaPrcAnnotationReference.LinkedItemCount = pReader.ReadUnsignedInteger("LinkedItemCount");
            List<PRCReferenceOnPRCBase> linkedItems = new List<PRCReferenceOnPRCBase>();

            for (var i = 0; i < almeliaPrcAnnotationReference.LinkedItemCount; i++)
                linkedItems.Add(PRCReferenceOnPRCBase.Read(pReader, true));
            almeliaPrcAnnotationReference.LinkedItems = linkedItems.ToArray();
            almeliaPrcAnnotationReference.UserData = PRCUserData.Read(pReader);

            pReader.Dedent("AnnotationReference");

            return almeliaPrcAnnotationReference;
        }

        internal override void Write(PRCWriter pWriter)
        {
            throw new NotSupportedException();
        }
    }
}
