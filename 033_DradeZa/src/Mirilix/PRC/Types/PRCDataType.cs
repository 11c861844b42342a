/*
 * Base for PRC entities, holding the PRC type code, whether the entity is referenceable and the
 * file structure that owns it. Subclasses pass the code and flag to the two-argument constructor;
 * the parameterless one leaves Type at 0 and IsReferenceable false.
 */
using System;

using Mirilix.PRC.Content.FileStructure;

namespace Mirilix.PRC.Types
{
    public class PRCDataType
    {
        private PRCFileStructure m_FileStructure;

        /// <summary>PRC Type of this object (e.g. 0x82, 0x110, etc.)</summary>
        public UInt32 Type
        {
            get; protected set;
        }

        /// <summary>
        /// Settable only by the constructor, so it is fixed for the object's lifetime.
        /// </summary>
        protected Boolean IsReferenceable
        {
            get; private set;
        }

        /// <summary>FileStructure that contains this data type</summary>
        public PRCFileStructure FileStructure
        {
            get
            {
                return this.m_FileStructure;
            }
            set
            {
                this.m_FileStructure = value;
            }
        }

        #region Constructors & Destructors

        public PRCDataType()
        {
        }

        public PRCDataType(UInt32 pPRCType, Boolean pIsReferenceable)
        {
            this.Type = pPRCType;
            this.IsReferenceable = pIsReferenceable;
        }

        #endregion // Constructors & Destructors
    }
}
