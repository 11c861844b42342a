/*
 * Converts a parsed IFC building model into a U3D scene file. Convert loads the IFC file and
 * creates a root group, then AddObjects walks every object and hands each product to
 * Insertelement. Insertelement turns the product's representations into U3D model nodes, shaders,
 * materials and mesh resources, placed by matrices built from the chain of local placements. The
 * dictionaries for unique names, categories, reused representations and material keys, and the
 * object counter, persist across calls on one instance, so one converter should feed one U3DFile.
 * The project length unit must be read before any geometry is built, because it is stored in
 * static GeometryElement settings that the geometry code reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.IFC.U3D;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using Mirilix.Core.NORTEVEX;
using Mirilix.IFC.U3D.Geometry;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Plugin.Localization;
using System.Xml;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.IFC.U3D
{    
	public class Ifc2U3DConverter
	{
        /// <summary>
        /// Running count of emitted objects and instances; it numbers default names and the
        /// "material_" names, so it only ever grows.
        /// </summary>
        protected int m_iObjCount;
        private IfcProduct m_oCurrentIfcObject = null;

		/// <summary>
		/// Progress callback that receives the object, its position in the object list and the
		/// list's total count.
		/// </summary>
		public delegate void ProcessingIfcObjectHandler( IFCBasicObject ifcObject, int index, int itemCount );
		public event Mirilix.IFC.Parser.ParsingHandler IfcEntityParsed;
		public event TokenizingHandler IfcEntityTokenized;
		public event ProcessingIfcObjectHandler StartProcessingIfcObject;
		public event ProcessingIfcObjectHandler IfcObjectProcessed;

		/// <summary>
		/// Each On... method raises its event only when a handler is attached, so the converter
		/// runs without subscribers.
		/// </summary>
		protected virtual void OnIfcEntityTokenized( int index, int itemCount )
		{
			if( IfcEntityTokenized != null )
				IfcEntityTokenized( index, itemCount );
		}

		protected virtual void OnIfcEntityParsed( StreamReader sr )
		{
			if( IfcEntityParsed != null )
				IfcEntityParsed( sr );
		}

		protected virtual void OnStartProcessingIfcObject( IFCBasicObject ifcObject, int index, int itemCount )
		{
			if( StartProcessingIfcObject != null )
				StartProcessingIfcObject( ifcObject, index, itemCount );
		}

		protected virtual void OnIfcObjectProcessed( IFCBasicObject ifcObject, int index, int itemCount )
		{
			if( IfcObjectProcessed != null )
				IfcObjectProcessed( ifcObject, index, itemCount );
		}

		public Ifc2U3DConverter()
		{
			ParallelTokenizer = false;
		}

		/// <summary>
		/// Maps a "red-green-blue-opacity" string to a material index, so that elements with the
		/// same colour and opacity share one shader.
		/// </summary>
		protected Dictionary<string, int> m_oMatterialDescription = new Dictionary<string, int>();
		/// <summary>
		/// When true, opening elements are not emitted on their own; their volumes are subtracted
		/// from the elements that host them.
		/// </summary>
		public static bool ApplyBooleanOperation = true;
		/// <summary>
		/// Matrix entries whose magnitude falls below this value are written as exactly zero, which
		/// removes tiny numeric noise from direction ratios and locations.
		/// </summary>
		public static float epsilon = 0.0000001f;
		/// <summary>
		/// Length scale of the project's SI length unit; it stays 1.0 when the file declares no SI
		/// prefix.
		/// </summary>
		protected double m_dLengthUnit = 1.0;
		/// <summary>
		/// Counts how often each base name has been handed out, so that GetName can add a numeric
		/// suffix to repeats.
		/// </summary>
		protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
		/// <summary>
		/// Maps a representation key ("#" plus an index) to the model node built for it, so later
		/// products that share that geometry become instances of it.
		/// </summary>
		protected Dictionary<string, U3DBlockModelNode> m_oRepresentations = new Dictionary<string, U3DBlockModelNode>();
		/// <summary>
		/// Maps a stripped type name to the group node created for that type.
		/// </summary>
		protected Dictionary<string, string> m_oCategories = new Dictionary<string, string>();
		/// <summary>
		/// Transparency forced onto every IfcSpace; 0.9 gives an opacity of 0.1.
		/// </summary>
		public static float SpaceTransparency = 0.9f;

		#region Convert
		
		public bool ParallelTokenizer
		{
			get; set;
		}

		public void Convert( string ifcFileName, string u3dFileName )
		{
			IFCFile ifcFile = new IFCFile();
			ifcFile.EntityParsed += OnIfcEntityParsed;
			// The tokenized progress event is wired only for parallel loading; in sequential mode
			// only per-entity parse progress is reported.
			bool parallelTokenizer = ParallelTokenizer;
			if( parallelTokenizer )
			{
				ifcFile.EntityTokenized += OnIfcEntityTokenized;
			}
			ifcFile.LoadFromFile(ifcFileName, parallelTokenizer);

			List<IFCBasicObject> ifcObjects = ifcFile.IFCObjects;
			// Every node is grouped under a root group named "All"; category groups and object
			// groups hang below it by name.
			string category = "All";
			U3DFile u3DFile = new U3DFile( Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory() );
			U3DBlockGroupNode u3dBlockGroupNode = new U3DBlockGroupNode( category );
			u3DFile.NodePalette.Add( category, u3dBlockGroupNode );
			AddObjects( u3DFile, ifcObjects, category );
			// The IFC file is dropped and a collection forced before writing, so the parsed model
			// can be freed while the U3D output is serialized.
			ifcFile = null;
			GC.Collect();
			u3DFile.WriteToFile(u3dFileName);
		}

		protected void GetProjectUnits( List<IFCBasicObject> ifcObjects )
		{
			// Factor for each SI prefix, used to scale lengths to metres: MILLI gives 0.001, KILO
			// gives 1000.
			Dictionary<IfcSIPrefix.IfcSIPrefixEnum, double> lts = new Dictionary<IfcSIPrefix.IfcSIPrefixEnum, double>();
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.EXA, 1.0e18 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.PETA, 1.0e15 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.TERA, 1.0e12 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.GIGA, 1.0e9 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.MEGA, 1.0e6 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.KILO, 1000 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.HECTO, 100 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.DECA, 10 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.DECI, 0.1 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.CENTI, 0.01 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.MILLI, 0.001 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.MICRO, 1.0e-6 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.NANO, 1.0e-9 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.PICO, 1.0e-12 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.FEMTO, 1.0e-15 );
			lts.Add( IfcSIPrefix.IfcSIPrefixEnum.ATTO, 1.0e-18);

			if( ifcObjects == null )
				return;

            int iCount = ifcObjects.Count;
			for (int i = 0; i < iCount; i++)
			{
				// Only the first IfcProject is examined; the loop stops after it whether or not a
				// length unit was found.
				IfcProject ifcProject = ifcObjects [i] as IfcProject;
				if( ifcProject != null )
				{
					IfcUnitAssignment unitAssignment = ifcProject.UnitsInContext;
					if (unitAssignment == null || unitAssignment.Units == null)
						break;
					foreach (IfcUnit unit in unitAssignment.Units)
					{
						IfcSIUnit unitSI = unit.GetValue() as IfcSIUnit;
						if (unitSI != null)
						{
							if (unitSI.UnitType != null && unitSI.UnitType.Value == IfcUnitEnum.IfcUnitEnumEnum.LENGTHUNIT)
							{
								IfcSIPrefix prefix = unitSI.Prefix;
								if (prefix != null)
								{
									// Only a prefixed SI length unit changes the scale; an
									// unprefixed metre leaves m_dLengthUnit at 1.0.
									m_dLengthUnit = lts [prefix.Value];
								}
							}
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Products are converted in list order, and each list slot is set to null once it has been
		/// handled. The caller's list is therefore emptied as a side effect, which lets converted
		/// objects be freed during a long run.
		/// </summary>
		public void AddObjects( U3DFile u3dFile, List<IFCBasicObject> ifcObjects, string category )
		{
            GetProjectUnits( ifcObjects );
            // Both values are static, so they apply to every later geometry build. For a
            // millimetre project, halfSpaceDirection becomes 20.0 / 0.001 = 20000.
            GeometryElement.LengthUnit = m_dLengthUnit;
            GeometryElement.halfSpaceDirection = (float)(20.0 / m_dLengthUnit);

            int iCountSuccesed = 0;
            int iCount = ifcObjects.Count;
			for( int i = 0; i < iCount; i++ )
			{
                IFCBasicObject ifcObject = ifcObjects[i];
                OnStartProcessingIfcObject( ifcObject, i, iCount );
                // Objects that are not products carry no placement or shape, so they are released
                // and skipped.
                if( ! (ifcObject is IfcProduct) )
                {
                    ifcObjects[i] = null;
                    continue;
                }

                m_oCurrentIfcObject = ifcObject as IfcProduct;
                Insertelement( u3dFile, ifcObject as IfcProduct, category );
                ifcObjects[i] = null;				
				{
					++iCountSuccesed;
					OnIfcObjectProcessed( ifcObject, i, iCount );
                }                
			}
		}

		/// <summary>
		/// Makes a name unique for this converter. The first "Wall" is returned as "Wall", the
		/// second as "Wall - 2" and the third as "Wall - 3".
		/// </summary>
		public string GetName( string name )
		{
			if (m_oNamesList.ContainsKey(name))
			{
				m_oNamesList[name]++;
				string res = name + " - " + m_oNamesList[name].ToString();
				return res;
			}
			m_oNamesList.Add(name, 1);
			return name;
		}

		/// <summary>
		/// Builds outline polygons in placement space for an opening element, and returns an empty
		/// list for anything else. Only rectangle profiles of extruded solids produce a polygon.
		/// </summary>
		protected List<List<BBVector3>> GetOpenings( IfcElement ifcObject )
		{
			List<List<BBVector3>> res = new List<List<BBVector3>>();

			IfcOpeningElement ifcOpeningElement = ifcObject as IfcOpeningElement;
			if (ifcOpeningElement == null )
				return res;

			IfcLocalPlacement localPlacement = (IfcLocalPlacement) ifcOpeningElement.ObjectPlacement;
			BBMatrix44 parentMatrix = BBMatrix44.Identity;
			// Passing false applies only the opening's own placement and leaves out the placements
			// it is relative to.
			BBMatrix44 this_matrix = ComputeTransformationMatrix( localPlacement, parentMatrix, false );

			IfcProductRepresentation ifcProductRepresentation = ifcOpeningElement.Representation;
			List<IfcRepresentation> ifcRepresentations = ifcProductRepresentation.Representations;
			if (ifcRepresentations == null)
				return res;
			int iCount = ifcRepresentations.Count;
			for( int i = 0; i < iCount; i ++ )
			{
				IfcRepresentation ifcRepresentation = ifcRepresentations [i];

				IfcShapeRepresentation ifcShapeRepresentation = ifcRepresentation as IfcShapeRepresentation;
				List<IfcRepresentationItem> ifcRepresentationItems = ifcShapeRepresentation.Items;
				int iCountRepresentations = ifcRepresentationItems.Count;
				for( int j = 0; j < iCountRepresentations; j ++ )
				{
					IfcExtrudedAreaSolid ifcExtrudedAreaSolid = ifcRepresentationItems [j] as IfcExtrudedAreaSolid;
					if (ifcExtrudedAreaSolid != null)
					{
						IfcRectangleProfileDef ifcRectangleProfileDef = ifcExtrudedAreaSolid.SweptArea as IfcRectangleProfileDef;
						if (ifcRectangleProfileDef != null)
						{
							double dX = ifcRectangleProfileDef.Position.Location.Coordinates [0].Value;
							double dY = ifcRectangleProfileDef.Position.Location.Coordinates [1].Value;
							List<IfcDirection> p = ifcRectangleProfileDef.Position.P();
							double d_Xdim = ifcRectangleProfileDef.XDim.Value;
							double d_YDim = ifcRectangleProfileDef.YDim.Value;
							// The profile is centred on its position, so the parsed location
							// coordinates are replaced. With XDim 2 and YDim 1, the corners are
							// (-1,-0.5), (1,-0.5), (1,0.5) and (-1,0.5).
							dX = -d_Xdim / 2.0;
							dY = -d_YDim / 2.0;
							BBMatrix44 m44 = GetTransformationMatrix2D( ifcRectangleProfileDef.Position.Location, p );
							List<BBVector3> vertices = new List<BBVector3>();
							vertices.Add( new BBVector3( dX, dY, 0.0 ) );
							vertices.Add( new BBVector3( dX + d_Xdim, dY, 0.0 ) );
							vertices.Add( new BBVector3( dX + d_Xdim, dY + d_YDim, 0.0 ) );
							vertices.Add( new BBVector3( dX, dY + d_YDim, 0.0 ) );
							// The corners are mapped first by the profile's 2D position and then
							// by the opening's placement.
							vertices = BBVector3.TransformCoordinate( vertices.ToArray(), ref m44 ).ToList();
							vertices = BBVector3.TransformCoordinate( vertices.ToArray(), ref this_matrix ).ToList();
							res.Add( vertices );
						}
					}
				}
			}
			return res;
		}

		/// <summary>
		/// One group node exists per element type, and it is cached by the stripped type name. For
		/// example, a type named "Mirilix.IFC.IfcWall" becomes the category "Wall".
		/// </summary>
		protected string GetCategory( U3DFile u3dFile, Type type )
		{
			// A type already seen returns its cached category, so each category group node is
			// added to the palette only once.
			string category = "All";
            string str_type = type.ToString();
            str_type = str_type.Replace("Mirilix.IFC.Ifc", "");
            if (m_oCategories.ContainsKey(str_type))
				return m_oCategories [str_type];

			category = str_type;
			U3DBlockGroupNode u3dBlockGroupNode = new U3DBlockGroupNode( category );
			u3dFile.NodePalette.Add( category, u3dBlockGroupNode );
			m_oCategories.Add(str_type, category);
			return category;
		}

		public void InsertSpatialStructureElement( U3DFile u3dFile, IfcSpatialStructureElement element, string category )
		{

		}

		/// <summary>
		/// Picks a display name in this order: ObjectType; then Name, with the element Tag appended
		/// if present; then the name of the related element type. For example, Name "Door" with Tag
		/// "D1" gives "Door - D1". The result is empty when none of these is set.
		/// </summary>
		protected string GetElementName( IfcProduct element )
		{
			if (element == null)
				return null;

			if ((element.ObjectType != null) && (! string.IsNullOrEmpty(element.ObjectType.Value)))
			{
				return element.ObjectType.Value;
			}

			string name = string.Empty;
			if ((element.Name != null) && (! string.IsNullOrEmpty(element.Name.Value)))
			{
				name = element.Name.Value;
			}
			if ((element is IfcElement) && ((IfcElement)element).Tag != null && (!string.IsNullOrEmpty(((IfcElement)element).Tag.Value))) 
			{
				string tag = (element as IfcElement).Tag.Value;
				name = string.IsNullOrEmpty (name) ? tag : name + " - " + tag;
			}

			if (string.IsNullOrEmpty (name) && (element.RelatingType != null))
			{
				IfcElementType ifcElementType = element.RelatingType as IfcElementType;
				if (ifcElementType != null)
				{
					if( (ifcElementType.Name != null) && !String.IsNullOrEmpty( ifcElementType.Name.Value ) )
					{
						name = ifcElementType.Name.Value;
					}
				}
			}
			return name;            
		}

		/// <summary>
		/// Appends the element's index to the display name and makes the result unique through
		/// GetName. For example, "Door - D1" on element 57 gives "Door - D1 - 57".
		/// </summary>
		protected string GetElementName( IfcProduct element, string elementName, int objectCount )
		{
			string objectName = CoreLoc.Translated.StrObject + objectCount.ToString();
			string name = elementName + " - " + element.Index.ToString();
			if (! string.IsNullOrEmpty( name ))
			{
				objectName = GetName( name );
			}
			return objectName;
		}

		/// <summary>
		/// Subtracts every opening of the element from each geometry part. Opening meshes are
		/// built, moved to world space, and then mapped into each part's local space before the
		/// boolean subtraction.
		/// </summary>
		public void ApplyOpenings( IfcElement ifcElement, List<GeometryElement> parts, ref BBMatrix44 transformationMatrix )
		{
			if (ifcElement == null || ifcElement.OpeningElements == null)
				return;
			

			List<List<GeometryElement>> openings = new List<List<GeometryElement>>();
			foreach (IfcOpeningElement ifcOpeningElement in ifcElement.OpeningElements)
			{
				IfcProductRepresentation ifcProductRepresentation = ifcOpeningElement.Representation;
				if (ifcProductRepresentation != null)
				{
					List<IfcRepresentation> ifcRepresentations = ifcProductRepresentation.Representations;
					if (ifcRepresentations != null && ifcRepresentations.Count > 0)
					{

						int iCount = ifcRepresentations.Count;
						// The static flag is raised only while the opening geometry is built, and
						// lowered again before the parts are processed.
						GeometryElement.ApplyingBooleanOperations = true;
						List<GeometryElement> geometries = new List<GeometryElement>();                        
						for (int i = 0; i < iCount; i++)
						{
							// A representation that fails to build is skipped, so the remaining
							// representations of the opening still count.
							try
							{
								GeometryElement geometry = GeometryElement.GetGeometry(ifcRepresentations [i]);
								List<GeometryElement> listGemetryElements = GeometryElement.GetGeometryList(geometry);
								if (listGemetryElements != null)                                
									geometries.AddRange(listGemetryElements);
							}
							catch (Exception)
							{
							}
						}

						GeometryElement.ApplyingBooleanOperations = false;

						if (geometries.Count > 0)
						{
							IfcLocalPlacement ifcLocalPlacement = ifcOpeningElement.ObjectPlacement as IfcLocalPlacement;
							BBMatrix44 m = ComputeTransformationMatrix(ifcLocalPlacement, BBMatrix44.Identity);
							foreach (GeometryElement geometryElement in geometries)
							{
								// Each opening vertex is mapped by its own geometry matrix and
								// then by the opening's full placement chain, which gives world
								// coordinates.
								BBMatrix44 refMatrix = geometryElement.TransformationMatrix * m;
								geometryElement.Vertices = BBVector3.TransformCoordinate(geometryElement.Vertices.ToArray(), ref refMatrix).ToList();
							}

							openings.Add(geometries);
						}
					}
				}
			}
			foreach (GeometryElement partGeometryElement in parts)
			{
				// Parts that are cut become single-sided, so Insertelement does not add reversed
				// faces to them.
				partGeometryElement.DoubleFace = false;
				List<BBVector3[]> listverticesOpenings = new List<BBVector3[]>();
				List<int[]> listVertexIndicesOpenings = new List<int[]>();
				BBVector3[] arrPartVertices = partGeometryElement.Vertices.ToArray();
				int[] arrPartVertexIndices = partGeometryElement.VertexIndices.ToArray();
				foreach (List<GeometryElement> lGeometries in openings)
				{                    
				    foreach (GeometryElement geometryElement in lGeometries)
				    {
						BBVector3[] vertices = geometryElement.Vertices.ToArray();
						int[] arrVertexIndices = geometryElement.VertexIndices.ToArray();					
						// The inverse of the part matrix times the host placement takes
						// world-space opening vertices back into the part's own coordinate space,
						// where its vertices are defined.
						BBMatrix44 m = partGeometryElement.TransformationMatrix * transformationMatrix;						
						m.Invert();
						BBVector3.TransformCoordinate(ref vertices, ref m);
						listverticesOpenings.Add(vertices);
						listVertexIndicesOpenings.Add(arrVertexIndices);
				    }
				}

			    try
			    {
				    List<BBVector3> v;
				    List<int> vi;
				    // The part keeps its original mesh when the subtraction throws or returns
				    // null.
				    Core.NORTEVEX.BooleanOps.Context.Subtract(arrPartVertices, arrPartVertexIndices, listverticesOpenings, listVertexIndicesOpenings, out v, out vi);
				    if (v != null && vi != null)
				    {
					    partGeometryElement.VertexIndices = vi;
					    partGeometryElement.Vertices = v;
                    }

			    }
			    catch (Exception)
			    {
			    }
            }
		}

		/// <summary>
		/// Emits one product. Its geometry is collected and openings are cut from it. If it has
		/// more than one part, its own group is created. Each part then becomes either an instance
		/// of an already emitted representation, or a new model node with its mesh, material and
		/// shader.
		/// </summary>
		public void Insertelement( U3DFile u3dFile, IfcProduct element, string category )
		{
            // Annotations are never emitted. With boolean operations on, openings appear only as
            // holes in their hosts.
            if ( element is IfcAnnotation )
                return;
            if ( ApplyBooleanOperation && (element is IfcOpeningElement) )
                return;

            IfcProductRepresentation ifcRepresentation = element.Representation;
			if (ifcRepresentation == null)
				return;

			List<U3DBaseFace> vertexIndices = new List<U3DBaseFace>();
			List<BBVector3> vertices = new List<BBVector3>();

			string elementName = GetElementName( element );

			List<IfcRepresentation> ifcReps = ifcRepresentation.Representations;
			if (ifcReps == null)
				return;

			int iCount = ifcReps.Count;
			string Representation_ID = string.Empty;
			U3DBlockModelNode u3dBlockModelNode_existing = null;

			IfcColourRgb ifcColourRgb = null;
			double transparency = 0.0;
			List<GeometryElement> geometries = new List<GeometryElement>();
			// Boolean mode is set for this element's geometry only when it has openings to cut.
			GeometryElement.ApplyingBooleanOperations = ApplyBooleanOperation && (element is IfcElement) && (element as IfcElement).OpeningElements != null;
			for (int i = 0; i < iCount; i++)
			{
				try
				{
					GeometryElement geometry = GeometryElement.GetGeometry(ifcReps [i]);
					List<GeometryElement> listGemetry = GeometryElement.GetGeometryList(geometry);
					if (listGemetry != null)
					    geometries.AddRange(listGemetry);
				}
				catch (Exception)
				{
				}
			}

            // Without a local placement, the element is placed with the identity matrix.
            IfcLocalPlacement localPlacement = element.ObjectPlacement as IfcLocalPlacement;
            IfcCartesianPoint ifcCartesianPoint = new IfcCartesianPoint( 0.0, 0.0 );
			BBMatrix44 parentMatrix = BBMatrix44.Identity;
			if( localPlacement != null )
			{
                ifcCartesianPoint = localPlacement.RelativePlacement.GetLocation();
				parentMatrix = ComputeTransformationMatrix( localPlacement, BBMatrix44.Identity );
			}

            IFCColor elementColor = element.GetColor();

            category = GetCategory(u3dFile, element.GetType());
			string category_object = category;

			if ( ApplyBooleanOperation )
			{
				IfcElement ifcElement = element as IfcElement;
				ApplyOpenings( ifcElement, geometries, ref parentMatrix );
			}

            // Several parts are gathered under a uniquely named group of their own, so they stay
            // together under the element's category.
            if (geometries.Count > 1)
			{
				string objectGroupName = string.IsNullOrEmpty(elementName) ? (CoreLoc.Translated.StrObject + m_iObjCount) : elementName;
				objectGroupName = GetName( objectGroupName );
				U3DBlockGroupNode u3dGroup = new U3DBlockGroupNode( objectGroupName, category );
				u3dFile.NodePalette.Add( objectGroupName, u3dGroup );
				category_object = objectGroupName;
            }

			foreach (GeometryElement partGeometryElement in geometries)
			{
                // The part's reference index is looked up first, then its own index, so geometry
                // shared by reference is emitted only once.
                Representation_ID = "#" + partGeometryElement.ReferenceIndex;
				u3dBlockModelNode_existing = null;
				if( m_oRepresentations.ContainsKey( Representation_ID ) )
				{
					u3dBlockModelNode_existing = m_oRepresentations[ Representation_ID ];
				}
				if (u3dBlockModelNode_existing == null)
				{
					Representation_ID = "#" + partGeometryElement.Index;
					if( m_oRepresentations.ContainsKey( Representation_ID ) )
					{
						u3dBlockModelNode_existing = m_oRepresentations[ Representation_ID ];
					}
				}

				// A repeat of known geometry adds no mesh. A new group carries this part's
				// placement, and the stored model node gains a parent pointing to that group, so
				// the mesh is also drawn there.
				if ( u3dBlockModelNode_existing != null )
				{
					string objectGroupName = GetElementName( element, elementName, m_iObjCount );
					U3DBlockGroupNode u3dGroup = new U3DBlockGroupNode( objectGroupName, category_object );
					u3dFile.NodePalette.Add( objectGroupName, u3dGroup );

					BBMatrix44 matrix = partGeometryElement.TransformationMatrix * parentMatrix;
					u3dGroup.ParentNodes[0].Matrix = matrix;

					U3DParentNode u3dParentNode = new U3DParentNode( objectGroupName );
					u3dBlockModelNode_existing.ParentNodes.Add( u3dParentNode );
					m_iObjCount++;
				}
				else
				{
					// verticesindices are in counter-clock wise order
					Representation_ID = "#" + partGeometryElement.Index;
					vertices = partGeometryElement.Vertices;

					// Double-sided parts get the whole index list again in reverse order, so every
					// triangle also exists with opposite winding. For example, [0,1,2] becomes
					// [0,1,2,2,1,0].
					if ( partGeometryElement.DoubleFace )
					{
						int iCountIndices = partGeometryElement.VertexIndices.Count;
						for ( int i = iCountIndices - 1; i >= 0; i-- )
						{
							partGeometryElement.VertexIndices.Add(partGeometryElement.VertexIndices[i]);
						}
					}                                        
					vertexIndices = GeometryElement.GetFaces( partGeometryElement.VertexIndices, 0 );

					// Parts with no vertices or faces are skipped and do not advance the object
					// counter.
					if (vertices.Count == 0 || vertexIndices.Count == 0 )
						continue;

					BBVector3[] verticesArray = vertices.ToArray();
					int numFaces = vertexIndices.Count;

					string name = GetElementName( element, elementName, m_iObjCount );
					string id = name;
					U3DBlockModelNode u3dBlockModelNode = new U3DBlockModelNode( id, name );                  
					U3DMetaData metaData = GenerateMetadata(element);                    
					if (metaData != null)
					{
						u3dBlockModelNode.AddMetaData(metaData);
					}
					U3DParentNode u3dParentNode = new U3DParentNode( category_object );
					BBMatrix44 matrix = partGeometryElement.TransformationMatrix * parentMatrix;
					u3dParentNode.Matrix = matrix;
					u3dBlockModelNode.SetParentNode( u3dParentNode );
					// The new node is stored under the part's own index, so later parts whose
					// reference or own index matches it become instances.
					m_oRepresentations.Add( Representation_ID, u3dBlockModelNode );

					u3dFile.NodePalette.Add( id, u3dBlockModelNode );

					U3DBlockMaterialResource u3dMaterialResource = U3DBlockMaterialResource.GetDefault(u3dFile);
					u3dMaterialResource.SetName( "material_" + m_iObjCount );
					ifcColourRgb = partGeometryElement.RGB;
					transparency = partGeometryElement.Transparency;
                    if (element is IfcSpace)    //  It will set alway transparency for Space.
                        transparency = SpaceTransparency;
                    float r = 0.5f;
					float g = 0.5f;
					float b = 0.5f;
					// An explicit RGB colour on the part, already between 0 and 1, wins. Otherwise
					// the element colour from 0 to 255 is scaled down, and without either the part
					// is mid grey.
					if (ifcColourRgb != null)
					{
                        r = (float)ifcColourRgb.Red.Value;
                        g = (float)ifcColourRgb.Green.Value;
                        b = (float)ifcColourRgb.Blue.Value;
                    }
					else if (elementColor != null)
					{
                        r = elementColor.Red / 255.0f; ;
                        g = elementColor.Green / 255.0f; ;
                        b = elementColor.Blue / 255.0f; ;
                    }
                    u3dMaterialResource.DiffuseColor = new BBColor4( r, g, b );

					// Opacity is one minus transparency, so a space drawn with 0.9 transparency
					// has opacity 0.1.
					u3dMaterialResource.Opacity = 1.0f - (float)transparency;
					int ulMaterialIndex = 0;

                    // The material key joins colour and opacity, for example "0.5-0.5-0.5-1", so
                    // an identical combination reuses the existing shader instead of creating new
                    // resources.
                    string redMaterials = u3dMaterialResource.DiffuseColor.Red + "-" + u3dMaterialResource.DiffuseColor.Green + "-" + u3dMaterialResource.DiffuseColor.Blue + "-" + u3dMaterialResource.Opacity;
					if (!m_oMatterialDescription.ContainsKey (redMaterials))
					{
						// The index is taken before the material is added, as the palette count
						// minus one, and the shading ID below adds one back. The ID therefore
						// equals the palette count before the add.
						ulMaterialIndex = u3dFile.MaterialResourcePalette.Count -1;
						m_oMatterialDescription.Add(redMaterials, ulMaterialIndex);
						u3dFile.MaterialResourcePalette.Add( u3dMaterialResource.Name, u3dMaterialResource); 

						U3DBlockLitTextureShader u3dLitTextureShaderResource = U3DBlockLitTextureShader.GetDefault(u3dFile);
						u3dLitTextureShaderResource.SetName( "shader_" + ulMaterialIndex );                        
						u3dLitTextureShaderResource.SetMaterialName( u3dMaterialResource.Name ); // this link the shader to the material                                
                        u3dFile.LitTextureShaderResourcePalette.Add( u3dLitTextureShaderResource.Name, u3dLitTextureShaderResource);
					}
					else
					{
						ulMaterialIndex = m_oMatterialDescription[redMaterials];
					}

					u3dBlockModelNode.SetShadingModifier( "shader_" + ulMaterialIndex, ShaderAttribFlags.Mesh );

					U3DShadingDescription shadingDescription = new U3DShadingDescription();
					shadingDescription.OriginalShadingID = (uint)(ulMaterialIndex + 1);

					// The mesh resource takes the part's name, which is also the name of its model
					// node.
					U3DBlockRightHemisphere u3dModelResource = new U3DBlockRightHemisphere( u3dFile, name, new List<U3DShadingDescription>() { shadingDescription }, verticesArray, null, vertexIndices.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0] );
					u3dFile.ModelResourcePalette.Add( name, u3dModelResource );
					m_iObjCount ++;
				}
			}

		}

		/// <summary>
		/// Builds metadata for a product: an XML "namespace" element holding one "item" per
		/// property, with name and value attributes. It returns null when there are no properties
		/// or when any step throws, including when PropertySets is null.
		/// </summary>
		private U3DMetaData GenerateMetadata(IfcProduct element)
		{
			try
			{
				using (StringWriter sw = new StringWriter())
				{
					int itemNum = 0;
					XmlWriterSettings settings = new XmlWriterSettings();
					// Leaving out the XML declaration keeps only the element markup in the stored
					// metadata text.
					settings.OmitXmlDeclaration = true;

					using (XmlWriter writer = XmlWriter.Create(sw, settings))
					{
						writer.WriteStartElement("namespace");
						writer.WriteAttributeString("name", "Mirilix IFC Converter");

						foreach (IfcPropertySet ifcPropSet in element.PropertySets)
						{
							foreach (IfcProperty ifcProp in ifcPropSet.HasProperties)
							{
								string propName = ifcProp.Name.Value;
								string propValue = ifcProp.GetValueString();

								writer.WriteStartElement("item");
								// Characters outside printable ASCII are removed first, and then
								// surrounding single quotes are stripped; XmlWriter escapes any
								// remaining markup characters in attribute values.
								writer.WriteAttributeString("name", StripQuotes(EscapeXmlEntities(propName)));
								writer.WriteAttributeString("value", StripQuotes(EscapeXmlEntities(propValue)));
								writer.WriteEndElement();
								++itemNum;
							}
						}
						writer.WriteEndElement();
					}

					if (itemNum > 0)
					{
						string rawdata = sw.ToString();
						return new U3DMetaData(rawdata);
					}
				}
			}
			catch (Exception)
			{
			}
			return null;
		}

		/// <summary>
		/// Removes one pair of single quotes that wrap the whole string: "'abc'" becomes "abc". A
		/// lone "'" is returned unchanged.
		/// </summary>
		protected string StripQuotes(string inputString)
		{
			if (inputString.Length > 1 && inputString[0] == '\'' && inputString.Last() == '\'')
			{
				return inputString.Substring(1, inputString.Length - 2);
			}

			return inputString;
		}

		protected string EscapeXmlEntities(string inputString)
		{
			// Removes every character outside U+0020 to U+007F, so "Länge" becomes "Lnge".
			inputString = System.Text.RegularExpressions.Regex.Replace(inputString, @"[^\u0020-\u007F]", "");
			
			return inputString;
		}

        /// <summary>
        /// Adds up the placement locations along the chain of relative placements into the passed
        /// location, which is modified in place. Each axis is negated where the reference
        /// direction's component on that axis is negative.
        /// </summary>
        public IfcCartesianPoint GetLocation( IfcCartesianPoint location, IfcLocalPlacement localPlacement )
        {
            IfcCartesianPoint localCartesianPoint = localPlacement.RelativePlacement.GetLocation();
            IfcAxis2Placement3D ifcAxis2Placement3D = localPlacement.RelativePlacement.GetValue() as IfcAxis2Placement3D;
            int iX = 1;
            if( ifcAxis2Placement3D.RefDirection.DirectionRatios[ 0 ] < 0 )
                iX = -1;
            int iY = 1;
            if( ifcAxis2Placement3D.RefDirection.DirectionRatios[ 1 ] < 0 )
                iY = -1;
            int iZ = 1;
            if( ifcAxis2Placement3D.RefDirection.DirectionRatios[ 2 ] < 0 )
                iZ = -1;
            location.Coordinates[0].Value += localCartesianPoint.Coordinates[0].Value * iX;
            location.Coordinates[1].Value += localCartesianPoint.Coordinates[1].Value * iY;
            location.Coordinates[2].Value += localCartesianPoint.Coordinates[2].Value * iZ;
            if (!(localPlacement.PlacementRelTo is IfcLocalPlacement))
            {
                return location;
            }
            return GetLocation(location, (IfcLocalPlacement)localPlacement.PlacementRelTo);
        }

        /// <summary>
        /// Composes placements recursively. For a placement A relative to B, and B relative to C,
        /// the result is parent × A × B × C. Because translations sit in the fourth row, points are
        /// treated as row vectors, so a point is first mapped by its own placement and then by each
        /// enclosing one. Passing false for recursive uses only the innermost placement.
        /// </summary>
        public BBMatrix44 ComputeTransformationMatrix(IfcLocalPlacement localPlacement, BBMatrix44 parentMatrix, bool recursive = true)
        {
			IfcCartesianPoint ifcLocation = localPlacement.RelativePlacement.GetLocation();
			IfcLocalPlacement ifcReferencePlacement = localPlacement.PlacementRelTo as IfcLocalPlacement;
			IfcAxis2Placement3D ifcAxis2Placement3D = localPlacement.RelativePlacement.GetValue() as IfcAxis2Placement3D;
			List<IfcDirection> p = ifcAxis2Placement3D.P();
			BBMatrix44 m44 = GetTransformationMatrix(ifcLocation, p);
			if ((ifcReferencePlacement != null) && (recursive))
			{
				m44 = ComputeTransformationMatrix(ifcReferencePlacement, m44);
			}
			return parentMatrix * m44;
        }

		/// <summary>
		/// Takes the location from its Dimensions rather than its coordinate list; otherwise it
		/// builds the matrix the same way as the overload that takes an IfcCartesianPoint.
		/// </summary>
		protected BBMatrix44 GetTransformationMatrix( IFCCartesianPoint location, List<IFCDirection> p )
		{
			BBMatrix44 matrix = BBMatrix44.Identity;

			if ( p != null )
			{
				// The three placement axes fill the first three rows, and entries smaller than
				// epsilon are snapped to zero.
				matrix.M11 = Math.Abs( p[ 0 ].DirectionRatios[ 0 ] ) < epsilon ? 0.0f : p[ 0 ].DirectionRatios[ 0 ];
				matrix.M12 = Math.Abs( p[ 0 ].DirectionRatios[ 1 ] ) < epsilon ? 0.0f : p[ 0 ].DirectionRatios[ 1 ];
				matrix.M13 = Math.Abs( p[ 0 ].DirectionRatios[ 2 ] ) < epsilon ? 0.0f : p[ 0 ].DirectionRatios[ 2 ];

				matrix.M21 = Math.Abs( p[ 1 ].DirectionRatios[ 0 ] ) < epsilon ? 0.0f : p[ 1 ].DirectionRatios[ 0 ];
				matrix.M22 = Math.Abs( p[ 1 ].DirectionRatios[ 1 ] ) < epsilon ? 0.0f : p[ 1 ].DirectionRatios[ 1 ];
				matrix.M23 = Math.Abs( p[ 1 ].DirectionRatios[ 2 ] ) < epsilon ? 0.0f : p[ 1 ].DirectionRatios[ 2 ];

				matrix.M31 = Math.Abs( p[ 2 ].DirectionRatios[ 0 ] ) < epsilon ? 0.0f : p[ 2 ].DirectionRatios[ 0 ];
				matrix.M32 = Math.Abs( p[ 2 ].DirectionRatios[ 1 ] ) < epsilon ? 0.0f : p[ 2 ].DirectionRatios[ 1 ];
				matrix.M33 = Math.Abs( p[ 2 ].DirectionRatios[ 2 ] ) < epsilon ? 0.0f : p[ 2 ].DirectionRatios[ 2 ];                
			}

			matrix.M41 = Math.Abs( location.Dimensions[ 0 ] ) < epsilon ? 0.0f : location.Dimensions[ 0 ];
			matrix.M42 = Math.Abs( location.Dimensions[ 1 ] ) < epsilon ? 0.0f : location.Dimensions[ 1 ];
			matrix.M43 = Math.Abs( location.Dimensions[ 2 ] ) < epsilon ? 0.0f : location.Dimensions[ 2 ];
			return matrix;
		}

		/// <summary>
		/// Uses only the X and Y axes and the X and Y location of a 2D placement; the Z row, Z
		/// column and Z translation stay as in the identity matrix.
		/// </summary>
		protected BBMatrix44 GetTransformationMatrix2D( IfcCartesianPoint location, List<IfcDirection> p )
		{
			BBMatrix44 matrix = BBMatrix44.Identity;

			if ( p != null )
			{
				matrix.M11 = p[ 0 ].DirectionRatios[ 0 ];
				matrix.M12 = p[ 0 ].DirectionRatios[ 1 ];
				matrix.M21 = p[ 1 ].DirectionRatios[ 0 ];
				matrix.M22 = p[ 1 ].DirectionRatios[ 1 ];
			}

			matrix.M41 = location.Coordinates[ 0 ].Value;
			matrix.M41 = Math.Abs( matrix.M41 ) < epsilon ? 0.0f : matrix.M41;
			matrix.M42 = location.Coordinates[ 1 ].Value;
			matrix.M42 = Math.Abs( matrix.M42 ) < epsilon ? 0.0f : matrix.M42;
			return matrix;
		}

		/// <summary>
		/// Writes the translation into the fourth column (M14, M24, M34); the other builders put
		/// translation in the fourth row.
		/// </summary>
		protected BBMatrix44 GetTranslationMatrix( IfcCartesianPoint cp )
		{
			BBMatrix44 matrix = BBMatrix44.Identity;

			if (cp != null)
			{
				matrix.M14 = cp.Coordinates[0].Value;
				matrix.M24 = cp.Coordinates[1].Value;
				matrix.M34 = cp.Coordinates[2].Value;
			}
			
			return matrix;
		}

		/// <summary>
		/// Rotation-only matrix: the axes fill the upper 3×3 block without snapping to zero, and
		/// the translation stays zero.
		/// </summary>
		protected BBMatrix44 GetTransformationMatrix( List<IfcDirection> p )
		{
			BBMatrix44 matrix = BBMatrix44.Identity;

			if ( p != null )
			{
				matrix.M11 = p[ 0 ].DirectionRatios[ 0 ];
				matrix.M12 = p[ 0 ].DirectionRatios[ 1 ];
				matrix.M13 = p[ 0 ].DirectionRatios[ 2 ];

				matrix.M21 = p[ 1 ].DirectionRatios[ 0 ];
				matrix.M22 = p[ 1 ].DirectionRatios[ 1 ];
				matrix.M23 = p[ 1 ].DirectionRatios[ 2 ];

				matrix.M31 = p[ 2 ].DirectionRatios[ 0 ];
				matrix.M32 = p[ 2 ].DirectionRatios[ 1 ];
				matrix.M33 = p[ 2 ].DirectionRatios[ 2 ];
			}
			return matrix;
		}

		/// <summary>
		/// Three axis rows plus the location in the fourth row, with each entry snapped to zero
		/// below epsilon. A missing axis list leaves the rotation as identity.
		/// </summary>
		protected BBMatrix44 GetTransformationMatrix( IfcCartesianPoint location, List<IfcDirection> p )
		{
			BBMatrix44 matrix = BBMatrix44.Identity;

			if ( p != null )
			{
				matrix.M11 = p[ 0 ].DirectionRatios[ 0 ];
				matrix.M11 = Math.Abs( matrix.M11 ) < epsilon ? 0.0 : matrix.M11 ;
				matrix.M12 = p[ 0 ].DirectionRatios[ 1 ];
				matrix.M12 = Math.Abs( matrix.M12 ) < epsilon ? 0.0 : matrix.M12;
				matrix.M13 = p[ 0 ].DirectionRatios[ 2 ];
				matrix.M13 = Math.Abs( matrix.M13 ) < epsilon ? 0.0 : matrix.M13;

				matrix.M21 = p[ 1 ].DirectionRatios[ 0 ];
				matrix.M21 = Math.Abs( matrix.M21 ) < epsilon ? 0.0 : matrix.M21;
				matrix.M22 = p[ 1 ].DirectionRatios[ 1 ];
				matrix.M22 = Math.Abs( matrix.M22 ) < epsilon ? 0.0 : matrix.M22;
				matrix.M23 = p[ 1 ].DirectionRatios[ 2 ];
				matrix.M23 = Math.Abs( matrix.M23 ) < epsilon ? 0.0 : matrix.M23;

				matrix.M31 = p[ 2 ].DirectionRatios[ 0 ];
				matrix.M31 = Math.Abs( matrix.M31 ) < epsilon ? 0.0 : matrix.M31;
				matrix.M32 = p[ 2 ].DirectionRatios[ 1 ];
				matrix.M32 = Math.Abs( matrix.M32 ) < epsilon ? 0.0 : matrix.M32;
				matrix.M33 = p[ 2 ].DirectionRatios[ 2 ];
				matrix.M33 = Math.Abs( matrix.M33 ) < epsilon ? 0.0 : matrix.M33;
			}
			matrix.M41 = location.Coordinates[ 0 ].Value;
			matrix.M41 = Math.Abs( matrix.M41 ) < epsilon ? 0.0 : matrix.M41;
			matrix.M42 = location.Coordinates[ 1 ].Value;
			matrix.M42 = Math.Abs( matrix.M42 ) < epsilon ? 0.0 : matrix.M42;
			matrix.M43 = location.Coordinates[ 2 ].Value;
			matrix.M43 = Math.Abs( matrix.M43 ) < epsilon ? 0.0 : matrix.M43;
			return matrix;
		}

		/// <summary>
		/// Emits the outer loop of a single face as its own model node in a fixed colour under the
		/// given category. The loop is triangulated, and the triangles share one material key with
		/// every other face of that colour.
		/// </summary>
		public void InsertFaceOuterBound( U3DFile u3dFile, IfcFaceBound ifcFaceOuterBound, string category )
		{
			if ( ifcFaceOuterBound == null )
				return;
			
			List<U3DBaseFace> vertexIndices = new List<U3DBaseFace>();
			List<BBVector3> vertices = new List<BBVector3>();

			IfcPolyLoop ifcPolyLoop = ifcFaceOuterBound.Bound as IfcPolyLoop;
			if ( ifcPolyLoop == null )
				return;

			List<IfcCartesianPoint> ifcPolygon = ifcPolyLoop.Polygon;
			uint index = 0;
			List<int> indices = new List<int>();
			// Only Cartesian points are kept, and they are numbered in loop order, so the triangle
			// indices refer to these vertices.
			foreach( IFCBasicObject basicObject in ifcPolygon)
			{
				IfcCartesianPoint ifcCartesianPoint = basicObject as IfcCartesianPoint;
				if (ifcCartesianPoint != null)
				{
					BBVector3 point = new BBVector3(ifcCartesianPoint.Coordinates[0].Value, ifcCartesianPoint.Coordinates[1].Value, ifcCartesianPoint.Coordinates[2].Value);
					vertices.Add(point);
                    indices.Add((int)index++);
				}
			}
            BBVector3 planeNormal = BBVector3.Cross(vertices[0] - vertices[1],vertices[2] - vertices[1]);
            var triangles = PlaneBuilder.Triangulate(vertices, true, false);
            // When the first triangulation yields no triangles, triangulation is run once more; if
            // that also gives none, the face is dropped by the check below.
            if (triangles.Count == 0)
            {
                planeNormal = BBVector3.Cross(vertices[1] - vertices[0], vertices[2] - vertices[1]);
                triangles = PlaneBuilder.Triangulate(vertices, true, false);
            }

            int iCount = triangles.Count;
			// The triangulation result is a flat index list, read in groups of three, one group
			// per triangle corner set.
			for (int i = 0; i < iCount; i += 3)
			{
				U3DBaseCornerInfo[] u3dBaseCornerinfo = new U3DBaseCornerInfo[3];
				u3dBaseCornerinfo[0] = new U3DBaseCornerInfo();
				u3dBaseCornerinfo[0].PositionIndex = (uint)triangles[i];
				u3dBaseCornerinfo[0].NormalIndex = 0;
				u3dBaseCornerinfo[0].TextureCoordIndex = new uint[0];

				u3dBaseCornerinfo[1] = new U3DBaseCornerInfo();
				u3dBaseCornerinfo[1].PositionIndex = (uint)triangles[i+1];
				u3dBaseCornerinfo[1].NormalIndex = 0;
				u3dBaseCornerinfo[1].TextureCoordIndex = new uint[0];

				u3dBaseCornerinfo[2] = new U3DBaseCornerInfo();
				u3dBaseCornerinfo[2].PositionIndex = (uint)triangles[i+2];
				u3dBaseCornerinfo[2].NormalIndex = 0;
				u3dBaseCornerinfo[2].TextureCoordIndex = new uint[0];

				U3DBaseFace face = new U3DBaseFace( 0, u3dBaseCornerinfo );
				vertexIndices.Add(face);
			}            

			if (vertices.Count > 0)
			{

				if (vertexIndices.Count == 0)
				{
					return;
				}

				int numFaces = vertexIndices.Count;

				string name = "object" + m_iObjCount;
                
				string id = name;
				U3DBlockModelNode u3dBlockModelNode = new U3DBlockModelNode( id, name );
				U3DParentNode u3dParentNode = new U3DParentNode( category );
				u3dBlockModelNode.SetParentNode( u3dParentNode );

				u3dFile.NodePalette.Add( id, u3dBlockModelNode );

				U3DBlockMaterialResource u3dMaterialResource = U3DBlockMaterialResource.GetDefault(u3dFile);
				u3dMaterialResource.SetName( "material_" + m_iObjCount );
				u3dMaterialResource.DiffuseColor = new BBColor4( 0.01f, 0.5f, 0.7f );
				int ulMaterialIndex = 0;

				// Builds the same "red-green-blue-opacity" key as Insertelement, so faces and
				// elements of the same colour and opacity share a shader.
				string redMaterials = new []{u3dMaterialResource.DiffuseColor.Red.ToString(), "-", u3dMaterialResource.DiffuseColor.Green.ToString(), "-", u3dMaterialResource.DiffuseColor.Blue.ToString(), "-", u3dMaterialResource.Opacity.ToString()}.Aggregate((i, j)=> i + j);
				if (!m_oMatterialDescription.ContainsKey (redMaterials))
				{
					ulMaterialIndex = u3dFile.MaterialResourcePalette.Count -1;
					m_oMatterialDescription.Add(redMaterials, ulMaterialIndex);
					u3dFile.MaterialResourcePalette.Add( u3dMaterialResource.Name, u3dMaterialResource); 

					U3DBlockLitTextureShader u3dLitTextureShaderResource = U3DBlockLitTextureShader.GetDefault(u3dFile);
					u3dLitTextureShaderResource.SetName( "shader_" + ulMaterialIndex );
					u3dLitTextureShaderResource.SetMaterialName( u3dMaterialResource.Name ); // this link the shader to the material
                        
                    u3dFile.LitTextureShaderResourcePalette.Add( u3dLitTextureShaderResource.Name, u3dLitTextureShaderResource);
				}
				else
				{
					ulMaterialIndex = m_oMatterialDescription[redMaterials];
				}

				u3dBlockModelNode.SetShadingModifier( "shader_" + ulMaterialIndex, ShaderAttribFlags.Mesh );

				U3DShadingDescription shadingDescription = new U3DShadingDescription();
				shadingDescription.OriginalShadingID = (uint)(ulMaterialIndex + 1);

				U3DBlockRightHemisphere u3dModelResource = new U3DBlockRightHemisphere( u3dFile, id, new List<U3DShadingDescription>() { shadingDescription }, vertices.ToArray(), null, vertexIndices.ToArray(), new BBColor4[0], new BBColor4[0], new U3DTextureCoord[0] );
				u3dFile.ModelResourcePalette.Add( id, u3dModelResource );
				m_iObjCount++;
			}
		}
		#endregion

	}
}
