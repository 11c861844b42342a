using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using SelviDex;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Brewery = Mirilix.Brewery.Utilities;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;
using Viewport = Autodesk.AutoCAD.DatabaseServices.Viewport;

namespace Mirilix.AcadAddin
{
	public class Exporter
	{
		private const string AEC_DLL_NAME = "PbPDF for Acad {0} AECObjectHandler.dll";
		private const string AEC_OBJECT_HANDLER_TYPE = "Mirilix.Acad{0}AECObjectHandler.Acad{0}AECObjectHandler";
		private const string IMP_CURVE_CLASS_FULL_NAME = "Autodesk.AutoCAD.DatabaseServices.ImpCurve";
		private const string ARCH_DATABASE_SERVICES_CLASS_FULL_NAME = "Autodesk.Aec.Arch.DatabaseServices";
		private const string AEC_DATABASE_SERVICES_CLASS_FULL_NAME = "Autodesk.Aec.DatabaseServices";
		private const string STRUCTURAL_DATABASE_SERVICES_CLASS_FULL_NAME = "Autodesk.Aec.Structural.DatabaseServices";
		private const string SUN = "Sun";
		private const string DEFAULT_LIGHT = "Default light";
		private const string AEC_BASE_MGD = "AecBaseMgd";
		private const string FILE_TYPE_U3D = ".u3d";
		private const int ELEMENT_STEP_TO = 1000;
		private const int COLLECT_ENTITIES_MAX_PROGRESS = 10;
		private const int PREPARE_ENTITIES_MAX_PROGRESS = 30;
		private const int PROCESS_ENTITIES_MAX_PROGRESS = 30;
		private const int SAVE_U3D_FILE_MAX_PROGRESS = 30;
		private const int MAX_ENTITIES_NUMBER_PER_LOOP = 5000;

		private bool _shouldExportPolylines;

		// The class that generates our LINE primitives 
		private LineGenerator _lineGenerator;

		// The class that generates our BLOCK_FACE primitives
		private MeshGenerator _meshGenerator;

		// Indicates file has texture
		private bool _hasTexture;
		private List<AECObject> _AECObjects = new List<AECObject>();
		// Dictionary that holds a list of node names to indent as a group
		Dictionary<string, List<string>> _layerGroupNodes = new Dictionary<string, List<string>>();

		private bool IsImpCurve(Entity entity)
		{
			return entity.GetType().FullName == IMP_CURVE_CLASS_FULL_NAME;
		 }

		#region Properties
		public bool HasTexture
		{
			get => _hasTexture;
			set => _hasTexture = value;
		}
		#endregion

		#region Attributes

		private string _fileName;
		private int _multiplier;
		private int _modelSpaceEntitiesCount;
		private Database _db;
		private Editor _editor;
		private List<Entity> _modelSpaceEntities;
		private List<string> _AECTypes;
		private Dictionary<string, int> _objectNumbersDict;
		private Dictionary<Entity, List<int>> _entityIndexes;

		// Collection of bitmaps already processed, passed in to the textureGenerator
		private Dictionary<string, BBColor4> _materials;

		// Collection of shaders already processed, passed in to the textureGenerator
		private Dictionary<string, string> _shadersList;

		// Dictionary to handle entities information for some nodes.
		private Dictionary<string, List<Entity>> _relationshipList;

		// Dictionary with the entity id and its modelNode name.
		private Dictionary<string, string> _entityNames;

		// A collection of polygons to be processed as part of the unit conversion to U3D in this plugin.
		private Dictionary<Entity, List<Point3d>> _polygons;

		// Choosed Comand, the user can use File>create U3D file or Create U3D from the ribbon bar.
		private Command _command;

		// The interface to display progress, implemented in the UI side.
		private IProgressCallback _callback;
		private IAECObjectHandler _pluginclass;

		private static Assembly _aecObjectHandlerdll;

		private Vector3d _initViewDirection;
		private bool _isModelMatrixFixed;
		#endregion

		#region Constructors

		public Exporter(Database db, Editor editor, Vector3d initViewDirection, string fileName, Command chosenCommand, IProgressCallback callback)
		{
			_db = db;
			_editor = editor;
			_initViewDirection = initViewDirection;
			_fileName = fileName;
			_command = chosenCommand;
			_callback = callback;
			HasTexture = false;
			_multiplier = 1;
			_relationshipList = new Dictionary<string, List<Entity>>();
			_entityNames = new Dictionary<string, string>();
			_modelSpaceEntities = new List<Entity>();
			_AECTypes = new List<string>()
				{ARCH_DATABASE_SERVICES_CLASS_FULL_NAME, AEC_DATABASE_SERVICES_CLASS_FULL_NAME, STRUCTURAL_DATABASE_SERVICES_CLASS_FULL_NAME};
			_polygons = new Dictionary<Entity, List<Point3d>>();
			_entityIndexes = new Dictionary<Entity, List<int>>();
			_lineGenerator = new LineGenerator();
			_meshGenerator = new MeshGenerator();
			_materials = new Dictionary<string, BBColor4>();
			_shadersList = new Dictionary<string, string>();
		}
		#endregion

		#region Methods

		// Main try-to-catch code.
		public bool Run()
		{
			// Settings are loaded before collection because CollectEntities reads
			// _shouldExportPolylines to decide whether curves and hatches are kept.
			this.LoadSettings();
			this.CollectEntities();

			// One factory is shared by every chunk file and by the final file, so all parts are
			// written the same way.
			IFileSourceFactory u3dFileFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

			string pOutputFileName = _fileName;
			List<string> listtempFileNames = new List<string>();
			// With nothing collected or a cancel during collection, no U3D is written and the
			// method reports success.
			if (!this.IsAborting() && _modelSpaceEntitiesCount != 0)
			{
				try
				{
					listtempFileNames = ProcessEntities(u3dFileFactory);
					// Also re-checked after processing, because ProcessEntities returns an empty
					// list on cancel and the count can be zero.
					if (this.IsAborting() || _modelSpaceEntitiesCount == 0)
					{
						ClearTempFiles(listtempFileNames);
						return true;
					}

					// The last chunk continues the object numbering after the chunks already
					// written. For example, 3 temp files give (3 - 1) * 5000 = 10000 as the
					// starting counter. Passing true here adds the cameras and writes with
					// progress reporting.
					this.GenerateU3D(u3dFileFactory, (listtempFileNames.Count() - 1) * MAX_ENTITIES_NUMBER_PER_LOOP, true);

					// _fileName now points to the last temp file, reserved at the end of
					// ProcessEntities, so that file holds this final chunk before the parts are
					// joined.
					CombineU3DParts(pOutputFileName, listtempFileNames);
				}
				catch (Exception exception)
				{
					PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Exception during U3D generation", exception);
					ClearLists();
					DisposeModelSpaceEntities();
					MessageBox.Show(CoreLoc.Translated.ERR_STR_CREATING_FILE, CoreLoc.Translated.STR_GENERATING_U3D, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					// Temp parts are removed on every path, including after an error, once they
					// have been joined or abandoned.
					ClearTempFiles(listtempFileNames);
				}
			}
			else
			{
				ClearTempFiles(listtempFileNames);
				return true;
			}
			// Returns true only when the user cancelled during the final stage. Otherwise a
			// completed export or a handled error returns false.
			return this.IsAborting();
		}

		// Parses the 3D settings to know if polylines should be converted
		private void LoadSettings()
		{
			var settings = new ThreeDSettings();
			settings.Load();
			_shouldExportPolylines = settings.ExportPolyLines;
		}

		// Read all entities from the context.
		private void CollectEntities()
		{
			// An open/close transaction is used so the objects read here can be kept and disposed
			// one by one after the transaction ends.
			using (OpenCloseTransaction transaction = this._db.TransactionManager.StartOpenCloseTransaction())
			{
				BlockTableRecord blockTableRecord = (BlockTableRecord)transaction.GetObject(_db.CurrentSpaceId, OpenMode.ForRead);
				int entitiesCounter = 0;
				_callback.StepTo(1);
				foreach (ObjectId item in blockTableRecord)
				{
					DBObject dbObject = transaction.GetObject(item, OpenMode.ForRead);
					if (dbObject is Entity entity)
					{
						// Text, dimensions, attribute definitions, cameras and viewports have no
						// mesh or line output, so they are dropped before layer checks.
						if (entity is MText || entity is DBText || entity is Dimension || entity is AttributeDefinition || entity is Camera || entity is Viewport)
						{
							entity.Dispose();
							continue;
						}
						// Unless the polyline setting is on, curves and hatches are dropped. AEC
						// objects are kept either way because their geometry comes from the AEC
						// handler.
						if (!_shouldExportPolylines && !_AECTypes.Contains(entity.GetType().Namespace))
						{
							if (entity is Hatch || entity is Curve)
							{
								entity.Dispose();
								continue;
							}
						}

						string layerName = entity.Layer;

						// Entities on frozen, off or hidden layers are skipped. A layer name not
						// found in the table counts as visible.
						if (this.ShouldIncludeObject(transaction, layerName))
						{
							AddEntitiesToList(dbObject, ref entitiesCounter, transaction);
						}

						// On cancel, everything gathered so far is disposed and cleared, so
						// _modelSpaceEntitiesCount stays 0 and Run writes nothing.
						if (this.IsAborting())
						{
							_relationshipList.Clear();
							foreach (var modelSpaceEntity in _modelSpaceEntities)
							{
								modelSpaceEntity.Dispose();
							}
							_modelSpaceEntities.Clear();
							return;
						}
					}
				}

				_modelSpaceEntitiesCount = _modelSpaceEntities.Count();
				// _multiplier counts the 1000-entity steps already reported. The bar is pushed to
				// the end of the collect phase (10) unless it got there already.
				if (_multiplier < COLLECT_ENTITIES_MAX_PROGRESS)
				{
					_callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS);
				}
			}
		}

