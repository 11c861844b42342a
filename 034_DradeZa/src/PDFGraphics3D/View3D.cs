/*
 * Models one 3D view of a 3D annotation, stored as a PDF dictionary of type 3DView. Parse reads
 * the names, view mode, camera matrix, centre-of-orbit distance and the projection, background,
 * render-mode, lighting, cross-section and node entries into fields. Build writes those fields
 * back into m_oDict. In memory the camera matrix is the inverse of the dictionary's C2W array:
 * Parse inverts after reading and Build inverts before writing. Views in U3D mode keep a path that
 * CheckViewU3DPath later resolves against a loaded U3D file. Remote IDs and their override
 * delegates are cached in static dictionaries keyed by internal name, so every instance sharing a
 * name shares them.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.Util._3D;
using SharpDX;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace DradeZa.PDFGraphics3D
{
	public class View3D
	{
		//Dictionary Entries
		const string KEY_TYPE = "Type";
		/// <summary>
		/// External name key. Parse falls back to Resources.StrDefault when it is missing, and
		/// Build writes an empty string when the field is null.
		/// </summary>
		const string KEY_XN = "XN";
		/// <summary>
		/// Internal name key. It is also the key of the static remote ID caches, so changing the
		/// internal name detaches a view from its cached IDs.
		/// </summary>
		const string KEY_IN = "IN";
		/// <summary>
		/// Mode key. Parse maps the name M to C2W mode and U3D to U3D mode. Build always writes M.
		/// </summary>
		const string KEY_MS = "MS";
			//---------------------M
			const string VALUE_MS_M = "M";
			/// <summary>
			/// Twelve numbers read into matrix elements M11..M43, row by row, three per row. The
			/// fourth column is left from Identity.
			/// </summary>
			const string KEY_C2W = "C2W";
			/// <summary>
			/// Centre-of-orbit distance. It is read in both modes and always written by Build.
			/// </summary>
			const string KEY_CO = "CO";
			//---------------------U3D
			const string VALUE_MS_U3D = "U3D";
			/// <summary>
			/// Either a single text string or an array of strings naming a U3D view node. Parse
			/// joins the parts with a leading backslash each.
			/// </summary>
			const string KEY_U3DPATH = "U3DPath";
		const string KEY_P = "P";
		const string KEY_O = "O";
		const string KEY_BG = "BG";
		const string KEY_RM = "RM";
		const string KEY_LS = "LS";
		const string KEY_SA = "SA";
		const string KEY_NA = "NA";
		/// <summary>
		/// Node reset flag. Parse only reads it when a node array is present. Build always writes
		/// true.
		/// </summary>
		const string KEY_NR = "NR";

		const string VALUE_TYPE = "3DView";


		/// <summary>
		/// Owning annotation. Its Document is needed for every dictionary lookup, edit and build,
		/// and Parse and Build do nothing useful when it or its Document is null.
		/// </summary>
		private Annotation3D m_oAnnotation3D;
		/// <summary>
		/// Backing dictionary. Build replaces it when adding, and GetCopyData, GetDataExport and
		/// SetRenderParameters dereference it without a null check.
		/// </summary>
		private PDFDictionary m_oDict;

		private string m_sExternalName;
		private string m_sInternalName;
		/// <summary>
		/// Mode read from MS. It is None until parsed. An unrecognised MS value leaves None, which
		/// Parse treats the same as U3D.
		/// </summary>
		private View3DEnum m_eView3DType;

		/// <summary>
		/// The Has flags decide whether Build writes the BG, RM, LS, SA and NA entries. Projection
		/// is written whenever m_oProjection3D is not null, whatever m_bHasProjection3D says.
		/// </summary>
		private bool m_bHasProjection3D;
		private bool m_bHasBackground3D;
		private bool m_bHasRenderMode3D;
		private bool m_bHasLighting3D;
		private bool m_bHasViewNodes;
		/// <summary>
		/// Read from NR and exposed through HasViewArrayReset. Build ignores it and always writes
		/// true.
		/// </summary>
		private bool m_bViewNodeArrayReset;

		private Projection3D m_oProjection3D;
		private Background3D m_oBackground3D;
		private RenderMode3D m_oRenderMode3D;
		private Lighting3D m_oLighting3D;

		private bool m_bHasCrossSection3D;
		/// <summary>
		/// Replaced wholesale by Parse or by the list passed to a constructor, so callers' lists
		/// are held by reference.
		/// </summary>
		private List<CrossSection3D> m_oCrossSectionList;

		private Dictionary<string, ViewNode3D> m_oViewNodeDict;

		public bool DoMicrostationCheck { get; private set; }

		public IReadOnlyList<CrossSection3D> CrossSectionList { get { return m_oCrossSectionList; } }

		/// <summary>
		/// Returns the ClipNear value store in the Projection dictionary.
		/// </summary>
		public float ProjectionClipNear => m_oProjection3D.ClipNear;

		/// <summary>
		/// Returns the ClipFar value store in the Projection dictionary.
		/// </summary>
		public float ProjectionClipFar => m_oProjection3D.ClipFar;

		public Dictionary<string, ViewNode3D> ViewNodeDict
		{
			get { return m_oViewNodeDict; }
			set { m_oViewNodeDict = value; }
		}

		/// <summary>
		/// Pending U3D view path. When it is not null, m_oCameraToWorld is still Identity until
		/// CheckViewU3DPath resolves the path and clears it.
		/// </summary>
		private string m_sU3DViewPath;

		/// <summary>
		/// Inverse of the C2W array in the dictionary. CameraView exposes it, and UpdateCenter
		/// inverts it again to map camera space to world space.
		/// </summary>
		private BBMatrix44 m_oCameraToWorld;
		private float m_fCenterOfOrbitDistance;

		public BBMatrix44 ViewProjection;

		/// <summary>
		/// Guards UpdateCenter so the indicator position is computed once, until
		/// ResetIndicatorPosition clears it after the camera changes.
		/// </summary>
		private bool m_bMarkupIndicatorPositionSet;
		private BBVector3 m_oMarkupIndicatorPosition;

		public bool MarkupIndicatorPositionSet => m_bMarkupIndicatorPositionSet;

		public BBVector3 MarkupIndicatorPosition => m_oMarkupIndicatorPosition;

		/// <summary>
		/// Shared across all instances and keyed by internal name, so an override set on one view
		/// is picked up lazily by any other view with the same internal name.
		/// </summary>
		private static readonly Dictionary<string, Func<int?>> s_oRemoteIDOverrideDict = new Dictionary<string, Func<int?>>();
		private Func<int?> _remoteIDOverride;

		public Func<int?> RemoteIDOverride
		{
			get
			{
				// The instance value wins once set. The static cache is only consulted while the
				// instance has none.
				if (this._remoteIDOverride == null && View3D.s_oRemoteIDOverrideDict.ContainsKey(this.m_sInternalName))
				{
					this._remoteIDOverride = View3D.s_oRemoteIDOverrideDict[this.m_sInternalName];
				}
				return this._remoteIDOverride;
			}
			set
			{
				this._remoteIDOverride = value;
				// Writing null also stores null under the name, which removes the override for
				// later instances that look it up.
				View3D.s_oRemoteIDOverrideDict[this.m_sInternalName] = this._remoteIDOverride;
			}
		}

		private static readonly Dictionary<string, int?> s_oRemoteIDDict = new Dictionary<string, int?>();
		private int? m_iRemoteID;

		/// <summary>
		/// Lookup order: an override delegate if present, whose result is returned even when null;
		/// then the instance value; then the static cache for the internal name.
		/// </summary>
		public int? RemoteID
		{
			get
			{
				if (this.RemoteIDOverride != null)
				{
					return this.RemoteIDOverride();
				}
				if (!this.m_iRemoteID.HasValue && View3D.s_oRemoteIDDict.ContainsKey(this.m_sInternalName))
				{
					this.m_iRemoteID = View3D.s_oRemoteIDDict[this.m_sInternalName];
				}
				return this.m_iRemoteID;
			}
			set
			{
				this.m_iRemoteID = value;
				// Publishes the value so other instances with the same internal name see it on
				// their next read.
				View3D.s_oRemoteIDDict[this.m_sInternalName] = this.m_iRemoteID;
			}
		}

		/// <summary>
		/// Returns 0 when no remote ID is known. IsValidRemoteID distinguishes that case from a
		/// real ID of 0.
		/// </summary>
		public int GetRemoteID() => RemoteID.GetValueOrDefault();

		public void SetRemoteID(int pViewID)
		{
			RemoteID = pViewID;
		}

		public bool IsValidRemoteID() => RemoteID.HasValue;

		enum View3DEnum
		{
			None, C2W, U3D
		}

		
		//--------------------------------------------------------------------------------------
		private View3D(Annotation3D pAnnotation3D)
		{
			m_sU3DViewPath = null;
			m_oAnnotation3D = pAnnotation3D;
			m_oCameraToWorld = BBMatrix44.Identity;
			m_sExternalName = null;
			m_sInternalName = PDFUtil.BuildUniqueID();
			m_eView3DType = View3DEnum.None;
			m_fCenterOfOrbitDistance = 0.0f;

			m_oProjection3D = null;

			m_bViewNodeArrayReset = false;

			m_bHasCrossSection3D = false;

			DoMicrostationCheck = false;
		}

		//--------------------------------------------------------------------------------------
		public View3D(Annotation3D pAnnotation3D, string pExternalName)
		{
			m_sU3DViewPath = null;
			m_oAnnotation3D = pAnnotation3D;
			m_oCameraToWorld = BBMatrix44.Identity;
			m_sExternalName = pExternalName;
			m_sInternalName = null;
			m_eView3DType = View3DEnum.None;
			m_fCenterOfOrbitDistance = 0.0f;

			// Creates a perspective view with default sub-objects. The Has flags stay false, so
			// the Build call below writes no BG, RM or LS entries.
			m_oProjection3D = new Projection3D(m_oAnnotation3D, this, Projection3D.ProjectionTypeEnum.Perspective);

			m_oBackground3D = new Background3D(m_oAnnotation3D);

			m_oLighting3D = new Lighting3D(m_oAnnotation3D);

			m_oRenderMode3D = new RenderMode3D(m_oAnnotation3D);

			m_bViewNodeArrayReset = false;

			m_bHasCrossSection3D = false;

			DoMicrostationCheck = false;

			// Build(true) creates a new dictionary and always generates a new internal name.
			Build(true);
		}

		//--------------------------------------------------------------------------------------
		public View3D(Annotation3D pAnnotation3D, BBMatrix44 pCameraToWorld, string pExternalName, float pCenterOfOrbitDistance, Projection3D pProjection3D, BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
		{
			m_sU3DViewPath = null;
			m_oAnnotation3D = pAnnotation3D;
			m_oCameraToWorld = pCameraToWorld;
			m_sExternalName = pExternalName;
			m_sInternalName = null;
			// Fixed C2W-mode view. The Has flags for background, lighting and render mode are
			// forced on, so Build writes all three sub-dictionaries.
			m_eView3DType = View3DEnum.C2W;
			m_fCenterOfOrbitDistance = pCenterOfOrbitDistance;

			m_bHasProjection3D = (pProjection3D != null);
			m_oProjection3D = pProjection3D;
			// The projection is linked back to this view before Build asks it for its dictionary.
			m_oProjection3D?.SetView(this);

			m_bHasBackground3D = true;
			m_oBackground3D = new Background3D(m_oAnnotation3D);
			m_oBackground3D.Color = pBackground;

			m_bHasLighting3D = true;
			m_oLighting3D = new Lighting3D(m_oAnnotation3D);
			m_oLighting3D.LightingType = pLighting;

			m_bHasRenderMode3D = true;
			m_oRenderMode3D = new RenderMode3D(m_oAnnotation3D);
			m_oRenderMode3D.RenderModeType = pRenderMode;

			m_bViewNodeArrayReset = false;

			m_bHasCrossSection3D = false;

			DoMicrostationCheck = false;

			Build(true);
		}

		//--------------------------------------------------------------------------------------
		public View3D(Annotation3D pAnnotation3D, BBMatrix44 pCameraToWorld, string pExternalName, string pInternalName, float pCenterOfOrbitDistance, Projection3D pProjection3D, 
			BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode, List<CrossSection3D> pCrossSections, Dictionary<string, ViewNode3D> pViewNodeDict)
		{
			m_sU3DViewPath = null;
			m_oAnnotation3D = pAnnotation3D;
			m_oCameraToWorld = pCameraToWorld;
			m_sExternalName = pExternalName;
			m_sInternalName = pInternalName;
			m_eView3DType = View3DEnum.C2W;
			m_fCenterOfOrbitDistance = pCenterOfOrbitDistance;

			m_bHasProjection3D = (pProjection3D != null);
			m_oProjection3D = pProjection3D;
			m_oProjection3D?.SetView(this);

			m_bHasBackground3D = true;
			m_oBackground3D = new Background3D(m_oAnnotation3D);
			m_oBackground3D.Color = pBackground;

			m_bHasLighting3D = true;
			m_oLighting3D = new Lighting3D(m_oAnnotation3D);
			m_oLighting3D.LightingType = pLighting;

			m_bHasRenderMode3D = true;
			m_oRenderMode3D = new RenderMode3D(m_oAnnotation3D);
			m_oRenderMode3D.RenderModeType = pRenderMode;

			// The dictionary is kept by reference. An empty or null one counts as having no nodes,
			// so Build writes an empty NA array.
			m_oViewNodeDict = pViewNodeDict;
			m_bHasViewNodes = m_oViewNodeDict != null && m_oViewNodeDict.Count > 0;
			m_bViewNodeArrayReset = true;

			// Default empty list with capacity 6. It is replaced by pCrossSections only when that
			// list has entries, and the flag is assigned inside the condition.
			m_oCrossSectionList = new List<CrossSection3D>(6);
			if (m_bHasCrossSection3D = (pCrossSections != null && pCrossSections.Count > 0))
			{
				m_oCrossSectionList = pCrossSections;
			}

			DoMicrostationCheck = false;

			// A null internal name means a new view: Build(true) generates a name. Otherwise a
			// fresh dictionary is built with Build(false), which keeps the given name.
			if (pInternalName == null)
			{
				Build(true);
			}
			else
			{
				m_oDict = new PDFDictionary();
				Build(false);
			}
		}

		//--------------------------------------------------------------------------------------
		/// <summary>
		/// Create from a U3D, fills in as best it can, no add.
		/// </summary>
		public View3D(Annotation3D pAnnotation3D, U3DBlockViewNode pViewNode)
			: this(pAnnotation3D)
		{
			// Some assignments repeat what the chained private constructor set. The internal name
			// comes from the U3D node and replaces the generated one.
			m_sU3DViewPath = null;
			m_oAnnotation3D = pAnnotation3D;
			m_oCameraToWorld = BBMatrix44.Identity;
			m_sExternalName = null;
			m_sInternalName = pViewNode.Name;
			m_eView3DType = View3DEnum.U3D;
			// Takes the first parent's matrix and inverts it. It then applies a yaw of pi (a half
			// turn about the vertical axis) and undoes a negative scale by flipping X.
			// CheckViewU3DPath applies the same steps.
			m_oCameraToWorld = pViewNode.ParentNodes[0].Matrix;
			m_oCameraToWorld.Invert();
			m_oCameraToWorld *= BBMatrix44.RotationYawPitchRoll((float)System.Math.PI, 0.0, 0.0);
			if (MatrixUtil.NegativelyScaled(m_oCameraToWorld))
			{
				m_oCameraToWorld *= BBMatrix44.Scaling(-1, 1, 1);
			}
			m_bHasProjection3D = true;
			m_oProjection3D = new Projection3D(pAnnotation3D, this, pViewNode);

			m_bHasBackground3D = false;
			m_bHasLighting3D = false;
			m_bHasRenderMode3D = false;
			m_bHasViewNodes = false;

			m_oBackground3D = new Background3D(m_oAnnotation3D);
			m_oLighting3D = new Lighting3D(m_oAnnotation3D);
			m_oRenderMode3D = new RenderMode3D(m_oAnnotation3D);

			// Any cached markup indicator position belonged to the old camera, so it must be
			// recomputed.
			ResetIndicatorPosition();
		}

		//--------------------------------------------------------------------------------------
		internal View3D(Annotation3D pAnnotation3D, PDFDictionary pDict)
			: this(pAnnotation3D)
		{
			m_oDict = pDict;
			Parse(pDict);

			// For remote documents the cached remote ID for the parsed internal name is restored.
			// TryGetValue leaves m_iRemoteID null when the name is unknown.
			if (m_oAnnotation3D.Document.IsRemote)
			{
				s_oRemoteIDDict.TryGetValue(m_sInternalName, out m_iRemoteID);
			}

			// Only views parsed from an existing dictionary set this flag.
			DoMicrostationCheck = true;
		}

		//--------------------------------------------------------------------------------------
		public static View3D CreateFromDictString(Annotation3D pAnnotation3D, string pDictData)
		{
			// Parses the text into a dictionary and hands it to the internal parsing constructor.
			return new View3D(pAnnotation3D, new PDFDictionary(new PDFBlockStream(pDictData)));
		}

		//--------------------------------------------------------------------------------------
		public View3D(Annotation3D pAnnotation3D, int? pRemoteID, string pStrDict)
			: this(pAnnotation3D)
		{
			// The cast yields null when the text is not a dictionary. Parse then returns at once
			// and the generated defaults remain.
			m_oDict = PDFObject.ParseData(pStrDict) as PDFDictionary;
			Parse(m_oDict);

			// Set only if not set already
			if (!RemoteID.HasValue && pRemoteID.HasValue)
				RemoteID = pRemoteID;
		}

		//--------------------------------------------------------------------------------------
		internal bool CheckPtr(PDFXRefPtr pPDFXRefPtr)
		{
			// False when this view has no dictionary or its dictionary has no cross-reference
			// pointer.
			return PDFXRefPtr != null && PDFXRefPtr.Equals(pPDFXRefPtr);
		}

		//--------------------------------------------------------------------------------------
		public string GetDataStudio()
		{
			// Rebuilds with pAdd true before serialising, which discards the old dictionary and
			// gives the view a new internal name. GetDataExport serialises the current dictionary
			// unchanged.
			Build(true);

			// Flattens the dictionary against the annotation's document and returns the PDF text.
			return PDFDictionary.CopyFlatten(m_oAnnotation3D.Document, m_oDict).ToPDFString();
		}
		//--------------------------------------------------------------------------------------
		public string GetDataExport()
		{
			return PDFDictionary.CopyFlatten(m_oAnnotation3D.Document, m_oDict).ToPDFString();
		}

		//--------------------------------------------------------------------------------------
		private void Parse(PDFDictionary pDict)
		{
			// Passing a null dictionary would indicate it was new, and we should not parse it.
			// the object also needs to not be null
			if (pDict != null && pDict.Count > 0 && m_oAnnotation3D != null)
			{
				var subdoc = m_oAnnotation3D.Document;
				if (subdoc == null)
				{
					return;
				}
				//Type value should be 3DView - we don't need to check it

				// External Name
				PDFString lPDFString = subdoc.GetXRefItem(pDict[KEY_XN]) as PDFString;
				if (lPDFString != null)
				{
					PDFTextString lTextString = new PDFTextString(lPDFString);
					m_sExternalName = lTextString.Value;
				}
				else
				{
					m_sExternalName = Resources.StrDefault;
				}

				// Internal Name
				lPDFString = subdoc.GetXRefItem(pDict[KEY_IN]) as PDFString;
				if (lPDFString != null)
				{
					PDFTextString lTextString = new PDFTextString(lPDFString);
					m_sInternalName = lTextString.Value;
				}
				else
				{
					// A view with no IN entry gets a new unique name, so two parses of the same
					// dictionary yield different internal names and different remote ID cache
					// keys.
					m_sInternalName = PDFUtil.BuildUniqueID();
				}

				// Must have a C2W entry when the MS value is M, or a U3DPath entry when the MS value 
				// is U3D for Acrobat to open the file. The other cases may not work properly if it is not present.
				PDFName lModeName = subdoc.GetXRefItem(pDict[KEY_MS]) as PDFName;
				if (lModeName != null)
				{
					switch (lModeName.Value)
					{
						case VALUE_MS_M:
							m_eView3DType = View3DEnum.C2W;
							break;
						case VALUE_MS_U3D:
							m_eView3DType = View3DEnum.U3D;
							break;
						default:
							break;
					}
				}

				PDFNumber lCenterO = null;

				// Mode Specific
				switch (m_eView3DType)
				{
					case View3DEnum.C2W:

						PDFArray lMath = subdoc.GetXRefItem(pDict[KEY_C2W]) as PDFArray;
						if (lMath != null)
						{
							// Starting from Identity keeps the fourth column at 0,0,0,1. For
							// example, the array 1 0 0 0 1 0 0 0 1 0 0 -10 yields Identity with
							// M43 = -10.
							m_oCameraToWorld = BBMatrix44.Identity;
							m_oCameraToWorld.M11 = (lMath[0] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M12 = (lMath[1] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M13 = (lMath[2] as PDFNumber).ValueFloat;

							m_oCameraToWorld.M21 = (lMath[3] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M22 = (lMath[4] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M23 = (lMath[5] as PDFNumber).ValueFloat;

							m_oCameraToWorld.M31 = (lMath[6] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M32 = (lMath[7] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M33 = (lMath[8] as PDFNumber).ValueFloat;

							m_oCameraToWorld.M41 = (lMath[9] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M42 = (lMath[10] as PDFNumber).ValueFloat;
							m_oCameraToWorld.M43 = (lMath[11] as PDFNumber).ValueFloat;
						}
						// The inversion runs even when C2W is absent. In that case it inverts the
						// Identity set by the private constructor, which leaves it unchanged.
						m_oCameraToWorld.Invert();
						if (MatrixUtil.NegativelyScaled(m_oCameraToWorld))
						{
							m_oCameraToWorld *= BBMatrix44.Scaling(-1, 1, 1);
						}

						lCenterO = subdoc.GetXRefItem(pDict[KEY_CO]) as PDFNumber;
						break;
					// None mode falls through here too, so a dictionary without a usable MS entry
					// is read as a U3D view.
					case View3DEnum.U3D:
					default:
						//Microstation only lists 1 item.
						PDFObject pPDFObject = subdoc.GetXRefItem(pDict[KEY_U3DPATH]);
						string lConstruct = "";
						if ((pPDFObject) is PDFArray)
						{
							PDFArray pPDFArray = pPDFObject as PDFArray;
							for (int ii = 0; ii < pPDFArray.Length; ii++)
							{
								PDFString pPDFString = subdoc.GetXRefItem(pPDFArray[ii]) as PDFString;
								if (pPDFString != null)
								{
									// Each part gets a leading backslash, so the array A, B gives
									// the path \A\B. GetViewCameraToWorld later uses only the last
									// segment, B.
									lConstruct += "\\" + pPDFString.Value;
								}
							}
						}
						else if ((pPDFObject) is PDFString)
						{
							PDFTextString lTextString = new PDFTextString(pPDFObject as PDFString);
							lConstruct += "\\" + lTextString.Value;
						}

						// With no path entry, the external name becomes the path. The value
						// Default is replaced by DefaultView because that is the node name used in
						// the U3D data.
						if (string.IsNullOrEmpty(lConstruct))
						{
							lConstruct = m_sExternalName;
							if (lConstruct == "Default")
							{
								//DefaultView is the secondary string used by Microstation, 3D Reviewer will rename default to DefaultView
								//based on how the original lConstruct is built, it removes the first character so this extra check is used.
								lConstruct = "DefaultView";
							}
						}

						m_sU3DViewPath = lConstruct;
						// The real camera is only known once CheckViewU3DPath resolves
						// m_sU3DViewPath against a U3D file.
						m_oCameraToWorld = BBMatrix44.Identity;
						lCenterO = subdoc.GetXRefItem(pDict[KEY_CO]) as PDFNumber;
						break;
				}

				if (lCenterO != null)
				{
					m_fCenterOfOrbitDistance = lCenterO.ValueFloat;
				}

				//Projection Dictionary
				PDFDictionary pProjectionDictionary = subdoc.GetXRefItem(pDict[KEY_P]) as PDFDictionary;
				m_bHasProjection3D = (pProjectionDictionary != null);
				// The projection is always created, even from a null dictionary. The Has flag
				// records whether one was present. The same pattern holds for background, render
				// mode and lighting.
				m_oProjection3D = new Projection3D(m_oAnnotation3D, this, pProjectionDictionary);

				//Node Stream
				PDFStream pNodeStream = subdoc.GetXRefItem(pDict[KEY_O]) as PDFStream;

				//Background Dictionary
				PDFDictionary pBackgroundDictionary = subdoc.GetXRefItem(pDict[KEY_BG]) as PDFDictionary;
				m_bHasBackground3D = (pBackgroundDictionary != null);
				m_oBackground3D = new Background3D(m_oAnnotation3D, pBackgroundDictionary);

				//Rendermode Dictionary
				PDFDictionary pRenderModeDictionary = subdoc.GetXRefItem(pDict[KEY_RM]) as PDFDictionary;
				m_bHasRenderMode3D = pRenderModeDictionary != null;
				m_oRenderMode3D = new RenderMode3D(m_oAnnotation3D, pRenderModeDictionary);

				//Light Dictionary
				PDFDictionary pLightDictionary = subdoc.GetXRefItem(pDict[KEY_LS]) as PDFDictionary;
				m_bHasLighting3D = pLightDictionary != null;
				m_oLighting3D = new Lighting3D(m_oAnnotation3D, pLightDictionary);

				//Cross Section of STLs
				PDFArray lSectionArray = subdoc.GetXRefItem(pDict[KEY_SA]) as PDFArray;
				if (m_bHasCrossSection3D = (lSectionArray != null))
				{
					m_oCrossSectionList = new List<CrossSection3D>(lSectionArray.Length);
					foreach (PDFObject lObject in lSectionArray)
					{
						PDFDictionary lSection = subdoc.GetXRefItem(lObject) as PDFDictionary;
						// Each section gets its position in the list as an index. Entries that are
						// not dictionaries are still passed on as null.
						m_oCrossSectionList.Add(new CrossSection3D(subdoc, lSection, m_oCrossSectionList.Count));
					}
				}

				//Nodes
				PDFArray lNodeArray = subdoc.GetXRefItem(pDict[KEY_NA]) as PDFArray;
				if (m_bHasViewNodes = (lNodeArray != null))
				{
					m_oViewNodeDict = new Dictionary<string, ViewNode3D>();
					foreach (PDFObject lObj in lNodeArray)
					{
						PDFDictionary lDict = subdoc.GetXRefItem(lObj) as PDFDictionary;
						if (lDict != null)
						{
							ViewNode3D lNode = ViewNode3D.Create(m_oAnnotation3D, lDict);
							if (lNode != null)
							{
								// Nodes are keyed by name, so a later node with a duplicate name
								// replaces the earlier one. Entries that are not dictionaries, and
								// nodes that Create rejects, are skipped.
								m_oViewNodeDict[lNode.Name] = lNode;
							}
						}
					}

					PDFBool lReset = subdoc.GetXRefItem(pDict[KEY_NR]) as PDFBool;
					if (lReset != null)
					{
						m_bViewNodeArrayReset = lReset.Value;
					}
				}
			}
		}

		//--------------------------------------------------------------------------------------
		public void CheckViewU3DPath(U3DFile pU3DFile)
		{
			if (!String.IsNullOrEmpty(m_sU3DViewPath))
			{
				// Only the last backslash-separated segment of the path is used. An unmatched name
				// yields Identity, so the view then looks along the default orientation after the
				// half-turn yaw.
				m_oCameraToWorld = GetViewCameraToWorld(pU3DFile, m_sU3DViewPath);
				m_oCameraToWorld.Invert();
				m_oCameraToWorld *= BBMatrix44.RotationYawPitchRoll((float)System.Math.PI, 0.0, 0.0);
				if (MatrixUtil.NegativelyScaled(m_oCameraToWorld))
				{
					m_oCameraToWorld *= BBMatrix44.Scaling(-1, 1, 1);
				}

				// Clearing the path makes later calls do nothing, so the file is consulted only
				// once per parse.
				m_sU3DViewPath = null;

				ResetIndicatorPosition();
			}
		}

		//--------------------------------------------------------------------------------------
		internal BBMatrix44 GetViewCameraToWorld(U3DFile pFile, string pName)
		{
			// Splitting always yields at least one element, so the last element is taken. The
			// leading backslash from Parse produces an empty first segment, which is ignored.
			string[] pPaths = pName.Split('\\');
			int index = 1;
			if (pPaths != null && pPaths.Length > 0)
			{
				try
				{
					U3DBlockViewNode pViewNode = pFile.ViewNodePalette[pPaths[pPaths.Length - index]];
					if (pViewNode != null)
					{
						return pViewNode.ParentNodes[0].Matrix;
					}
				}
				catch (Exception pEx)
				{
					// A failed palette lookup is reported and the method falls back to Identity
					// instead of throwing.
					PDFUtil.Report.Err(pEx);
				}
			}
			return BBMatrix44.Identity;
		}


		//--------------------------------------------------------------------------------------
		internal void Report()
		{
			PDFUtil.Report.Msg(VALUE_TYPE, MatrixUtil.ToStringScaleAngles(m_oCameraToWorld));
		}

		public Annotation3D Annotation3D => m_oAnnotation3D;

		//--------------------------------------------------------------------------------------
		public string GetCopyData()
		{
			// Serialises the dictionary as it stands without rebuilding it.
			return m_oDict.ToString();
		}

		internal PDFDictionary Dict => m_oDict;

		public int? ID
		{
			get
			{
				PDFXRefPtr p = PDFXRefPtr;
				// The cross-reference index of the dictionary, or null when the view has not been
				// stored as an indirect object.
				return (p != null) ? (int?)p.Index : null;
			}
		}

		internal PDFXRefPtr PDFXRefPtr
		{
			get
			{
				return m_oDict != null ? m_oDict.PDFXRefPtr : null;
			}
		}

		//--------------------------------------------------------------------------------------
		internal bool BuildName()
		{
			// Rewrites only the Type, XN and IN entries, marking the dictionary for editing first.
			// It returns false when there is no annotation, dictionary or document.
			if (m_oAnnotation3D != null && m_oDict != null)
			{

				if (m_oAnnotation3D.Document == null)
				{
					return false;
				}
				m_oAnnotation3D.Document.Edit(m_oDict.PDFXRefPtrRoot);

				m_oDict[KEY_TYPE] = new PDFName(VALUE_TYPE, false);

				var lTextString = new PDFTextString(m_sExternalName);
				m_oDict[KEY_XN] = lTextString.Encode();

				// A missing internal name is generated here, so a true result always leaves a
				// non-empty IN entry.
				if (string.IsNullOrEmpty(m_sInternalName))
				{
					m_sInternalName = PDFUtil.BuildUniqueID();
				}

				var lTextString1 = new PDFTextString(m_sInternalName);
				m_oDict[KEY_IN] = lTextString1.Encode();

				return true;
			}
			return false;
		}

		//--------------------------------------------------------------------------------------
		public void Add()
		{
			Build(true);
		}

		//--------------------------------------------------------------------------------------
		internal PDFDictionary Build(bool pAdd)
		{
			if (pAdd)
			{
				m_oDict = null;
			}

			if (m_oAnnotation3D != null)
			{
				if (pAdd || m_oDict == null)
				{
					m_oDict = new PDFDictionary();
					if (pAdd)
					{
						m_sInternalName = PDFUtil.BuildUniqueID();
					}
				}
				else
				{
					// Marking the root pointer for editing before any entries change records the
					// dictionary as modified in the document.
					m_oAnnotation3D.Document?.Edit(m_oDict.PDFXRefPtrRoot);
				}

				if (m_oAnnotation3D.Document == null)
				{
					return null;
				}

				PDFDictionary lTempDict = null;

				//Projection Dictionary
				if (m_oProjection3D != null)
				{
					lTempDict = m_oProjection3D.BuildNew();
					if (lTempDict != null)
					{
						m_oDict["P"] = lTempDict;
					}
				}

				m_oDict[KEY_TYPE] = new PDFName(VALUE_TYPE, false);

				if (m_sExternalName == null)
				{
					m_sExternalName = "";
				}
				var lTextString = new PDFTextString(m_sExternalName);
				m_oDict[KEY_XN] = lTextString.Encode();

				if (string.IsNullOrEmpty(m_sInternalName))
				{
					m_sInternalName = PDFUtil.BuildUniqueID();
				}
				var lTextString1 = new PDFTextString(m_sInternalName);
				m_oDict[KEY_IN] = lTextString1.Encode();

				// Every build switches the view to C2W mode. A parsed U3D view is therefore
				// written back as an explicit matrix taken from the current camera.
				m_eView3DType = View3DEnum.C2W;
				m_oDict[KEY_MS] = new PDFName(VALUE_MS_M, false);
				// The field is a copy of the struct, so inverting it leaves m_oCameraToWorld as it
				// is. Writing the inverse restores the C2W form that Parse inverted on reading.
				BBMatrix44 lInverted = m_oCameraToWorld;
				lInverted.Invert();
				{
					var lMath = new PDFArray();
					lMath.Add(new PDFNumberFloat(lInverted.M11));
					lMath.Add(new PDFNumberFloat(lInverted.M12));
					lMath.Add(new PDFNumberFloat(lInverted.M13));
					lMath.Add(new PDFNumberFloat(lInverted.M21));
					lMath.Add(new PDFNumberFloat(lInverted.M22));
					lMath.Add(new PDFNumberFloat(lInverted.M23));
					lMath.Add(new PDFNumberFloat(lInverted.M31));
					lMath.Add(new PDFNumberFloat(lInverted.M32));
					lMath.Add(new PDFNumberFloat(lInverted.M33));
					lMath.Add(new PDFNumberFloat(lInverted.M41));
					lMath.Add(new PDFNumberFloat(lInverted.M42));
					lMath.Add(new PDFNumberFloat(lInverted.M43));
					m_oDict[KEY_C2W] = lMath;
				}
				m_oDict[KEY_CO] = new PDFNumberFloat(m_fCenterOfOrbitDistance);

				//Background Dictionary
				if (m_bHasBackground3D)
				{
					lTempDict = m_oBackground3D.BuildNew();
					if (lTempDict != null)
					{
						m_oDict[KEY_BG] = lTempDict;
					}
				}

				//Rendermode Dictionary
				if (m_bHasRenderMode3D)
				{
					lTempDict = m_oRenderMode3D.BuildNew();
					if (lTempDict != null)
					{
						m_oDict[KEY_RM] = lTempDict;
					}
				}

				//Light Dictionary
				if (m_bHasLighting3D)
				{
					lTempDict = m_oLighting3D.BuildNew();
					if (lTempDict != null)
					{
						m_oDict[KEY_LS] = lTempDict;
					}
				}

				//Cross Section Dictionarys
				PDFArray lSectionArray;
				if (m_bHasCrossSection3D)
				{
					lSectionArray = new PDFArray();
					foreach (CrossSection3D lItem in m_oCrossSectionList)
					{
						lTempDict = lItem.BuildNew();
						if (lTempDict != null)
						{
							lSectionArray.Add(lTempDict);
						}
					}
					m_oDict[KEY_SA] = lSectionArray;
				}
				else if (m_oDict.ContainsKey(KEY_SA))
				{
					m_oDict.Remove(KEY_SA);
				}
				
				//Nodes
				PDFArray lNodeArray = new PDFArray();
				if (m_bHasViewNodes)
				{
					foreach (var s in m_oViewNodeDict)
					{
						lNodeArray.Add(s.Value.BuildNew());
					}
				}
				m_oDict[KEY_NA] = lNodeArray;
				m_oDict[KEY_NR] = new PDFBool(true); //Node Reset
			}

			return m_oDict;
		}

		public string ExternalName
		{
			get { return m_sExternalName; }
			set { m_sExternalName = value; }
		}

		public string InternalName => m_sInternalName;
		
		public BBColor BackgroundColor
		{
			get { return m_oBackground3D.Color; }
			set { m_oBackground3D.Color = value; }
		}

		public BBColor BackgroundColorForClear
		{
			get 
			{
				// A transparent annotation background overrides the view's own colour for
				// clearing.
				return m_oAnnotation3D.TranparentBackground ? BBColor.Transparent : m_oBackground3D.Color;
			}
		}

		public bool BackgroundExtenedArea => m_oBackground3D.ExtendedArea;

		public Projection3D Projection3D => m_oProjection3D;

		public Lighting3D Lighting => m_oLighting3D;

		public RenderMode3D RenderMode => m_oRenderMode3D;
		
		public BBMatrix44 CameraView => m_oCameraToWorld;

		public float CenterOfOrbitDistance => m_fCenterOfOrbitDistance;

		/// <summary>
		/// Forwards to the projection without a null check. Views built with a null projection must
		/// not use this property, or ProjectionClipNear, ProjectionClipFar and FieldOfViewDegrees.
		/// </summary>
		public float OrthoginalScale => m_oProjection3D.OrthographicBindingScale;

		public bool HasBackground3D
		{
			get { return m_bHasBackground3D; }
			set { m_bHasBackground3D = value; }
		}

		public bool HasCrossSection
		{
			get { return m_bHasCrossSection3D; }
			set { m_bHasCrossSection3D = value; }
		}

		public bool HasLighting
		{
			get { return m_bHasLighting3D; }
			set { m_bHasLighting3D = value; }
		}

		public bool HasProjection
		{
			get { return m_bHasProjection3D; }
			set { m_bHasProjection3D = value; }
		}

		public bool HasRenderMode
		{
			get { return m_bHasRenderMode3D; }
			set { m_bHasRenderMode3D = value; }
		}

		public bool HasViewNodes
		{
			get { return m_bHasViewNodes; }
			set { m_bHasViewNodes = value; }
		}

		public bool HasViewArrayReset
		{
			get { return m_bViewNodeArrayReset; }
			set
			{
				m_bViewNodeArrayReset = value;
			}
		}

		private bool m_bRemoteAddSuccess;
		public bool RemoteAddSuccess {
			get => m_bRemoteAddSuccess;
			set => m_bRemoteAddSuccess = value;
		}

		public void ResetIndicatorPosition()
		{
			m_bMarkupIndicatorPositionSet = false;
		}

		public void UpdateCenter()
		{
			// Computed once per camera. Call ResetIndicatorPosition after the camera matrix
			// changes.
			if (!m_bMarkupIndicatorPositionSet)
			{

				BBMatrix44 tempInvert = m_oCameraToWorld;
				tempInvert.Invert();

				// Twice the preference size, truncated to an integer first, is compared with a
				// tenth of the orbit distance. For example, size 5 gives 10, and distance 50 gives
				// 5, so the offset is 5.
				float finalSize = (int)APreferences.Keg.Annotation3DMarkupIndicatorSize * 2f;

				float checkSize = m_fCenterOfOrbitDistance * 0.1f;

				float offsetDistance = Math.Min(finalSize, checkSize);

				// The point lies on the camera's Z axis, offset by that much from the orbit
				// centre, and is mapped to world space by the inverted matrix. With the numbers
				// above it sits at z = 45.
				m_oMarkupIndicatorPosition = BBVector3.TransformCoordinate(new BBVector3(0.0, 0.0, m_fCenterOfOrbitDistance - offsetDistance), ref tempInvert);
				m_bMarkupIndicatorPositionSet = true;
			}
		}

		public float FieldOfViewDegrees
		{
			get { return m_oProjection3D.FieldOfViewDegrees; }
			set { m_oProjection3D.FieldOfViewDegrees = value; }
		}

		internal PDFXRefPtr CovertViewToPtr()
		{
			// A dictionary is only registered with the document when it has no pointer yet, so
			// repeated calls return the same pointer. Without a dictionary the result is null.
			if (m_oDict != null && m_oDict.PDFXRefPtr == null)
			{
				m_oAnnotation3D.Document.AddRemote(m_oDict);
			}
			return PDFXRefPtr;
		}

		public bool HasMarkups()
		{
			// Returns true at the first markup annotation on the page, including remote ones, that
			// reports being in this view. It returns false when the page has none.
			IEnumerable<Annotation> lAnnots = m_oAnnotation3D.Page.Annotations.AnnotationsWithRemote;
			if (lAnnots != null)
			{
				foreach (Annotation lAnnot in lAnnots)
				{
					if (lAnnot is AnnotationMarkup && (lAnnot as AnnotationMarkup).InAnnotation3DViewByID(m_oAnnotation3D, this))
					{
						return true;
					}
				}
			}
			return false;
		}

		//--------------------------------------------------------------------------------------
		public bool CheckName(string pName)
		{
			// Matches either name, so an external name that equals another view's internal name
			// can match both views.
			return (m_sInternalName == pName || m_sExternalName == pName);
		}

		internal void ExportComments(XmlWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteElementString("ID", m_oAnnotation3D.ID.ToString());
			// The export text is taken without a rebuild, then compressed and written as hex. The
			// ID element holds the annotation's ID, not this view's.
			pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(GetDataExport()));
		}

		public void SetRenderParameters(BBColor pBackground, Lighting3D.Lighting3DEnum pLighting, RenderMode3D.RenderModeEnum pRenderMode)
		{
			// Each sub-dictionary is rebuilt and written directly, whatever the Has flags say.
			// m_oDict must already exist.
			m_oBackground3D.Color = pBackground;
			m_oDict[KEY_BG] = m_oBackground3D.BuildNew();

			m_oLighting3D.LightingType = pLighting;
			m_oDict[KEY_LS] = m_oLighting3D.BuildNew();

			m_oRenderMode3D.RenderModeType = pRenderMode;
			m_oDict[KEY_RM] = m_oRenderMode3D.BuildNew();
		}

		public void SetCenterOfOrbitDistance(float pCenterOfOrbitDistance)
		{
			m_fCenterOfOrbitDistance = pCenterOfOrbitDistance;
			// Rebuilds in place, keeping the internal name and refreshing the CO entry along with
			// every other entry.
			Build(false);
		}
	}
}
