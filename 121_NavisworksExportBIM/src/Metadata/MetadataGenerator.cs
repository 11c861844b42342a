/*
 * Builds metadata records and glTF output for Navisworks model items. For each item in
 * ShapeObjects, a BimObject is made from its Item category properties. Its geometry is flattened
 * into triangle vertices and sent to the shared Bim2glTF writer. Its property categories become
 * property sets with an added IfcType entry, and results go into the caller's Objects set. The
 * projection path also grows a bounding box from per-item boxes cached in
 * elementId2BoundingBoxMap, then uses that box to place each clash of the current level in 2D
 * beside its 3D millimetre location.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Clash;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Bim2glTFWrapper;
using Brirario.DomainModels.Bim;
using Brirario.DomainModels.Clashes;
using Brirario.DomainModels.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ComApiPropertyContainer = Autodesk.Navisworks.Api.Interop.ComApi.InwGUIPropertyNode2;
using NavisApp = Autodesk.Navisworks.Api.Application;
using ComApi = Autodesk.Navisworks.Api.Interop.ComApi;
using System.Drawing;
using NavisworksRibbon2014.U3D;
using Mirilix.Core.NORTEVEX;
using NavisworksExportBIM.GlbExport;

namespace NavisworksExportBIM.Metadata
{
	partial class MetadataGenerator
	{
		string ProjectId;
		string ModelId;

		public string Discipline { get; set; }
		public Level Level { get; set; }
		public ModelItemCollection ShapeObjects { get; }
		public Dictionary<string, Color> ObjectToColorMap { get; set; }

		/// <summary>
		/// Output sets supplied by the caller; generated clashes and objects accumulate here, and
		/// lookups against them decide whether a stored entry is reused instead of a new one.
		/// </summary>
		HashSet<Clash> Clashes { get; }
		HashSet<BimObject> Objects { get; }

		public event ProgressDlgUpdateProcessObjectsMsgEventHandler ProgressDlgUpdateProcessedObjectsMsgEvent;

		private Dictionary<string, string> revitToIfcTypes;
		public Bim2glTF gltfWriter;
		/// <summary>
		/// Keyed by an object's SourceId; holds the union of the world boxes of that object's
		/// exported geometry.
		/// </summary>
		public Dictionary<string, BBBoundingBox> elementId2BoundingBoxMap;

		/// <summary>
		/// Feet to millimetres, 304.8; for example 2.5 ft becomes 762 mm.
		/// </summary>
		const double FeetToMilimeter = 1000 * 0.3048;

		public MetadataGenerator(ModelItemCollection shapeObjects, string discipline,  Level level, Dictionary<string, Color> objectToColorMap,
			HashSet<Clash> clashes, HashSet<BimObject> objects, string projectId, string modelId, Dictionary<string, string> revitToIfcTypes, 
			ref Bim2glTF gltfFileWriter, ref Dictionary<string, BBBoundingBox> elementId2BBMap)
		{
			ShapeObjects = shapeObjects;
			Discipline = discipline;
			Level = level;
			ObjectToColorMap = objectToColorMap;
			Clashes = clashes;
			Objects = objects;
			ProjectId = projectId;
			ModelId = modelId;
			this.revitToIfcTypes = revitToIfcTypes;
			this.gltfWriter = gltfFileWriter;
			this.elementId2BoundingBoxMap = elementId2BBMap;
		}

		/// <summary>
		/// Leaves Level, Discipline, Clashes and the bounding-box map unset, so objects built this
		/// way suit PopulateMetadataForObjects but not the projection methods, which read those
		/// members.
		/// </summary>
		public MetadataGenerator(ModelItemCollection shapeObjects, Dictionary<string, Color> objectToColorMap, HashSet<BimObject> objects, 
			string projectId, string modelId, Dictionary<string, string> revitToIfcTypes, 
			ref Bim2glTF gltfFileWriter)
		{
			ShapeObjects = shapeObjects;
			ObjectToColorMap = objectToColorMap;
			Objects = objects;
			ProjectId = projectId;
			ModelId = modelId;
			this.revitToIfcTypes = revitToIfcTypes;
			this.gltfWriter = gltfFileWriter;
		}

		public void PopulateMetadataForObjects()
		{
			// The count is raised before the event fires, so for ten items the handler sees (1,10)
			// through (10,10).
			int processedObjectsCount = 0;
			foreach (var item in ShapeObjects)
			{
				processedObjectsCount++;
				if (ProgressDlgUpdateProcessedObjectsMsgEvent != null)
					ProgressDlgUpdateProcessedObjectsMsgEvent(processedObjectsCount, ShapeObjects.Count);
				BimObject bimObject = GetObjectData(item);
				Objects.Add(bimObject);
			}
		}

		/// <summary>
		/// Objects must be processed first: they build the projection bounding box that the clash
		/// 2D positions are measured against.
		/// </summary>
		public void PopulateMetadataForProjection(string projectionId, Dictionary<string, List<string>> clashIdsWithSnapshots, int selectedTest, Dictionary<string, BBBoundingBox> elementID2BBMap)
		{
			BBBoundingBox projectionBoundingBox = BBBoundingBox.Empty;
			PopulateObjectsAndPropertiesForProjection(projectionId, elementID2BBMap, ref projectionBoundingBox);
			PopulateClashesDataForProjection(projectionId, clashIdsWithSnapshots, selectedTest, projectionBoundingBox);
		}

		public void PopulateClashesDataForProjection(string projectionId, Dictionary<string, List<string>> clashIdsWithSnapshots, int selectedTest, BBBoundingBox projectionBoundingBox)
		{
			// Each returned clash's Guid string must be a key of clashIdsWithSnapshots, because
			// the Snapshots lookup below uses the indexer and throws otherwise.
			List<ClashResult> clashes = GetClashesForFloorLevel(Level, clashIdsWithSnapshots.Keys.ToList(), selectedTest);
			if (clashes != null)
			{
				foreach (ClashResult clash in clashes)
				{
					if (clash != null)
					{
						Guid item1id = GetItemGuid(clash.Item1);
						Guid item2id = GetItemGuid(clash.Item2);

						Clash clashToSave = new Clash
						{
							ClashId = clash.Guid.ToString(),
							Name = clash.DisplayName,
							Status = clash.Status.ToString(),
							LevelName = Level.Name,
							ClashObject = new List<string>() { item1id.ToString(), item2id.ToString() },
							Criticality = string.Empty,
							Assignee = clash.AssignedTo,
							ClashDistance = clash.Distance.ToString(),
							DueDate = null,
							Snapshots = clashIdsWithSnapshots[clash.Guid.ToString()],
							ProjectId = ProjectId,
							ModelId = ModelId,
							Around3dGeometry = string.Empty,
							IssueType = IssueType.Clash,
							DateCreated = clash.CreatedTime,
							Description = clash.Description
						};

						// When an equal clash is already stored, that stored instance replaces the
						// new one, so this projection's representation is appended to it and the
						// Add below leaves the set unchanged.
						if (Clashes.Contains(clashToSave))
						{
							Clashes.TryGetValue(clashToSave, out clashToSave);
						}

						// X is the centre converted to millimetres; Y is flipped within the
						// projection box. Example: centre Y 10 ft is 3048 mm, and a box with Y
						// from 1000 to 5000 gives 5000 - |3048 - 1000| = 2952.
						Location2D location2D = new Location2D(
							Convert.ToInt32(clash.Center.X * FeetToMilimeter),
							Convert.ToInt32(projectionBoundingBox.Maximum.Y - Math.Abs(clash.Center.Y * FeetToMilimeter - projectionBoundingBox.Minimum.Y))
						);

						// Each coordinate is rounded to the nearest millimetre by Convert.ToInt32,
						// which rounds halves to even.
						Location3D location3D = new Location3D(
							Convert.ToInt32(clash.Center.X * FeetToMilimeter),
							Convert.ToInt32(clash.Center.Y * FeetToMilimeter),
							Convert.ToInt32(clash.Center.Z * FeetToMilimeter)
						);
						clashToSave.Representations.Add(new ClashRepresentation(projectionId, location2D, location3D));
						Clashes.Add(clashToSave);
					}
				}
			}
		}

		private void PopulateObjectsAndPropertiesForProjection(string projectionId, Dictionary<string, BBBoundingBox> elementID2BBMap, ref BBBoundingBox projectionBoundingBox)
		{
			int processedObjectsCount = 0;
			foreach (var item in ShapeObjects)
			{
				processedObjectsCount++;
				if (ProgressDlgUpdateProcessedObjectsMsgEvent != null)
					ProgressDlgUpdateProcessedObjectsMsgEvent(processedObjectsCount, ShapeObjects.Count);

				BimObject bimObject = GetObjectData(item, ref projectionBoundingBox);
				Objects.Add(bimObject);
			}
		}


		/// <summary>
		/// Returns false without writing anything when the element has no triangles; otherwise
		/// writes its geometry and then its entity record under one freshly generated id, which
		/// links the two.
		/// </summary>
		public bool MakeGltfEntityandGeom(Navisworks3DObject element3D)
		{
			// Make entity section
			var elementCategory = element3D.GetType().Name.ToUpper(); // storing this in case we need it later
			var elementIfcType = element3D.ObjectId;
			// The native writer takes null-terminated ASCII as signed bytes; Encoding.ASCII turns
			// non-ASCII characters into '?', so every byte fits in sbyte. The entity type text is
			// the ObjectId that GetObject3DData assigned.
			sbyte[] byteEntityType = Array.ConvertAll(Encoding.ASCII.GetBytes(elementIfcType + "\0"), q => Convert.ToSByte(q));
			sbyte[] byteEntityCategory = Array.ConvertAll(Encoding.ASCII.GetBytes(elementCategory), q => Convert.ToSByte(q));

			string entityId = CreateGuid();
			sbyte[] byteEntityId = Array.ConvertAll(Encoding.ASCII.GetBytes(entityId + "\0"), q => Convert.ToSByte(q));

			// Make geometry section
			unsafe
			{
				List<float> pointList = new List<float>();

				// All meshes of the element are concatenated into one flat x,y,z list, three
				// vertices per triangle.
				foreach (var mesh in element3D.Meshes)
				{
					List<float> points = new List<float>();

					RetrievePointfromMesh(mesh, ref points);

					pointList.AddRange(points.AsEnumerable());
				}

				if (pointList.Count <= 0)
					return false;

				int count = pointList.Count;
				var pointListFloat = new float[count];

				for (int i = 0; i < pointList.Count; i++)
					pointListFloat[i] = pointList[i];

				fixed (sbyte* byteEntityId2 = byteEntityId)
				{
					fixed (float* pointsArr = pointListFloat)
					{
						// Vertex count is floats / 3: two triangles give 18 floats and 6 vertices.
						// Colour channels are divided by 255, so 128 becomes about 0.502.
						if (pointListFloat.Length != 0)
							gltfWriter.SaveGeometry(byteEntityId2, (uint)count / 3, pointsArr, (element3D.ActiveColor.R / 255f), (element3D.ActiveColor.G / 255f), (element3D.ActiveColor.B / 255f), element3D.Opacity); // input variable
					}
				}

				// Save prior making the entity
				// Make entity
				fixed (sbyte* byteEntityType2 = byteEntityType)
				{
					fixed (sbyte* byteEntityId3 = byteEntityId)
					{
						// The element's transform is multiplied by a uniform 304.8 scale, in that
						// order, and the product is passed as sixteen floats from M11 to M44.
						BBMatrix44 Matrix4x4_1 = element3D.TransformationMatrix;
						BBMatrix44 Matrix4x4_2 = BBMatrix44.Scaling(FeetToMilimeter, FeetToMilimeter, FeetToMilimeter);
						BBMatrix44 Matrix4x4_3 = Matrix4x4_1 * Matrix4x4_2;

						gltfWriter.SaveEntityGeometryId(byteEntityType2, byteEntityId3,
							(float)Matrix4x4_3.M11, (float)Matrix4x4_3.M12, (float)Matrix4x4_3.M13, (float)Matrix4x4_3.M14,
							(float)Matrix4x4_3.M21, (float)Matrix4x4_3.M22, (float)Matrix4x4_3.M23, (float)Matrix4x4_3.M24,
							(float)Matrix4x4_3.M31, (float)Matrix4x4_3.M32, (float)Matrix4x4_3.M33, (float)Matrix4x4_3.M34,
							(float)Matrix4x4_3.M41, (float)Matrix4x4_3.M42, (float)Matrix4x4_3.M43, (float)Matrix4x4_3.M44);
					}
				}
			}

			return true;
		}

		public string CreateGuid()
		{
			Guid myGuid = Guid.NewGuid();
			return myGuid.ToString();
		}

		/// <summary>
		/// Expands indexed triangles into unshared corners: each triangle adds nine floats, the x,
		/// y, z of its C1, C2 and C3 vertices in turn.
		/// </summary>
		private bool RetrievePointfromMesh(Mesh mesh, ref List<float> points)
		{
			for (int i = 0; i < mesh.Triangles.Count; i++)
			{
				MeshTriangle m = mesh.Triangles.ElementAt(i);
				BBVector3 c1 = mesh.Vertices.ElementAt(m.C1Index);
				BBVector3 c2 = mesh.Vertices.ElementAt(m.C2Index);
				BBVector3 c3 = mesh.Vertices.ElementAt(m.C3Index);

				points.Add((float)c1.X);
				points.Add((float)c1.Y);
				points.Add((float)c1.Z);
				points.Add((float)c2.X);
				points.Add((float)c2.Y);
				points.Add((float)c2.Z);
				points.Add((float)c3.X);
				points.Add((float)c3.Y);
				points.Add((float)c3.Z);
			}

			return true;
		}

		/// <summary>
		/// The name is the display string of the Item/GUID property and is the key into
		/// ObjectToColorMap, so for projection items that key must exist. SourceId is a new random
		/// GUID on every call. Without projection, type stays IfcBuildingElementProxy, level stays
		/// empty and colour is Color.Empty, giving RGB 0,0,0.
		/// </summary>
		private BimObject GetBimObject(ModelItem item, bool isObjectIncludedInProjection)
		{
			var guid = item.PropertyCategories.FindPropertyByDisplayName("Item", "GUID");

			string sourceId = Guid.NewGuid().ToString();
			string name = guid.Value.ToDisplayString();
			string type = "IfcBuildingElementProxy";
			string level = "";
			Color color = Color.Empty;
			if (isObjectIncludedInProjection)
			{
				color = ObjectToColorMap[name];
				var typeProperty = item.PropertyCategories.FindPropertyByDisplayName("Item", "Type");
				type = (typeProperty != null) ? typeProperty.Value.ToDisplayString() : "";
				level = Level.Name;
			}

			var nameProperty = item.PropertyCategories.FindPropertyByDisplayName("Item", "Name");
			// Falls back to the type when there is no Name property; outside a projection that is
			// the default proxy type.
			string finalName = (nameProperty != null) ? nameProperty.Value.ToDisplayString() : type;

			List<int> color3 = new List<int>
			{
				color.R,
				color.G,
				color.B
			};
			BimObject objectForMetadataTable = new BimObject(sourceId, name, finalName, type, color3, ProjectId, ModelId, level);

			return objectForMetadataTable;
		}

		/// <summary>
		/// Reused objects skip geometry export but still add their cached box, if any, to the
		/// projection box.
		/// </summary>
		private BimObject GetObjectData(ModelItem item, ref BBBoundingBox projectionBoundingBox)
		{
			BimObject objectForMetadataTable = GetBimObject(item, true);
			if (Objects.TryGetValue(objectForMetadataTable, out BimObject existingObject))
			{
				if(elementId2BoundingBoxMap.ContainsKey(objectForMetadataTable.SourceId))
				{
					projectionBoundingBox.Union(elementId2BoundingBoxMap[objectForMetadataTable.SourceId]);
				}
				return existingObject;
			}
			// Geometry export also fills the bounding-box cache and the projection box. The item
			// needs at least one property category, since First() takes the first set to hold the
			// added IfcType.
			GetObject3DData(item, objectForMetadataTable.ObjectId, objectForMetadataTable.SourceId, ref projectionBoundingBox);
			List<PropertySet> objectProperties = GetObjectProperties(item);

			string ifcType = GetIfcType(objectForMetadataTable.Type);
			objectProperties.First().Properties.Add(new Property { Name = "IfcType", Value = ifcType, Unit = "DisplayString"});

			objectForMetadataTable.PropertySets.AddRange(objectProperties);
			return objectForMetadataTable;
		}

		/// <summary>
		/// Same steps as the projection overload but with no bounding boxes; the IfcType is derived
		/// from the default proxy type because no Type property is read.
		/// </summary>
		private BimObject GetObjectData(ModelItem item)
		{
			BimObject objectForMetadataTable = GetBimObject(item, false);
			if (Objects.TryGetValue(objectForMetadataTable, out BimObject existingObject))
			{
				return existingObject;
			}
			GetObject3DData(item, objectForMetadataTable.ObjectId, objectForMetadataTable.SourceId);

			List<PropertySet> objectProperties = GetObjectProperties(item);

			string ifcType = GetIfcType(objectForMetadataTable.Type);
			objectProperties.First().Properties.Add(new Property { Name = "IfcType", Value = ifcType, Unit = "DisplayString" });

			objectForMetadataTable.PropertySets.AddRange(objectProperties);
			return objectForMetadataTable;
		}

		private void GetObject3DData(ModelItem item, string objectId, string sourceId)
		{
			List<Navisworks3DObject> geometryObjList = new List<Navisworks3DObject>();
			ProcessObject3DData(item, objectId, sourceId, ref geometryObjList);

			foreach (Navisworks3DObject obj in geometryObjList)
			{
				obj.ObjectId = objectId;
				MakeGltfEntityandGeom(obj);
			}
		}

		/// <summary>
		/// Wraps the single item in a collection for the processor; when ParseChildren fails, the
		/// list stays empty and nothing is exported.
		/// </summary>
		private void ProcessObject3DData(ModelItem item, string objectId, string sourceId, ref List<Navisworks3DObject> geometryObjList)
		{
			ModelItemCollection dataExtractionEleList = new ModelItemCollection();
			dataExtractionEleList.Add(item);

			ModelItemCollection outFailedCollection = new ModelItemCollection();
			Navisworks3DProcessor navisworks3DProcess = new Navisworks3DProcessor();
			List<NavisworksElement> eleList = new List<NavisworksElement>();

			//since this is for one element only, it's fine just going through all the child and parse it
			if (navisworks3DProcess.ParseChildren(dataExtractionEleList, "", true, ref outFailedCollection, ref eleList))
			{
				navisworks3DProcess.Generate3DObjects(ref geometryObjList, eleList);
			}
		}

		/// <summary>
		/// The first exported geometry for a SourceId stores its world box, and later ones are
		/// unioned into it. Geometry that MakeGltfEntityandGeom rejects adds nothing. The object's
		/// combined box then joins the projection box.
		/// </summary>
		private void GetObject3DData(ModelItem item, string objectId, string sourceId, ref BBBoundingBox projectionBoundingBox)
		{
			List<Navisworks3DObject> geometryObjList = new List<Navisworks3DObject>();
			ProcessObject3DData(item, objectId, sourceId, ref geometryObjList);

			foreach (Navisworks3DObject obj in geometryObjList)
			{
				obj.ObjectId = objectId;
				if (MakeGltfEntityandGeom(obj))
				{
					if(elementId2BoundingBoxMap.ContainsKey(sourceId))
					{
						elementId2BoundingBoxMap[sourceId].Union(obj.WorldBoundingBox);
					}
					else
					{
						elementId2BoundingBoxMap[sourceId] = obj.WorldBoundingBox;
					}
				}
			}
			if(elementId2BoundingBoxMap.ContainsKey(sourceId))
			{
				BBBoundingBox objectBoundingBox = elementId2BoundingBoxMap[sourceId];
				projectionBoundingBox.Union(objectBoundingBox);
			}
		}

		/// <summary>
		/// Looks up the text before the first colon: 'Walls:Basic Wall' uses key 'Walls'. A missing
		/// key leaves ifcType null, and an empty mapped value counts the same, so both fall back to
		/// IfcBuildingElementProxy.
		/// </summary>
		private string GetIfcType(string type)
		{
			string ifcType = string.Empty;
			string defaultIfcType = "IfcBuildingElementProxy";

			string[] typeParts = type.Split(':');
			if (typeParts.Length != 0)
			{
				string revitType = typeParts[0];
				revitToIfcTypes.TryGetValue(revitType, out ifcType);
			}

			if (string.IsNullOrEmpty(ifcType))
			{
				ifcType = defaultIfcType;
			}

			return ifcType;
		}

		private List<PropertySet> GetObjectProperties(ModelItem item)
		{
			var propertySets = new List<PropertySet>();

			// Length, area and volume units come from the first loaded model; angle units come
			// from the COM partition, where 0 means degrees and any other value radians.
			Autodesk.Navisworks.Api.Units unit = Autodesk.Navisworks.Api.Application.ActiveDocument.Models[0].Units;
			int angleIndex = (int)((ComApi.InwOaPartition2)Autodesk.Navisworks.Api.ComApi.ComApiBridge.State.CurrentPartition).AngularUnits;// 0->degree,  1-> radian
			string angleUnit = angleIndex == 0 ? "Degrees" : "Radians";

			foreach (PropertyCategory category in item.PropertyCategories)
			{
				PropertySet propSet = new PropertySet();
				propSet.Name = category.DisplayName;
				foreach (DataProperty data in category.Properties)
				{
					Property prop = new Property();
					prop.Name = data.DisplayName;
					string value = GetParsedData(data);

					VariantDataType type = data.Value.DataType;
					prop.Value = value;

					// Example: a DoubleArea value with unit Meters gets 'Meters²'. Other data
					// types leave Unit at the Property default.
					switch (type)
					{
						case VariantDataType.DoubleLength:
							prop.Unit = unit.ToString();
							break;
						case VariantDataType.DoubleArea:
							prop.Unit = unit + "²";
							break;
						case VariantDataType.DoubleVolume:
							prop.Unit = unit + "³";
							break;
						case VariantDataType.DoubleAngle:
							prop.Unit = angleUnit;
							break;
					}
					propSet.Properties.Add(prop);
				}

				propertySets.Add(propSet);
			}

			return propertySets;
		}


		/// <summary>
		/// Uses the active grid system's closest intersection to the clash centre and returns that
		/// level's display name.
		/// </summary>
		private string GetClashLevelName(ClashResult clash)
		{
			return Application.MainDocument.Grids.ActiveSystem.ClosestIntersection(clash.Center).Level.DisplayName;
		}

		/// <summary>
		/// When the item has no instance GUID, returns the first ancestor with a non-empty one; if
		/// none has one, the empty GUID is returned.
		/// </summary>
		private Guid GetItemGuid(ModelItem item)
		{
			var itemGuid = item.InstanceGuid;
			if (itemGuid == Guid.Empty)
			{
				foreach (var ancestor in item.Ancestors)
				{
					if (ancestor.InstanceGuid != itemGuid)
					{
						return ancestor.InstanceGuid;
					}
				}
			}
			return itemGuid;
		}

		/// <summary>
		/// Reads the value through its typed accessor and formats it with ToString, so doubles and
		/// dates follow the current culture. Types not listed give an empty string.
		/// </summary>
		private string GetParsedData(DataProperty property)
		{
			object dataValue = "";
			switch (property.Value.DataType)
			{
				case VariantDataType.Boolean:
					dataValue = property.Value.ToBoolean();
					break;
				case VariantDataType.DateTime:
					dataValue = property.Value.ToDateTime();
					break;
				case VariantDataType.DisplayString:
					dataValue = property.Value.ToDisplayString();
					break;
				case VariantDataType.Double:
					dataValue = property.Value.ToDouble();
					break;
				case VariantDataType.DoubleAngle:
					dataValue = property.Value.ToDoubleAngle();
					break;
				case VariantDataType.DoubleArea:
					dataValue = property.Value.ToDoubleArea();
					break;
				case VariantDataType.DoubleLength:
					dataValue = property.Value.ToDoubleLength();
					break;
				case VariantDataType.DoubleVolume:
					dataValue = property.Value.ToDoubleVolume();
					break;
				case VariantDataType.IdentifierString:
					dataValue = property.Value.ToIdentifierString();
					break;
				case VariantDataType.Int32:
					dataValue = property.Value.ToInt32();
					break;
				case VariantDataType.NamedConstant:
					dataValue = property.Value.ToNamedConstant();
					break;
				case VariantDataType.None:
					dataValue = property.Value.ToString();
					break;
				case VariantDataType.Point3D:
					dataValue = property.Value.ToString();
					break;
				default:
					break;
			}

			return dataValue.ToString();
		}
	}
}
