/*
 * 3D axis placement that holds an Axis and a RefDirection on top of the inherited placement data.
 * GenerateAxis2Placement3DFromEntity checks the shape of the record and hands the parameter tokens
 * to GenerateMembersFromEntityTokens, which fills both directions as stubs that carry only a
 * record index. ResolveReferences runs once every record is in the object dictionary and swaps
 * each stub for the real IFCDirection. P passes the two directions to IFCUtil.IFCBuildAxes, so it
 * should run after resolution.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Parser;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCAxis2Placement3D : IFCAxis2Placement
    {
        protected IFCDirection m_oAxis;
        protected IFCDirection m_oRefDirection;
        #region Public Properties

        public IFCDirection Axis
        {
            get { return m_oAxis; }
            set { m_oAxis = value; }
        }

        public IFCDirection RefDirection
        {
            get { return m_oRefDirection; }
            set { m_oRefDirection = value; }
        }
        #endregion

        #region Constructors and Destructors

        public IFCAxis2Placement3D(int index = -1)
            : base(index)
        {
            
        }

        public IFCAxis2Placement3D(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// The result depends on whatever Axis and RefDirection hold at the time of the call;
        /// either one may be null when the record left it out.
        /// </summary>
        public List<IFCDirection> P()
        {
            return IFCUtil.IFCBuildAxes(Axis, RefDirection);
        }

        /// <summary>
        /// Base references resolve first, and a null dictionary leaves both directions as stubs. A
        /// dictionary entry that is not an IFCDirection turns the field into null through the as
        /// cast.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            base.ResolveReferences(objectDictionary);
            if (objectDictionary == null)
                return;

            if (Axis != null && Axis.IsReference())
            {
                int iReferenceIndex = Axis.ObjectReference.ReferenceIndex;
                // A missing target leaves Axis as an unresolved reference.
                if (objectDictionary.ContainsKey(iReferenceIndex))
                {
                    Axis = objectDictionary[iReferenceIndex] as IFCDirection;
                }
            }

            if (RefDirection != null && RefDirection.IsReference())
            {
                int iReferenceIndex = RefDirection.ObjectReference.ReferenceIndex;
                // The early return ends the method, so any field resolved after this point would
                // be skipped whenever the RefDirection target is missing.
                if (!objectDictionary.ContainsKey(iReferenceIndex))
                    return;

                RefDirection = objectDictionary[iReferenceIndex] as IFCDirection;
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Parameter 0 is left to the base parser, Axis comes from parameter 1 and RefDirection
        /// from parameter 2, and any further tokens are ignored. A field becomes a stub only when
        /// its token is present, is not a missing identifier and gives a reference index other than
        /// -1; otherwise it is set to null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens)
        {
            base.GenerateMembersFromEntityTokens(entityTokens);

            // With fewer than two parameters Axis and RefDirection are cleared.
            if (entityTokens == null || entityTokens.Count < 2)
            {
                Axis = null;
                RefDirection = null;
                return;
            }

            var iCountOfTokens = entityTokens.Count;
            IFCEntityToken ifcEntityToken = entityTokens[1];
            if (ifcEntityToken == null)
                Axis = null;
            else
            {
                string sEntityToken = ifcEntityToken.EntityTokenBuffer;
                if (IFCUtil.IsMissingIdentifier(sEntityToken))
                    Axis = null;
                else
                {
                    var iReferenceIndex = IFCUtil.GetReferenceIndex(sEntityToken);
                    if (iReferenceIndex != -1)
                        Axis = new IFCDirection(new IFCObjectReference(iReferenceIndex));
                    else
                        Axis = null;
                }
            }

            // RefDirection is cleared when there are exactly two parameters.
            if (iCountOfTokens == 2)
            {
                RefDirection = null;
                return;
            }

            // This is reached only with three or more parameters, so index 2 exists.
            ifcEntityToken = entityTokens[2];
            if (ifcEntityToken == null)
                RefDirection = null;
            else
            {
                var sEntityToken = ifcEntityToken.EntityTokenBuffer;
                if (IFCUtil.IsMissingIdentifier(sEntityToken))
                    RefDirection = null;
                else
                {
                    var iReferenceIndex = IFCUtil.GetReferenceIndex(sEntityToken);
                    if (iReferenceIndex != -1)
                        RefDirection = new IFCDirection(new IFCObjectReference(iReferenceIndex));
                    else
                        RefDirection = null;
                }
            }
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// Maps a whole record to an object. The record must have exactly two tokens, and the
        /// second must be a non-empty parameter list; otherwise the method returns an
        /// IFCUnknownObject with the same index, so the result is never null.
        /// </summary>
        public static IFCBasicObject GenerateAxis2Placement3DFromEntity(IFCEntity ifcEntity,
                                         Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2)
                return new IFCUnknownObject(index);

            var paramEntityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (paramEntityTokenList == null || paramEntityTokenList.Children == null || paramEntityTokenList.Children.Count == 0)
                return new IFCUnknownObject(index);
            IFCAxis2Placement3D axis2Placement = new IFCAxis2Placement3D(index);
            axis2Placement.GenerateMembersFromEntityTokens(paramEntityTokenList.Children);
            return axis2Placement;
        }

        #endregion
    }
}
