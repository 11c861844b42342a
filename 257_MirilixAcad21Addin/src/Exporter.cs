/*
 * Exports the entities of the current drawing space to a U3D file in three phases that Run calls
 * in order: collect, turn each entity into points, then build U3D nodes and resources and write
 * the file. Collection fills _modelSpaceEntities; processing moves them into _polygons and
 * _entityIndexes; generation reads those with _relationshipList and _entityNames to parent
 * children under their containers. Lights come from default viewport lighting, or else from the
 * sun and light entities, and cameras are added after geometry. Progress moves through bands 0–10,
 * 10–40, 40–70 and 70–100, and an abort clears the shared lists and disposes entities.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Mirilix.Acad21Addin.Properties;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using SelviDex;
using Colors = Autodesk.AutoCAD.Colors;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using OpenDwgDb = Autodesk.AutoCAD.DatabaseServices.Database;
using OpenDwgEditor = Autodesk.AutoCAD.EditorInput.Editor;
using Surface = Autodesk.AutoCAD.DatabaseServices.Surface;
using DrawableType = Autodesk.AutoCAD.GraphicsInterface.DrawableType;
using AttenuationType = Autodesk.AutoCAD.GraphicsInterface.AttenuationType;

namespace Mirilix.Acad21Addin
{
	/// <summary>
	/// Defines the Exporter class, which converts the open .DWG to an output file.
	/// </summary>
	public class Exporter
	{
		#region Private Fields

		/// <summary>
		/// Read from settings in LoadSettings; when false, Curve entities are dropped during
		/// collection, both at top level and inside expanded containers.
		/// </summary>
		private bool _shouldExportPolylines;
		private LineGenerator _lineGenerator;
		private MeshGenerator _meshGenerator;
		private OpenDwgDb _db;
		private OpenDwgEditor _editor;
		/// <summary>
		/// Filled only for entities that take the mesh branch in ProcessEntities; GenerateU3D reads
		/// it by indexer for the solid and mesh types, which all take that branch.
		/// </summary>
		private Dictionary<Entity, List<int>> _entityIndexes;
		/// <summary>
		/// Shared by every entity of one export and handed to AttachShaderModifier; emptied by
		/// ClearLists.
		/// </summary>
		private Dictionary<string, BBColor4> _materials;
		private Dictionary<string, string> _shadersList;
		/// <summary>
		/// Maps the key of a container (block reference, hatch or proxy) from GetEntityKey to the
		/// child entities it produced that are not themselves containers or skipped types.
		/// </summary>
		private Dictionary<string, List<Entity>> _relationshipList;
		/// <summary>
		/// Maps an entity key to the first name GetEntityName produced for it, so children can find
		/// their container's node name.
		/// </summary>
		private Dictionary<string, string> _entityNames;
		/// <summary>
		/// Value is null for containers, curve points for curves, and mesh points otherwise.
		/// </summary>
		private Dictionary<Entity, List<Point3d>> _polygons;

		private List<Entity> _modelSpaceEntities;
		/// <summary>
		/// Maps a layer group node name to the group node names already added under it, so each
		/// node enters NodePalette once; readonly, so it is cleared rather than replaced.
		/// </summary>
		private readonly Dictionary<string, List<string>> _layerGroupNodes = new Dictionary<string, List<string>>();
		private bool _hasTexture;
		private string _fileName;
		/// <summary>
		/// Counts thousand-entity steps during collection and doubles as the progress position up
		/// to 10.
		/// </summary>
		private int _multiplier;
		private Command _command;
		/// <summary>
		/// Set only when collection finishes; it stays 0 on abort or an empty space, which makes
		/// Run skip the later phases.
		/// </summary>
		private int _modelSpaceEntitiesCount;
		private IProgressCallback _callback;

		private const string FILE_TYPE_U3D = ".u3d";
		/// <summary>
		/// One collection progress unit per 1000 counted entities.
		/// </summary>
		private const int ELEMENT_STEP_TO = 1000;
		/// <summary>
		/// The bands add up to 100: collection ends at 10, preparation runs to about 40, U3D
		/// building from 40 toward 70, and saving from 70.
		/// </summary>
		private const int COLLECT_ENTITIES_MAX_PROGRESS = 10;
		private const int PREPARE_ENTITIES_MAX_PROGRESS = 30;
		private const int PROCESS_ENTITIES_MAX_PROGRESS = 30;
		private const int SAVE_U3D_FILE_MAX_PROGRESS = 30;

		/// <summary>
		/// Also written through _hasTexture by reference inside AttachShaderModifier, then read
		/// when the mesh is created.
		/// </summary>
		public bool HasTexture
		{
			get { return _hasTexture; }
			set { _hasTexture = value; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// The Exporter class constructor.
		/// </summary>
		/// <param name="db">The opened .DWG database.</param>
		/// <param name="editor">The opened .DWG editor.</param>
		/// <param name="fileName">The output file.</param>
		public Exporter(OpenDwgDb db, OpenDwgEditor editor, string fileName, Command chosenCommand, IProgressCallback callback)
		{
			_db = db;
			_editor = editor;
			_fileName = fileName;
			_command = chosenCommand;
			_callback = callback;
			HasTexture = false;
			// Starting at 1 makes the first collection progress step fall at 1000 entities.
			_multiplier = 1;
			// All shared collections are created here and emptied by ClearLists at the end of
			// GenerateU3D or after a failed generation.
			_relationshipList = new Dictionary<string, List<Entity>>();
			_entityNames = new Dictionary<string, string>();
			_modelSpaceEntities = new List<Entity>();
			_polygons = new Dictionary<Entity, List<Point3d>>();
			_entityIndexes = new Dictionary<Entity, List<int>>();
			_lineGenerator = new LineGenerator();
			_meshGenerator = new MeshGenerator();
			_materials = new Dictionary<string, BBColor4>();
			_shadersList = new Dictionary<string, string>();
		}

		#endregion

		#region Methods
		/// <summary>
		/// Generates the .u3d file containing all the necessary data.
		/// </summary>
		public bool Run()
		{
			// Settings must be loaded before collection, because collection filters curves by
			// them.
			LoadSettings();
			CollectEntities();

			// Processing is skipped when an abort was requested or nothing was collected.
			if (!IsAborting() && _modelSpaceEntitiesCount != default(int))
				ProcessEntities();

			if (!IsAborting() && _modelSpaceEntitiesCount != default(int))
			{
				try
				{
					GenerateU3D();
				}
				catch (System.Exception e)
				{
					PushbuttonPub.log.Err(GetType().FullName + "." + (new StackFrame()).GetMethod().Name + "()", "Exception during U3D generation", e);
					// A fresh dictionary is passed because the name counters live inside
					// GenerateU3D; this empties the shared state and disposes any remaining
					// entities.
					ClearLists(new Dictionary<string, int>());

					MessageBox.Show(Resources.ERR_STR_CREATING_FILE, Resources.STR_GENERATING_U3D, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			else
			{
				// True here means aborted or nothing to export, so no file is written.
				return true;
			}
			// After generation the result is true only when aborting; a finished write and a
			// caught failure both return false.
			return IsAborting();
		}

		private void LoadSettings()
		{
			var loadSettings = new ThreeDSettings();
			loadSettings.Load();

			_shouldExportPolylines = loadSettings.ExportPolyLines;
		}

		/// <summary>
		/// It collects all the necessary entities
		/// </summary>
		private void CollectEntities()
		{
			// The transaction opens objects read-only; entities kept in the lists are used after
			// it ends and are disposed later by ClearLists or the using in GenerateU3D.
			using (OpenCloseTransaction transaction = _db.TransactionManager.StartOpenCloseTransaction())
			{
				// CurrentSpaceId is whichever space is active, model or paper.
				BlockTableRecord record = transaction.GetObject(_db.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;

				int counter = default(int);

				_callback.StepTo(1);

				foreach (ObjectId item in record)
				{
					DBObject dbObject = transaction.GetObject(item, OpenMode.ForRead);

					if (!(dbObject is Entity)) continue;

					Entity entity = (Entity)dbObject;

					// Text, dimensions, attribute definitions, cameras and viewports produce no
					// geometry here and are disposed at once.
					bool isNotSupportedType = entity is MText || entity is DBText || entity is Dimension ||
											  entity is AttributeDefinition || entity is Camera || entity is Viewport;

					if (isNotSupportedType)
					{
						entity.Dispose();
						continue;
					}

					if (!_shouldExportPolylines && entity is Curve)
					{
						entity.Dispose();
						continue;
					}

					string currentLayerName = entity.Layer;

					// Entities on a frozen, off or hidden layer are not added.
					bool shouldIncludeObject = ShouldIncludeObject(transaction, currentLayerName);

					if (shouldIncludeObject)
						AddEntitiesToList(dbObject, ref counter, transaction);

					// The abort check runs after each entity; on abort the collected entities are
					// disposed and the method returns before _modelSpaceEntitiesCount is set, so
					// Run stops.
					if (!IsAborting()) continue;

					_relationshipList.Clear();

					foreach (Entity entt in _modelSpaceEntities)
					{
						entt.Dispose();
					}

					_modelSpaceEntities.Clear();

					record = null;

					return;
				}

				// The count includes children added from containers, not only top-level entities.
				_modelSpaceEntitiesCount = _modelSpaceEntities.Count();

				// Jumps to the end of the collection band when fewer than ten steps were taken;
				// for example, 2500 counted entities leave _multiplier at 3 after steps 1 and 2,
				// so progress jumps from 2 to 10.
				if (_multiplier < COLLECT_ENTITIES_MAX_PROGRESS)
					_callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS);
			}
		}

		/// <summary>
		/// It process all the previously collected entities
		/// </summary>
		private void ProcessEntities()
		{
			int current = 1;
			int step = 1;
			double finalPosition = COLLECT_ENTITIES_MAX_PROGRESS;
			// Entities per progress unit; for 600 entities it is 20, so the bar rises by one every
			// 20 entities from 10 to 40. Below 16 entities it rounds to 0, and the bar stays at
			// 10.
			double increment = Math.Round((double)_modelSpaceEntitiesCount / PREPARE_ENTITIES_MAX_PROGRESS, 0);

			foreach (Entity entity in _modelSpaceEntities)
			{
				// Containers get no points of their own; their children were collected separately
				// and are processed as ordinary entities.
				if (entity is BlockReference || entity is Hatch || entity is ProxyEntity)
				{
					_polygons.Add(entity, null);
				}
				else
				{
					if (entity is Curve)
					{
						_polygons.Add(entity, _lineGenerator.FromEntity(entity));
					}
					else
					{
						// The mesh generator fills this index list by reference alongside the
						// returned points.
						List<int> entityIndexes = new List<int>();
						_polygons.Add(entity, _meshGenerator.FromEntity(entity, ref entityIndexes));
						_entityIndexes.Add(entity, entityIndexes);
					}

					// Checked only for non-container entities; on abort the entities are disposed,
					// the generators released and both maps emptied.
					if (IsAborting())
					{
						_entityIndexes.Clear();
						foreach (Entity entityObject in _modelSpaceEntities)
						{
							entityObject.Dispose();
						}
						_lineGenerator = null;
						_meshGenerator = null;
						_modelSpaceEntities.Clear();
						_polygons.Clear();

						return;
					}

					// A double comparison; with increment 20 the position rises at entities 20,
					// 40, 60 and so on.
					if (current == increment * step)
					{
						finalPosition++;
						step++;
					}

					_callback.StepTo(finalPosition);

					current++;
				}
			}

			// The entities stay alive as keys of _polygons, which GenerateU3D disposes one by one.
			_modelSpaceEntities.Clear();
		}

		/// <summary>
		/// It generates the actual .u3d output file
		/// </summary>
		private void GenerateU3D()
		{
			U3DFile u3d = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory());

			int current = 1;
			int multiplier = 1;
			int position = 0;
			// 40 is the end of the collection and preparation bands (10 + 30), where this phase
			// starts.
			int increment = 40;
			// Start of the saving band passed to WriteToFile.
			const double finalPosition = 70;
			int currentStep = 1;
			Dictionary<string, int> objectNumbersDict = new Dictionary<string, int>();
			U3DMetaData mdata = null;

			_callback.SetText(string.Format(Resources.STR_PROCESSING_ELEMENT, current, _modelSpaceEntitiesCount));

			// Entities per progress unit in this phase; 900 entities give 30.
			double progressMax = Math.Round((double)_modelSpaceEntitiesCount / 30, 0);

			// With default lighting on, only the default distant lights are added; otherwise the
			// sun and the drawing's light entities are used.
			bool defaultLightingOn = DetermineLightingMode(u3d);

			if (!defaultLightingOn)
				GetSunObject(u3d);

			foreach (KeyValuePair<Entity, List<Point3d>> entityDictionary in _polygons)
			{
				// Each entity is disposed when its nodes are built, including when a light takes
				// the continue below.
				using (entityDictionary.Key)
				{
					// Naming must come before GenerateModelNode, which looks up container names in
					// _entityNames.
					string name = GetEntityName(entityDictionary, objectNumbersDict);
					TextureGenerator textureGenerator = new TextureGenerator(_db);

					string idName = name;


					// Light entities never get a model node; the continue also skips the abort
					// check and the progress update, so lights do not advance the counter.
					if (entityDictionary.Key is Light)
					{
						if (!defaultLightingOn)
						{
							U3DBlockLightNode lightNode = new U3DBlockLightNode(idName, idName);
							AddLightResourceToU3d(u3d, entityDictionary.Key, name, lightNode);
						}
						continue;
					}


					U3DBlockModelNode modelNode = new U3DBlockModelNode(idName, name);
					GenerateModelNode(modelNode, entityDictionary.Key, u3d);

					// Containers carry no points, so they only receive a shader modifier.
					if (entityDictionary.Key is BlockReference || entityDictionary.Key is Hatch || entityDictionary.Key is ProxyEntity)
					{
						textureGenerator.AttachShaderModifier(u3d, current, entityDictionary.Key, modelNode, _materials, ref position, ref _hasTexture, ref _shadersList, ref mdata);
					}

					else if (entityDictionary.Key is Curve && entityDictionary.Value.Count != 0)
					{
						_lineGenerator.CreateLineSet(u3d, entityDictionary.Value, name, current, entityDictionary.Key);
						modelNode.SetShadingModifier(idName, ShaderAttribFlags.LightingEnabled);
						u3d.NodePalette.Add(idName, modelNode);
					}


					else if (entityDictionary.Key is Solid3d || entityDictionary.Key is Region || entityDictionary.Key is Body ||
							 entityDictionary.Key is Surface || entityDictionary.Key is PlaneSurface || entityDictionary.Key is SubDMesh ||
							 entityDictionary.Key is PolygonMesh || entityDictionary.Key is PolyFaceMesh || entityDictionary.Key is Face)
					{
						if (entityDictionary.Value.Count != 0)
						{
							// position is updated by reference and then becomes the shading ID of
							// the mesh below.
							Matrix3d transformMatrix = textureGenerator.AttachShaderModifier(u3d, current, entityDictionary.Key, modelNode, _materials, ref position, ref _hasTexture, ref _shadersList, ref mdata);
							// One texture layer with two-dimensional coordinates.
							List<uint> coordDims = new List<uint>() { 2 };
							U3DExtTypes.U3DShadingDescription ut = new U3DExtTypes.U3DShadingDescription { OriginalShadingID = (uint)position, TextureCoordDimensions = coordDims };
							U3DBlockRightHemisphere mesh = _meshGenerator.CreateU3dMesh(u3d, name, entityDictionary, _entityIndexes[entityDictionary.Key], HasTexture, transformMatrix, ut);

							u3d.ModelResourcePalette.Add(mesh.Name, mesh);
						}
					}

					// The abort check runs after each non-light entity; ClearLists disposes
					// everything still open.
					if (IsAborting())
					{
						ClearLists(objectNumbersDict);

						return;
					}

					// position is also advanced here once per entity, on top of any change
					// AttachShaderModifier makes to it.
					UpdateProgressBarStatus(ref multiplier, ref current, ref position, ref increment, ref currentStep, _modelSpaceEntitiesCount, progressMax);
				}
			}
			// Processed entities are already disposed by the using; this empties the dictionaries
			// and disposes any left over.
			ClearLists(objectNumbersDict);

			SetCameras(u3d);

			// The palette item count scales saving progress; 300 items give a maxPositionValue of
			// 10.
			int streamSize = CountPaletteItems(u3d);

			double maxPositionValue = Math.Round(streamSize / (double)SAVE_U3D_FILE_MAX_PROGRESS, 0);
			ChangeText(Resources.STR_SAVE_U3D_FILE);

			// Pdf3D appends the .u3d extension; U3d and Acad2007 use the name as given; any other
			// command writes nothing.
			switch (_command)
			{
				case Command.Pdf3D:
					u3d.WriteToFile(_fileName + FILE_TYPE_U3D, _callback, finalPosition, maxPositionValue);
					break;

				case Command.U3d:
				case Command.Acad2007:
					u3d.WriteToFile(_fileName, _callback, finalPosition, maxPositionValue);
					break;
			}
		}

		/// <summary>
		/// Returns true only when the active viewport has a sun that is on and a light for it was
		/// added.
		/// </summary>
		private bool GetSunObject(U3DFile u3d)
		{
			using (Transaction trans = _db.TransactionManager.StartOpenCloseTransaction())
			{
				ViewportTableRecord viewPortRec = trans.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;
				ObjectId? sunId = viewPortRec?.SunId;

				// A missing viewport, or an ObjectId whose text form is "(0)" or "0", counts as
				// having no sun.
				if (!sunId.HasValue || sunId.Value.ToString().Equals("(0)") || sunId.Value.ToString().Equals("0"))
					return false;

				Sun sun = trans.GetObject(viewPortRec.SunId, OpenMode.ForRead) as Sun;

				if (sun != null && sun.IsOn)
				{
					string name = "Sun";

					U3DBlockLightNode lightNode = new U3DBlockLightNode(name, name);
					U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);

					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Direct;
					// Color channels of 0–255 are scaled to 0–1; 255 gives 1.0 and 128 about
					// 0.502.
					lightResource.Color = new BBColor4(sun.SunColor.Red / 255f, sun.SunColor.Green / 255f, sun.SunColor.Blue / 255f);
					lightResource.Intensity = (float)sun.Intensity;
					// The three factors are constant, linear and quadratic, as the attenuation
					// mapping in AddLightResourceToU3d shows; 1, 0, 0 gives no falloff.
					lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 0.0f);

					// The third row carries the sun direction; the same matrix goes to the group
					// node and to the light's parent link.
					BBMatrix44 matrix = new BBMatrix44
					{
						M11 = 1.0,
						M22 = 1.0,
						M13 = 0.0,
						M21 = 0.0,
						M12 = 0.0,
						M31 = sun.SkyParameters.SunDirection.X,
						M32 = sun.SkyParameters.SunDirection.Y,
						M33 = sun.SkyParameters.SunDirection.Z
					};

					lightResource.SetName(name);
					u3d.LightResourcePalette.Add(name, lightResource);
					lightNode.ResourceName = lightResource.Name;

					// The light node is parented to a group node named after it plus the group
					// suffix.
					string groupNodeName = name + " " + Resources.GROUP_NAME;
					U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode(groupNodeName);
					U3DBlockGroupNode groupNode = new U3DBlockGroupNode(groupNodeName, "", matrix);

					lightNode.SetParentNode(parentNode);
					lightNode.ParentNodes[0].Matrix = matrix;

					u3d.NodePalette.Add(groupNodeName, groupNode);
					u3d.NodePalette.Add(lightNode.Name, lightNode);

					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns false, adding nothing, when the viewport record cannot be read or default
		/// lighting is off.
		/// </summary>
		private bool DetermineLightingMode(U3DFile u3d)
		{
			using (Transaction trans = _db.TransactionManager.StartOpenCloseTransaction())
			{
				ViewportTableRecord viewRecord = trans.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;

				if (viewRecord != null && viewRecord.DefaultLightingOn)
				{
					AddDistantLights(u3d, viewRecord);
					return true;
				}

				return false;
			}
		}

		private void AddDistantLights(U3DFile u3d, ViewportTableRecord view)
		{
			int count = 1;
			// TwoDistantLights gives two lights; any other default lighting type gives one.
			if (view.DefaultLightingType == DefaultLightingType.TwoDistantLights)
				count = 2;

			for (int i = 0; i < count; i++)
			{
				string name = "Default light " + i;

				U3DBlockLightNode lightNode = new U3DBlockLightNode(name, name);
				U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);

				lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Direct;
				// A fixed mid-gray color for the default lights.
				lightResource.Color = new BBColor4(0.7f, 0.7f, 0.7f);
				lightResource.Intensity = 1;
				lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 0.0f);

				BBMatrix44 matrix = new BBMatrix44
				{
					M11 = 1.0,
					M22 = 1.0,
					M13 = 0.0,
					M21 = 0.0,
					M12 = 0.0,
					M31 = view.ViewDirection.X,
					M32 = view.ViewDirection.Y,
					M33 = view.ViewDirection.Z
				};

				// The second light puts the view target in the third row in place of the view
				// direction.
				if (i == 1)
				{
					matrix.M31 = view.Target.X;
					matrix.M32 = view.Target.Y;
					matrix.M33 = view.Target.Z;
				}

				lightResource.SetName(name);
				u3d.LightResourcePalette.Add(name, lightResource);

				lightNode.ResourceName = lightResource.Name;

				string groupNodeName = name + " " + Resources.GROUP_NAME;
				U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode(groupNodeName);
				U3DBlockGroupNode groupNode = new U3DBlockGroupNode(groupNodeName, "", matrix);

				lightNode.SetParentNode(parentNode);
				lightNode.ParentNodes[0].Matrix = matrix;

				u3d.NodePalette.Add(groupNodeName, groupNode);
				u3d.NodePalette.Add(lightNode.Name, lightNode);
			}
		}

		private void AddLightResourceToU3d(U3DFile u3d, Entity entity, string entityName, U3DBlockLightNode lightNode)
		{
			Light light = entity as Light;

			// A light that is off adds nothing, and the node the caller created is discarded.
			if (!light.IsOn)
				return;

			U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);

			switch (light.LightType)
			{
				// Distant and unknown types get constant-only attenuation; point, web and spot
				// lights get theirs from the attenuation type below.
				case DrawableType.DistantLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Direct;
					lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 0.0f);
					break;

				case DrawableType.PointLight:
				case DrawableType.WebLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Point;
					break;

				case DrawableType.SpotLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Spot;
					// The hotspot angle is converted from radians to degrees; π/4 gives 45.
					lightResource.SpotAngle = (float)(light.HotspotAngle * 180 / Math.PI);
					break;

				default:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Ambient;
					lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 0.0f);
					break;
			}

			Colors.Color color = light.LightColor;
			lightResource.Color = new BBColor4(color.Red / 255f, color.Green / 255f, color.Blue / 255f);
			lightResource.Intensity = (float)light.Intensity;

			// None, InverseLinear and InverseSquare map to the constant, linear and quadratic
			// factors respectively.
			if (light.LightType == DrawableType.PointLight || light.LightType == DrawableType.SpotLight || light.LightType == DrawableType.WebLight)
			{
				switch (light.AttenuationType)
				{
					case AttenuationType.None:
						lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 0.0f);
						break;
					case AttenuationType.InverseLinear:
						lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 1.0f, 0.0f);
						break;
					case AttenuationType.InverseSquare:
						lightResource.Attenuation = new U3DExtTypes.U3DLightAttenuation(lightNode, 1.0f, 0.0f, 1.0f);
						break;
				}
			}

			// The distance counts X, Y and Z, so height differences are included. For example, a
			// light at (0,0,12) aimed at (3,4,0) gives 13.
			double dX = Math.Pow(light.TargetLocation.X - light.Position.X, 2);
			double dY = Math.Pow(light.TargetLocation.Y - light.Position.Y, 2);
			double dZ = Math.Pow(light.TargetLocation.Z - light.Position.Z, 2);
			double dsSum = dX + dY + dZ;
			lightResource.Attenuation.Distance = (float)Math.Sqrt(dsSum);

			// The third row holds the light position, carried by the parent link matrix.
			BBMatrix44 matrix = new BBMatrix44
			{
				M11 = 1.0,
				M22 = 1.0,
				M13 = 0.0,
				M21 = 0.0,
				M12 = 0.0,
				M31 = light.Position.X,
				M32 = light.Position.Y,
				M33 = light.Position.Z
			};

			// The resource takes the entity's name, so the node's ResourceName resolves to it.
			lightResource.SetName(entityName);
			u3d.LightResourcePalette.Add(lightResource.Name, lightResource);

			lightNode.ResourceName = lightResource.Name;

			string groupNodeName = entityName + " " + Resources.GROUP_NAME;
			U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode(groupNodeName);
			// Unlike the sun and the default lights, this group node gets no matrix; the position
			// is only on the parent link.
			U3DBlockGroupNode groupNode = new U3DBlockGroupNode(groupNodeName);
			lightNode.SetParentNode(parentNode);
			lightNode.ParentNodes[0].Matrix = matrix;

			u3d.NodePalette.Add(groupNodeName, groupNode);
			u3d.NodePalette.Add(lightNode.Name, lightNode);
		}

		/// <summary>
		/// Updates the progress bar in each iteration
		/// </summary>
		/// <param name="multiplier">Multiplies the progress bar's position in order to obtain the correct step</param>
		/// <param name="objectCounter">Keeps track of the object counter</param>
		/// <param name="position">The position of the progress bar</param>
		/// <param name="increment">Determines the position to increase to, when updating the progress bar</param>
		/// <param name="currentStep">The current position that has to be increased in the update function</param>
		/// <param name="modelSpaceEntitiesCount">The number of entities from the current space</param>
		/// <param name="progressMax">The maximum value of the progress bar</param>
		private void UpdateProgressBarStatus(ref int multiplier, ref int objectCounter, ref int position, ref int increment, ref int currentStep, int modelSpaceEntitiesCount, double progressMax)
		{
			// Text and position are shown only while the counter is within the entity count.
			if (objectCounter <= modelSpaceEntitiesCount)
			{
				_callback.SetText(string.Format(Resources.STR_PROCESSING_ELEMENT, objectCounter, modelSpaceEntitiesCount));
				// The new increment computed below shows on the next call.
				_callback.StepTo(increment);
			}

			// Every progressMax entities the target position moves up by one; with 900 entities
			// and progressMax 30, object 30 gives 41, object 60 gives 42 and object 900 gives 70.
			// With progressMax 0 (fewer than 16 entities) this never matches, and the bar stays at
			// 40.
			if (objectCounter == (int)(progressMax * multiplier))
			{
				currentStep = (int)Math.Round(objectCounter / progressMax, 0);
				increment = currentStep + COLLECT_ENTITIES_MAX_PROGRESS + PREPARE_ENTITIES_MAX_PROGRESS;
				multiplier++;
			}

			objectCounter++;
			position++;
		}
		/// <summary>
		/// It clears all the fields based on which the next usage may be compromised
		/// </summary>
		/// <param name="objectNumbersDict"></param>
		private void ClearLists(Dictionary<string, int> objectNumbersDict)
		{
			objectNumbersDict.Clear();
			_entityIndexes.Clear();
			_entityNames.Clear();
			_layerGroupNodes.Clear();
			_materials.Clear();
			_relationshipList.Clear();
			_shadersList.Clear();

			foreach (Entity entity in _modelSpaceEntities)
			{
				// The check skips entities already disposed by the using in GenerateU3D.
				if (!entity.IsDisposed)
					entity.Dispose();
			}

			foreach (Entity entity in _polygons.Keys)
			{
				if (!entity.IsDisposed)
					entity.Dispose();
			}

			_modelSpaceEntities.Clear();
			_polygons.Clear();
		}
		/// <summary>
		/// Calculates the number of elements contained in all of the file's palettes
		/// </summary>
		/// <param name="u3d"></param>
		/// <returns>The number of items in the file</returns>
		private int CountPaletteItems(U3DFile u3d)
		{
			// Sums six palettes; light resources are not counted.
			int count = 0;

			count += u3d.ViewNodePalette.Count;
			count += u3d.NodePalette.Count;
			count += u3d.LitTextureShaderResourcePalette.Count;
			count += u3d.ModelResourcePalette.Count;
			count += u3d.TextureResourcePalette.Count;
			count += u3d.MaterialResourcePalette.Count;

			return count;
		}
		/// <summary>
		/// It collects all the necessary cameras in the document
		/// </summary>
		/// <param name="u3d">The generated .u3d file</param>
		private void SetCameras(U3DFile u3d)
		{
			using (Transaction transaction = _db.TransactionManager.StartOpenCloseTransaction())
			{
				using (ViewTableRecord view = _editor.GetCurrentView())
				{
					// The current view is named and added first; because CreateViewNode ignores
					// repeated names, a saved view with the same name is then skipped.
					view.Name = Resources.DEFAULT_VIEW_NAME;
					AddViewNode(u3d, view);
				}

				try
				{
					// AutoCAD runtime errors while reading the home view are swallowed, so the
					// export continues without a home view.
					DbHomeView homeView = _db.HomeView;
					AddHomeViewNode(u3d, homeView);
				}
				catch (Exception) { }

				using (ViewTable viewTable = transaction.GetObject(_db.ViewTableId, OpenMode.ForRead) as ViewTable)
				{
					// Each saved named view becomes a camera too.
					foreach (ObjectId viewId in viewTable)
					{
						using (ViewTableRecord viewRecord = transaction.GetObject(viewId, OpenMode.ForRead) as ViewTableRecord)
						{
							AddViewNode(u3d, viewRecord);
						}
					}

				}
			}
		}

		private void AddHomeViewNode(U3DFile u3d, DbHomeView homeView)
		{
			string viewNodeName = Resources.HOME_VIEW_NAME;

			BBVector3 upVector = new BBVector3(homeView.Up.X, homeView.Up.Y, homeView.Up.Z);
			// The home view's center is used as the camera target.
			BBVector3 targetVector = new BBVector3(homeView.Center.X, homeView.Center.Y, homeView.Center.Z);
			BBVector3 eyeVector = new BBVector3(homeView.Eye.X, homeView.Eye.Y, homeView.Eye.Z);

			CreateViewNode(u3d, viewNodeName, ref upVector, ref targetVector, ref eyeVector);
		}

		private void AddViewNode(U3DFile u3d, ViewTableRecord viewRecord)
		{
			string viewNodeName = viewRecord.Name;

			// The Y axis is mapped into the view plane, then turned by the negative twist about
			// the view direction through the target.
			Vector3d up = Vector3d.YAxis.TransformBy(
				Matrix3d.Rotation(-viewRecord.ViewTwist, viewRecord.ViewDirection, viewRecord.Target) *
				Matrix3d.PlaneToWorld(viewRecord.ViewDirection));
			BBVector3 upVector = new BBVector3(up.X, up.Y, up.Z);
			BBVector3 targetVector = new BBVector3(viewRecord.Target.X, viewRecord.Target.Y, viewRecord.Target.Z);

			Vector3d viewDirectionNormalized = viewRecord.ViewDirection.GetNormal();

			// Equivalent to target plus ViewDirection; a target of (0,0,0) with direction (0,0,10)
			// puts the eye at (0,0,10).
			double eyeX = viewRecord.Target.X + viewDirectionNormalized.X * viewRecord.ViewDirection.Length;
			double eyeY = viewRecord.Target.Y + viewDirectionNormalized.Y * viewRecord.ViewDirection.Length;
			double eyeZ = viewRecord.Target.Z + viewDirectionNormalized.Z * viewRecord.ViewDirection.Length;

			BBVector3 eyePosition = new BBVector3(eyeX, eyeY, eyeZ);

			CreateViewNode(u3d, viewNodeName, ref upVector, ref targetVector, ref eyePosition);
		}

		private static void CreateViewNode(U3DFile u3d, string viewNodeName, ref BBVector3 up, ref BBVector3 target, ref BBVector3 eye)
		{
			// The left-handed look-at matrix is combined with a 180° yaw and inverted, giving the
			// camera's placement matrix for its parent link.
			BBMatrix44 rotation = BBMatrix44.RotationYawPitchRoll((float)Math.PI, 0.0, 0.0);
			BBMatrix44 matrix = BBMatrix44.LookAtLH(eye, target, up);

			matrix *= rotation;
			matrix.Invert();

			U3DBlockViewNode viewNode = new U3DBlockViewNode(viewNodeName, "camera_revit");
			U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode(viewNodeName, matrix.Clone());

			// The first view with a given name wins; later ones are dropped without error.
			if (!u3d.ViewNodePalette.ContainsKey(viewNodeName))
			{
				viewNode.SetParentNode(parentNode);
				u3d.ViewNodePalette.Add(viewNodeName, viewNode);

				U3DBlockGroupNode groupNode = new U3DBlockGroupNode(viewNodeName);
				u3d.NodePalette.Add(viewNodeName, groupNode);
				u3d.GetViews();
			}
		}

		/// <summary>
		/// It generates a unique name / id based on a dictionary
		/// </summary>
		/// <param name="entityDictionary">An entity a list dictionary. The entity cotnains the information (eg. name) and the list is used for the vertices of the .3D file</param>
		/// <param name="numbersDict">The dicitionary used for adding a new entry</param>
		/// <returns>The unique name/id</returns>
		private string GetEntityName(KeyValuePair<Entity, List<Point3d>> entityDictionary, Dictionary<string, int> numbersDict)
		{
			// Names come from the CLR type name: the first Solid3d is "Solid3d", the second
			// "Solid3d_2", the third "Solid3d_3".
			int current = 1;
			string key = entityDictionary.Key.GetType().Name.ToString();
			string name = key;

			if (numbersDict.Keys.Contains(key))
			{
				numbersDict[key]++;
				current = numbersDict[key];
				name = key + "_" + current;
			}
			else
			{
				numbersDict.Add(key, current);
			}

			// The first name recorded for each entity key is kept. GenerateModelNode uses this map
			// to find the parent name of a container.
			if (!_entityNames.ContainsKey(GetEntityKey(entityDictionary.Key)))
				_entityNames.Add(GetEntityKey(entityDictionary.Key), name);

			return name;
		}

		private static string GetEntityKey(Entity entity)
		{
			// Database entities use their ObjectId text; transformed or exploded copies have a
			// null Id and use their unmanaged pointer's text instead.
			return entity.Id.IsNull ? entity.UnmanagedObject.ToString() : entity.Id.ToString();
		}
		/// <summary>
		/// It generates a .3D Model node and fills the necessary information
		/// </summary>
		/// <param name="modelNode">The actual .3D Model node that needs to be filled</param>
		/// <param name="entity">The entity whose information is used</param>
		/// <param name="u3d">The file that needs to contain the node's information</param>
		private void GenerateModelNode(U3DBlockModelNode modelNode, Entity entity, U3DFile u3d)
		{
			U3DBlockModelNode parentModelNode = null;
			string layerName = string.Empty;

			using (OpenCloseTransaction transaction = new OpenCloseTransaction())
			{
				// Only the layer name is needed; the record is opened read-only.
				LayerTableRecord layerRecord = transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord;
				layerName = layerRecord.Name;
			}

			// Finds a relationship list containing this entity, then that container's recorded
			// name; the child is parented to the container's node, and layer grouping is skipped.
			foreach (KeyValuePair<string, string> pair in _relationshipList
				.Where(collection => collection.Value.Contains(entity))
				.SelectMany(collection => _entityNames, (collection, pair) => new { collection, pair })
				.Where(t => t.pair.Key.Equals(t.collection.Key))
				.Select(t => t.pair))
			{
				U3DExtTypes.U3DParentNode parentNode = new U3DExtTypes.U3DParentNode(pair.Value);
				modelNode.SetParentNode(parentNode);
				return;
			}

			// Otherwise the node goes under a type group inside a layer group; a block reference
			// "Door" on layer "A" gives group "Door A" plus the suffix under "A" plus the suffix,
			// while other entities use their DXF name.
			string groupName = string.Empty;
			if (entity is BlockReference)
			{
				BlockReference reference = entity as BlockReference;
				groupName = reference.Name + " " + layerName + " " + Resources.GROUP_NAME;
			}
			else
			{
				groupName = entity.GetRXClass().DxfName + " " + layerName + " " + Resources.GROUP_NAME;
			}

			layerName = layerName + " " + Resources.GROUP_NAME;
			U3DExtTypes.U3DParentNode layerNameNode = new U3DExtTypes.U3DParentNode(layerName);
			U3DExtTypes.U3DParentNode groupNode = new U3DExtTypes.U3DParentNode(groupName);

			modelNode.SetParentNode(groupNode);

			// The layer node is added to the palette once per export.
			if (!_layerGroupNodes.Keys.Contains(layerNameNode.Name))
			{
				_layerGroupNodes.Add(layerNameNode.Name, new List<string>());

				U3DBlockModelNode layerModel = new U3DBlockModelNode(layerNameNode.Name, layerNameNode.Name);
				u3d.NodePalette.Add(layerModel.Name, layerModel);
			}

			// Each type group is added once per layer and linked to its layer node.
			if (!_layerGroupNodes[layerName].Contains(groupNode.Name))
			{
				_layerGroupNodes[layerName].Add(groupNode.Name);
				parentModelNode = new U3DBlockModelNode(groupNode.Name, groupNode.Name);
				u3d.NodePalette.Add(parentModelNode.Name, parentModelNode);
				parentModelNode.SetParentNode(layerNameNode);
			}
		}

		private void AddEntitiesToList(DBObject dbObject, ref int entitiesCounter, OpenCloseTransaction transaction)
		{
			int counter = 1;

			// Containers are added first and then expanded, so the container and all its children
			// are in the list.
			if (dbObject is BlockReference || dbObject is Hatch || dbObject is ProxyEntity)
			{
				_modelSpaceEntities.Add(dbObject as Entity);
				entitiesCounter++;
				AddEntitiesFromReference(dbObject as Entity, ref counter, ref entitiesCounter, transaction);
			}
			else
			{
				_modelSpaceEntities.Add(dbObject as Entity);
				entitiesCounter++;
			}

			// After more than ten steps, which is past 10,000 counted entities, progress is held
			// at the end of the collection band.
			if (_multiplier > COLLECT_ENTITIES_MAX_PROGRESS)
			{
				_callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS);
				return;
			}

			// For example, reaching 1000 with _multiplier 1 steps to 1 and sets it to 2; the next
			// step falls at 2000.
			if (entitiesCounter >= ELEMENT_STEP_TO * _multiplier)
			{
				_callback.StepTo(_multiplier);
				_multiplier++;
			}
		}
		private void AddEntitiesFromReference(Entity block, ref int counter, ref int entitiesCounter, OpenCloseTransaction transaction)
		{
			DBObjectCollection entitySet = new DBObjectCollection();
			List<Entity> internalList = new List<Entity>();

			if (block is BlockReference)
			{
				BlockReference reference = block as BlockReference;
				// Block definition entities are copied through BlockTransform, so the copies sit
				// where the reference places them.
				BlockTableRecord btrec = transaction.GetObject(reference.BlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
				Matrix3d transformMatrix = reference.BlockTransform;

				foreach (ObjectId objId in btrec)
				{
					DBObject dbObj = transaction.GetObject(objId, OpenMode.ForRead);
					Entity ent = dbObj as Entity;
					Entity entity = ent.GetTransformedCopy(transformMatrix);
					entitySet.Add(entity);
				}
			}
			else
			{
				try
				{
					// Hatches and proxies are exploded instead; pieces with no layer or material
					// inherit them from the source.
					block.Explode(entitySet);

					foreach (Entity entity in entitySet)
					{
						if (string.IsNullOrEmpty(entity.Layer))
						{
							entity.SetLayerId(block.LayerId, false);
						}
						if (string.IsNullOrEmpty(entity.Material))
						{
							entity.MaterialId = block.MaterialId;
						}
					}
				}
				catch (Exception e)
				{
					// When explosion fails, the error is logged and the container stays in the
					// list with no children or relationship entry.
					PushbuttonPub.log.Err(GetType().FullName + "." + (new StackFrame()).GetMethod().Name + "()", "Reference can't be exploded", e);
					return;
				}
			}

			int count = entitySet.Count;

			for (int i = 0; i < count; i++)
			{
				DBObject entity = entitySet[i];

				// Nested containers recurse depth-first; they raise entitiesCounter, but plain
				// children do not.
				if (entity is BlockReference || entity is Hatch || entity is ProxyEntity)
				{
					_modelSpaceEntities.Add(entity as Entity);
					entitiesCounter++;
					AddEntitiesFromReference(entity as Entity, ref counter, ref entitiesCounter, transaction);
				}
				else if (entity is MText || entity is DBText || entity is Dimension || entity is AttributeDefinition ||
						 entity is Camera || (!_shouldExportPolylines && entity is Curve))
				{
					entity.Dispose();
					continue;
				}
				else
				{
					_modelSpaceEntities.Add(entity as Entity);
					internalList.Add(entity as Entity);
				}
			}

			// The first relationship list recorded for a block key is kept. Exploded copies have no
			// database ID, so they are keyed by their own object.
			if (!_relationshipList.ContainsKey(GetEntityKey(block)))
			{
				_relationshipList.Add(GetEntityKey(block), internalList);
				counter++;
			}

			// Clear drops the collection's references without disposing; kept entities are still
			// held by _modelSpaceEntities.
			entitySet.Clear();
		}

		private bool ShouldIncludeObject(OpenCloseTransaction transaction, string layerName)
		{
			using (SymbolTable layerTable = (SymbolTable)transaction.GetObject(_db.LayerTableId, OpenMode.ForRead))
			{
				// Searches the layer table by name; the first matching layer decides.
				foreach (LayerTableRecord layer in layerTable.Cast<ObjectId>().Select(id => (LayerTableRecord)transaction.GetObject(id, OpenMode.ForRead)).Where(layer => layer.Name == layerName))
				{
					using (layer)
					{
						return !layer.IsFrozen && !layer.IsOff && !layer.IsHidden;
					}
				}
			}
			// A layer name with no matching record is included.
			return true;
		}

		private void ChangeText(string text)
		{
			if (_callback != null)
			{
				_callback.SetText(text);
			}
		}

		/// <summary>
		/// Checks whether the processing thread should abort.
		/// </summary>
		/// <returns>True if the processing thread should stop.</returns>
		private bool IsAborting()
		{
			// A null callback is treated as not aborting.
			return _callback != null && _callback.IsAborting;
		}
		#endregion
	}
}
