/*
 * Parses PRC annotation entities from a PRCReader stream and turns them into 3D parts for
 * rendering. The static APRCAnnotationEntity.Read reads a type code and hands the rest of the
 * record to the matching subclass's Read. Each subclass reads the shared graphics header through
 * ReadBase first, then its own fields in stream order. BuildPart on the resulting object produces
 * the part for a Direct3D device; PRCAnnotationReference yields no part. Writing is not supported
 * by either subclass shown.
 */
namespace Mirilix.PRC.Types.Markup
{
    using System;
    using System.Collections.Generic;
    using Mirilix.PRC.Types.Misc;

    public abstract class APRCAnnotationEntity : PRCDataType
    {
        /// <summary>
        /// Shared header read by ReadBase; stays null until a subclass's Read calls it.
        /// </summary>
        private PRCContentPRCBaseWithGraphics _ContentPRCBaseWithGraphics;

        public APRCAnnotationEntity(uint pType) : base(pType, true)
        {
            this.ContentPRCBaseWithGraphics = null;
        }

        /// <summary>
        /// Builds the renderable part for this entity under the given parent transform; a null
        /// result means nothing is drawn.
        /// </summary>
        internal abstract DradeZa.PDFGraphics3D.APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform);
        /// <summary>
        /// Subclasses must call this before reading their own fields, since the header comes first
        /// in the stream.
        /// </summary>
        protected void ReadBase(PRCReader prcReader)
        {
            // Set before reading the header so that the header read sees the current file
            // structure.
            base.FileStructure = prcReader.CurrentFileStructure;
            this.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(prcReader, base.IsReferenceable, this);
        }

        /// <summary>
        /// Reads the entity type code, then lets the matching subclass read the rest of the record;
        /// code 0x1f8 gives an item, 0x1fa a reference and 0x1f9 a set.
        /// </summary>
        internal static APRCAnnotationEntity Read(PRCReader prcReader)
        {
            switch (prcReader.ReadUnsignedInteger("AnnotationEntityType"))
            {
                case 0x1f8:
                    return PRCAnnotationItem.Read(prcReader);

                case 0x1fa:
                    return PRCAnnotationReference.Read(prcReader);

                case 0x1f9:
                    return PRCAnnotationSet.Read(prcReader);
            }
            // An unknown code is reported through the reader and yields null, so callers must
            // handle a null entity.
            prcReader.WriteString("bad type");
            return null;
        }

        internal abstract void Write(PRCWriter pWriter);
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get
            {
                return this._ContentPRCBaseWithGraphics;
            }
            private set
            {
                this._ContentPRCBaseWithGraphics = value;
            }
        }
    }

    public class PRCAnnotationItem : APRCAnnotationEntity
    {
        private PRCReferenceOnPRCBase _ItemId;
        private PRCUserData _UserData;

        public PRCAnnotationItem() : base(0x1f8)
        {
            this.ItemId = null;
            this.UserData = null;
        }

        /// <summary>
        /// Resolves ItemId to its target entity and builds that entity's part; an unresolved
        /// reference gives null. ItemId is set only by Read, so this expects an entity that was
        /// read from a stream.
        /// </summary>
        internal override DradeZa.PDFGraphics3D.APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform)
        {
            PRCDataType entity = this.ItemId.GetEntity();
            if (entity != null)
            {
                return this.BuildEntityPart(entity, pDevice, pAnnotation3D, pParentTransform);
            }
            return null;
        }

        /// <summary>
        /// Only PRCMarkupMarkup targets can be built; any other entity type throws
        /// NotImplementedException.
        /// </summary>
        private DradeZa.PDFGraphics3D.APart3D BuildEntityPart(PRCDataType pPRCEntity, SlimDX.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform)
        {
            if (pPRCEntity is PRCMarkupMarkup)
            {
                return ((PRCMarkupMarkup) pPRCEntity).BuildPart(pDevice, pAnnotation3D, pParentTransform);
            }
            throw new NotImplementedException("AnnotationItem.buildpart");
        }

        internal static PRCAnnotationItem Read(PRCReader prcReader)
        {
            PRCAnnotationItem item = new PRCAnnotationItem();
            // The Indent and Dedent calls bracket this record's fields in the reader under the
            // same label.
            prcReader.Indent("AnnotationItem");
            item.ReadBase(prcReader);
            // Fields follow the header in fixed order: the item reference, then user data.
            item.ItemId = PRCReferenceOnPRCBase.Read(prcReader, true);
            item.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("AnnotationItem");
            return item;
        }

        internal override void Write(PRCWriter pWriter)
        {
            // Items can be read but not written.
            throw new NotSupportedException();
        }

        public PRCReferenceOnPRCBase ItemId
        {
            get
            {
                return this._ItemId;
            }
            private set
            {
                this._ItemId = value;
            }
        }

        public PRCUserData UserData
        {
            get
            {
                return this._UserData;
            }
            private set
            {
                this._UserData = value;
            }
        }
    }

    public class PRCAnnotationReference : APRCAnnotationEntity
    {
        /// <summary>
        /// Copy of the count read from the stream; LinkedItems holds that many references once Read
        /// has run.
        /// </summary>
        private uint _LinkedItemCount;
        private PRCReferenceOnPRCBase[] _LinkedItems;
        private PRCUserData _UserData;

        public PRCAnnotationReference() : base(0x1fa)
        {
            this.LinkedItemCount = 0;
            this.LinkedItems = null;
        }

        /// <summary>
        /// References produce no geometry, so this always returns null.
        /// </summary>
        internal override DradeZa.PDFGraphics3D.APart3D BuildPart(SlimDX.Direct3D9.Device pDevice, DradeZa.Annotations.Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform)
        {
            return null;
        }

        internal static PRCAnnotationReference Read(PRCReader prcReader)
        {
            PRCAnnotationReference reference = new PRCAnnotationReference();
            prcReader.Indent("AnnotationReference");
            reference.ReadBase(prcReader);
            // The count decides how many references follow; for example, a count of 3 reads three
            // references in turn into an array of length 3, and user data comes after them. A
            // count of 0 gives an empty array rather than null.
            reference.LinkedItemCount = prcReader.ReadUnsignedInteger("LinkedItemCount");
            List<PRCReferenceOnPRCBase> linkedItems = new List<PRCReferenceOnPRCBase>();
            for (int i = 0; i < reference.LinkedItemCount; i++)
            {
                linkedItems.Add(PRCReferenceOnPRCBase.Read(prcReader, true));
            }
            reference.LinkedItems = linkedItems.ToArray();
            reference.UserData = PRCUserData.Read(prcReader);
            prcReader.Dedent("AnnotationReference");
            return reference;
        }

        internal override void Write(PRCWriter pWriter)
        {
            // References can be read but not written.
            throw new NotSupportedException();
        }

        public uint LinkedItemCount
        {
            get
            {
                return this._LinkedItemCount;
            }
            private set
            {
                this._LinkedItemCount = value;
            }
        }

        public PRCReferenceOnPRCBase[] LinkedItems
        {
            get
            {
                return this._LinkedItems;
            }
            private set
            {
                this._LinkedItems = value;
            }
        }

        public PRCUserData UserData
        {
            get
            {
                return this._UserData;
            }
            private set
            {
                this._UserData = value;
            }
        }
    }
}
