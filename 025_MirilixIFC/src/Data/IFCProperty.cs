namespace Mirilix.IFC.Data
{
    using System.Collections.Generic;

    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data.Common.Value;

    /// <summary>
    /// Definition from IAI:
    /// 
    /// IfcProperty represents a name/value pair that defines some relevant piece of information.In addition, an optional informal description may be provided.
    /// 
    /// In accordance with ISO/DIS 13399-3 (Technical product documentation (TPD) - Cutting tool data representation and exchange - Part 3, Reference dictionary for tool items, General terms and definitions¡ once a name takes a specific meaning in a given context, (i.e.a domain of interest¡ y, it is called 'property'.
    /// 
    /// IfcProperty is an abstract supertype of:
    ///    - IfcSimpleProperty
    /// </summary>
    public class IFCProperty : IFCBasicObject
    {
        #region Member Variables
        /// <summary>
        /// IfcIdentifier
        /// 
        /// The name by which the property is known.This name is sometimes predefined with reference to a library of property definitions.
        /// </summary>
        protected IFCIdentifier m_oName;

        /// <summary>
        /// IfcText
        /// The textual definition of the property, sometimes taken from a dictionary.It indicates the semantic meaning and/or use of the property.
        /// </summary>
        protected IFCText m_oDescription;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name. IFCIdentifier - The name by which the property is known.This name is sometimes predefined with reference to a library of property definitions.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public IFCIdentifier Name
        {
            get { return m_oName; }
            set { m_oName = value; }
        }

        /// <summary>
        /// Gets or sets the description. IFCText - The textual definition of the property, sometimes taken from a dictionary.It indicates the semantic meaning and/or use of the property.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public IFCText Description
        {
            get { return m_oDescription; }
            set { m_oDescription = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor to create empty object.
        /// </summary>
        public IFCProperty(int index = -1)
            : base(index)
        {
            return;
        }

        /// <summary>
        /// Use this constructor to create reference to unknown type object.
        /// </summary>
        public IFCProperty(IFCObjectReference objectReference)
            :
            base(objectReference)
        {
            return;
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// If the object has the formal entity parameters, this method can be used to populate the object with those parameters.
        /// </summary>
        /// <param name="entityTokens">Entity parameter tokens.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            // Members are cleared after the base call so a second parse never keeps an earlier
            // name.
            base.GenerateMembersFromEntityTokens(entityTokens);
            m_oName = null;
            m_oDescription = null;
            //No point going further
            if (entityTokens == null || entityTokens.Count == 0)
            {
                return;
            }            

            //Name
            IFCEntityToken paramToken = entityTokens[0];
            string buffer = paramToken.EntityTokenBuffer;
            // Name is always stored when at least one parameter exists, even if the token is a
            // missing marker; only Description is checked for that marker.
            m_oName = new IFCIdentifier(buffer, -1);
            // With a single parameter the object has a name and Description stays null.
            if (entityTokens.Count < 2)
            {
                return;
            }            

            //Description
            paramToken = entityTokens[1];
            buffer = paramToken.EntityTokenBuffer;
            // A missing description leaves m_oDescription null, as set by the reset above.
            if (IFCUtil.IsMissingIdentifier(buffer) == true)
            {
                return;
            }

            m_oDescription = new IFCText(buffer, -1);
        }
        #endregion
    }
}