		/// <summary>
		/// Akkor fut vegig, amikor Export 3D-re vagy Export PDF-re be tesz pipa. (AutoCAD 3D objektum, AEC, Line, Spline)
		/// </summary>
		private List<string> ProcessEntities(IFileSourceFactory pU3DFacory)
		{
			// listCounter counts processed entities from 1. position counts how many progress
			// points have been added in this phase.
			int listCounter = 1;
			int position = 1;
			_objectNumbersDict = new Dictionary<string, int>();
			var tempFilesList = new List<String>();
			double modelImportProgressPosition = COLLECT_ENTITIES_MAX_PROGRESS;
			// Entities per progress point for the 30-point prepare phase. For example, 3000
			// entities give 100, so the bar rises one point every 100 entities, from 10 toward 40.
			// Below 15 entities this rounds to 0 and the bar does not move in this phase.
			double progressMax = Math.Round((double)_modelSpaceEntitiesCount / PREPARE_ENTITIES_MAX_PROGRESS, 0);
			// This flag holds the negated result. It is true when the initial view direction fails
			// the check, and only then is every entity rotated.
			var isVectorsProperlyPositioned = !IsModelVectorsProperlyPositioned();

			var view = _editor.GetCurrentView();
			// The matrix that specifies the current view, match the shading model with it.
			var view_CoordinateSystem3d = view.Ucs;
			view.Dispose();
			
			Entity entity;
			foreach (Entity ent in _modelSpaceEntities)
			{
				if (isVectorsProperlyPositioned)
				{
					// FixEntity3dMatrix may return a transformed copy. In that case the copy, not
					// the collected entity, is the one stored in _polygons below.
					entity = this.FixEntity3dMatrix(ent, view_CoordinateSystem3d, _initViewDirection);
				}
				else
				{
					entity = ent;
				}
				var entityNamespace = entity?.GetType().Namespace;

				// AEC entities go to the external handler and never enter _polygons. Their output
				// is kept in _AECObjects until GenerateU3D writes it.
				if (_AECTypes.Contains(entityNamespace))
				{
					// Is an object from Structural, Architecture or Generic Dbs, AEC collection.
					if (_pluginclass == null)
					{
						// The handler is created on the first AEC entity only, so drawings without
						// AEC objects never load the extra assembly.
						_pluginclass = CreateAECObjectHandlerInstance();
					}

					AECObject aecO = _pluginclass.Process(entity);
					if (aecO != null)
					{
						_AECObjects.Add(aecO);
					}

					if (listCounter == (int) (progressMax * position))
					{
						modelImportProgressPosition = modelImportProgressPosition + 1;
						position++;
					}
					_callback.StepTo(modelImportProgressPosition);

					listCounter++;
				}
				else if (entity is BlockReference || entity is Hatch || entity is ProxyEntity)
				{
					// Is an object from BlockReference collection.
					_polygons.Add(entity, null);
				}
				else
				{
					if (entity is Curve)
					{
						// ImpCurve instances are not read by the line generator. Their geometry is
						// captured through drawing instead.
						if (IsImpCurve(entity))
						{
							CollectGeometry(entity);
						}
						else
						{
							List<Point3d> points = _lineGenerator.FromEntity(entity);
							if (points != null)
							{
								_polygons.Add(entity, points);
							}
							else
							{
								CollectGeometry(entity);
							}
						}
					}
					else
					{
						// Mesh indexes are relative to each entity's own vertex list, so the
						// counter is reset before every entity.
						_meshGenerator.GlobalIndex = 0; // The global index is restarted for each object entity.
						TriangleFacesInfo triangleInfo = _meshGenerator.FromEntity(entity);
						if (triangleInfo != null)
						{
							_polygons.Add(entity, triangleInfo.Vertices);
							_entityIndexes.Add(entity, triangleInfo.Indexes);
						}
						else
						{
							CollectGeometry(entity);
						}
					}

					// On cancel, generators and collections are released and an empty list is
					// returned, so Run has no temp files to join.
					if (this.IsAborting())
					{
						_entityIndexes.Clear();
						foreach (var modelSpaceEntity in this._modelSpaceEntities)
						{
							modelSpaceEntity.Dispose();
						}

						_lineGenerator = null;
						_meshGenerator = null;
						_modelSpaceEntities.Clear();
						_polygons.Clear();
						return new List<string>();
					}

					if (listCounter == (int) (progressMax * position))
					{
						modelImportProgressPosition = modelImportProgressPosition + 1;
						position++;
					}

					_callback.StepTo(modelImportProgressPosition);
					listCounter++;

					 
					// Large models are flushed every 5000 stored entities into a separate temp
					// file. This bounds memory use. listCounter is passed so object numbering
					// continues across chunks.
					if (_polygons.Count() >= MAX_ENTITIES_NUMBER_PER_LOOP)
					{
						this._fileName = Brewery.Utilities.GetTempFile() + FILE_TYPE_U3D;
						tempFilesList.Add(this._fileName);
						
						try
						{
							this.GenerateU3D(pU3DFacory, listCounter);
						}
						catch (Exception exception)
						{
							PushbuttonPub.log.Err(GetType().FullName + "." + new StackFrame().GetMethod().Name + "()", "Exception during U3D generation", exception);
							MessageBox.Show(CoreLoc.Translated.ERR_STR_CREATING_FILE, CoreLoc.Translated.STR_GENERATING_U3D, MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						finally
						{
							// _polygons is always emptied after a chunk, even if writing failed,
							// so the next chunk starts from zero entries.
							_polygons.Clear();
							GC.Collect();
						}
					}
				}
			}

			// Reserves the name for the final chunk, which Run writes after this method returns.
			// This is why the returned list always holds at least one name.
			this._fileName = Brewery.Utilities.GetTempFile() + FILE_TYPE_U3D;
			tempFilesList.Add(this._fileName);
			return tempFilesList;
		}
		
		/// <summary>
		/// AutoCAD Entity object data can be collected by running this entity through the new GeometryCollector.
		/// The collector works like the deny list of the subdivide, because it decides what shouldn't be collected.
		/// </summary>
		private void CollectGeometry(Entity entity)
		{
			using (var geometryCollector = new CollectGeometry.GeometryCollector(entity))
			{
				// WorldDraw returns false when the entity needs viewport-dependent drawing, so the
				// viewport draw is tried only in that case.
				var entityDrawn = entity.WorldDraw(new CollectGeometry.Overrides.GeometryCaptureWorldDraw(geometryCollector));
				if (!entityDrawn)
				{
					entity.ViewportDraw(new CollectGeometry.Overrides.GeometryCaptureViewportDraw(geometryCollector));
				}

				// Captured geometry is stored as an AECObject so it is written through the same
				// path as AEC entities.
				AECObject aecObject = geometryCollector.GetAECObject();
				if (aecObject != null)
				{
					_AECObjects.Add(aecObject);
				}
			}
		}

		// If the model is considerably big then the procedure will be splitted in more steps.
		private void GenerateU3D(IFileSourceFactory u3dFactory, int pObjectCount = 1, bool completeProcess = false)
		{
			var u3d = new U3DFile(u3dFactory);
			// Each U3D block that is added to the U3D file must have a unique name.
			int objectCounter = pObjectCount;
			// Progress for this chunk continues from objectCounter instead of restarting at the
			// beginning of the phase.
			this.SetProgressBar(out int multiplier, ref objectCounter, out int position, out int increment, out double overallProgress, out int currentStep,
					out double progressMax);

			// We must go through each Block and process it.
			bool isDefaultLightingOn = this.DetermineLightingMode(u3d);
			// Scene lights and the sun are exported only when the viewport's default lighting is
			// off. With default lighting on, the viewport's distant lights are written instead.
			if (!isDefaultLightingOn)
			{
				this.GetSunObject(u3d);
			}

			foreach (var entityDictionary in _polygons)
			{
				// Each entity is disposed as soon as its blocks are built, including lights
				// skipped by the continue below.
				using (entityDictionary.Key)
				{
					string modelNodeName;
					string entityName = GetEntityName(entityDictionary, _objectNumbersDict);
					TextureGenerator textureGen = new TextureGenerator(_db);

					modelNodeName = entityName;
					var nameSpaceEntity = entityDictionary.Key.GetType().Namespace;


					// Light entities produce only light nodes, never model nodes. Because of the
					// continue, they also skip the progress update.
					if (this.AddLightResourceToU3D(u3d, isDefaultLightingOn, entityDictionary.Key, entityName, modelNodeName))
					{
						continue;
					}

					//create node
					var modelNode = new U3DBlockModelNode(modelNodeName, entityName);
					this.GenerateModelNode(modelNode, entityDictionary.Key, u3d);

					// Block-like entities come first. They get a material and shader but no mesh,
					// since their null point list cannot be used below.
					if (this.EntityBlockPermitted(entityDictionary.Key))
					{
						var materialInfo = SetMaterialResource(u3d, objectCounter, entityDictionary.Key, textureGen, modelNode);
						// TEXTURE_SHADER in model node 
						textureGen.AttachShaderModifier(u3d, materialInfo.MaterialName, materialInfo.TextureShader, modelNode,
					   ref _shadersList);
					}
					else if (this.EntityLineTypePermitted(entityDictionary.Key) && !_AECTypes.Contains(nameSpaceEntity) &&
						!this.IsImpCurve(entityDictionary.Key) && entityDictionary.Value.Count != 0)
					{
						WriteLines(u3d, objectCounter, entityDictionary, entityName, modelNodeName, modelNode);
					}
					else if (this.EntityTypePermitted(entityDictionary.Key) && entityDictionary.Value.Count != 0)
					{
						var materialInfo = SetMaterialResource(u3d, objectCounter, entityDictionary.Key, textureGen, modelNode);

						// TEXTURE_SHADER in model node 
						textureGen.AttachShaderModifier(u3d, materialInfo.MaterialName, materialInfo.TextureShader, modelNode,
							ref _shadersList);

						// Meshes use position, not objectCounter, as the shading ID.
						GenerateU3DMesh(u3d, position, entityDictionary, entityName, materialInfo.TextureTransformation);
					}

					if (this.IsCancelling(ref multiplier, ref objectCounter, ref position, ref increment, ref currentStep,
						progressMax, _objectNumbersDict))
					{
						// A cancel returns before anything is written, so the chunk file is never
						// created.
						return;
					}
				}
			}

			if (_AECObjects.Count != 0)
			{
				foreach (AECObject aecObject in _AECObjects)
				{
					// AEC objects are written after all plain entities of the chunk. They share
					// the same counters and name dictionary.
					this.SaveDataToU3dForAECObjects(u3d, aecObject, objectCounter, position, _objectNumbersDict);
					if (this.IsCancelling(ref multiplier, ref objectCounter, ref position, ref increment, ref currentStep,
						progressMax, _objectNumbersDict))
					{
						return;
					}
				}
			}

			// Only the final chunk disposes the remaining collected entities and adds cameras, so
			// each view exists once in the joined output.
			if (completeProcess)
			{
				DisposeModelSpaceEntities();

				this.SetCameras(u3d);
			}

			// _objectNumbersDict survives between chunks so names such as "Line_2" stay unique
			// across all parts. It is cleared only after the final chunk.
			ClearLists(completeProcess);

			this.WriteU3DToFile(u3d, overallProgress, completeProcess);
		}

		/// <summary>
		/// For each entity, sets the correct Material resource where it's necessary depending upon its layer. Also, creates
		/// the necessary modifications to this entity by setting other U3D properties obtained through AutoCAD's API calls.
		/// </summary>
		private MaterialInfo SetMaterialResource(U3DFile u3d, int objectCounter, Entity entity, TextureGenerator textureGen, U3DBlockModelNode modelNode)
		{
			// A Texture Definition data structure holds the name and explicit definition of a Texture in a material.
			using Material material = textureGen.GetMaterialFromLayer(entity);

			// Block references and proxies get no metadata on their node. Every other entity gets
			// it.
			if (entity is BlockReference || entity is ProxyEntity)
			{
				// These instances are skipped on purpose for user metadata editing, due to AutoCAD limitations.
			}
			else
			{
				textureGen.AttachMetadataToModelNode(modelNode, material, entity);
			}

			// The bitmap will contain a color to be applied to all the vertices.
			Mapper materialMapper = null;
			MaterialTexture matTexture = null;
			// The global material has no image texture, so the texture lookup is skipped for it.
			if (material.Name != CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL)
			{
				matTexture = textureGen.GetImageTexture(material, ref materialMapper);
			}

			// Create the Material resource
			U3DBlockMaterialResource material1 = U3DBlockMaterialResource.GetDefault(u3d);
			textureGen.GetMaterialColor(entity, material, matTexture, material1);

			// create a shortened material name to work within the ~16 character limit.
			string materialName = material.Name;
			materialName = textureGen.AddMaterialResource(u3d, objectCounter, _materials, material, material1, materialName);

			var projection = Projection.InheritProjection;
			if (entity.MaterialMapper != null)
			{
				projection = entity.MaterialMapper.Projection;
			}

			// Without an image texture, a default Matrix3d is passed on as the texture
			// transformation.
			Matrix3d textureTransform = new Matrix3d();

			/* Litetexture shader. ASCII syntax:
				LitTextureShader <node> float <MOD=id:int><USE_MATERIAL=bool><ALPHA_TEST_ON=bool><ALPHA_TEST_REFERENCE=float><ALPHA_TEST_FUNCTION=enum>
				<RENDER_PASS_ENABLED=int> <RENDER_PASS_ENABLED_BITS=int> int <TEXTURE_COUNT=int> <MATERIAL=resourceptr> <SHADER=resourceptr> {<TEXTURE=resourceptr>}*
			 */
			U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(u3d);
			// The shader takes the model node's name, so the shader and the node can be matched by
			// name.
			shader.SetName(modelNode.Name);

			if (matTexture != null)
			{
				// This call sets _hasTexture, which later meshes read through HasTexture when
				// deciding on texture coordinates.
				textureTransform = textureGen.ProcessImageTexture(u3d, entity, out _hasTexture, matTexture, projection,
					 textureTransform, materialMapper, material, shader);
			}
			else
			{
				_hasTexture = false;
			}

			return new MaterialInfo(materialName, shader, textureTransform);
		}

		/// <summary>
		/// Converts an AutoCAD object line to a NDPS U3D line (primitive mesh).
		/// </summary>
		private void WriteLines(U3DFile u3d, int objectCounter, KeyValuePair<Entity, List<Point3d>> entityDict,
			string entityName, string modelNodeName, U3DBlockModelNode modelNode)
		{
			_lineGenerator.CreateLineSet(u3d, entityDict.Value, entityName, objectCounter, entityDict.Key);
			modelNode.SetShadingModifier(
					modelNodeName, ShaderAttribFlags.BoundingSphereRelativeToParent);
			// Line sets are registered directly in the node palette. Meshes are registered through
			// the model resource palette instead.
			u3d.NodePalette.Add(modelNodeName, modelNode);
		}

		/// <summary>
		/// Once the U3DFile has been built with all the elements (render set, texture, lightning), write it out to a file.
		/// </summary>
		private void WriteU3DToFile(U3DFile u3d, double overallProgress, bool completeProcess = false)
		{
			switch (_command)
			{
				case Command.Pdf3D:
					// Only the final write reports save progress. Intermediate chunks are written
					// silently.
					if (completeProcess)
					{
						u3d.WriteToFile(_fileName, _callback, overallProgress, UpdateProgressbar(u3d));
					}
					else
					{
						u3d.WriteToFile(_fileName);
					}
					break;
				case Command.Pdf:
				case Command.U3D:
				case Command.Clipboard:
					if (completeProcess)
					{
						u3d.WriteToFile(_fileName, _callback, overallProgress, UpdateProgressbar(u3d));
					}
					else
					{
						u3d.WriteToFile(_fileName);
					}
					break;
			}
		}

		/// <summary>
		/// Updates the progress bar to indicate how far along the process of saving we are.
		/// </summary>
		/// <returns>The position to move the progress bar to.</returns>
		private double UpdateProgressbar(U3DFile u3d)
		{
			// This is the number of palette items per save progress point. For example, 600 items
			// give 600 / 30 = 20.
			double saveU3dFileProgress = Math.Round(CountPaletteItems(u3d) / (double)SAVE_U3D_FILE_MAX_PROGRESS, 0);
			ChangeText(CoreLoc.Translated.STR_SAVE_U3D_FILE);
			return saveU3dFileProgress;
		}

		// On the case the model needs to be lighted, actual light resources are added to the u3d file.
		private bool AddLightResourceToU3D(U3DFile u3d, bool isDefaultLightingOn, Entity entity, string entityName,
			 string modelNodeName)
		{
			if (entity is Light)
			{
				// Lights are still consumed (true is returned) when default lighting is on. They
				// are just not exported.
				if (!isDefaultLightingOn)
				{
					U3DBlockLightNode lightNode = new U3DBlockLightNode(modelNodeName, modelNodeName);
					this.AddLightResourceToU3d(u3d, entity, entityName, lightNode);
				}

				return true;
			}

			return false;
		}

		// The user has the possibility to interrupt the process.
		private bool IsCancelling(ref int multiplier, ref int objectCounter, ref int position, ref int increment,
			ref int currentStep, double progressMax, Dictionary<string, int> objectNumbersDict)
		{
			if (this.IsAborting())
			{
				// Clears everything, including the name counters, because no further chunk will be
				// written after a cancel.
				this.ClearLists(true);
				return true;
			}

			this.UpdateProgressBarStatus(ref multiplier, ref objectCounter, ref position, ref increment, ref currentStep, _modelSpaceEntitiesCount,
				progressMax);
			return false;
		}

		// If there are AEC types of entities, these types have children and its process is different.
		private void SaveDataToU3dForAECObjects(U3DFile u3d, AECObject aecObject, int objectCounter, int position,
			Dictionary<string, int> objectNumbersDict)
		{
			string aecObjectName = GetAECEntityName(aecObject.Name, objectNumbersDict);
			// An AEC object without children but with its own triangles is written as a single
			// mesh node. Otherwise a parent node is made and the children become the meshes.
			if (aecObject.Children.Count == 0 && aecObject.TriangleFacesInfo != null)
			{
				this.ProcessChildren(u3d, objectCounter, position, objectNumbersDict, aecObjectName, aecObject);
			}
			else
			{
				// create a shortened node name to work within the ~16 character limit.
				string modelNodeName = aecObjectName;

				U3DBlockModelNode modelNode = new U3DBlockModelNode(modelNodeName, aecObjectName);
				// Passing false places the parent node under its layer group. Children are then
				// placed under this node.
				this.GenerateModelNode(modelNode, aecObject.LayerName, u3d, false, modelNodeName);
				TextureGenerator textureGen = new TextureGenerator(_db);

				using Material material = textureGen.GetMaterialFromAECObject(aecObject);

				var materialInfo = SetMaterialResourceForAEC(u3d, objectCounter, _materials, aecObject, modelNode, ref _shadersList, false,
					ref _hasTexture, material);

				// TEXTURE_SHADER in model node 
				textureGen.AttachShaderModifier(u3d, materialInfo.MaterialName, materialInfo.TextureShader, modelNode,
					ref _shadersList);
			}

			foreach (var child in aecObject.Children)
			{
				this.ProcessChildren(u3d, objectCounter, position, objectNumbersDict, aecObjectName, child, true);
			}
		}

		private MaterialInfo SetMaterialResourceForAEC(U3DFile u3d, int counter, Dictionary<string, BBColor4> materials, AECObject aecObject,
			U3DBlockModelNode modelNode, ref Dictionary<string, string> shadersList, bool isChild, ref bool hasTexture, Material material)
		{
			TextureGenerator textureGenerator = new TextureGenerator(_db);

			Mapper materialMapper = null;
			MaterialTexture matTexture = null;

			// Attach metadata to the model node.
			if (aecObject.Metadata != null && aecObject.Metadata.Properties != null)
			{
				// Metadata is attached only when the AEC object has properties to write.
				U3DMetaData nodeMetaData = new U3DMetaData(aecObject.Metadata.GenerateMetadata());
				modelNode.AddMetaData(nodeMetaData);
			}

			if (material.Name != CoreLoc.Translated.STR_MATERIALTYPE_GLOBAL)
			{
				matTexture = textureGenerator.GetImageTexture(material, ref materialMapper);
			}

			// Create the Material resource
			U3DBlockMaterialResource materialNode = U3DBlockMaterialResource.GetDefault(u3d);

			string materialName = material.Name;

			// The AEC color and layer are passed in so the material color follows the AEC object.
			textureGenerator.GetMaterialColorAEC(material, materialNode, aecObject.ColorValue, materialName, aecObject.LayerId);

			// create a shortened material name to work within the ~16 character limit.
			materialName = textureGenerator.AddMaterialResource(u3d, counter, materials, material, materialNode, materialName);

			/* Litetexture shader. ASCII syntax:
				LitTextureShader <node> float <MOD=id:int><USE_MATERIAL=bool><ALPHA_TEST_ON=bool><ALPHA_TEST_REFERENCE=float><ALPHA_TEST_FUNCTION=enum>
				<RENDER_PASS_ENABLED=int> <RENDER_PASS_ENABLED_BITS=int> int <TEXTURE_COUNT=int> <MATERIAL=resourceptr> <SHADER=resourceptr> {<TEXTURE=resourceptr>}*
			 */
			U3DBlockLitTextureShader shader = U3DBlockLitTextureShader.GetDefault(u3d);
			shader.SetName(modelNode.Name);

			// The AEC texture transform is kept unless an image texture replaces it.
			var textureTransform = aecObject.TextureTransform;
			if (matTexture != null)
			{
				// There is an image texture to this material (brick, etc.)
				// We need to associate the proper image and texture as a shader.
				textureTransform = textureGenerator.ProcessImageTextureAEC(u3d, out hasTexture, matTexture,
					aecObject.TextureProjection, textureTransform, materialMapper, material, shader);
			}

			return new MaterialInfo(materialName, shader, textureTransform);
		}

		private void SetProgressBar(out int multiplier, ref int objectCounter, out int position, out int increment,
			out double overallProgress, out int currentStep, out double progressMax)
		{
			multiplier = 1;
			position = 1;
			// increment starts at 40 (collect 10 + prepare 30) plus the objects already written.
			// overallProgress starts at 70 plus that same count, for the save stage.
			increment = COLLECT_ENTITIES_MAX_PROGRESS + PREPARE_ENTITIES_MAX_PROGRESS + objectCounter;
			overallProgress = PREPARE_ENTITIES_MAX_PROGRESS + COLLECT_ENTITIES_MAX_PROGRESS + PROCESS_ENTITIES_MAX_PROGRESS + objectCounter;
			currentStep = 1;
			_callback.SetText(String.Format(CoreLoc.Translated.StrProcessingElement2, objectCounter,
						_modelSpaceEntitiesCount));
			// The same formula as in the prepare phase, on the 30-point process phase. 3000
			// entities give 100.
			progressMax = Math.Round((double)_modelSpaceEntitiesCount / PROCESS_ENTITIES_MAX_PROGRESS, 0);
		}

		// AEC objects have children, each child will be converted to a triangle and will allow the metadata to be attached.
		private void ProcessChildren(U3DFile u3d, int objectCounter, int position, Dictionary<string, int> objectNumbersDict,
			string aecObjectName, AECObject child, bool isChild = false)
		{
			var childName = GetAECEntityName(child.Name, objectNumbersDict);
			var modelNode = new U3DBlockModelNode(childName, childName);
			this.GenerateModelNode(modelNode, child.LayerName, u3d, isChild, aecObjectName);
			TextureGenerator textureGen = new TextureGenerator(_db);

			using Material material = textureGen.GetMaterialFromAECObject(child);

			var materialInfo = SetMaterialResourceForAEC(u3d, objectCounter, _materials, child, modelNode, ref _shadersList, false,
				ref _hasTexture, material);

			// TEXTURE_SHADER in model node 
			textureGen.AttachShaderModifier(u3d, materialInfo.MaterialName, materialInfo.TextureShader, modelNode,
				ref _shadersList);

			// Children always have triangle data here, since ProcessChildren reads
			// TriangleFacesInfo without a check.
			GenerateU3DMesh(u3d, position, child.TriangleFacesInfo.Vertices, child.TriangleFacesInfo.Indexes, childName, materialInfo.TextureTransformation);
		}

		// Converts an AutoCAD object to a NDPS U3D mesh (primitive mesh).
		private void GenerateU3DMesh(U3DFile u3d, int position, KeyValuePair<Entity, List<Point3d>> entityDict, string entityName, Matrix3d transformMatrix)
		{
			// This indicates that the ModelResource will be holding textures
			var shadingDescriptions = new List<uint> { 2 };
			var shading = new U3DShadingDescription { OriginalShadingID = (uint)position, TextureCoordDimensions = shadingDescriptions };

			U3DBlockRightHemisphere mod = _meshGenerator.CreateU3dMesh(u3d, entityName, entityDict.Value,
					_entityIndexes[entityDict.Key], HasTexture, transformMatrix, shading);

			u3d.ModelResourcePalette.Add(mod.Name, mod);
		}

		// Converts an AutoCAD object to a NDPS U3D mesh (primitive mesh).
		private void GenerateU3DMesh(U3DFile u3d, int position, List<Point3d> points, List<int> indexes,
				string entityName, Matrix3d transformMatrix)
		{
			// This indicates that the ModelResource will be holding textures
			var shadingDescriptions = new List<uint> { 2 };
			var shading = new U3DShadingDescription {
				OriginalShadingID = (uint)position, TextureCoordDimensions = shadingDescriptions };

			U3DBlockRightHemisphere mod = _meshGenerator.CreateU3dMesh(u3d, entityName, points, indexes,
					HasTexture, transformMatrix, shading);

			u3d.ModelResourcePalette.Add(mod.Name, mod);
		}

		// Classifying each entity as a mesh entity or a modelnode entity.
		private bool EntityTypePermitted(Entity entity)
		{
			// Mesh-type entities. ImpCurve is included because its captured geometry is written as
			// a mesh.
			if (entity is Solid3d || entity is Region || entity is Body || entity is Surface || entity is PlaneSurface ||
					entity is SubDMesh || entity is PolyFaceMesh || entity is PolygonMesh || entity is Face || IsImpCurve(entity))
			{
				return true;
			}

			return false;
		}

		// Classifying each entity as a mesh entity or a modelnode entity.
		private bool EntityBlockPermitted(Entity entity)
		{
			if (entity is BlockReference ||
				 entity is Hatch || entity is ProxyEntity)
			{
				return true;
			}

			return false;
		}

		// Classifying each entity as a mesh entity or a modelnode entity.
		private bool EntityLineTypePermitted(Entity entity)
		{
			// Curve covers every listed subclass, so any curve passes this check.
			if (entity is Line || entity is Polyline || entity is Polyline2d || entity is Polyline3d ||
					entity is Spline || entity is Arc || entity is Curve)
			{
				return true;
			}

			return false;
		}

		// We cannot add those elements right away, because we don't know what resources we need before the entities are processed.
		private bool GetSunObject(U3DFile u3d)
		{
			using (Transaction transaction = this._db.TransactionManager.StartOpenCloseTransaction())
			{
				var viewTableRec = transaction.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;
				// An unset sun id is caught by its string form as well as by the null checks. No
				// sun means no sun light.
				if (viewTableRec?.SunId == null || viewTableRec.SunId.ToString().Equals("(0)") || viewTableRec.SunId.ToString().Equals("0"))
				{
					return false;
				}

				Sun sun = transaction.GetObject(viewTableRec.SunId, OpenMode.ForRead) as Sun;
				if (sun != null && sun.IsOn)
				{
					const string sunName = SUN;
					U3DBlockLightNode lightNode = new U3DBlockLightNode(sunName, sunName);
					U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);

					// The sun is exported as a directional light with no falloff (attenuation 1,
					// 0, 0). Its RGB bytes are scaled to 0..1, so 255 becomes 1.0.
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
					lightResource.Color = new BBColor4(
						  (float)(sun.SunColor.Red / 255f),
						  (float)(sun.SunColor.Green / 255f),
						  (float)(sun.SunColor.Blue / 255f));
					lightResource.Intensity = (float)sun.Intensity;
					lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);

					BBMatrix44 m = default(BBMatrix44);
					m.M11 = 1;
					m.M22 = 1;
					m.M13 = 0;
					m.M21 = 0;
					m.M12 = 0;
					// The sun direction is stored in the third row of the group node's matrix. The
					// same matrix is set on the light's parent.
					m.M31 = sun.SkyParameters.SunDirection.X;
					m.M32 = sun.SkyParameters.SunDirection.Y;
					m.M33 = sun.SkyParameters.SunDirection.Z;

					lightResource.SetName(sunName);
					u3d.LightResourcePalette.Add(sunName, lightResource);
					lightNode.ResourceName = lightResource.Name;

					// Each light gets its own group node, named after the light plus the
					// translated group word.
					string parentGroupNodeName = sunName + " " + CoreLoc.Translated.GROUP_NAME;
					U3DParentNode parentGroupNode = new U3DParentNode(parentGroupNodeName);
					U3DBlockGroupNode groupNode = new U3DBlockGroupNode(parentGroupNodeName, "", m);

					lightNode.SetParentNode(parentGroupNode);
					lightNode.ParentNodes[0].Matrix = m;
					u3d.NodePalette.Add(parentGroupNodeName, groupNode);
					u3d.NodePalette.Add(lightNode.Name, lightNode);

					return true;
				}
				else
				{
					return false;
				}
			}
		}

