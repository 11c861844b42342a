/*
 * Turns each tokenized entity from the parser into an object and keeps every data object in one
 * dictionary keyed by its record index. GenerateIFCObject looks at the first token: STEP file and
 * section markers update FileState and HeaderState, HEADER and FILE_* records build header
 * objects, and '#n=KEY' records go to GenerateDataObject2, which looks KEY up in
 * IFCDataTransformation and stores the result. ResolveReferences must come last, after every
 * entity, so each object can swap its reference stubs for objects in that dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Mirilix.IFC.Base;
using Mirilix.IFC.Parser;

using Mirilix.IFC.Data;
using Mirilix.IFC.Header;

namespace Mirilix.IFC.Parser
{
    public class IFCObjectFactory
    {
        /// <summary>
        /// Holds every data object generated so far, keyed by record index. Reference resolution
        /// reads it, and Dictionary.Add throws if an index repeats, which includes a second file on
        /// the same instance with overlapping indices.
        /// </summary>
        protected Dictionary<int, IFCBasicObject> m_oIFCObjectList = new Dictionary<int, IFCBasicObject>();
        /// <summary>
        /// Tracks the ISO-10303-21 markers: NotDetected until the opening marker, Started after it
        /// and Detected after END-ISO-10303-21.
        /// </summary>
        public enum FileStateEnum
        {
            NotDetected,
            Started,
            Detected
        }

        /// <summary>
        /// Set to Started on HEADER and to Detected on the first ENDSEC after that. An ENDSEC in
        /// any other state changes nothing, for example one that closes a later section once the
        /// header is already Detected.
        /// </summary>
        public enum HeaderStateEnum
        {
            NotDetected,
            Started,
            Detected
        }

        public HeaderStateEnum HeaderState;
        public FileStateEnum FileState;
        /// <summary>
        /// Holds the most recent HEADER object. FILE_* records attach to it; before any HEADER they
        /// are returned unattached.
        /// </summary>
        protected IFCHeader m_oHeader;

        /// <summary>
        /// Keyword-to-builder table filled in the constructor. In this class only
        /// GenerateDataObject reads it, while GenerateIFCObject goes through GenerateDataObject2
        /// and the IFCDataTransformation table.
        /// </summary>
        protected Dictionary<string, GetDataElementFromEntity> m_oDataTransformationDelegates;
        /// <summary>
        /// Guards the dictionary insertion in GenerateDataObject2.
        /// </summary>
        protected object m_oLock = new object();
        #region Constructors and Destructors

        public IFCObjectFactory()
        {
            InitializeDataTransformationDelegates();
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Returns null for a null entity, an entity with no tokens, file and section markers, and
        /// any first token that is neither a header keyword nor a '#n=' record. Header objects are
        /// returned but never entered into the object dictionary.
        /// </summary>
        public IFCBasicObject GenerateIFCObject(IFCEntity ifcEntity)
        {
            if (ifcEntity == null)
                return null;

            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count == 0)
                return null;

            IFCBasicObject oBasicObject = null;
            IFCEntityToken oEntityToken = ifcEntity.EntityTokens[0];
            // The first token is trimmed before it is compared, so spaces around a keyword don't
            // matter; the comparisons are case-sensitive.
            var sToken = oEntityToken.EntityTokenBuffer.Trim();
            // ISO-10303-21 and END-ISO-10303-21 only move FileState and then fall through to
            // return null.
            if (sToken == "ISO-10303-21")
            {
                FileState = FileStateEnum.Started;
            }
            else if (sToken == "END-ISO-10303-21")
            {
                FileState = FileStateEnum.Detected;
            }
            else if (sToken == IFCHeader.IFC_HEADER)
            {
                HeaderState = HeaderStateEnum.Started;
                // Each HEADER starts a new header object and drops any earlier one from m_oHeader.
                m_oHeader = new IFCHeader();
                return m_oHeader;
            }
            else if (sToken == "ENDSEC")
            {
                if (HeaderState == HeaderStateEnum.Started)
                    HeaderState = HeaderStateEnum.Detected;
            }
            else if (sToken == IFCFileDescription.IFC_FILE_DESCRIPTION)
            {
                oBasicObject = new IFCFileDescription();

                // The record is attached only when a HEADER came first, and it then replaces the
                // record the header's constructor created.
                if (m_oHeader != null)
                    m_oHeader.FileDescription = (IFCFileDescription)oBasicObject;
                return oBasicObject;
            }
            else if (sToken == IFCFileName.IFC_FILE_NAME)
            {
                oBasicObject = new IFCFileName();

                if (m_oHeader != null)
                    m_oHeader.FileName = (IFCFileName)oBasicObject;
                return oBasicObject;
            }
            else if (sToken == IFCFileSchema.IFC_FILE_SCHEMA)
            {
                oBasicObject = new IFCFileSchema();

                if (m_oHeader != null)
                    m_oHeader.FileSchema = (IFCFileSchema)oBasicObject;
                return oBasicObject;
            }
            else
            {
                // A first token such as '#12=IFCDIRECTION' gives the index "12" and the key
                // "IFCDIRECTION", and spaces and line breaks around '#' and '=' are allowed. The
                // match is not anchored, so any text before the '#' is ignored.
                Regex oRegex = new Regex(@"[ \r\n]*#[ \r\n]*(?<index>([0-9]+))[ \r\n]*=[ \r\n]*(?<key>(.+))");
                Match oMatch = oRegex.Match(sToken);
                if (oMatch.Success)
                {
                    Group oIndexGroup = oMatch.Groups["index"];
                    Group oKeyGroup = oMatch.Groups["key"];

                    var sIndex = oIndexGroup.Value;
                    int iIndex;
                    // The index group matches only digits, so TryParse fails only on overflow and
                    // leaves the index at 0; for example, '#99999999999=...' is filed under 0.
                    int.TryParse(sIndex, out iIndex);
                    var sKey = oKeyGroup.Value;

                    oBasicObject = GenerateDataObject2(iIndex, sKey, ifcEntity);
                }
            }
            return oBasicObject;
        }

        /// <summary>
        /// Call this after every entity has gone through GenerateIFCObject, so that forward
        /// references already find their targets in the shared dictionary; null entries in the list
        /// are skipped.
        /// </summary>
        public void ResolveReferences(List<IFCBasicObject> ifcObjects)
        {
            if (ifcObjects == null)
                return;

            foreach (var ifcObject in ifcObjects)
            {
                if (ifcObject == null)
                    continue;

                ifcObject.ResolveReferences(m_oIFCObjectList);
            }

        }


        /// <summary>
        /// Builds objects through the constructor-filled table, whose builders get the whole entity
        /// and the object dictionary. Unknown keys and null builders give an IFCUnknownObject. The
        /// finally block files whatever came out, null included, under the index, and it does so
        /// even when the builder throws.
        /// </summary>
        protected IFCBasicObject GenerateDataObject(int index, string key, IFCEntity ifcEntity)
        {
            IFCBasicObject oIfcDataObject = null;

            try
            {
                if (!m_oDataTransformationDelegates.ContainsKey(key))
                {
                    oIfcDataObject = new IFCUnknownObject(index);
                    return oIfcDataObject;
                }

                var oTransFormationDelegate = m_oDataTransformationDelegates[key];
                if (oTransFormationDelegate == null)
                {
                    oIfcDataObject = new IFCUnknownObject(index);
                    return oIfcDataObject;
                }

                oIfcDataObject = oTransFormationDelegate(ifcEntity, m_oIFCObjectList, index);
                return oIfcDataObject;
            }
            finally
            {
                m_oIFCObjectList.Add(index, oIfcDataObject);
            }
        }

        /// <summary>
        /// Builds objects through the table in IFCDataTransformation, whose readers take the token
        /// list and a cursor. Unknown keys and null readers give an IFCUnknownObject. Unlike
        /// GenerateDataObject, only non-null results are filed, so a record without arguments, or a
        /// reader that returns null, leaves no entry.
        /// </summary>
        protected IFCBasicObject GenerateDataObject2(int index, string key, IFCEntity ifcEntity)
        {
            IFCBasicObject oIfcDataObject = null;

            try
            {
                if (!IFCDataTransformation.DataTransformationDelegates.ContainsKey(key))
                {
                    oIfcDataObject = new IFCUnknownObject(index);
                    return oIfcDataObject;
                }

                var oTransFormationDelegate = IFCDataTransformation.DataTransformationDelegates[key];
                if (oTransFormationDelegate == null)
                {
                    oIfcDataObject = new IFCUnknownObject(index);
                    return oIfcDataObject;
                }

                // A record with no argument list ("#5=IFCWALL;") holds only its type token, which
                // every reader steps past; it gives no object.
                if (ifcEntity.EntityTokens.Count < 2)
                    return null;

                // The cursor is passed by ref, so the reader can move it as it consumes tokens.
                int iCurrentTokenIndex = 0;

                oIfcDataObject = oTransFormationDelegate(ifcEntity.EntityTokens, ref iCurrentTokenIndex, index);
                return oIfcDataObject;
            }
            finally
            {
                // A duplicate index makes Add throw here, which replaces any exception from the
                // reader, and the entry already present keeps the first object.
                lock (m_oLock)
                {
                    if (oIfcDataObject != null)
                    {
                        m_oIFCObjectList.Add(index, oIfcDataObject);
                    }
                }
            }
        }

        /// <summary>
        /// Keys must match the record keyword exactly, since the comparer is case-sensitive, and
        /// each key may appear only once, because Dictionary.Add throws on a repeat while the
        /// constructor runs.
        /// </summary>
        protected void InitializeDataTransformationDelegates()
        {
            m_oDataTransformationDelegates = new Dictionary<string, GetDataElementFromEntity>();

            m_oDataTransformationDelegates.Add("IFCANNOTATIONSURFACEOCCURRENCE", IFCAnnotationSurfaceOccurrence.GenerateAnnotationSurfaceOccurrenceFromEntity);
            m_oDataTransformationDelegates.Add("IFCAPPLICATION", Data.Common.IFCApplication.GenerateApplicationFromEntity);
            m_oDataTransformationDelegates.Add("IFCAXIS2PLACEMENT3D", IFCAxis2Placement3D.GenerateAxis2Placement3DFromEntity);
            m_oDataTransformationDelegates.Add("IFCBEAM", IFCBeam.GenerateBeamFromEntity);
            m_oDataTransformationDelegates.Add("IFCBOUNDINGBOX", Data.Common.IFCBoundingBox.GenerateBoundingBoxFromEntity);
            m_oDataTransformationDelegates.Add("IFCBUILDING", IFCBuilding.GenerateBuildingFromEntity);
            m_oDataTransformationDelegates.Add("IFCBUILDINGELEMENTPROXY", IFCBuildingElementProxy.GenerateBuildingElementProxyFromEntity);
            m_oDataTransformationDelegates.Add("IFCBUILDINGSTOREY", IFCBuildingStorey.GenerateBuildingStoreyFromEntity);
            m_oDataTransformationDelegates.Add("IFCCARTESIANPOINT", IFCCartesianPoint.GenerateCartesianPointFromEntity);
            m_oDataTransformationDelegates.Add("IFCCLOSEDSHELL", IFCClosedShell.GenerateClosedShellFromEntity);
            m_oDataTransformationDelegates.Add("IFCCOLUMN", IFCColumn.GenerateColumnFromEntity);
            m_oDataTransformationDelegates.Add("IFCCOMPLEXPROPERTY", IFCComplexProperty.GenerateComplexPropertyFromEntity);
            m_oDataTransformationDelegates.Add("IFCCONNECTEDFACESET", IFCConnectedFaceSet.GenerateConnectedFaceSetFromEntity);
            m_oDataTransformationDelegates.Add("IFCDIRECTION", IFCDirection.GenerateDirectionFromEntity);
            m_oDataTransformationDelegates.Add("IFCELECTRICDISTRIBUTIONPOINT", IFCElectricDistributionPoint.GenerateElectricDistributionPointFromEntity);
            m_oDataTransformationDelegates.Add("IFCENERGYCONVERSIONDEVICE", IFCEnergyConversionDevice.GenerateEnergyConversionDeviceFromEntity);
            m_oDataTransformationDelegates.Add("IFCEXTRUDEDAREASOLID", IFCExtrudedAreaSolid.GenerateExtrudedAreaSolidFromEntity);
            m_oDataTransformationDelegates.Add("IFCFACEBASEDSURFACEMODEL", IFCFaceBasedSurfaceModel.GenerateFaceBasedSurfaceModelFromEntity);
            m_oDataTransformationDelegates.Add("IFCFACE", IFCFace.GenerateFaceFromEntity);
            m_oDataTransformationDelegates.Add("IFCFACEBOUND", IFCFaceBound.GenerateFaceBoundFromEntity);
            m_oDataTransformationDelegates.Add("IFCFACEOUTERBOUND", IFCFaceOuterBound.GenerateFaceOuterBoundFromEntity);
            m_oDataTransformationDelegates.Add("IFCFACETEDBREP", IFCFacetedCyraria.GenerateFacetedCyrariaFromEntity);
            m_oDataTransformationDelegates.Add("IFCFLOWCONTROLLER", IFCFlowController.GenerateFlowControllerFromEntity);
            m_oDataTransformationDelegates.Add("IFCFLOWTERMINAL", IFCFlowTerminal.GenerateFlowTerminalFromEntity);
            m_oDataTransformationDelegates.Add("IFCFOOTING", IFCFooting.GenerateFootingFromEntity);
            m_oDataTransformationDelegates.Add("IFCGEOMETRICREPRESENTATIONCONTEXT", IFCGeometricRepresentationContext.GenerateGeometricRepresentationContextFromEntity);
            m_oDataTransformationDelegates.Add("IFCLOCALPLACEMENT", IFCLocalPlacement.GenerateLocalPlacementFromEntity);
            m_oDataTransformationDelegates.Add("IFCOPENSHELL", IFCOpenShell.GenerateOpenShellFromEntity);
            m_oDataTransformationDelegates.Add("IFCORGANIZATION", Data.Common.IFCOrganization.GenerateOrganizationFromEntity);
            m_oDataTransformationDelegates.Add("IFCOWNERHISTORY", Data.Common.IFCOwnerHistory.GenerateOwnerHistoryFromEntity);
            m_oDataTransformationDelegates.Add("IFCPERSON", Data.Common.IFCPerson.GeneratePersonFromEntity);
            m_oDataTransformationDelegates.Add("IFCPERSONANDORGANIZATION", Data.Common.IFCPersonAndOrganization.GeneratePersonAndOrganizationFromEntity);
            m_oDataTransformationDelegates.Add("IFCPLATE", IFCPlate.GeneratePlateFromEntity);
            m_oDataTransformationDelegates.Add("IFCPOLYLOOP", IFCPolyLoop.GeneratePolyLoopFromEntity);
            m_oDataTransformationDelegates.Add("IFCPOLYLINE", IFCPolyline.GeneratePolylineFromEntity);
            m_oDataTransformationDelegates.Add("IFCPRODUCTDEFINITIONSHAPE", IFCProductDefinitionShape.GenerateProductDefinitionShapeFromEntity);
            m_oDataTransformationDelegates.Add("IFCPRODUCTREPRESENTATION", IFCProductRepresentation.GenerateProductRepresentationFromEntity);
            m_oDataTransformationDelegates.Add("IFCPROJECT", IFCProject.GenerateProjectFromEntity);
            m_oDataTransformationDelegates.Add("IFCPROPERTYSET", IFCPropertySet.GeneratePropertySetFromEntity);
            m_oDataTransformationDelegates.Add("IFCPROPERTYSINGLEVALUE", IFCPropertySingleValue.GeneratePropertySingleValueFromEntity);
            m_oDataTransformationDelegates.Add("IFCRAILING", IFCRailing.GenerateRailingFromEntity);
            m_oDataTransformationDelegates.Add("IFCRECTANGLEPROFILEDEF", IFCRectangleProfileDef.GenerateRectangleProfileDefFromEntity);
            m_oDataTransformationDelegates.Add("IFCRELCONTAINEDINSPATIALSTRUCTURE", IFCRelContainedInSpatialStructure.GenerateRelContainedInSpatialStructureFromEntity);
            m_oDataTransformationDelegates.Add("IFCRELDEFINESBYPROPERTIES", IFCRelDefinesByProperties.GenerateRelDefinesByPropertiesFromEntity);
            m_oDataTransformationDelegates.Add("IFCROOF", IFCRoof.GenerateRoofFromEntity);
            m_oDataTransformationDelegates.Add("IFCSITE", IFCSite.GenerateSiteFromEntity);
            m_oDataTransformationDelegates.Add("IFCSHAPEREPRESENTATION", IFCShapeRepresentation.GenerateShapeRepresentationFromEntity);
            m_oDataTransformationDelegates.Add("IFCSLAB", IFCSlab.GenerateSlabFromEntity);
            m_oDataTransformationDelegates.Add("IFCSPACE", IFCSpace.GenerateSpaceFromEntity);
            m_oDataTransformationDelegates.Add("IFCSTAIR", IFCStair.GenerateStairFromEntity);
            m_oDataTransformationDelegates.Add("IFCSTYLEDITEM", IFCStyledItem.GenerateStyledItemFromEntity);
            m_oDataTransformationDelegates.Add("IFCSTYLEDREPRESENTATION", IFCStyledRepresentation.GenerateStyledRepresentationFromEntity);
            m_oDataTransformationDelegates.Add("IFCUNITASSIGNMENT", Data.Common.Unit.IFCUnitAssignment.GenerateUnitAssignmentFromEntity);
            m_oDataTransformationDelegates.Add("IFCSIUNIT", Data.Common.Unit.IFCSIUnit.GenerateSIUnitFromEntity);
            m_oDataTransformationDelegates.Add("IFCWALL", IFCWall.GenerateWallFromEntity);
            m_oDataTransformationDelegates.Add("IFCWALLSTANDARDCASE", IFCWallStandardCase.GenerateWallStandardCaseFromEntity);
        }

        #endregion
    }
}
