/*
 * Keeps one 3D annotation's model and draws it into any number of renderers. The first renderer to
 * load builds the part tree from the annotation's U3D or PRC stream together with shared helper
 * geometry: loading text, orientation axes, orbit-centre cross and markup sphere. Later renderers
 * are only attached to those existing nodes. LoadParts and ReleaseGraphics share one lock. Each
 * Render call steps the animation engine into the shared RenderState3D, then draws parts, any
 * cross section and the overlays. Releasing the last renderer snapshots the view, so that the next
 * load can restore it.
 */
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics3D.Animation;
using DradeZa.PDFGraphics3D.PRC;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.PDFGraphics3DWin.RSharpDX;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.Util._3D;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DradeZa.PDFGraphics3D.Scene
{
	public sealed class Scene3D : IDisposable
	{
		/// <summary>
		/// Relative tolerance used by GetImageStatic when it looks for an existing renderer of
		/// about the requested size. For a renderer 400 wide, a request matches when 380 &lt; w
		/// &lt; 420, that is 0.95 × 400 and 1.05 × 400.
		/// </summary>
		private static readonly float MARGIN_OF_ERROR = 0.05f;

		/// <summary>
		/// Set by ReleaseGraphics when the last renderer goes, from a view built over all groups.
		/// The next fresh build in LoadParts loads it and then clears it. SetAsCurrentView also
		/// clears it, so an explicit view choice wins over the snapshot.
		/// </summary>
		private View3D m_oUnloadedView;
		private Annotation3D m_oAnnotation3D;
		private AnimationEngine m_oAnimationEngine;

		/// <summary>
		/// Every renderer registered through AddRenderer. Loops go through RenderersCopy, so
		/// ReleaseGraphics can remove entries from this set while a caller is still iterating.
		/// </summary>
		private HashSet<A3DRenderer> m_oRenderers;

		/// <summary>
		/// Off-screen renderer that GetImageStatic creates when no registered renderer is close to
		/// the requested size. It is disposed when it is released, when it leaves the Ready state,
		/// or by ClearScene.
		/// </summary>
		private SharpDXTextureRenderer _cachedRenderer;
		/// <summary>
		/// Markup sphere size at its last build. OnPreferencesUpdated compares the preference
		/// against it, so the sphere is rebuilt only when that size actually changes.
		/// </summary>
		private int _cachedMarkupIndicatorSize;

		/// <summary>
		/// Serialises LoadParts and ReleaseGraphics. LoadParts calls ReleaseGraphics while it
		/// already holds this lock, which works because a C# lock can be re-entered by the same
		/// thread.
		/// </summary>
		private readonly object _partsLoadSyncRoot = new object();
		private readonly IAnalytics _analytics = UtilitiesFactory.Worker.GetAnalytics();

		private U3DFileEditor _editor;
		public U3DFileEditor Editor => this._editor;

		/// <summary>
		/// An editor is only produced by the U3D build path, so PRC scenes and scenes not yet built
		/// report read-only.
		/// </summary>
		public bool IsReadOnly => this.Editor == null;

		private SceneData _sceneData;

		public SceneData SceneData => this._sceneData;

		/// <summary>
		/// Helper nodes shared by all renderers: each later renderer joins them through
		/// InitRenderer instead of getting a copy. ReleaseGraphics detaches a renderer from each of
		/// them.
		/// </summary>
		private SceneNode _partOrbitCenterIndicator = null;
		private SceneNode _partUCS = null;
		private SceneNode _partMarkupIndicator = null;
		private SceneNode _partLoading = null;

		#region FileViewInfo

		/// <summary>
		/// Filled with one entry per view node of the U3D file during BuildParts; it stays null for
		/// PRC streams and before any build.
		/// </summary>
		private List<View3DData> _view3DDataList;

		public List<View3DData> View3DDataList => this._view3DDataList;

		public bool HasFileViews => this._view3DDataList != null && this._view3DDataList.Count > 0;

		#endregion

		/// <summary>
		/// Passed to the cross-section rebuild in Render as if a transform were in progress;
		/// SetAsCurrentView resets it on every view change.
		/// </summary>
		public bool IsAnimatingParts = false;

		private bool m_bShowMarkups;

		public bool ShowMarkups
		{
			get { return m_bShowMarkups; }
			set { m_bShowMarkups = value; }
		}

		private bool m_bShowRotationCenter;

		public bool ShowRotationCenter
		{
			get { return m_bShowRotationCenter; }
			set { m_bShowRotationCenter = value; }
		}

		public SceneNode PartGroup
		{
			get
			{
				if (this._sceneData != null)
					return this._sceneData.PartTree;

				return null;
			}
		}

		private List<Light3D> m_oArtWorkLights;
		/// <summary>
		/// Each entry pairs a part with its parent's ForceTransparent value from before RenderParts
		/// forced it on. The next RenderParts call restores those values before it decides again,
		/// so the forcing lasts for one frame only.
		/// </summary>
		private HashSet<Tuple<APart3D, bool>> _temporarilyTransparent = new HashSet<Tuple<APart3D, bool>>();

		#region View Projection Changes - used for scene optimization changes

		/// <summary>
		/// Set by OnViewProjectionChanged and consumed by the next Render, which raises
		/// ViewProjectionChangedBetweenFrames while holding the render-state lock and then clears
		/// the flag.
		/// </summary>
		private bool _viewProjectionChangedBetweenFrames;

		public event Action RenderMetaStateChanged;

		public event Action RenderViewProjectionChanged;

		#endregion

		#region Outline Rendering

		/// <summary>
		/// Line parts from the most recent RenderParts. FinalizeOutlineRendering draws them again
		/// after the outline pass, because in outline mode RenderParts skips them.
		/// </summary>
		private List<APart3D> m_oLinePartsList;
		/// <summary>
		/// Set by LoadParts once the part tree exists.
		/// </summary>
		private int m_iDrawablePartCount;

		#endregion

		#region Events

		public event Action<Annotation3D, View3D, bool, bool> ViewSelected;

		public delegate void Handle3DPartSelected(SceneNode pPart, List<SceneNode> pSelectedParts, BBPoint pScreenPoint, BBVector3 pClickedPoint, bool pRightClick);

		public event Handle3DPartSelected PartSelected;

		public event Action PartSelectionCleared;

		public event Action<A3DRenderer> ReleasingGraphics;

		#region Cross Section

		public event Action<SectionPlane, A3DRenderer, SceneNode, CrossSectionManager.CrossSectionType> CrossSectionActivated;

		public event Action<SectionPlane, CrossSectionManager.UpdateType, BBVector3, float> CrossSectionUpdated;

		public event Action<SectionPlane> CrossSectionReset;

		private void OnCrossSectionActivated(SectionPlane pCrossSection, A3DRenderer pRenderer, SceneNode pParts, CrossSectionManager.CrossSectionType pMode)
		{
			this.CrossSectionActivated?.Invoke(pCrossSection, pRenderer, pParts, pMode);
		}

		private void OnCrossSectionUpdated(SectionPlane section, CrossSectionManager.UpdateType type, BBVector3 direction, float magnitude)
		{
			// Listeners see the update first; only then is every renderer asked to redraw.
			this.CrossSectionUpdated?.Invoke(section, type, direction, magnitude);
			InvalidateAll();
		}

		private void OnCrossSectionReset(SectionPlane pCrossSection)
		{
			this.CrossSectionReset?.Invoke(pCrossSection);
		}
		#endregion

		public event Action<SceneNode> PartEdited;

		internal event Action ViewProjectionChangedBetweenFrames;

		#endregion

		public AnimationEngine AnimationEngine
		{
			get { return this.m_oAnimationEngine; }
		}

		private ICommandCenter3D m_oCommandCenter;

		/// <summary>
		/// The host's command centre for this scene (part and cross-section transformers, selection
		/// shapes), made by the factory on first use.
		/// </summary>
		public ICommandCenter3D CommandCenter
		{
			get
			{
				// Created lazily, so TransformingParts stays null until something first asks for
				// the command centre.
				if (this.m_oCommandCenter == null)
				{
					this.m_oCommandCenter = DradeZa.Dependencies.Factory.Worker.CreateCommandCenter3D(this);
				}
				return this.m_oCommandCenter;
			}
		}

		/// <summary>
		/// The parts the command centre's transformer is moving, which projection and fitting keep
		/// in view; null while no command centre exists.
		/// </summary>
		private IEnumerable<SceneNode> TransformingParts => this.m_oCommandCenter?.TransformingParts;

		/// <summary>
		/// Puts every part back to its file position, visibility and overrides; the transformer
		/// and the section follow the new bounds.
		/// </summary>
		public void ResetParts()
		{
			if (this.PartGroup != null)
			{
				this.PartGroup.Reset(true, false);
				this.OnPartsReset();
			}
		}

		public void ResetParts(List<SceneNode> pParts)
		{
			if (pParts != null && this.PartGroup != null)
			{
				foreach (SceneNode part in pParts)
				{
					part.Reset(true, false);
				}
				this.OnPartsReset();
			}
		}

		/// <summary>
		/// Bounds are refreshed accurately first, because the transformer reorientation and the
		/// section snap both read the new WorldBB. The section is then invalidated and every
		/// renderer redrawn.
		/// </summary>
		private void OnPartsReset()
		{
			this.PartGroup.UpdateBB(APart3D.BBUpdateMode.Accurate, false, true);
			this.m_oCommandCenter?.ReorientPartTransformer();
			this.m_oRenderState?.CrossSectionManager?.SnapToMaxOffset(this.PartGroup.WorldBB);
			this.m_oRenderState?.CrossSectionManager?.Invalidate();
			this.InvalidateAll();
		}

		/// <summary>
		/// Hands the render state to every renderer; with pUpdateView the current view is loaded
		/// again first.
		/// </summary>
		public void UpdateCurrentView(bool pUpdateView)
		{
			// The view is reloaded before the loop, so each renderer's UpdateState receives the
			// refreshed state.
			if (pUpdateView && this.m_oRenderState != null)
			{
				this.m_oRenderState.LoadView(this.m_oRenderState.CurrentView);
			}
			foreach (A3DRenderer r in RenderersCopy)
			{
				r.UpdateState(this.m_oRenderState);
			}
			this.InvalidateAll();
		}

		/// <summary>
		/// Without a model the projection is set against an empty bounding box.
		/// </summary>
		public void SetProjectionType(Projection3D.ProjectionTypeEnum pProjectionType)
		{
			// The prior state is saved, as the animated view changes do, before the projection
			// type changes. Listeners are told through RenderMetaStateChanged; no renderer is
			// invalidated here.
			this.m_oRenderState.SavePrevious();
			this.m_oRenderState.Projection.SetProjectionType(this.PartGroup?.WorldBB ?? BBBoundingBox.Empty, pProjectionType);
			this.RenderMetaStateChanged?.Invoke();
		}

		/// <summary>
		/// Fits the whole model rather than a selection.
		/// </summary>
		public void FitModel()
		{
			// A null selection and a null select mesh fit the whole model, while TransformingParts
			// keeps any parts being moved inside the fitted volume.
			this.FitParts(null, null, this.TransformingParts);
		}

		public void CenterPoint(BBVector3 pPoint)
		{
			// The camera is recentred on the point in the render state, then the animation engine
			// carries the view there and every renderer redraws.
			this.m_oRenderState.CenterPoint(pPoint, null, this.TransformingParts);
			this.m_oAnimationEngine.StartViewTransition(false);
			this.InvalidateAll();
		}

		/// <summary>
		/// The plane is centred on the model's bounds, so nothing happens before a model is loaded.
		/// </summary>
		public void EnableSectionPlane(bool pEnable)
		{
			if (this.m_oRenderState?.CrossSectionManager != null && this.PartGroup != null)
			{
				this.m_oRenderState.CrossSectionManager.EnableSectionPlane(this.PartGroup.WorldBB.Center, pEnable);
				this.UpdateProjection(null, this.TransformingParts);
				this.RenderMetaStateChanged?.Invoke();
			}
		}

		/// <summary>
		/// The box is sized to the whole model's bounds.
		/// </summary>
		public void EnableSectionBox(bool pEnable)
		{
			if (this.m_oRenderState?.CrossSectionManager != null && this.PartGroup != null)
			{
				this.m_oRenderState.CrossSectionManager.EnableSectionBox(this.PartGroup.WorldBB, pEnable);
				this.UpdateProjection(null, this.TransformingParts);
				this.RenderMetaStateChanged?.Invoke();
			}
		}

		public void AlignCameraWithCuttingPlane()
		{
			// The render state turns the camera to face the cutting plane, and the animation
			// engine, when present, moves the view there.
			this.m_oRenderState.AlignCameraWithCuttingPlane(null, this.TransformingParts);
			this.m_oAnimationEngine?.StartViewTransition(false);
		}

		/// <summary>
		/// Applies a position string (camera, lighting, render mode, background); true when it
		/// changed anything. With pAnimate the view moves there from the current one. Nothing
		/// happens before a model is loaded.
		/// </summary>
		public bool Apply3DPosition(string p3DPosition, bool pAnimate)
		{
			if (this.m_oRenderState == null || this.PartGroup == null)
			{
				return false;
			}
			// The current state is saved only for an animated change, so that the transition
			// starts from the view on screen.
			if (pAnimate)
			{
				this.m_oRenderState.SavePrevious();
			}
			bool projectionChanged;
			bool lightingChanged;
			bool renderModeChanged;
			bool backgroundChanged;
			// The four out flags report which aspects the position string changed. A lighting
			// change must be pushed to every renderer, which the other three do not need here.
			this.m_oRenderState.Apply3DPosition(p3DPosition, null, this.TransformingParts, out projectionChanged, out lightingChanged, out renderModeChanged, out backgroundChanged);
			if (lightingChanged)
			{
				this.UpdateLighting();
			}
			// An animated change leaves redrawing to the animation engine; otherwise every
			// renderer is invalidated at once.
			if (pAnimate)
			{
				this.m_oAnimationEngine?.StartViewTransition(false);
			}
			else
			{
				this.InvalidateAll();
			}
			// For example, a string that changes only the background returns true, and one that
			// repeats the current camera, lighting, render mode and background returns false.
			return projectionChanged || lightingChanged || renderModeChanged || backgroundChanged;
		}

		public void UpdateLighting()
		{
			// Every registered renderer gets the render state's current lighting mode.
			foreach (A3DRenderer r in RenderersCopy)
			{
				r.UpdateLighting(this.m_oRenderState.LightingMode);
			}
		}

		public void SetLightingMode(Lighting3D.Lighting3DEnum pMode)
		{
			if (this.m_oRenderState != null)
			{
				this.m_oRenderState.LightingMode = pMode;
				this.UpdateLighting();
			}
		}

		public void SetActiveRenderer(A3DRenderer pRenderer)
		{
			if (this.m_oRenderState != null)
			{
				this.m_oRenderState.ActiveRenderer = pRenderer;
			}
		}

		public void SetSelectedRenderer(A3DRenderer pRenderer)
		{
			if (this.m_oRenderState != null)
			{
				this.m_oRenderState.SelectedRenderer = pRenderer;
			}
		}

		public Annotation3D Annotation3D
		{
			get { return this.m_oAnnotation3D; }
		}

		public RenderState3D RenderState
        {
			get { return this.m_oRenderState; }
        }

		private RenderState3D m_oRenderState { get; set; }

		/// <summary>
		/// A new list on every read, so callers may release renderers (removing them from
		/// m_oRenderers) inside their loop without changing the set they are enumerating.
		/// </summary>
		public IEnumerable<A3DRenderer> RenderersCopy => new List<A3DRenderer>(this.m_oRenderers);

		public List<Light3D> ArtWorkLights => this.m_oArtWorkLights;

		public bool IsDisposed { get; private set; }

		private List<Action> _thingsToDoAfterLoad = new List<Action>();
		private object _loadActionSync = new object();

		#region Properties

		public Scene3D(Annotation3D pAnnotation3D)
		{
			this.m_oAnimationEngine = new AnimationEngine(this);
			this.m_oAnnotation3D = pAnnotation3D;
			// The render state is created and its events hooked before any renderer exists. The
			// default view is loaded now, so that LoadParts finds a current view when the first
			// renderer arrives.
			this.m_oRenderState = new RenderState3D(this);
			this.m_oRenderState.MetaStateChanged += OnRenderStateChanged;
			this.m_oRenderState.ViewProjectionChanged += OnRenderViewProjectionChanged;
			this.m_oRenderState.LoadView(this.Annotation3D.DefaultView);
			this.m_oRenderState.CrossSectionManager.CrossSectionActivated += OnCrossSectionActivated;
			this.m_oRenderState.CrossSectionManager.CrossSectionUpdated += OnCrossSectionUpdated;
			this.m_oRenderState.CrossSectionManager.CrossSectionReset += OnCrossSectionReset;
			this._sceneData?.Dispose();
			this._sceneData = null;
			this._partUCS?.Dispose();
			this._partUCS = null;
			this.m_oRenderers = new HashSet<A3DRenderer>();
			this.m_oArtWorkLights = null;
			
			// These subscriptions are removed only on the Dispose(true) path; the finalizer path
			// leaves them in place.
			APreferences.Keg.OnPreferencesUpdated += OnPreferencesUpdated;
			if (this.Annotation3D?.Document?.Documents != null)
				this.Annotation3D.Document.Documents.OnDocClosed += OnDocClosed;
		}

		#endregion

		~Scene3D()
		{
			// The finalizer path still releases renderer graphics and disposes nodes, but it skips
			// event unhooking and animation engine disposal.
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Repeated calls return here; IsDisposed is set only after all teardown below has
			// finished.
			if (this.IsDisposed) return;

			// Graphics are released for each renderer before the nodes and scene data that hold
			// them are disposed.
			foreach (var r in RenderersCopy)
			{
				this.ReleaseGraphics(r, true);
			}

			if (disposing)
			{
				this.m_oRenderState.MetaStateChanged -= OnRenderStateChanged;
				this.m_oRenderState.ViewProjectionChanged -= OnRenderViewProjectionChanged;
				this.m_oRenderState.CrossSectionManager.CrossSectionActivated -= OnCrossSectionActivated;
				this.m_oRenderState.CrossSectionManager.CrossSectionUpdated -= OnCrossSectionUpdated;
				this.m_oRenderState.CrossSectionManager.CrossSectionReset -= OnCrossSectionReset;
				APreferences.Keg.OnPreferencesUpdated -= OnPreferencesUpdated;
				if (this.Annotation3D?.Document?.Documents != null)
					this.Annotation3D.Document.Documents.OnDocClosed -= OnDocClosed;

				this.m_oAnimationEngine?.Dispose();
				this.m_oAnimationEngine = null;
			}

			this._partMarkupIndicator?.Dispose();
			this._partOrbitCenterIndicator?.Dispose();
			this._partLoading?.Dispose();
			this._partUCS?.Dispose();
			// The editor, scene data and render state go last; the render state is nulled, which
			// later null-conditional reads rely on.
			this._editor?.Dispose();
			this._sceneData?.Dispose();
			this._sceneData = null;
			this.m_oRenderState?.Dispose();
			this.m_oRenderState = null;

			IsDisposed = true;
		}

		public void ReleaseGraphics(A3DRenderer pRenderer, bool pRemoveRenderer = true)
		{
			// The whole release runs under the load lock, so a renderer cannot be released halfway
			// through LoadParts on another thread. With pRemoveRenderer false, used by BuildParts
			// before a rebuild, graphics are dropped but the renderer stays registered and the UCS
			// and loading nodes are kept.
			lock (this._partsLoadSyncRoot)
			{
				this.ReleasingGraphics?.Invoke(pRenderer);

				// A count of one means the renderer being removed is the last one. Its view,
				// including all groups, is saved in m_oUnloadedView so that a later load brings
				// the model back as it was.
				if (pRemoveRenderer && this.m_oRenderers.Count == 1)
				{
					if (this.m_oRenderState.CurrentView != null &&
						PartGroup != null)
					{
						this.m_oUnloadedView = this.m_oRenderState.BuildView3D(PartGroup.AllGroups, false);
					}
				}

				this.m_oRenderState?.CrossSectionManager?.ReleaseGraphics();

				if (pRemoveRenderer)
				{
					if (this._partUCS != null)
					{
						this._partUCS.ReleaseGraphics(pRenderer);
						// The UCS node holds its renderers per child part, so it is disposed only
						// once none of its parts is attached to any renderer.
						if (!this._partUCS.AllParts.Any(p => p.Renderers.Any()))
						{
							this._partUCS.Dispose();
							this._partUCS = null;
						}
					}
					if (this._partLoading != null)
					{
						this._partLoading.ReleaseGraphics(pRenderer);
						if (!this._partLoading.Renderers.Any())
						{
							this._partLoading.Dispose();
							this._partLoading = null;
						}
					}
				}
				// These three release the renderer even when it stays registered, but they are
				// never disposed here; LoadParts either attaches a renderer to them again or, on a
				// fresh build, replaces them.
				this._partOrbitCenterIndicator?.ReleaseGraphics(pRenderer);
				this._partMarkupIndicator?.ReleaseGraphics(pRenderer);
				this._sceneData?.ReleaseGraphics(pRenderer);
				if (pRemoveRenderer)
				{
					// Selected and active pointers are cleared so the render state does not keep
					// pointing at a removed renderer; AddRenderer fills empty slots again.
					this.m_oRenderers.Remove(pRenderer);
					if (this.m_oRenderState != null)
					{
						if (this.m_oRenderState.SelectedRenderer == pRenderer)
						{
							this.m_oRenderState.SelectedRenderer = null;
						}
						if (this.m_oRenderState.ActiveRenderer == pRenderer)
						{
							this.m_oRenderState.ActiveRenderer = null;
						}
					}
					// The scene owns the off-screen renderer, so removing it also disposes it.
					if (pRenderer == this._cachedRenderer)
					{
						this._cachedRenderer.Dispose();
						this._cachedRenderer = null;
					}
				}
			}
		}

		private void OnDocClosed(Document pDocument, bool pExiting)
		{
			// Closing the document that owns this annotation disposes the scene; other documents
			// closing are ignored.
			if (pDocument == this.Annotation3D.Document)
				this.Dispose();
		}

		public void OnPreferencesUpdated()
		{
			// Only acts when a markup sphere exists and the size preference differs from the size
			// it was built with.
			if (this._partMarkupIndicator != null && (int)APreferences.Keg.Annotation3DMarkupIndicatorSize != this._cachedMarkupIndicatorSize)
			{
				var cMarkupColor = BBColor.BB_BLUE10;

				BBColor4 cMarkupBill = new BBColor4(cMarkupColor.ToArgb());

				bool markupIndicatorFirstPass = true;
				// The renderer list is captured before the old node is disposed. The first
				// renderer builds the new sphere and the others join it through InitRenderer. With
				// no renderers the old node is kept, but the cached size is still updated.
				List<A3DRenderer> lRenderers = this._partMarkupIndicator.Renderers.ToList();
				foreach (A3DRenderer _3DRenderer in lRenderers)
				{
					if (markupIndicatorFirstPass)
					{
						this._partMarkupIndicator?.Dispose();
						this._partMarkupIndicator = Part3DMesh.CreateSphereShiny(_3DRenderer, "Blue Ball", (int)APreferences.Keg.Annotation3DMarkupIndicatorSize, 32, 32, cMarkupBill).CreateParentNode("Blue Ball", BBMatrix44.Identity);
						markupIndicatorFirstPass = false;
					}
					else
					{
						this._partMarkupIndicator.InitRenderer(_3DRenderer);
					}
				}

				this._cachedMarkupIndicatorSize = (int)APreferences.Keg.Annotation3DMarkupIndicatorSize;

				this.InvalidateAll();
			}
		}

		public Annotation3D.BB3DNavigateType BB3DNavigate
		{
			get
			{
				if (this.m_oAnnotation3D != null)
				{
					return this.m_oAnnotation3D.BB3DNavigate;
				}
				else
				{
					// Spin is the fallback navigation mode when no annotation is attached; setting
					// the mode then does nothing.
					return Annotation3D.BB3DNavigateType.Spin;
				}
			}
			set
			{
				if (this.m_oAnnotation3D != null)
				{
					this.m_oAnnotation3D.BB3DNavigate = value;
				}
			}
		}

		#region Cross Sections
		public bool CrossSectionEnabled
		{
			// Reads false when no cross-section manager exists; setting it then is ignored and
			// raises no event.
			get => this.RenderState?.CrossSectionManager != null && this.RenderState.CrossSectionManager.IsCrossSectionEnabled;
			set
			{
				if (this.RenderState?.CrossSectionManager != null)
				{
					this.RenderState.CrossSectionManager.SetEnabled(value);
					this.RenderMetaStateChanged?.Invoke();
				}
			}
		}
		#endregion
		internal void AddLightArtWork(Light3D pLight)
		{
			// The list is created on first use, so ArtWorkLights stays null while no light has
			// been added.
			if (this.m_oArtWorkLights == null)
			{
				this.m_oArtWorkLights = new List<Light3D>();
			}
			this.m_oArtWorkLights.Add(pLight);
		}

		public void ApplyAnn3DMigration(Annotation3D pAnn3D)
		{
			// The current and previous views are matched by internal and external name against the
			// new annotation's views. A view without a match stays as it is.
			if (this.RenderState.CurrentView != null)
			{
				View3D convert = pAnn3D.FindViewByName(this.RenderState.CurrentView.InternalName, this.RenderState.CurrentView.ExternalName);

				if (convert != null)
				{
					this.RenderState.CurrentView = convert;
				}
			}
			if (this.RenderState.PreviousView != null)
			{
				View3D convert = pAnn3D.FindViewByName(this.RenderState.PreviousView.InternalName, this.RenderState.PreviousView.ExternalName);
				if (convert != null)
				{
					this.RenderState.PreviousView = convert;
				}
			}

			// The scene is transferred between annotations before the field switches to the new
			// one.
			if (this.m_oAnnotation3D != null && pAnn3D != null)
			{
				pAnn3D.TransferScene3D(this.m_oAnnotation3D);
			}
			this.m_oAnnotation3D = pAnn3D;
		}

		public void UpdateRendering(bool pInvalidate)
		{
			// Render-mode pass 1 is refreshed for the part tree in each renderer; redrawing is
			// optional so callers can batch several changes.
			foreach (A3DRenderer r in RenderersCopy)
			{
				r.UpdateRenderModePass1(this.PartGroup, this.RenderState);
			}

			if (pInvalidate)
				this.InvalidateAll();
		}

		public void InvalidateAll()
		{
			foreach (A3DRenderer r in RenderersCopy)
			{
				r.Invalidate();
			}
		}

		internal void AddRenderer(A3DRenderer pRenderer)
		{
			// The first renderer added fills the current, selected and active slots; later
			// renderers fill only slots that are empty. A renderer already in the set is not added
			// twice.
			if (this.m_oRenderState.CurrentRenderer == null)
			{
				this.m_oRenderState.CurrentRenderer = pRenderer;
			}

			if (this.m_oRenderState.SelectedRenderer == null)
			{
				this.m_oRenderState.SelectedRenderer = pRenderer;
			}

			if (this.m_oRenderState.ActiveRenderer == null)
			{
				this.m_oRenderState.ActiveRenderer = pRenderer;
			}

			this.m_oRenderers.Add(pRenderer);
		}

		public bool InitScene(A3DRenderer pRenderer, bool pToBitmap, bool pLoadOnThread)
		{
			try
			{
				// A renderer that was cancelled before it started is refused.
				if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.LoadingCanceled)
					return false;

				if (pLoadOnThread)
				{
					// On a worker thread, the status read below reflects progress at the moment
					// the switch runs, not the final load result. Parsing, Loading and Ready all
					// count as success.
					Task.Run(() => LoadParts(pRenderer, pToBitmap));
				}
				else
				{
					this.LoadParts(pRenderer, pToBitmap);
				}

				switch (pRenderer.LoadStatus)
				{
					case A3DRenderer.Load3DStatus.Parsing3DRIs:
					case A3DRenderer.Load3DStatus.Loading:
					case A3DRenderer.Load3DStatus.Ready:
						return true;
					default:
						return false;
				}
			}
			finally
			{
				// A cancel request seen on the way out is turned into the final Canceled status.
				if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.LoadingCanceled)
					pRenderer.LoadStatus = A3DRenderer.Load3DStatus.Canceled;
			}
		}

		public event Action<U3DFile> U3DFileParsed;

		private void LoadParts(A3DRenderer pRenderer, bool pToBitmap)
		{
			PDFUtil.Report.Debug("loadpartsthread");
			// The whole load holds the parts lock, so loads and releases for different renderers
			// run one after the other.
			lock (this._partsLoadSyncRoot)
			{
				try
				{
					if (pRenderer.Disposed || pRenderer.LoadStatus == A3DRenderer.Load3DStatus.Disposed)
					{
						return;
					}

					pRenderer.LoadStatus = A3DRenderer.Load3DStatus.Loading;

					if (this.m_oRenderState.CurrentView == null)
					{
						this.m_oRenderState.LoadView(this.Annotation3D.DefaultView);
					}

					// A fresh build is needed when there is no scene data or no renderer holds it,
					// as after the last renderer was released or ClearScene ran. Otherwise the new
					// renderer is only attached to the existing parts.
					var isNew = this._sceneData == null || !this._sceneData.Renderers.Any();

					// Renderers that draw to a bitmap get no loading text or axes.
					if (!pToBitmap)
					{
						// loading and fitting message
						this.BuildUCS(pRenderer);
					}

					// The renderer is registered and redrawn before the slow build, so Render can
					// show the loading message in the meantime.
					this.AddRenderer(pRenderer);
					pRenderer.Invalidate();
					if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.LoadingCanceled)
					{
						return;
					}

					if (isNew)
					{
						this.BuildParts(pRenderer);
					}
					else
					{
						this._sceneData.InitRenderer(pRenderer);
					}

					if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.Disposed)
					{
						return;
					}

					var cMarkupColor = BBColor.BB_BLUE10;

					BBColor4 cMarkupBill = new BBColor4(cMarkupColor.ToArgb());

					// The markup sphere and the orbit cross are rebuilt on a fresh build and
					// otherwise shared with the new renderer.
					if (isNew)
					{
						this._partMarkupIndicator?.Dispose();
						this._partMarkupIndicator = Part3DMesh.CreateSphereShiny(pRenderer, "Blue Ball", (int)APreferences.Keg.Annotation3DMarkupIndicatorSize, 32, 32, cMarkupBill).CreateParentNode("Blue Ball", BBMatrix44.Identity);
						this._cachedMarkupIndicatorSize = (int)APreferences.Keg.Annotation3DMarkupIndicatorSize;
					}
					else
					{
						this._partMarkupIndicator.InitRenderer(pRenderer);
					}

					if (isNew)
					{
						// Six endpoints at ±3 along each of the three axes, centred on the origin;
						// DrawRotationCenter later moves the node to the orbit centre.
						var len = 3;

						var v3Col = new PositionColored[6];
						v3Col[0] = new PositionColored(new BBVector3(len, 0, 0), cMarkupBill);
						v3Col[1] = new PositionColored(new BBVector3(-len, 0, 0), cMarkupBill);
						v3Col[2] = new PositionColored(new BBVector3(0, len, 0), cMarkupBill);
						v3Col[3] = new PositionColored(new BBVector3(0, -len, 0), cMarkupBill);
						v3Col[4] = new PositionColored(new BBVector3(0, 0, len), cMarkupBill);
						v3Col[5] = new PositionColored(new BBVector3(0, 0, -len), cMarkupBill);
						this._partOrbitCenterIndicator?.Dispose();
						this._partOrbitCenterIndicator = new Part3DLines(pRenderer, "OrbitCenterIndicator", v3Col).CreateParentNode("OrbitCenterIndicator", BBMatrix44.Identity);
					}
					else
					{
						this._partOrbitCenterIndicator.InitRenderer(pRenderer);
					}

					if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.LoadingCanceled || pRenderer.LoadStatus == A3DRenderer.Load3DStatus.Disposed)
					{
						return;
					}

					// A build that produced no part tree marks the renderer ErrorLoading and
					// unregisters it.
					if (this._sceneData == null || this._sceneData.PartTree == null)
					{
						pRenderer.LoadStatus = A3DRenderer.Load3DStatus.ErrorLoading;
						this.ReleaseGraphics(pRenderer);
						return;
					}

					this.m_iDrawablePartCount = this._sceneData.PartTree.CountDrawableParts();

					if (pRenderer.LoadStatus == A3DRenderer.Load3DStatus.LoadingCanceled)
						return;

					if (isNew)
					{
						// On a fresh build a missing or disposed current renderer is replaced,
						// navigation is set up again, and the view is reloaded now that parts
						// exist. When a snapshot from the last release is present, its state is
						// loaded but the named current view is kept, so InView still matches it.
						if (this.m_oRenderState.CurrentRenderer == null || this.m_oRenderState.CurrentRenderer.Disposed)
							this.m_oRenderState.CurrentRenderer = pRenderer;

						this.OnSelectNavigation(false);

						if (this.m_oRenderState.CurrentView != null)
						{
							if (m_oUnloadedView != null)
							{
								var view = this.m_oRenderState.CurrentView;
								this.m_oRenderState.LoadView(this.m_oUnloadedView);
								this.m_oRenderState.CurrentView = view;
								this.m_oUnloadedView = null;
							}
							else
							{
								this.m_oRenderState.LoadView(this.m_oRenderState.CurrentView);
							}
						}
					}

					// Parts changed, so the cross-section geometry is rebuilt on its next draw.
					this.m_oRenderState.CrossSectionManager.Invalidate();

					pRenderer.UpdateState(this.m_oRenderState);

					// Shares _loadActionSync with RunAfterSceneIsLoaded. An action queued before
					// the status turns Ready is run here, and one submitted afterwards finds Ready
					// and runs straight away, so it is neither lost nor run twice. The list is
					// cleared once all queued actions have run.
					lock (_loadActionSync)
					{
						lock (pRenderer.SyncRoot)
						{
							pRenderer.LoadStatus = A3DRenderer.Load3DStatus.Ready;
						}
						foreach (var thing in _thingsToDoAfterLoad)
						{
							thing.Invoke();
						}
						_thingsToDoAfterLoad.Clear();
					}
					// ModelBuilt fires only for a fresh build; ModelLoaded fires for every
					// renderer that finishes loading.
					if (isNew)
					{
						this.m_oAnnotation3D.Document.Documents.DoAnnotation3DModelBuilt(this.m_oAnnotation3D);
					}
					this.m_oAnnotation3D.Document.Documents.DoAnnotation3DModelLoaded(this.m_oAnnotation3D, pRenderer);
				}
				catch (Exception ex)
				{
					// Any failure leaves the renderer in ErrorLoading and unregisters it.
					pRenderer.LoadStatus = A3DRenderer.Load3DStatus.ErrorLoading;
					this.ReleaseGraphics(pRenderer, true);
					PDFUtil.Report.Err(ex);
				}
				finally
				{
					// Cancellation becomes the final Canceled status; every other outcome redraws
					// the renderer so that it shows the result.
					if (pRenderer.LoadStatus != A3DRenderer.Load3DStatus.LoadingCanceled)
					{
						pRenderer.Invalidate();
					}
					else
					{
						pRenderer.LoadStatus = A3DRenderer.Load3DStatus.Canceled;
					}
				}
				PDFUtil.Report.Debug("end loadpartsthread");
			}
		}

		private void BuildParts(A3DRenderer pRenderer)
		{
			try
			{
				// An annotation without a 3D stream builds nothing, and LoadParts then reports
				// ErrorLoading because no part tree exists.
				if (this.m_oAnnotation3D.Stream3D == null)
				{
					return;
				}

				// Stale graphics from an earlier build are dropped, but the renderer stays
				// registered.
				this.ReleaseGraphics(pRenderer, false);

				// An unknown subtype is logged here and then reported to the documents by the
				// default case.
				if (this.m_oAnnotation3D.Stream3D.SubType != "U3D" && this.m_oAnnotation3D.Stream3D.SubType != "PRC")
				{
					PDFUtil.Report.Err("Invalid 3D Stream");
				}

				switch (this.m_oAnnotation3D.Stream3D.SubType)
				{
					case "U3D":
						// Passing LoadCanceled by reference lets a cancel request stop parsing and
						// building part-way.
						U3DFile u3dFile = this.m_oAnnotation3D.Stream3D.GetU3DFile(ref pRenderer.LoadCanceled);
						this.U3DFileParsed?.Invoke(u3dFile);

						if (!pRenderer.LoadCanceled)
						{
							U3DBuilder u3dBuilder = new U3DBuilder(u3dFile, pRenderer, this.m_oAnnotation3D);
							// The first build creates the scene and the editor, then replays the
							// document's stored transaction items for this annotation's NameID, so
							// earlier edits are applied again to the new tree.
							if (this._sceneData == null || this._sceneData.PartTree == null)
							{
								this._sceneData = u3dBuilder.BuildScene(ref pRenderer.LoadCanceled);
								this._editor = u3dBuilder.Editor;

								if (this.Annotation3D.Document.SceneTransactionItems.TryGetValue(this.m_oAnnotation3D.NameID, out var transactionItems))
								{
									foreach (var transactionItem in transactionItems)
									{
										transactionItem.Redo();
									}
								}
							}
							else
							{
								// When a part tree already exists it is reloaded in place, and
								// meshes whose editor block changes include a vertex-colour
								// removal have their vertex colours removed again.
								u3dBuilder.ReloadScene(this._sceneData, ref pRenderer.LoadCanceled);

								foreach (Part3DMesh mesh in this._sceneData.PartTree.AllParts.OfType<Part3DMesh>())
								{
									var blockPointer = this._editor.Skeleton.ModelPalette[mesh.ResourceName];
									if (this._editor.Skeleton.BlockChanges.TryGetValue(blockPointer, out var blockChanges))
									{
										if (blockChanges.Any(c => c is RemoveVertexColorsChange))
										{
											mesh.RemoveVertexColors(BBColor.AliceBlue);
										}
									}
								}
							}
						}

						if (!pRenderer.LoadCanceled)
						{
							// View paths are checked against the parsed file for the stream's
							// default view, the annotation and each stream view.
							if (this.m_oAnnotation3D.Stream3D.DefaultView != null)
							{
								this.m_oAnnotation3D.Stream3D.DefaultView.CheckViewU3DPath(u3dFile);
							}

							this.m_oAnnotation3D.CheckViewU3DPath(u3dFile);

							foreach (View3D v in this.m_oAnnotation3D.Stream3D.View3DList)
							{
								v.CheckViewU3DPath(u3dFile);
							}

							this._view3DDataList = new List<View3DData>();
							foreach (U3DBlockViewNode viewNode in u3dFile.GetViews())
							{
								// The first U3D view becomes the default view when the annotation
								// has none; its orbit distance is then measured against the
								// freshly built parts, and the view is loaded into the render
								// state.
								if (this.m_oAnnotation3D.DefaultView == null)
								{
									this.m_oAnnotation3D.SetDefaultView(new View3D(this.m_oAnnotation3D, viewNode));

									this.m_oAnnotation3D.DefaultView.SetCenterOfOrbitDistance((float)this.ComputeCenterOfOrbitDistance(pRenderer, this.m_oAnnotation3D.DefaultView.CameraView));

									this.m_oRenderState.LoadView(this.m_oAnnotation3D.DefaultView);
								}

								this._view3DDataList.Add(new View3DData(viewNode));
							}
						}

						// The parsed U3D data is cleared once the scene and the view list have
						// been built from it.
						u3dFile.Clear();
						break;
					case "PRC":
						PRCFile pPrcFile = this.m_oAnnotation3D.Stream3D.GetPRCFile(ref pRenderer.LoadCanceled);
						PRCSceneBuilder prcBuilder = new PRCSceneBuilder(pPrcFile);
						// A cancel during PRC parsing leaves the scene data null instead of
						// building it.
						this._sceneData = pRenderer.LoadCanceled ? null : prcBuilder.BuildScene(pRenderer, this.m_oAnnotation3D, ref pRenderer.LoadCanceled);
						//no need for use after this point
						pPrcFile.Clear();
						break;
					default:
						this.m_oAnnotation3D.Document.Documents.DoError(string.Format(Resources.StrUnsupported3DSubType, this.m_oAnnotation3D.Stream3D.SubType));
						return;
				}

				// After a cancel, the editor, the renderer and the scene data are all discarded,
				// so the next load starts a fresh build.
				if (pRenderer.LoadCanceled)
				{
					this._editor?.Dispose();
					this._editor = null;
					this.ReleaseGraphics(pRenderer, true);
					this._sceneData?.Dispose();
					this._sceneData = null;
				}
			}
			catch (Exception ex)
			{
				if (ex is SharpDX.SharpDXException)
				{
					// For a SharpDX device-removed failure, the device's removal reason code is
					// logged before the error is reported.
					if (pRenderer is ASharpDXRenderer sharpDXRenderer && sharpDXRenderer.Device?.DeviceRemovedReason.Failure == true)
					{
						PDFUtil.Report.Log("SharpDXException", $"SharpDX Device Removed Reason Code: {sharpDXRenderer.Device?.DeviceRemovedReason.Code}");
					}
				}
				PDFUtil.Report.Err(ex);
				this.m_oAnnotation3D.Document.Documents.DoAnnotation3DModelBuildError(this.m_oAnnotation3D);
			}
		}

		private void BuildUCS(A3DRenderer pRenderer)
		{
			try
			{
				if (pRenderer.Disposed)
				{
					return;
				}

				if (this.m_oRenderState != null)
				{
					// The loading text is built once and shared; later renderers join it through
					// InitRenderer.
					if (this._partLoading == null)
					{
						var loadText = Part3DMesh.CreateText(pRenderer, "Loading Model", pRenderer.Font, Resources.StrLoadingModel, this.m_oRenderState.LineColor);
						if (loadText != null)
						{
							this._partLoading?.Dispose();
							// Create a wrapper flipped about the Y-Axis
							this._partLoading = loadText.CreateParentNode(BBMatrix44.Scaling(-1d, 1d, 1d));
						}
					}
					else
					{
						this._partLoading.InitRenderer(pRenderer);
					}
				}
				if (this._partUCS == null)
				{
					// Every shaft, tip and label is first placed along Z at offsets 8, 17 and 20.
					// The X parts are then turned by +π/2 about Y, and the Y parts by −π/2 about
					// X, so the same offsets land on each axis. The Z parts are not rotated.
					var lParts = new List<SceneNode>();
					var radius = .5f;
					var tipOffset = 1f;
					var textscale = 4f;

					// 3D Text for the Axis
					var mdat = PDFUtil.GetEmbeddedResource("DradeZa.Resources.X.bin");
					var mdaty = PDFUtil.GetEmbeddedResource("DradeZa.Resources.Y.bin");
					var mdatz = PDFUtil.GetEmbeddedResource("DradeZa.Resources.Z.bin");

					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS X Cylindar", radius, radius, 16, 36, 1, BBColor.Red).CreateParentNode("UCS X Cylinder", BBMatrix44.Translation(0, 0, 8) * BBMatrix44.RotationY((float)(Math.PI / 2))));
					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS X Arrow", tipOffset, 0, tipOffset * 2, 36, 1, BBColor.Red).CreateParentNode("UCS X Arrow", BBMatrix44.Translation(0, 0, 17) * BBMatrix44.RotationY((float)(Math.PI / 2))));
					// The labels are scaled by −textscale in X, mirroring them as the loading text
					// is mirrored, and are lifted or shifted by 0.3 × textscale = 1.2.
					lParts.Add(Part3DMesh.CreateMesh(pRenderer, "UCS X Text", mdat, BBColor.Red).CreateParentNode("UCS X Text", BBMatrix44.Scaling(-textscale, textscale, textscale) * BBMatrix44.RotationZ((float)(-Math.PI / 2f)) * BBMatrix44.Translation(20, -0.3f * textscale, 0)));

					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS Y Cylindar", radius, radius, 16, 36, 1, BBColor.LightGreen).CreateParentNode("UCS Y Cylinder", BBMatrix44.Translation(0, 0, 8) * BBMatrix44.RotationX((float)(-Math.PI / 2))));
					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS Y Arrow", tipOffset, 0, tipOffset * 2, 36, 1, BBColor.LightGreen).CreateParentNode("UCS Y Arrow", BBMatrix44.Translation(0, 0, 17) * BBMatrix44.RotationX((float)(-Math.PI / 2))));
					lParts.Add(Part3DMesh.CreateMesh(pRenderer, "UCS Y Text", mdaty, BBColor.LightGreen).CreateParentNode("UCS Y Text", BBMatrix44.Scaling(-textscale, textscale, textscale) * BBMatrix44.Translation(0.3f * textscale, 20, 0)));

					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS Z Cylindar", radius, radius, 16, 36, 1, BBColor.Blue).CreateParentNode("UCS Z Cylinder", BBMatrix44.Translation(0, 0, 8)));
					lParts.Add(Part3DMesh.CreateCylinder(pRenderer.Factory, "UCS Z Arrow", tipOffset, 0, tipOffset * 2, 36, 1, BBColor.Blue).CreateParentNode("UCS Z Arrow", BBMatrix44.Translation(0, 0, 17)));
					lParts.Add(Part3DMesh.CreateMesh(pRenderer, "UCS Z Text", mdatz, BBColor.Blue).CreateParentNode("UCS Z Text", BBMatrix44.Scaling(-textscale, textscale, textscale) * BBMatrix44.RotationX((float)(-Math.PI / 2)) * BBMatrix44.Translation(0.3f * textscale, 0, 20)));

					this._partUCS?.Dispose();
					// The nine axis nodes are grouped under one UCS node with an identity
					// transform.
					this._partUCS = new SceneNode(pRenderer.Scene, "UCS", BBMatrix44.Identity, lParts);
				}
				else
				{
					this._partUCS.InitRenderer(pRenderer);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public void Render(A3DRenderer pRenderer, bool pToImage, bool midTransform = false,
			Action renderUI = null, Action renderOverlay = null, Action<SectionPlane, RenderState3D> drawCSTransformer = null)
		{
			// Renderers that are disposed or not yet initialised are skipped without drawing.
			if (pRenderer.Disposed || !pRenderer.IsInitialized)
			{
				return;
			}

			if (this.m_oRenderState != null)
			{
				// The whole frame holds the render-state lock, so view, projection and mode cannot
				// change part-way through drawing.
				lock (this.m_oRenderState)
				{
					this.UpdateRenderState(pRenderer);

					if (this._viewProjectionChangedBetweenFrames)
					{
						this.OnViewProjectionChangedBetweenFrames();
						this._viewProjectionChangedBetweenFrames = false;
					}

					this.m_oRenderState.CurrentRenderer.BeginFrame(this.m_oRenderState);

					// The pixel-size test is off for the loading message and turned on for the
					// model parts.
					this.m_oRenderState.DoPixelSizeTest = false;

					switch (pRenderer.LoadStatus)
					{
						case A3DRenderer.Load3DStatus.Parsing3DRIs:
						case A3DRenderer.Load3DStatus.Loading:
							this.m_oRenderState.CurrentRenderer.DrawMessage(this._partLoading, this.m_oRenderState, 24);
							break;
						default:
							break;
					}

					this.m_oRenderState.DoPixelSizeTest = true;
					this.m_oRenderState.DoCrossSection = true;

					this.m_oRenderState.CrossSectionManager.PushClippingInfoToRenderer(pRenderer);
					this.RenderParts(this.m_oRenderState);
					// The render mode is saved because a cross-section transparent pass and the
					// overlay section both override it; it is restored just before EndFrame.
					RenderMode3D.RenderModeEnum startingRenderMode = m_oRenderState.RenderMode;
					if (m_oRenderState.CrossSectionManager.SetupTransparent(m_oRenderState.CurrentRenderer))
                    {
						m_oRenderState.RenderMode = RenderMode3D.RenderModeEnum.Transparent;
						this.RenderParts(this.m_oRenderState);
						m_oRenderState.CrossSectionManager.ResetTransparent(m_oRenderState.CurrentRenderer);
					}
					this.m_oRenderState.CurrentRenderer.FinalizeModel(this.m_oRenderState);

					// View-volume planes, pixel-size testing and clipping are switched off after
					// the model, so the overlays below are neither culled nor clipped.
					this.m_oRenderState.ViewVolumePlanes = null;
					this.m_oRenderState.DoPixelSizeTest = false;
					this.m_oRenderState.DoCrossSection = false;
					pRenderer.DisableClipPlane();

					this.m_oRenderState.CurrentRenderer.InitializeInSceneOverlay(this.m_oRenderState);

					//UI drawn in cross section mode
					renderUI?.Invoke();

					this.m_oRenderState.RenderMode = RenderMode3D.RenderModeEnum.Solid;

					//cross section geometry
					if (this.CrossSectionEnabled)
					{
						this.m_oRenderState.CrossSectionManager.RebuildPartsIfNecessary(pRenderer, PartGroup,
							midTransform || this.IsAnimatingParts);

						this.m_oRenderState.CrossSectionManager.Draw(this.m_oRenderState, drawCSTransformer);
					}

					// The depth buffer is cleared so that the rotation centre, markup indicators
					// and axes draw over the model.
					this.m_oRenderState.CurrentRenderer.ClearDepthBuffer(this.m_oRenderState);

					// For example, an 800 × 600 renderer gives an aspect of 1.333.
					var aspect = (float)this.m_oRenderState.CurrentRenderer.Width / (float)this.m_oRenderState.CurrentRenderer.Height;

					// draw rotation center
					if (APreferences.Keg.Annotation3DShowRotationCenter && this.m_bShowRotationCenter)
					{
						DrawRotationCenter(this.m_oRenderState, aspect);
					}

                    //Other overlay layer code
                    renderOverlay?.Invoke();

					// draw markup indicator
					if (!pToImage && this._partMarkupIndicator != null && this._partMarkupIndicator.Renderers.Any() && APreferences.Keg.Annotation3DShowMarkupIndicators)
					{
						this.m_oRenderState.CurrentRenderer.DrawMarkupIndicators(this._partMarkupIndicator, aspect, this.m_oRenderState);
					}

					// draw ucs axes
					if (APreferences.Keg.Annotation3DShowOrientationAxis && this._partUCS != null)
					{
						this.m_oRenderState.CurrentRenderer.DrawUCS(this._partUCS, this.m_oRenderState, aspect);
					}

					this.m_oRenderState.RenderMode = startingRenderMode;

					this.m_oRenderState.CurrentRenderer.EndFrame(this.m_oRenderState, pToImage);
				}
			}
		}

		public void RenderParts(RenderState3D pRenderState)
		{
			if (this.PartGroup != null)
			{
				// The combined view-projection matrix is computed once and used both for the
				// occlusion tunnel and for sorting transparent parts.
				var viewProjection = pRenderState.View * pRenderState.Projection.Matrix;

				this.m_oRenderState.CurrentRenderer.UpdateRenderModePass1(this.PartGroup, pRenderState);

				SceneNode.DrawLists drawLists = this.PartGroup.GetDrawLists(pRenderState.RenderMode);
				// Transparency forced in the previous frame is undone before the draw lists are
				// used again.
				foreach (var pair in _temporarilyTransparent)
				{
					var part = pair.Item1;
					bool prev = pair.Item2;
					part.Parent.ForceTransparent = prev;
					part.ResetTransparency();
				}
				_temporarilyTransparent.Clear();

				//Hide occluding parts if preferences are set
				if (APreferences.Keg.Annotation3DAutohideOcclusions && drawLists.SelectedList.Any())
				{
					//Build Bounding Box for selected parts
					var bb = BBBoundingBox.FromPoints(drawLists.SelectedList.SelectMany(p =>
                    {
						return p.WorldBB.Vertices.Select(v => BBVector3.TransformCoordinate(v, viewProjection));
                    }));
					var invProjection = BBMatrix44.Invert(viewProjection);

					var vectorADev = BBVector3.TransformCoordinate(new BBVector3(bb.Minimum.X, bb.Minimum.Y, pRenderState.CurrentRenderer.MinZ), invProjection);
					var vectorBDev = BBVector3.TransformCoordinate(new BBVector3(bb.Maximum.X, bb.Maximum.Y, pRenderState.CurrentRenderer.MinZ), invProjection);

					var vectorAView = BBVector3.TransformCoordinate(bb.Minimum, invProjection);
					var vectorBView = BBVector3.TransformCoordinate(bb.Maximum, invProjection);
					var invView = BBMatrix44.Invert(pRenderState.View);

					var camY = BBVector3.TransformNormal(BBVector3.UnitY, invView);
					var camX = BBVector3.TransformNormal(BBVector3.UnitX, invView);
					var camZ = BBVector3.TransformNormal(BBVector3.UnitZ, invView);

					// Create 4 planes with each side of the bounding box.
					var planes = new List<BBPlane>()
					{
						new BBPlane(vectorADev, BBVector3.Cross(vectorAView - vectorADev, camY)),
						new BBPlane(vectorBDev, BBVector3.Cross(camY, vectorBView - vectorBDev)),
						new BBPlane(vectorBDev, BBVector3.Cross(camX, vectorBView - vectorBDev)),
						new BBPlane(vectorADev, BBVector3.Cross(vectorAView - vectorADev, camX))
					};

					//Add bounding planes for selected parts to anticipate occluding parts
					var bbSelected = BBBoundingBox.FromPoints(drawLists.SelectedList.SelectMany(p => p.WorldBB.Vertices));

					//Add planes that face the camera to catch parts behind the selected ones.
					planes.AddRange(BBBoundingBox.GetInsidePlanes(bbSelected).Where(plane => BBVector3.Dot(plane.Normal, camZ) < 0));

					var planesArray = planes.ToArray();

					// Make any non-selected parts on the skin of the "tunnel" transparent if they are contained in it.
					foreach (var p in drawLists.NormalList.Except(drawLists.SelectedList))
					{
						// allInside means a part counts only when its bounds lie inside every
						// plane, so a part that just touches the tunnel stays opaque.
						if (p.WorldBB.IsInBoundingPlanes(planesArray, allInside: true))
						{
							this._temporarilyTransparent.Add(new Tuple<APart3D, bool>(p, p.Parent.ForceTransparent));
						}
					}

					// Each hidden part moves from the normal list to the transparent list with its
					// parent forced transparent; the earlier value, recorded above, is restored
					// next frame.
					foreach (var pair in this._temporarilyTransparent)
					{
						var part = pair.Item1;
						drawLists.NormalList.Remove(part);
						part.Parent.ForceTransparent = true;
						drawLists.TransparentList.Add(part);
					}
				}


				this.m_oLinePartsList = drawLists.LineList;

				// Pass order: opaque parts, then lines (except in outline mode), then depth-sorted
				// transparent parts. A second pass repeats the same order only when the renderer's
				// pass-2 setup returns true.
				this.DrawPartsNoSort(1, pRenderState, drawLists.NormalList);

				if (!pRenderState.InOutlineMode)
				{
					this.DrawPartsNoSort(1, pRenderState, this.m_oLinePartsList);
				}
				this.DrawPartsSort(1, pRenderState, drawLists.TransparentList, ref viewProjection);

				if (this.m_oRenderState.CurrentRenderer.UpdateRenderModePass2(this.PartGroup, pRenderState))
				{
					this.DrawPartsNoSort(2, pRenderState, drawLists.NormalList);

					if (!pRenderState.InOutlineMode)
					{
						this.DrawPartsNoSort(2, pRenderState, m_oLinePartsList);
					}
					this.DrawPartsSort(2, pRenderState, drawLists.TransparentList, ref viewProjection);
				}
			}
		}

		private void DrawPartsNoSort(int pPass, RenderState3D pRenderState, List<APart3D> pParts)
		{
			if (pParts != null && pParts.Count > 0)
			{
				foreach (APart3D part in pParts)
				{
					part.Draw(pPass, pRenderState, false);
				}
			}
		}

		/// <summary>
		/// Sort info is built from the view-projection for every part before List.Sort orders them
		/// with the parts' own comparison. The list is sorted in place, so the caller's transparent
		/// list is reordered too.
		/// </summary>
		private void DrawPartsSort(int pPass, RenderState3D pRenderState, List<APart3D> pParts, ref BBMatrix44 viewProjection)
		{
			if (pParts != null && pParts.Count > 0)
			{
				foreach (APart3D part in pParts)
				{
					part.BuildSortInfo(viewProjection);
				}

				pParts.Sort();

				foreach (APart3D part in pParts)
				{
					part.Draw(pPass, pRenderState, false);
				}
			}
		}



		internal void DrawRotationCenter(RenderState3D pRenderState, float pAspect, float pZDepthRange = 0.1f)
		{
			if (_partOrbitCenterIndicator != null)
			{
				// Always draw on top
				pRenderState.CurrentRenderer.EnableDepthBuffer(false);

				var view = pRenderState.View;
				var invView = BBMatrix44.Invert(view);
				// The orbit centre is the point CenterOfOrbitDistance along camera Z, taken back
				// to world space through the inverse view; a distance of 10 gives the camera-space
				// point (0, 0, 10).
				var translation = BBMatrix44.Translation(BBVector3.TransformCoordinate(new BBVector3(0, 0, pRenderState.CenterOfOrbitDistance), invView));

				// The crosshair, if we add more points to it can look like a camera point of focus.
				_partOrbitCenterIndicator.SetPosition(translation, true);
				pRenderState.CurrentRenderer.DrawAsOverlay(_partOrbitCenterIndicator, pRenderState, pAspect, pZDepthRange);
				pRenderState.CurrentRenderer.EnableDepthBuffer(true);
			}
		}

        public void SetAsCurrentView(View3D pView3D, bool pDoAnnotation3DUpdateView = true, bool settleOnMarkup = true)
		{
			// A null view falls back to the annotation's default view; if that is also null,
			// nothing happens.
			if (pView3D == null)
				pView3D = this.Annotation3D.DefaultView;

			if (pView3D != null)
			{
				// reset IsAnimatingParts for each view change.
				IsAnimatingParts = false;
				// The change is animated when the view is not already showing or when either view
				// carries node arrays, so part movements are seen. With no renderers there is
				// nothing to animate.
				var animate = !this.RenderState.InView(pView3D) || (this.m_oRenderState.CurrentView.HasViewNodes || pView3D.HasViewNodes);

				if (!this.m_oRenderers.Any())
				{
					animate = false;
				}
				if (this.PartGroup != null)
				{
					this.PartGroup.Selected = false;
				}

				this.m_oRenderState.LoadView(pView3D);

				m_oUnloadedView = null;
				// With pDoAnnotation3DUpdateView false, only the render state changes: parts stay
				// selected and no event or analytics fires.
				if (pDoAnnotation3DUpdateView)
				{
					UnSelectParts();
					this.ViewSelected?.Invoke(this.m_oAnnotation3D, pView3D, animate, settleOnMarkup);
					this.m_oAnnotation3D.Document.Documents.DoAnnotation3DUpdateView(this.m_oAnnotation3D, animate);
					this._analytics.EventTrack(AnalyticsCategory.Markups, "ActivateView");
				}
			}
		}

		public void OnSelectNavigation(bool pAnimate)
		{
			PDFUtil.Report.Debug("onselectnavigation");
			// Parts are always deselected. Spin setup and the optional transition run only in Spin
			// mode, but RenderMetaStateChanged fires in every mode.
			this.UnSelectParts();

			if (this.BB3DNavigate == Annotation3D.BB3DNavigateType.Spin)
			{
				if (this.RenderState != null)
				{
					this.RenderState.SavePrevious();
					this.RenderState.RotationSpinInitialize(false);
				}

				if (pAnimate && this.AnimationEngine != null)
				{
					this.AnimationEngine.StartViewTransition(false);
				}
			}
			this.RenderMetaStateChanged?.Invoke();
		}

		public bool SectionPlaneEnabled
		{
			get 
			{ 
				return this.RenderState?.CrossSectionManager != null &&
					this.RenderState.CrossSectionManager.IsCrossSectionEnabled &&
					this.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionPlane;
			}
		}
		public bool SectionBoxEnabled
		{
			get
			{
				return this.RenderState?.CrossSectionManager != null &&
					this.RenderState.CrossSectionManager.IsCrossSectionEnabled &&
					this.RenderState.CrossSectionManager.CurrentType == CrossSectionManager.CrossSectionType.SectionBox;
			}
		}

		internal void ApplyNodeArray(View3D pView, SceneNode pPart)
		{
			if (pPart != null)
			{
				// Node arrays apply only when the view has them, followed by a quick bounds
				// update. The cross section is invalidated in every case.
				if (pView.ViewNodeDict != null)
				{
					pPart.ApplyNodeArray(pView.ViewNodeDict, null, BBMatrix44.Identity, pView.HasViewArrayReset);
					pPart.UpdateBB(APart3D.BBUpdateMode.Quick, false);
				}

				this.RenderState.CrossSectionManager.Invalidate();
			}
		}

		private void OnRenderStateChanged()
		{
			this.RenderMetaStateChanged?.Invoke();
		}

		private void OnRenderViewProjectionChanged()
		{
			this.RenderViewProjectionChanged?.Invoke();
		}

		/// <summary>
		/// The distance is measured along a ray through the renderer's centre pixel; on 800 × 600
		/// that is (400, 300). A part hit returns its distance. Otherwise the ray meets a plane
		/// through the model's centre that faces the given view's Z. No model, no intersection or a
		/// NaN distance all give 0.
		/// </summary>
		public double ComputeCenterOfOrbitDistance(A3DRenderer pRenderer, BBMatrix44 pViewMatrix)
		{
			if (this.PartGroup != null)
			{
				double distance = 0;
				// Try to expand with the closest point
				var look = this.m_oRenderState.GetProjectionRay(pRenderer, new BBPoint(pRenderer.Width / 2, pRenderer.Height / 2), true);
				var closestPart = this.PartGroup.FindClosestPart(look, false, out distance);
				if (closestPart != null)
				{
					return distance;
				}
				else
				{
					//If the center point of the screen does not hit a part, intersect the look ray with a plane at the centroid of all the parts.
					var plane = new BBPlane(this.PartGroup.WorldBB.Center,
												BBVector3.TransformNormal(BBVector3.UnitZ, BBMatrix44.Invert(pViewMatrix)));

					//Try to intersect the ray. If there is no intersection, return zero distance. Otherwise, return that distance.
					double intersectDistance;
					if (look.GetRay(false).Intersect(plane, out intersectDistance))
					{
						if (!Double.IsNaN(intersectDistance))
						{
							return intersectDistance;
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Center is the model's centre in view space, and distance starts at half the diagonal of
		/// the model's view-space bounds. Limits from (−2, −1, −3) to (2, 1, 3) give √56 / 2 ≈
		/// 3.74. Moving parts, an enabled cross section and the select mesh can only make the
		/// distance larger. Returns false, with zero outputs, without a render state, a model or a
		/// renderer.
		/// </summary>
		public bool GetClippingCenterAndDistance(RenderState3D pRenderState,
			SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed,
			out BBVector3 center, out double distance)
		{
			center = BBVector3.Zero;
			distance = 0;
			if (pRenderState == null || PartGroup == null || !this.SceneData.Renderers.Any())
			{
				return false;
			}

			var bb = PartGroup.WorldBB;
			bb.GetBoundingLimits(pRenderState.View, out var min, out var max);

			center = BBVector3.TransformCoordinate(PartGroup.Center, pRenderState.View);
			distance = BBVector3.Distance(max, min) / 2.0;

			// If objects being transformed, continue to calculate encapiulated search area to maintain consistent CS rendering in viewport 
			if (partsBeingTransformed != null)
			{
				foreach (var node in partsBeingTransformed)
				{
					bb = node.WorldBB;
					bb.GetBoundingLimits(pRenderState.View, out min, out max);
					distance = Math.Max(distance, Math.Max(BBVector3.Distance(min, center), BBVector3.Distance(max, center)));
				}
			}

			// grab the footprint of the CS box (when enabled).
			if (this.CrossSectionEnabled && pRenderState.CrossSectionManager.GetClippingDistance(pRenderState.View, center, out var csDistance))
			{
				distance = Math.Max(distance, csDistance);
			}

			//grab the footprint of the select mesh
			if (worldSelectMesh != null)
			{
				bb = worldSelectMesh.WorldBB;
				bb.GetBoundingLimits(pRenderState.View, out min, out max);
				var sDistsnce = Math.Max(BBVector3.Distance(max, center), BBVector3.Distance(min, center));
				if (sDistsnce > distance)
				{
					distance = sDistsnce;
				}
			}

			return true;
		}
		#region Mouse and Key Events

		public void SelectPart(BBPoint pScreenPoint, bool pRightClick, bool pCtrlDown, bool pShiftDown, bool pAltDown)
		{
			try
			{
				var look = this.m_oRenderState.GetProjectionRay(this.m_oRenderState.SelectedRenderer, pScreenPoint, true);

				double distance = 0;
				// The first ray picks model parts; right-click is passed through to the part
				// search.
				var closestPart = this.PartGroup != null ? this.PartGroup.FindClosestPart(look, pRightClick, out distance) : null;

				if (closestPart != null)
				{
					this.m_oAnnotation3D.Document.Documents.DoDebug("Part.Name", closestPart.Parent.Name);
					this.m_oAnnotation3D.Document.Documents.DoDebug("Part.InternalName", closestPart.Parent.InternalName);
				}

				//Try to grab a closer part in the CS object. Couldn't possibly work if we didn't include the bb clipping in PartGroup.FindClosestPart. 
				if (closestPart == null)
				{
					look = this.m_oRenderState.GetProjectionRay(this.m_oRenderState.SelectedRenderer, pScreenPoint, false);
					closestPart = this.m_oRenderState.CrossSectionManager.SelectPart(look, out distance);
					//Only deselect the part group if we picked the crosssection object
					if (closestPart != null)
					{
						this.PartGroup.Selected = false;
					}
					else
					{
						this.m_oRenderState.CrossSectionManager.Deselect();
					}
				}
				else
				{
					this.m_oRenderState.CrossSectionManager.Deselect();
				}

				SceneNode pSelectedPart = closestPart?.Parent;

				//Deselect Parts in the group for the group we have selected
				if (!pCtrlDown && !pAltDown)
				{
					// A plain left click on an already selected part first looks for an unselected
					// ancestor. When none exists, it walks from the part up to the top node and
					// deselects it; the part itself is selected again below.
					if (pSelectedPart?.Selected == true)
					{
						if (!pRightClick)
						{
							// try to select a child of the current selection
							var parentSelected = pSelectedPart.Parent;
							while (parentSelected != null && parentSelected.Selected)
							{
								parentSelected = parentSelected.Parent;
							}

							// else switch selection to top most group
							if (parentSelected == null)
							{
								parentSelected = pSelectedPart;
								while (parentSelected.Parent != null && parentSelected.Selected)
								{
									parentSelected = parentSelected.Parent;
								}
								parentSelected.Selected = false;
							}
						}
					}
					else if (!pShiftDown)
					{
						if (this.PartGroup != null)
						{
							this.PartGroup.Selected = false;
						}
					}
				}

				// now select/invert our own selection
				if (pSelectedPart != null)
				{
					// Ctrl alone toggles the clicked part; every other combination selects it.
					if (pCtrlDown && !pAltDown)
					{
						pSelectedPart.Selected = !pSelectedPart.Selected;
					}
					else
					{
						pSelectedPart.Selected = true;
					}
				}

				// update selection count
				List<SceneNode> selectedParts = this.PartGroup == null ? new List<SceneNode>() : this.PartGroup.GetSelectedParts(); // clone
				// update location of properties panel
				BBVector3 v3Pos = BBVector3.Zero;
				// The reported 3D point lies distance units along the pick ray from its near
				// point; for example, a distance of 5 lands five units into the scene.
				if (pSelectedPart != null)
				{
					BBRay ray = look.GetRay(pSelectedPart.Selected);
					v3Pos = look.GetNear() + ray.Direction * distance;
				}

				this.m_oRenderState.SelectedRenderer.Invalidate();
				this.PartSelected?.Invoke(pSelectedPart, selectedParts, pScreenPoint, v3Pos, pRightClick);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
		#endregion

		public void UnSelectParts()
		{
			// Without a model nothing is cleared and PartSelectionCleared does not fire.
			if (this.PartGroup != null)
			{
				this.PartGroup.Selected = false;

				this.m_oRenderState.CrossSectionManager.Deselect();

				this.InvalidateAll();

				this.PartSelectionCleared?.Invoke();
			}
		}

		public void FitParts(List<SceneNode> pSelectedParts, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
		{
			// A factor of 1 fits the parts to the view with no extra scaling; the animation engine
			// then moves the camera there.
			this.m_oRenderState.FitParts(pSelectedParts, 1f, worldSelectMesh, partsBeingTransformed);
			this.m_oAnimationEngine.StartViewTransition(false);
			this.InvalidateAll();
		}

		public void CenterParts(List<SceneNode> pSelectedParts, SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed)
		{
			this.m_oRenderState.CenterParts(pSelectedParts, worldSelectMesh, partsBeingTransformed);
			this.m_oAnimationEngine.StartViewTransition(false);
			this.InvalidateAll();
		}

		public void UpdateProjection(SceneNode worldSelectMesh, IEnumerable<SceneNode> partsBeingTransformed, bool pInvalidate = true)
		{
			// The projection is recomputed only when a model exists; the redraw still happens
			// unless pInvalidate is false.
			if (this.m_oRenderState != null &&
				this.PartGroup != null)
			{
				this.m_oRenderState.Projection.UpdateProjection(false, worldSelectMesh, partsBeingTransformed);
			}

			if (pInvalidate)
			{
				this.InvalidateAll();
			}
		}

		private void UpdateRenderState(A3DRenderer pRenderer)
		{
			if (this.m_oRenderState == null)
			{
				this.m_oRenderState.MetaStateChanged -= OnRenderStateChanged;
				this.m_oRenderState.ViewProjectionChanged -= OnRenderViewProjectionChanged;
				this.m_oRenderState.CrossSectionManager.CrossSectionActivated -= OnCrossSectionActivated;
				this.m_oRenderState.CrossSectionManager.CrossSectionUpdated -= OnCrossSectionUpdated;
				this.m_oRenderState.CrossSectionManager.CrossSectionReset -= OnCrossSectionReset;
				this.m_oRenderState = new RenderState3D(this);
				this.m_oRenderState.MetaStateChanged += OnRenderStateChanged;
				this.m_oRenderState.ViewProjectionChanged += OnRenderViewProjectionChanged;
				this.m_oRenderState.CrossSectionManager.CrossSectionActivated += OnCrossSectionActivated;
				this.m_oRenderState.CrossSectionManager.CrossSectionUpdated += OnCrossSectionUpdated;
				this.m_oRenderState.CrossSectionManager.CrossSectionReset += OnCrossSectionReset;
			}

			this.m_oRenderState.CurrentRenderer = pRenderer;

			// The animation step runs first; its current view and projection then become the
			// frame's view and projection.
			this.m_oAnimationEngine.Step();

			this.m_oRenderState.View = this.m_oAnimationEngine.ActiveView;
			this.m_oRenderState.Projection.Matrix = this.m_oAnimationEngine.Projection;
			this.m_oRenderState.Projection.MatrixUCS = this.m_oRenderState.Projection.UpdateProjectionUCS();

			this.m_oRenderState.ViewVolumePlanes = BuildViewVolumePlanes(m_oRenderState.View, m_oRenderState.Projection.Matrix);

			var x = this.m_oRenderState.CurrentRenderer.X;
			var y = this.m_oRenderState.CurrentRenderer.Y;
			var width = this.m_oRenderState.CurrentRenderer.Width;
			var height = this.m_oRenderState.CurrentRenderer.Height;
			var minZ = this.m_oRenderState.CurrentRenderer.MinZ;
			var maxZ = this.m_oRenderState.CurrentRenderer.MaxZ;
			var worldMatrix = this.m_oRenderState.View * this.m_oRenderState.Projection.Matrix;
			// testWidth is the sample height in pixels, at least 1, else min(width, height) / 500.
			// For 1000 × 800 that is 1.6. Unprojecting the pixel offsets (0, 0) and (0, 1.6) at
			// the near depth gives PixelWidthMin as a world length.
			var testWidth = Math.Max(1.0f, Math.Min(width, height) / 500.0f);
			var v3A = BBVector3.Unproject(new BBVector3(0, 0, minZ), x, y, width, height, minZ, maxZ, worldMatrix);
			var v3B = BBVector3.Unproject(new BBVector3(0, testWidth, minZ), x, y, width, height, minZ, maxZ, worldMatrix);
			this.m_oRenderState.PixelWidthMin = (v3A - v3B).Length();

			// In perspective the same sample is repeated at the far depth, where a pixel spans
			// more world space; orthographic projection uses the near value for both.
			if (this.RenderState.Projection.Type == Projection3D.ProjectionTypeEnum.Perspective)
			{
				var v3C = BBVector3.Unproject(new BBVector3(0, 0, maxZ), x, y, width, height, minZ, maxZ, worldMatrix);
				var v3D = BBVector3.Unproject(new BBVector3(0, testWidth, maxZ), x, y, width, height, minZ, maxZ, worldMatrix);
				this.m_oRenderState.PixelWidthMax = (v3C - v3D).Length();
			}
			else
			{
				this.m_oRenderState.PixelWidthMax = this.m_oRenderState.PixelWidthMin;
			}

			var viewInv = BBMatrix44.Invert(this.m_oRenderState.View);
			// Camera position and forward direction come from mapping the origin and unit Z
			// through the inverse view.
			this.m_oRenderState.CameraWorldPos = BBVector3.TransformCoordinate(BBVector3.Zero, ref viewInv);
			this.m_oRenderState.CameraWorldDir = BBVector3.TransformNormal(BBVector3.UnitZ, ref viewInv);
		}

		private static BBPlane[] BuildViewVolumePlanes(BBMatrix44 view, BBMatrix44 projection)
		{
			// Each plane combines the fourth matrix entry of each row with the first or second,
			// giving the two x limits and the two y limits of the view volume. No near or far
			// plane is built.
			var m = view * projection;

			return new BBPlane[]
			{
				new BBPlane(m[0, 3] - m[0, 0], m[1, 3] - m[1, 0], m[2, 3] - m[2, 0], m[3, 3] - m[3, 0]),
				new BBPlane(m[0, 3] + m[0, 0], m[1, 3] + m[1, 0], m[2, 3] + m[2, 0], m[3, 3] + m[3, 0]),
				new BBPlane(m[0, 3] + m[0, 1], m[1, 3] + m[1, 1], m[2, 3] + m[2, 1], m[3, 3] + m[3, 1]),
				new BBPlane(m[0, 3] - m[0, 1], m[1, 3] - m[1, 1], m[2, 3] - m[2, 1], m[3, 3] - m[3, 1])
			};
		}

		#region Outline Rendering

		public void FinalizeOutlineRendering(RenderState3D pRenderState)
		{
			if (this.PartGroup != null)
			{
				// Bounding boxes are switched on for the whole tree, then the saved line parts are
				// drawn, because RenderParts skipped them in outline mode.
				this.PartGroup.DrawBoundingBox = true;

				this.DrawPartsNoSort(1, pRenderState, this.m_oLinePartsList);

				foreach (APart3D part in this.PartGroup.AllParts)
				{
					// Only visible parts draw their outline buffers, and among those only selected
					// parts try to draw their bounding boxes.
					if (part.Parent.Visible)
					{
						if (part is Part3DMesh)
						{
							(part as Part3DMesh).DrawOutlineBuffer(pRenderState);
						}

						if (part.Parent.Selected)
						{
							part.TryDrawBB(1, pRenderState);
						}
					}
				}
			}
		}

		#endregion

		public bool InView(View3D pView)
		{
			// False when no render state exists.
			return this.RenderState?.InView(pView) ?? false;
		}

		public bool InView(int? pViewID)
		{
			return this.RenderState?.InView(pViewID) ?? false;
		}

		public View3D BuildNewView3D()
		{
			// A new view built from the current render state with no group list and with true for
			// its second argument.
			return this.RenderState.BuildView3D(null, true);
		}

		public PDFBitmap GetImageStatic(float pWidth, float pHeight, bool pFlipImage, bool asyncLoad = true)
		{
			// make sure w and h are in integers so that we don't have any downsampling conflicts.
			A3DRenderer.AdjustWidthHeight(pWidth, pHeight, out var w, out var h);

			try
			{

				// find a textRenderer that is within range, to save time constructing a new one.
				var renderers = this.RenderersCopy;
				A3DRenderer best = null;
				// A Ready renderer within ±5% is preferred. For w = 1000, a renderer 980 wide
				// matches, since 931 < 1000 < 1029. Failing that, the first renderer in range in
				// any state is chosen, but it draws only once Ready; otherwise the call ends with
				// the empty bitmap.
				foreach (var r in renderers)
				{
					if (r.LoadStatus == A3DRenderer.Load3DStatus.Ready &&
						w > r.Width * (1 - MARGIN_OF_ERROR) &&
						w < r.Width * (1 + MARGIN_OF_ERROR) &&
						h > r.Height * (1 - MARGIN_OF_ERROR) &&
						h < r.Height * (1 + MARGIN_OF_ERROR))
					{
						best = r;
						break;
					}
				}

				if (best == null)
				{
					foreach (var r in renderers)
					{
						if (w > r.Width * (1 - MARGIN_OF_ERROR) &&
							w < r.Width * (1 + MARGIN_OF_ERROR) &&
							h > r.Height * (1 - MARGIN_OF_ERROR) &&
							h < r.Height * (1 + MARGIN_OF_ERROR))
						{
							best = r;
							break;
						}
					}
				}

				//If there is a good rendering size, use that.
				if (best != null)
				{
					if (best.LoadStatus == A3DRenderer.Load3DStatus.Ready)
					{
						this.RenderState.CrossSectionManager.PushClippingInfoToRenderer(this._cachedRenderer);
						// get image
						this.Render(best, true, false);
						var result = best.ToImage(pFlipImage);
						// The chosen renderer draws at its own size, and the result is downsampled
						// to exactly w × h before the full-size image is freed.
						var resultDS = result.DownSample(PDFFactory.Worker.GetActiveGraphicsFactory(), w, h);
						result.Dispose();

						return resultDS;
					}
				}
				else
				{
					// otherwise, setup a custom renderer for rendering this image.
					if (this._cachedRenderer == null)
					{
						this._cachedRenderer = new SharpDXTextureRenderer(this, null);

						// A new off-screen renderer is initialised at w × h and then loaded
						// through InitScene. When loading runs on a worker thread, this call
						// usually returns the empty bitmap until a later call finds the renderer
						// Ready.
						if (!this._cachedRenderer.InitDirect3D(w, h, true, out _))
						{
							throw new InvalidOperationException("SharpDX context is not set up properly");
						}

						if (!this.InitScene(this._cachedRenderer, true, asyncLoad))
						{
							this._cachedRenderer?.Dispose();
							this._cachedRenderer = null;
							goto failure;
						}

						// still loading, nothing to render yet
						if (this._cachedRenderer.LoadStatus != A3DRenderer.Load3DStatus.Ready)
						{
							goto failure;
						}
					}
					else
					{
						// if it is busy, just quit.
						if (this._cachedRenderer.LoadStatus == A3DRenderer.Load3DStatus.Loading)
						{
							goto failure;
						}
						else if (this._cachedRenderer.LoadStatus != A3DRenderer.Load3DStatus.Ready)
						{
							this._cachedRenderer?.Dispose();
							this._cachedRenderer = null;
							goto failure;
						}

						this._cachedRenderer.Resize(w, h);
					}
					// get image
					if (this.RenderState != null)
					{
						this.RenderState.CrossSectionManager.PushClippingInfoToRenderer(this._cachedRenderer);
						this.Render(this._cachedRenderer, true, false);
						return this._cachedRenderer.ToImage(pFlipImage);
					}

				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}

		// Every failure or not-ready path returns a new bitmap of the requested w × h.
		failure:
			return new PDFBitmap(w, h, PDFPixelFormat.Format32bppArgb);
		}

		public void CheckOverMarkupIndicator(BBPoint pScreenPoint, out View3D bestView3D)
		{
			this.RenderState.CheckOverMarkupIndicator(this._partMarkupIndicator, pScreenPoint, out bestView3D);
		}

		public void SaveChanges()
		{
			// Changes are written to the stream only when an editor exists and has recorded file
			// changes; unused blocks are removed from the skeleton first.
			if (this.Editor != null && this.Editor.Skeleton.FileChanges.Any())
			{
				this.Editor.CleanSkeletonOfUnusedBlocks();
				this.m_oAnnotation3D.Stream3D.ApplyChanges(this.Editor.Skeleton);
			}
		}

		public void RunAfterSceneIsLoaded(Action action)
		{
			// Runs the action at once if any registered renderer is Ready; otherwise it is queued
			// for LoadParts to run after its next successful load. Each renderer's status is read
			// under its own SyncRoot, the lock LoadParts uses when it sets Ready.
			lock (_loadActionSync)
			{
				// Check if there is a single renderer that loaded the scene, if so dont thread
				bool loaded = false;
				foreach (var renderer in this.RenderersCopy)
				{
                    lock(renderer.SyncRoot)
                    {
						if (renderer.LoadStatus == A3DRenderer.Load3DStatus.Ready)
						{
							loaded = true; break;
						}
                    }
				}
				if (loaded)
				{
					action();
				}
				else
				{
					this._thingsToDoAfterLoad.Add(action);
				}
			}
		}

		public Shader3D FindShader(string shaderName)
		{
			// Lookups return null before a scene has been built.
			if (this._sceneData == null)
				return null;

			return this._sceneData.FindShader(shaderName);
		}

		public SceneNode FindGroupNode(string internalName)
		{
			if (this._sceneData == null)
				return null;

			return this._sceneData.FindGroupNode(internalName);
		}

		public bool CheckThatUIPartsAreReleased()
		{
			// True only when no helper node is still attached to a renderer; the UCS is checked
			// part by part.
			if (this._partLoading != null && this._partLoading.Renderers.Any())
				return false;
			if (this._partMarkupIndicator != null && this._partMarkupIndicator.Renderers.Any())
				return false;
			if (this._partOrbitCenterIndicator != null && this._partOrbitCenterIndicator.Renderers.Any())
				return false;
			if (this._partUCS != null && this._partUCS.AllParts.Any(p => p.Renderers.Any()))
				return false;

			return true;
		}

		public void ClearScene()
		{
            // Every renderer is released and unregistered, then the off-screen renderer and the
            // scene data are dropped, so the next LoadParts makes a fresh build.
            foreach (var r in RenderersCopy)
            {
				this.ReleaseGraphics(r);
            }
            this._cachedRenderer?.Dispose();
			this._cachedRenderer = null;
			this._sceneData?.Dispose();
			this._sceneData = null;
		}

		internal void OnPartEdited(SceneNode obj)
		{
			this.PartEdited?.Invoke(obj);
		}

		public void OnViewProjectionChanged()
		{
			// Only raises a flag. The matching event fires at the start of the next Render, inside
			// the render-state lock, however many changes happened in between.
			this._viewProjectionChangedBetweenFrames = true;
		}

		private void OnViewProjectionChangedBetweenFrames()
		{
			this.ViewProjectionChangedBetweenFrames?.Invoke();
		}
	}
}