		// Export light resources associated with the view.
		private bool DetermineLightingMode(U3DFile u3d)
		{
			using (Transaction transaction = this._db.TransactionManager.StartOpenCloseTransaction())
			{
				var viewTableRec = transaction.GetObject(_editor.ActiveViewportId, OpenMode.ForRead) as ViewportTableRecord;
				if (viewTableRec != null && viewTableRec.DefaultLightingOn)
				{
					this.AddDistantLights(u3d, viewTableRec);

					return true;
				}

				return false;
			}
		}

		private void AddDistantLights(U3DFile u3d, ViewportTableRecord view)
		{
			int nLights = 1;
			// One or two lights follow the viewport's default lighting type.
			if (view.DefaultLightingType == DefaultLightingType.TwoDistantLights)
			{
				nLights = 2;
			}

			for (int i = 0; i < nLights; ++i)
			{
				string lightNodeName = string.Format("{0} {1}", DEFAULT_LIGHT, i);
				U3DBlockLightNode lightNode = new U3DBlockLightNode(lightNodeName, lightNodeName);
				U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);

				lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
				// Default lights use a fixed grey of 0.7 at full intensity.
				lightResource.Color = new BBColor4(0.7f, 0.7f, 0.7f);
				lightResource.Intensity = 1f;
				lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);

