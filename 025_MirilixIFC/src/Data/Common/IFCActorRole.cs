/*
 * Holds a role value together with an optional user-defined role label and description, all as
 * plain read/write properties. One constructor sets the role and an optional index, and the other
 * builds a placeholder from an object reference.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCActorRole : IFCBasicObject
    {
        protected IFCRoleEnum m_eRole;
        public IFCRoleEnum Role
        {
            get { return m_eRole; }
            set { m_eRole = value; }
        }

        protected IFCLabel m_oUserDefinedRole;
        public IFCLabel UserDefinedRole
        {
            get { return m_oUserDefinedRole; }
            set { m_oUserDefinedRole = value; }
        }

        protected IFCText m_oDescription;
        public IFCText Description
        {
            get { return m_oDescription; }
            set { m_oDescription = value; }
        }

        public IFCActorRole(IFCRoleEnum role, int index = -1) : base(index)
        {
            m_eRole = role;
        }

        /// <summary>
        /// Leaves the role at its default enum value.
        /// </summary>
        public IFCActorRole(IFCObjectReference objectReference) : base(objectReference)
        {
        }
    }
}
