/*
 * Base for PRC entities, holding the numeric type tag, whether the entity is referenceable and the
 * file structure it belongs to.
 */
using Mirilix.NORTEVEX.PRC.Content.FileStructure;

namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCDataType
    {
        private uint _type;
        private bool _isReferenceable;
        private PRCFileStructure _fileStructure;
        
        public uint Type
        {
            get { return _type; }
            protected set { _type = value; }
        }

        protected bool IsReferenceable
        {
            get { return _isReferenceable; }
            private set { _isReferenceable = value; }
        }

        public PRCFileStructure FileStructure
        {
            get { return _fileStructure; }
            set { _fileStructure = value; }
        }

        /// <summary>
        /// Leaves Type at 0, IsReferenceable false and FileStructure null.
        /// </summary>
        public PRCDataType()
        {
            
        }

        public PRCDataType(uint pPRCType, bool pIsReferenceable)
        {
            Type = pPRCType;
            IsReferenceable = pIsReferenceable;
        }
    }
}