				BBMatrix44 m = default(BBMatrix44);
				m.M11 = 1;
				m.M22 = 1;
				m.M13 = 0;
				m.M21 = 0;
				m.M12 = 0;
				m.M31 = view.ViewDirection.X;
				m.M32 = view.ViewDirection.Y;
				m.M33 = view.ViewDirection.Z;
				// Second Light is at the target
				if (i == 1)
				{
					m.M31 = view.Target.X;
					m.M32 = view.Target.Y;
					m.M33 = view.Target.Z;
				}

				lightResource.SetName(lightNodeName);
				u3d.LightResourcePalette.Add(lightNodeName, lightResource);
				lightNode.ResourceName = lightResource.Name;

				string parentGroupNodeName = lightNodeName + " " + CoreLoc.Translated.GROUP_NAME;
				U3DParentNode parentGroupNode = new U3DParentNode(parentGroupNodeName);
				U3DBlockGroupNode groupNode = new U3DBlockGroupNode(parentGroupNodeName, "", m);
				lightNode.SetParentNode(parentGroupNode);
				lightNode.ParentNodes[0].Matrix = m;
				u3d.NodePalette.Add(parentGroupNodeName, groupNode);
				u3d.NodePalette.Add(lightNode.Name, lightNode);
			}
		}

		// Add light resources.
		private void AddLightResourceToU3d(U3DFile u3d, Entity entity, string entityName, U3DBlockLightNode lightNode)
		{
			Light light = entity as Light;
			// Lights that are off are dropped entirely. No resource is written, although the
			// caller has already built the light node.
			if (!light.IsOn)
			{
				return;
			}

			U3DBlockLightResource lightResource = U3DBlockLightResource.GetDefault(u3d);
			switch (light.LightType)
			{
				case DrawableType.DistantLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Directional;
					lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);
					break;
				case DrawableType.PointLight:
				case DrawableType.WebLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Point;
					break;
				case DrawableType.SpotLight:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Spot;
					// AutoCAD gives the hotspot in radians and the U3D spot angle is in degrees.
					// For example, π/4 becomes 45.
					lightResource.SpotAngle = (float)(light.HotspotAngle * 180 / Math.PI);
					break;
				default:
					lightResource.LightType = U3DBlockLightResource.LightTypeEnum.Ambient;
					lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);
					break;
			}
			Autodesk.AutoCAD.Colors.Color color = light.LightColor;
			lightResource.Color = new BBColor4(
				(float)(color.Red / 255f),
				(float)(color.Green / 255f),
				(float)(color.Blue / 255f));
			lightResource.Intensity = (float)light.Intensity;
			if (light.LightType.Equals(DrawableType.WebLight) ||
					light.LightType.Equals(DrawableType.SpotLight) ||
					light.LightType.Equals(DrawableType.PointLight))
			{
				// The attenuation factors are constant, linear and quadratic. Inverse linear sets
				// the linear term to 1, inverse square sets the quadratic term to 1.
				switch (light.AttenuationType)
				{
					case AttenuationType.None:
						lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 0);
						break;
					case AttenuationType.InverseLinear:
						lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 1, 0);
						break;
					case AttenuationType.InverseSquare:
						lightResource.Attenuation = new U3DLightAttenuation(lightNode, 1, 0, 1);
						break;
				}
			}

			// The distance from position to target uses X, Y and Z. For example, an offset of
			// (3, 4, 12) gives 13.
			double ctX = Math.Pow(light.TargetLocation.X - light.Position.X, 2);
			double ctY = Math.Pow(light.TargetLocation.Y - light.Position.Y, 2);
			double ctZ = Math.Pow(light.TargetLocation.Z - light.Position.Z, 2);
			double distanceSum = ctX + ctY + ctZ;
			lightResource.Attenuation.Distance = (float)Math.Sqrt(distanceSum);

			BBMatrix44 m = default(BBMatrix44);
			m.M11 = 1;
			m.M22 = 1;
			m.M13 = 0;
			m.M21 = 0;
			m.M12 = 0;
			// The light position sits in the third row of the parent matrix, as with the sun and
			// the default lights.
			m.M31 = light.Position.X;
			m.M32 = light.Position.Y;
			m.M33 = light.Position.Z;

			lightResource.SetName(entityName);
			u3d.LightResourcePalette.Add(lightResource.Name, lightResource);
			lightNode.ResourceName = lightResource.Name;

			string parentGroupNodeName = entityName + " " + CoreLoc.Translated.GROUP_NAME;
			U3DParentNode parentGroupNode = new U3DParentNode(parentGroupNodeName);
			U3DBlockGroupNode groupNode = new U3DBlockGroupNode(parentGroupNodeName);

			// Set new name into the light node.	
			lightNode.SetParentNode(parentGroupNode);
			lightNode.ParentNodes[0].Matrix = m;

			u3d.NodePalette.Add(parentGroupNodeName, groupNode);
			u3d.NodePalette.Add(lightNode.Name, lightNode);
		}

		// The progress bar has 4 distinct positions of its cycle.
		private void UpdateProgressBarStatus(ref int multiplier, ref int objectCounter, ref int position, ref int increment,
				ref int currentStep, int modelSpaceEntitiesCount, double progressMax)
		{
			// The text and bar are updated only while the counter is within the collected total.
			// The last chunk's offset can push it past that total.
			if (objectCounter <= modelSpaceEntitiesCount)
			{
				_callback.SetText(String.Format(CoreLoc.Translated.StrProcessingElement2, objectCounter,
						modelSpaceEntitiesCount));
				_callback.StepTo(increment);
			}

			// The step threshold is progressMax * multiplier. For example, with progressMax 100 it
			// is hit at object 100, then 200, and so on.
			if (objectCounter == (int)(progressMax * multiplier))
			{
				currentStep = (int)Math.Round(objectCounter / progressMax, 0);
				increment = currentStep + COLLECT_ENTITIES_MAX_PROGRESS + PREPARE_ENTITIES_MAX_PROGRESS;
				multiplier = multiplier + 1;
			}
			objectCounter = objectCounter + 1;
			position = position + 1;
		}

		// Disposes the collected entities not yet disposed and empties the list.
		private void DisposeModelSpaceEntities()
		{
			foreach (var entity in _modelSpaceEntities)
			{
				if (!entity.IsDisposed)
				{
					entity.Dispose();
				}
			}

			_modelSpaceEntities.Clear();
		}

		// Frees all known elements from the U3D dictionaries.
		private void ClearLists(bool isClearObjectNumbersDict = false)
		{
			// Between chunks the name counters are kept. They are cleared only at the end or on
			// cancel.
			if (isClearObjectNumbersDict)
			{
				_objectNumbersDict.Clear();
			}
			_entityIndexes.Clear();
			_entityNames.Clear();
			_layerGroupNodes.Clear();
			_materials.Clear();
			_relationshipList.Clear();
			_shadersList.Clear();
			_AECObjects.Clear();
			// Entities still held in _polygons are disposed here unless already disposed, so no
			// chunk keeps them alive.
			foreach (var entity in _polygons.Keys)
			{
				if (!entity.IsDisposed)
				{
					entity.Dispose();
				}
			}

			_polygons.Clear();
		}

		// Gets a count of all the elements that have been written to the Dictionaries inside this U3DFile by the textureGenerator or block generator.
		private int CountPaletteItems(U3DFile u3d)
		{
			// Light palettes are not counted. The total only scales the save progress.
			int cnt = 0;
			cnt += u3d.ViewNodePalette.Count;
			cnt += u3d.NodePalette.Count;
			cnt += u3d.LitTextureShaderResourcePalette.Count;
			cnt += u3d.ModelResourcePalette.Count;
			cnt += u3d.TextureResourcePalette.Count;
			cnt += u3d.MaterialResourcePalette.Count;
			return cnt;
		}

		// Human readable viewport and all viewports are added as camera View Node resources to the file.
		private void SetCameras(U3DFile u3d)
		{
			using (Transaction transaction = this._db.TransactionManager.StartOpenCloseTransaction())
			{
				using (var curView = _editor.GetCurrentView())
				{
					// When entities were rotated, the current view is rotated the same way so it
					// still frames the rotated geometry.
					if (_isModelMatrixFixed)
					{
						// Fix the matrix that specifies the current view
						Matrix3d rotateAroundZ =
								 Matrix3d.Rotation(-Math.PI / 2, curView.Ucs.Zaxis, curView.Ucs.Origin);
						Matrix3d rotateAroundX =
								 Matrix3d.Rotation(-Math.PI / 2, curView.Ucs.Xaxis, curView.Ucs.Origin);
						curView.ViewDirection = curView.ViewDirection.TransformBy(rotateAroundZ);
						curView.ViewDirection = curView.ViewDirection.TransformBy(rotateAroundX);
					}


					// The current view is exported under the translated default name, ahead of the
					// home and named views.
					curView.Name = CoreLoc.Translated.StrDefault;
					this.AddViewNode(u3d, curView);
				}

				// This is required for AutoCAD R2007 and lower versions, which do not recognize the HOMEVIEW command.
				try
				{
					// Reading the home view can throw an AutoCAD exception. When it does, the home
					// view is skipped and the other views are still added.
					DbHomeView homeView = _db.HomeView;
					this.AddHomeViewNode(u3d, homeView);
				}

				catch (Autodesk.AutoCAD.Runtime.Exception)
				{
				}

				// Named views, from the viewport dialog.
				using (ViewTable viewTable = transaction.GetObject(_db.ViewTableId, OpenMode.ForRead) as ViewTable)
				{
					// Every named view becomes a camera. A name already used is skipped in
					// CreateViewNode.
					foreach (ObjectId viewRecordId in viewTable)
					{
						using (ViewTableRecord viewRecord =
							 transaction.GetObject(viewRecordId, OpenMode.ForRead) as ViewTableRecord)
						{
							this.AddViewNode(u3d, viewRecord);
						}
					}
				}
			}
		}

		private void AddHomeViewNode(U3DFile u3d, DbHomeView homeView)
		{
			// This is required for AutoCAD R2007 and lower versions, which do not recognize the HOMEVIEW command.
			string viewNodeName = CoreLoc.Translated.HOME_VIEW_NAME;
			// Gets the unit vector of the "Up" direction for this view.
			BBVector3 upvector = new BBVector3(homeView.Up.X, homeView.Up.Y, homeView.Up.Z);

			//Gets the center of the view on the drawing.
			BBVector3 target = new BBVector3(homeView.Center.X, homeView.Center.Y, homeView.Center.Z);

			//Gets the position of the camera in space.
			BBVector3 eye = new BBVector3(homeView.Eye.X, homeView.Eye.Y, homeView.Eye.Z);

			CreateViewNode(u3d, viewNodeName, ref upvector, ref target, ref eye);
		}

		// Set parent group node for the view.
		private void AddViewNode(U3DFile u3d, ViewTableRecord viewRecord)
		{
			string viewNodeName = viewRecord.Name;

			// Gets the unit vector of the "Up" direction for this view.
			Vector3d up = Vector3d.YAxis.TransformBy(
				Matrix3d.Rotation(-viewRecord.ViewTwist, viewRecord.ViewDirection, viewRecord.Target) *
				Matrix3d.PlaneToWorld(viewRecord.ViewDirection));
			BBVector3 upvector = new BBVector3(up.X, up.Y, up.Z);

			// Gets the center of the view on the drawing.
			BBVector3 target = new BBVector3(viewRecord.Target.X, viewRecord.Target.Y, viewRecord.Target.Z);

			// The point from which we are looking at the drawing.
			Vector3d unit = viewRecord.ViewDirection.GetNormal();
			// Target plus the unit direction times its length equals target plus ViewDirection,
			// which places the eye at the view's distance from the target.
			double eyeX = viewRecord.Target.X + (unit.X * viewRecord.ViewDirection.Length);
			double eyeY = viewRecord.Target.Y + (unit.Y * viewRecord.ViewDirection.Length);
			double eyeZ = viewRecord.Target.Z + (unit.Z * viewRecord.ViewDirection.Length);

			//Gets the position of the camera in space.
			BBVector3 eye = new BBVector3(eyeX, eyeY, eyeZ);

			CreateViewNode(u3d, viewNodeName, ref upvector, ref target, ref eye);
		}

		private static void CreateViewNode(U3DFile u3d, string viewNodeName, ref BBVector3 up, ref BBVector3 target,
			ref BBVector3 eye)
		{
			// 180 degree rotation about Y (from RH U3D space to LH space of camera)
			BBMatrix44 flip = BBMatrix44.RotationYawPitchRoll((float)System.Math.PI, 0, 0);

			BBMatrix44 lookAt = BBMatrix44.LookAtLH(eye, target, up);

			lookAt *= flip;
			try
			{
				// A matrix that cannot be inverted is only logged. The un-inverted matrix is then
				// used for the camera.
				lookAt.Invert();
			}
			catch (Exception exception)
			{
				PushbuttonPub.log.Err("CreateViewNode", "The camera cannot be inverted", exception);
			}

			U3DBlockViewNode viewNode = new U3DBlockViewNode(viewNodeName, "camera_revit");
			U3DParentNode parentNode = new U3DParentNode(viewNodeName, lookAt.Clone());

			// The first view with a given name wins. Later ones with the same name are ignored.
			if (!u3d.ViewNodePalette.ContainsKey(viewNodeName))
			{
				viewNode.SetParentNode(parentNode);
				u3d.ViewNodePalette.Add(viewNodeName, viewNode);

				U3DBlockGroupNode modelNode = new U3DBlockGroupNode(viewNodeName);
				u3d.NodePalette.Add(viewNodeName, modelNode);
				// The view list is refreshed after each new view node.
				u3d.GetViews();
			}
		}

		// Set parent group node and another child parent node if the entity is not an AEC element.
		private string GetEntityName(KeyValuePair<Entity, List<Point3d>> entityDictionary,
			Dictionary<string, int> numbersDict)
		{
			// Names come from the entity type and a per-type counter. The first Line is "Line",
			// the second "Line_2", the third "Line_3".
			int objectCount = 1;
			string objectName = entityDictionary.Key.GetType().Name;
			string entityName = objectName;

			// Set Object counter
			if (numbersDict.Keys.Contains(objectName))
			{
				numbersDict[objectName] = numbersDict[objectName] + 1;
				objectCount = numbersDict[objectName];
				entityName = objectName + "_" + objectCount;
			}
			else
			{
				numbersDict.Add(objectName, objectCount);
			}

			// Only the first name stored for an entity key is kept. GenerateModelNode uses it to
			// find a block's node name.
			if (!_entityNames.ContainsKey(GetEntityKey(entityDictionary.Key)))
			{
				_entityNames.Add(GetEntityKey(entityDictionary.Key), entityName);
			}

			return entityName;
		}

		// Exploded parts have no database id, so their native object keys them instead.
		private static string GetEntityKey(DBObject dbObject)
		{
			return dbObject.Id.IsNull ? dbObject.UnmanagedObject.ToString() : dbObject.Id.ToString();
		}

		/// <summary>
		/// The same numbering as GetEntityName, keyed by the AEC object name. The map stores the
		/// first numbered name per AEC name.
		/// </summary>
		private string GetAECEntityName(string aecEntityName, Dictionary<string, int> numbersDict)
		{
			int objectCount = 1;
			string entityName = aecEntityName;

			// Set Object counter
			if (numbersDict.Keys.Contains(aecEntityName))
			{
				numbersDict[aecEntityName] = numbersDict[aecEntityName] + 1;
				objectCount = numbersDict[aecEntityName];
				entityName = aecEntityName + "_" + objectCount;
			}
			else
			{
				numbersDict.Add(aecEntityName, objectCount);
			}

			if (!_entityNames.ContainsKey(aecEntityName))
			{
				_entityNames.Add(aecEntityName, entityName);
			}

			return entityName;
		}

		// Here we generate each layer group linking the child layers with the respective parent group and where it need to be added in the node palette.
		private void GenerateModelNode(U3DBlockModelNode modelNode, string layerName, U3DFile u3d, bool isChild = false, string aecObjectModelNodeName = null)
		{
			// AEC children hang under their AEC parent node instead of a layer group.
			if (isChild)
			{
				U3DParentNode aecParentNode = new U3DParentNode(aecObjectModelNodeName);
				modelNode.SetParentNode(aecParentNode);
				return;
			}

			// The layer group node is named after the layer plus the translated group word, for
			// example "Walls Group".
			layerName += " " + CoreLoc.Translated.GROUP_NAME;
			var parentNode = new U3DParentNode(layerName);
			modelNode.SetParentNode(parentNode);
			//To avoid overlapped
			if (!_layerGroupNodes.Keys.Contains(parentNode.Name))
			{
				_layerGroupNodes.Add(parentNode.Name, new List<string>());
				var parentModelNode = new U3DBlockModelNode(parentNode.Name, parentNode.Name);
				u3d.NodePalette.Add(parentModelNode.Name, parentModelNode);
			}
		}

		// Here we generate each belong group linking the child blocks with the respective parent groups and where it need to be added in the node palette.
		private void GenerateModelNode(U3DBlockModelNode modelNode, Entity entity, U3DFile u3d)
		{
			U3DBlockModelNode childModelNode = null;
			string blockName = string.Empty;


			// The layer name is read through a separate transaction. The variable holds the layer
			// name despite being called blockName.
			using (OpenCloseTransaction transaction = new OpenCloseTransaction())
			{
				blockName =
					 (transaction.GetObject(entity.LayerId, OpenMode.ForRead) as LayerTableRecord).Name;
			}

			// Entities exploded from a block are parented to that block's node. The block key is
			// looked up in _entityNames, and the first match ends the method.
			foreach (KeyValuePair<string, string> keyValuePair in _relationshipList.Where(collection => collection.Value.Contains(entity))
				.SelectMany(collection => _entityNames, (collection, pair) => new { collection, pair })
				.Where(@t => @t.pair.Key.Equals(@t.collection.Key)).Select(@t => @t.pair))
			{
				U3DParentNode blockGroupNode = new U3DParentNode(keyValuePair.Value);
				modelNode.SetParentNode(blockGroupNode);
				return;
			}

			string parentLayerGroupName = string.Empty;
			//Get the name of block reference type
			if (entity is BlockReference)
			{
				BlockReference block = entity as BlockReference;
				// Other entities are grouped by block name or DXF class name plus layer. These
				// groups sit under the layer's group node.
				parentLayerGroupName = block.Name + " " + blockName + " " + CoreLoc.Translated.GROUP_NAME;
			}
			else
			{
				parentLayerGroupName = entity.GetRXClass().DxfName + " " + blockName + " " + CoreLoc.Translated.GROUP_NAME;
			}


			//Set layer group info for parent group node and each layer model node.
			blockName += " " + CoreLoc.Translated.GROUP_NAME;
			var parentGroupNode = new U3DParentNode(blockName);

			var parentLayerGroupNode = new U3DParentNode(parentLayerGroupName);

			modelNode.SetParentNode(parentLayerGroupNode);

			//To avoid overlapped
			if (!_layerGroupNodes.Keys.Contains(parentGroupNode.Name))
			{
				_layerGroupNodes.Add(parentGroupNode.Name, new List<string>());
				var parentModelNode = new U3DBlockModelNode(parentGroupNode.Name, parentGroupNode.Name);
				u3d.NodePalette.Add(parentModelNode.Name, parentModelNode);
			}

			//To avoid overlapped.
			//Just add the block referenece type and check that is not added for the model space.
			if (!_layerGroupNodes[blockName].Contains(parentLayerGroupNode.Name))
			{
				_layerGroupNodes[blockName].Add(parentLayerGroupNode.Name);

				childModelNode =
					 new U3DBlockModelNode(parentLayerGroupNode.Name, parentLayerGroupNode.Name);
				u3d.NodePalette.Add(childModelNode.Name, childModelNode);
				childModelNode.SetParentNode(parentGroupNode);
			}
		}

		// All the children objects are added to a dictionary.
		private void AddEntitiesToList(DBObject dbObject, ref int entitiesCounter, OpenCloseTransaction transaction)
		{
			try
			{
				// Block-like objects are stored themselves and then exploded, so both the
				// container and its parts are collected.
				if (dbObject is BlockReference || dbObject is Hatch || dbObject is ProxyEntity)
				{
					int blockCounter = 1;
					this._modelSpaceEntities.Add((Entity)dbObject);
					entitiesCounter = entitiesCounter + 1;
					this.AddEntitiesFromReference(ref dbObject, ref blockCounter, ref entitiesCounter, transaction);
				}
				else
				{
					this._modelSpaceEntities.Add((Entity)dbObject);
					entitiesCounter = entitiesCounter + 1;
				}


				// The collect phase advances one point per 1000 entities, up to the cap of 10. For
				// example, 3000 entities reach point 3.
				if (_multiplier > COLLECT_ENTITIES_MAX_PROGRESS)
				{
					_callback.StepTo(COLLECT_ENTITIES_MAX_PROGRESS);
				}
				else if (entitiesCounter >= ELEMENT_STEP_TO * (_multiplier))
				{
					_callback.StepTo(_multiplier);
					_multiplier++;
				}
			}
			catch (Exception)
			{
				// We continue processing other entities if one failed.
			}
		}

		// Creation of the instance needed to process an entity.
		private IAECObjectHandler CreateAECObjectHandlerInstance()
		{
			Regex regex = new Regex(@"\d+");

			//Load AecObjectHandler
			var addinAssemblyPath = Assembly.GetExecutingAssembly().Location;

			var addinAssemblyDirectory = Directory.GetParent(addinAssemblyPath);
			var addinAssemblyName =
				addinAssemblyPath.Substring(addinAssemblyPath.LastIndexOf("\\") + 1);
			// The version is the first run of digits in this add-in's file name. It picks both the
			// DLL name and the handler type name. int.Parse throws when the name has no digits.
			var version = int.Parse(regex.Match(addinAssemblyName).Value);
			string fileName = string.Format(AEC_DLL_NAME, version);
			string fullPath = Path.Combine(addinAssemblyDirectory.FullName, fileName);

			// The loaded assembly is static and cached. Only the first path resolved in the
			// process is ever loaded.
			if (_aecObjectHandlerdll == null)
			{
				_aecObjectHandlerdll = Assembly.LoadFrom(fullPath);
			}

			IAECObjectHandler pluginclass =
				 Activator.CreateInstance(
					  _aecObjectHandlerdll.GetType(string.Format(AEC_OBJECT_HANDLER_TYPE, version))) as IAECObjectHandler;

			// The handler is given the AecBaseMgd assembly already loaded in the AppDomain, if any
			// is found.
			if (pluginclass.AecBaseMgdAssembly == null)
			{
				var assemblies = AppDomain.CurrentDomain.GetAssemblies();
				pluginclass.AecBaseMgdAssembly = assemblies.Where(x => x.GetName().Name == AEC_BASE_MGD).FirstOrDefault();
			}

			return pluginclass;
		}

		// We need to fracture this block entity in all its children to ensure that these will be added to the model space entities collection.
		private void AddEntitiesFromReference(ref DBObject block, ref int counter, ref int entitiesCounter, OpenCloseTransaction transaction)
		{
			DBObjectCollection objectCollection = new DBObjectCollection();
			List<Entity> blocks = new List<Entity>();
			try
			{
				var blockRef = block as Entity;
				// Explode can throw. The reference is then logged and left unexploded, but it
				// stays in the collected list.
				blockRef.Explode(objectCollection); // raises exception

				//As object pointed by the error does not have corresponding layer information,
				//we need to explicitly set it with layer id being reference a layer of the block being exploded.
				foreach (Entity entityRef in objectCollection)
				{
					// Exploded parts with no layer or material take them from the reference, so
					// they are grouped and colored like it.
					if (string.IsNullOrEmpty(entityRef.Layer))
					{
						entityRef.SetLayerId(blockRef.LayerId, false);
					}

					if (string.IsNullOrEmpty(entityRef.Material))
					{
						entityRef.MaterialId = blockRef.MaterialId;
					}
				}
			}
			catch (Autodesk.AutoCAD.Runtime.Exception ex)
			{
				PushbuttonPub.log.Err("AddEntitiesFromReference", "Reference can't be exploded", ex);
				return;
			}

			int entCount = objectCollection.Count;
			for (int i = 0; i < entCount; i++)
			{
				DBObject entityRef = objectCollection[i];
				// Nested block-like parts are exploded recursively. Each nested reference records
				// its own relationship entry.
				if ((entityRef is BlockReference) || (entityRef is Hatch) || entityRef is ProxyEntity)
				{
					this._modelSpaceEntities.Add((Entity)entityRef);
					entitiesCounter = entitiesCounter + 1;
					this.AddEntitiesFromReference(ref entityRef, ref counter, ref entitiesCounter, transaction);
				}
				// Ignore this geometry.
				else if ((entityRef is MText)
					  || (entityRef is DBText)
					  || (entityRef is Dimension)
					  || (entityRef is AttributeDefinition)
					  || (entityRef is Camera)
					  || (!_shouldExportPolylines && entityRef is Curve
						  && !_AECTypes.Contains(entityRef.GetType().Namespace)))
				{
					entityRef.Dispose();

				}
				else
				{
					this._modelSpaceEntities.Add((Entity)entityRef);
					// Only the non-block parts are recorded as this reference's children.
					// GenerateModelNode later uses them for parenting.
					blocks.Add(entityRef as Entity);
				}
			}


			// A reference is recorded once per key. The counter rises only for new entries.
			if (!_relationshipList.ContainsKey(GetEntityKey(block)))
			{
				_relationshipList.Add(GetEntityKey(block), blocks);
				counter = counter + 1;
			}

			objectCollection.Clear();
		}

		// Check whether the object must be included for exporting or no.
		private bool ShouldIncludeObject(Transaction transaction, string layerName)
		{
			using (SymbolTable symbols = (SymbolTable)transaction.GetObject(_db.LayerTableId, OpenMode.ForRead))
			{
				foreach (LayerTableRecord layer in symbols.Cast<ObjectId>()
					.Select(id => (LayerTableRecord)transaction.GetObject(id, OpenMode.ForRead))
					.Where(layer => layer.Name == layerName))
				{
					using (layer)
					{
						// The first layer with a matching name decides. It must be neither frozen,
						// off nor hidden.
						return layer.IsFrozen == false && layer.IsOff == false && layer.IsHidden == false;
					}
				}
			}

			return true;
		}

		private void ChangeText(string text)
		{
			if (_callback != null)
			{
				_callback.SetText(text);
			}
		}

		private bool IsAborting()
		{
			return _callback != null && _callback.IsAborting;
		}

		/// <summary>
		/// The check fails when the initial view direction has negative X and Y, or negative Z and
		/// Y.
		/// </summary>
		private bool IsModelVectorsProperlyPositioned()
		{
			if (_initViewDirection.X < 0 && _initViewDirection.Y < 0)
			{
				return false;
			}
			if (_initViewDirection.Z < 0 && _initViewDirection.Y < 0)
			{
				return false;
			}

			return true;
		}

		private Entity FixEntity3dMatrix(Entity ent, CoordinateSystem3d vcs, Vector3d vd)
		{
			// Fix the matrix that specifies the current view
			_isModelMatrixFixed = true;
			bool isTransformed = false;
			Matrix3d rotateAroundZ =
					  Matrix3d.Rotation(-Math.PI / 2, vcs.Zaxis, vcs.Origin);
			Matrix3d rotateAroundX =
					  Matrix3d.Rotation(-Math.PI / 2, vcs.Xaxis, vcs.Origin);
			Entity transformedEntity = ent;
			// A negative Z rotates -90° about the UCS Z axis into a copy. A positive X then
			// rotates -90° about the X axis.
			if (_initViewDirection.Z < 0)
			{
				isTransformed = true;
				// Rotate around the Z Axis
				transformedEntity = ent.GetTransformedCopy(rotateAroundZ);
			}
			if (_initViewDirection.X > 0)
			{
				// When a copy already exists it is rotated in place. Otherwise a new copy is made,
				// so the collected entity is never changed here.
				if (isTransformed)
				{
					// We modify already "clones", so it's no need to trasnform copies.
					transformedEntity.TransformBy(rotateAroundX);
				}
				else
				{
					// If no previous operations were done, then transform copies and return new object.
					transformedEntity = ent.GetTransformedCopy(rotateAroundX);
				}
			}

			return transformedEntity;
		}

		private void CombineU3DParts(string pOutputFileName, List<string> listTempFileNames)
		{
			// For the Pdf3D command the output name gets ".u3d" appended. Other commands write to
			// the given name unchanged.
			var fileName = _command.Equals(Command.Pdf3D) ? pOutputFileName + FILE_TYPE_U3D : pOutputFileName;
			var tempFileName = Brewery.Utilities.GetTempFile() + FILE_TYPE_U3D;

			MemoryStream objMemStrm = new MemoryStream();

			//File that contains all the data for the stream objects
			using (FileStream targetStream = File.Open(tempFileName, FileMode.Append))
			{
				foreach (var file in listTempFileNames)
				{
					//source stream
					using (Stream source = File.OpenRead(file))
					{
						//copying the stream contents to memory stream
						source.CopyTo(objMemStrm);
						source.Close();
					}
				}

				objMemStrm.Position = 0;
				//Reads all the stream contents in the memory as an byte array
				objMemStrm.Read(objMemStrm.ToArray(), 0, (int)objMemStrm.Length);
				//Adding the byte array to the file stream so that bytes goes properly

				targetStream.Write(objMemStrm.ToArray(), 0, objMemStrm.ToArray().Length);
				objMemStrm.Close();
				targetStream.Flush();
				targetStream.Close();
			}
			// The joined file replaces or becomes the output only at the end. Errors in this step
			// are passed on to the caller.
			try
			{
				if (File.Exists(fileName))
				{
					// Replace the existing output file
					File.Replace(tempFileName, fileName, null);
				}
				else
				{
					File.Move(tempFileName, fileName);
				}
			}
			catch
			{
				if (File.Exists(tempFileName))
				{
					File.Delete(tempFileName);
				}
				throw;
			}
		}

		private void ClearTempFiles(List<string> tempFilesList)
		{
			foreach (var tempFileName in tempFilesList)
			{
				// Deletion errors are ignored, so a locked temp file is left behind instead of
				// stopping the cleanup.
				try
				{
					if (File.Exists(tempFileName))
					{
						File.Delete(tempFileName);
					}
				}
				catch
				{

				}
			}
		}

		#endregion
	}
}
