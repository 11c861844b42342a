/*
 * Erases all or part of the editable ink annotations on the active page, leaving the work of
 * turning erased strokes into new paths to the workspace pen plugin. InitPage builds one erase
 * item per unlocked, writable ink and gives the list to the plugin, and it rebuilds the list when
 * the page, document context or annotations change. When the stylus lifts, CommitChanges processes
 * the items flagged dirty, rewrites or deletes their inks inside one batch, and refreshes the
 * view. A 100 ms timer keeps the cursor current while the tool is active. It shows either a fixed
 * eraser cursor or a plugin-generated one, depending on the tablet erase mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;

using DradeZa;
using DradeZa.Annotations;

using Mirilix.Revu.Model.Core;

using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Windows.View.Input.Tablet;

using static DradeZa.WinPreferencesBase;
using PenEraseModeEnu = DradeZa.WinPreferencesBase.PenEraseModeEnu;
using Timer = System.Windows.Forms.Timer;

namespace Mirilix.Windows.View.Input.Edit
{
    using Redline = Mirilix.Framework.Redline;
    using ApplicationModel = Mirilix.Revu.Model.Core.ApplicationModel;
    /// <summary>
    /// Eraser Tool for removing ink annotations from a document.
    /// </summary>
    public class EraseInk : AInteraction
    {
		#region Varaibles

		/// <summary>
		/// Pen eraser items built from the editable ink annotations of the active page
		/// </summary>
		private List<APenPlugin.PenEraseItem> m_oEraseItems;

		/// <summary>
		/// Polls the cursor while this tool is current; UpdateCursor disables it as soon as another
		/// interaction has taken over.
		/// </summary>
		private Timer m_oCursorUpdateTimer;
		/// <summary>
		/// Cursor generated by the pen plugin for erase modes other than Cusp and Stroke. It starts
		/// as the fixed eraser cursor until the first generation.
		/// </summary>
		private Cursor m_oDynamicCursor;

		#endregion

		#region Constructor

		/// <summary>
		/// Initiate the object.
		/// </summary>
        public EraseInk(
            InputManager pInputManager,
            UnitsManager pUnitsManager,
			BatchAnnotationManager pBatchAnnotationManager,
			String pKey
            )
            : base(
			pInputManager,
			pUnitsManager,
			pBatchAnnotationManager,
			pKey)
		{
			this.m_oEraseItems = null;
			this.m_oDynamicCursor = CursorManager.Eraser;
			m_oCursorUpdateTimer = new Timer();
			// Fires every 100 ms once Init or SetPenEraseMode turns it on. It starts disabled, so
			// no polling happens before the tool is chosen.
			m_oCursorUpdateTimer.Interval = 100;
			m_oCursorUpdateTimer.Enabled = false;
			m_oCursorUpdateTimer.Tick += m_oCursorUpdateTimer_Tick;
			// The subscription lasts for the life of the object. The handler ignores rebuilds of
			// documents other than the one on the active canvas.
			Redline.Core.OnAnnotationsRebuild += m_oRedline_OnAnnotationsRebuild;
        }

        public override System.Boolean ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }

            // Erasing ink edits annotations, so the tool requires commenting permission, and
            // missing flags refuse it.
            return pDocSecurityFlags.CanComment;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Selection is turned off so that clicks on the canvas erase instead of selecting
        /// annotations.
        /// </summary>
        public override bool AllowAnnotationSelection
        {
            get 
            { 
                return false; 
            }
        }

		public override bool SupportsTabletStylus
		{
			get { return true; }
		}

        #endregion

        #region Methods

        public override void Init()
        {
            base.Init();

			Revu.Application.SetPenPluginMode(APenPlugin.PenStylusModeEnu.Erasing);
			m_oCursorUpdateTimer.Enabled = true;
			// Because the mode is changing, make sure that a new cursor gets generated when in this tool
			foreach (var ws in Revu.Application.MainWorkspaceContainerControl)
			{
				// The erasing mode changes the cursor a plugin builds, so every workspace's plugin
				// is marked dirty and rebuilds it on its next cursor update.
				ws.PenPlugin.CursorDirty = true;
			}
			UpdateCursor(false);

			// get the erase paths
			InitPage();
			// repaint the page
			Redline.Core.DoViewRefresh(Redline.Core.ActiveDocument);
        }

        public override void Reset()
        {
			// Stopping the timer keeps the tick handler from touching the cursor after the tool is
			// left.
			m_oCursorUpdateTimer.Enabled = false;
            base.Reset();
			// repaint the page
			Redline.Core.DoViewRefresh(Redline.Core.ActiveDocument);
        }

        public override void OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            InitPage(pDocumentContext);
        }

        public override void OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            InitPage(pDocumentContext);
        }

        public override void OnViewSwitch(DocumentView pDocumentView)
        {
			// Passing true forces the update even when another interaction is current, so a view
			// switch always refreshes the canvas cursor.
			UpdateCursor(true);
        }

		void m_oCursorUpdateTimer_Tick(object sender, EventArgs e)
		{
			UpdateCursor(false);
		}

		private void UpdateCursor(bool pOverrideMyInterractiveMode)
		{
			UpdateCursor(pOverrideMyInterractiveMode, ActiveDocumentCanvas);
		}

		private void UpdateCursor(bool pOverrideMyInterractiveMode, DocumentCanvas pDocumentCanvas)
		{
			// When another interaction is current and no override is given, the timer switches
			// itself off, ending the polling.
			if (this.InputManager.CurrentInteraction.Key != ApplicationModel.InteractionKeys.EraseInk
				&& pOverrideMyInterractiveMode == false)
			{
				m_oCursorUpdateTimer.Enabled = false;
				return;
			}

			if (this.InputManager.MouseOverDocCanvas)
			{
				var PenPlugin = Revu.Application.ActiveWorkspaceControl.PenPlugin;

				// Cusp and Stroke use the fixed eraser cursor, which never needs rebuilding, so
				// polling stops. The other modes keep the timer running and regenerate only when
				// the plugin flags its cursor dirty.
				if (Keg.TabletEraseMode == PenEraseModeEnu.Cusp
					|| Keg.TabletEraseMode == PenEraseModeEnu.Stroke)
				{
					m_oCursorUpdateTimer.Enabled = false;
					this.InputManager.SetDocumentViewCursor(Cursor);
				}
				else if (PenPlugin.CursorDirty)
				{
					// async cursor generation just sucks too much memory for the small performance boost it provided
					this.m_oDynamicCursor = PenPlugin.GetInkCursor();

                    Cursor planeCursor = m_oDynamicCursor;
                    // Assigning only on change avoids resetting the canvas cursor on every tick.
                    if (pDocumentCanvas.Cursor != planeCursor)
                        pDocumentCanvas.Cursor = planeCursor;
					
					// free the previous cursor once the mouse is over the document canvas
                    if (pDocumentCanvas.RectangleToScreen(pDocumentCanvas.ClientRectangle).Contains(Cursor.Position))
					{
						PenPlugin.FreeOldCursor();
					}
				}
			}
		}

		#endregion
		#region Events
		/// <summary>
		/// Follows the same mode split as UpdateCursor: the fixed eraser for Cusp and Stroke, and
		/// the last generated cursor otherwise.
		/// </summary>
		public override Cursor Cursor
		{
			get
			{
				switch (Keg.TabletEraseMode)
				{
					case PenEraseModeEnu.Cusp:
					case PenEraseModeEnu.Stroke:
						return CursorManager.Eraser;
					default:
						return m_oDynamicCursor;
				}
			}
		}

		/// <summary>
		/// When annotations are reloaded, we need to update what is saved in each FreeFormInk so that it reflects what is in 
		/// the document (instead of what it was).
		/// </summary>
		/// <param name="pDocument">The document being refreshed</param>
		/// <param name="pText">unused</param>
		void m_oRedline_OnAnnotationsRebuild(DradeZa.Document pDocument, string pText)
		{
			var document = ActiveDocumentCanvas.DocumentContext;
			if( document == null )
			{
				return;
			}

			// Rebuilds of other documents are ignored because the erase items cover only the
			// active canvas's page.
			if (pDocument != document.Document)
			{
			    return;
			}

			InitPage();
		}

		private void InitPage()
		{
			InitPage(ActiveDocumentCanvas.DocumentContext);
		}
		private void InitPage(DocumentContext pDocumentContext)
		{
			// need to check if the document context is set
			if( pDocumentContext == null )
			{
				// Without a document context the previous erase items stay in place.
				return;
			}

			this.m_oEraseItems = new List<APenPlugin.PenEraseItem>();
			foreach (var oAnnotation in pDocumentContext.ActivePage.Annotations)
			{
				// Locked and read-only inks are left out, so they never reach the plugin as
				// erasable.
				if (oAnnotation is AnnotationInk
					&& oAnnotation.Locked == false
					&& oAnnotation.ReadOnly == false)
				{
					var lInk = (AnnotationInk)oAnnotation;
					var lPaths = lInk.GenerateInk();
					var lPressures = lInk.Pressure;
					var lPressureLevels = lInk.PressureLevels;
					var lItem = new APenPlugin.PenEraseItem(lPaths, lPressures, lPressureLevels, lInk);
					m_oEraseItems.Add(lItem);
				}
			}
			// CommitChanges later reads the Dirty flags from m_oEraseItems and hands each dirty
			// item back to this plugin for processing.
			Revu.Application.ActiveWorkspaceControl.PenPlugin.SetEraseItems(m_oEraseItems);
		}

		public override void OnTabletStylusUp()
		{
			CommitChanges();
		}

		/// <summary>
		/// Changes the paths of the erased items and commits the change. Removes an item from the document if its path is now empty.
		/// </summary>
		private void CommitChanges()
		{
            // was using null previously, we should use the current workspace control because this 
            // also caused a null reference at some point
            WorkspaceControl oWorkspaceControl = Revu.Application.ActiveWorkspaceControl;
			oWorkspaceControl.PenPlugin.ClearDeletedStrokes();
			
			var document = oWorkspaceControl.DocumentCanvas.DocumentContext;
			var oDocument = document.Document;

			// This quick scan avoids opening an empty batch when the stroke erased nothing.
			bool dirty = false;
			foreach (var eraseItem in m_oEraseItems)
			{
				if (eraseItem.Dirty)
				{
					dirty = true;
					break;
				}
			}

			if (dirty)
			{
				try
				{
					BatchAnnotationManager.Begin(oDocument, string.Empty, document.GetPagePosition());
					var toDelete = new List<APenPlugin.PenEraseItem>();
					foreach (var eraseItem in m_oEraseItems)
					{
						if (eraseItem.Dirty)
						{
							var ink = eraseItem.AnnotationInk;
							List<int[]> newPressure;
							int levels;
							// The plugin returns the remaining paths of the ink, plus pressure
							// arrays matched to those paths by index and a pressure level count.
							List<BBPointF[]> newPath = oWorkspaceControl.PenPlugin.ProcessEraseItem(eraseItem, out newPressure, out levels);

							// An ink with no paths left is removed from its group if it is
							// grouped, or from the page otherwise. Its item is only queued here,
							// because removing it from the list during this foreach would throw.
							if (newPath.Count == 0)
							{
								// remove the ink from the ink group
								if (ink.IsGrouped)
								{
									AnnotationMarkup.DeleteItemFromGroup(ink);
								}
								else
								{
									ink.Page.Annotations.Delete(ink, false);
								}
								toDelete.Add(eraseItem);
							}
							else
							{
								// The ink is rebuilt from scratch. The plugin's points are mapped
								// back through the AA matrix into the annotation's own frame
								// before each path is added, and pressure is attached per path
								// only when pressure data came back.
								ink.Edit();
								ink.ClearPaths();
								try
								{
									ink.BeginAddPath();
									for (var idx = 0; idx < newPath.Count; idx++)
									{
										var ract = newPath[idx];
										var pointCount = ract.Length;
										var pointArray = new BBPointF[pointCount];
										for (var i = 0; i < pointCount; i++)
										{
											pointArray[i] = ink.BackThroughTheAAMatrix(ract[i]);
										}
										ink.AddPath(pointArray);
										if (newPressure != null && newPressure.Count > 0)
											ink.AddPathPressure(newPressure[idx]);
									}
								}
								finally
								{
									// Calling EndAddPath in finally closes path adding even when
									// adding a path throws.
									ink.EndAddPath();
								}
								// A level count of zero leaves the ink's existing pressure levels
								// untouched.
								if (levels > 0)
								{
									ink.PressureLevels = levels;
								}
								ink.Rebuild();
								// Clearing the flag keeps the next commit from reprocessing an ink
								// that has not changed since.
								eraseItem.Dirty = false;
							}
						}
					}
					
					foreach (var item in toDelete)
					{
						// Deleted inks are dropped from the list, so later commits never process
						// an annotation that no longer exists.
						m_oEraseItems.Remove(item);
					}
				}
				finally
				{
					// End runs in finally, so the batch is closed even if an edit throws. The
					// batch is labeled as an erase and shown with the ink icon.
					BatchAnnotationManager.End(oDocument, CoreLoc.Translated.StrErase, AnnotationImages.GetImage(AnnotationTypeEnu.Ink));
				}
			}
            // This check runs whether or not anything was erased, so plugins are reset whenever
            // the canvas requests it.
            if (DocumentCanvas.MustResetPenPlugins)
            {
                Revu.Application.ResetPenPlugins(true);
            }
			Redline.Core.DoViewRefresh(oDocument);
		}

		public bool OverGadget
		{
			get { return false; }
		}

		public void SetPenEraseMode(PenEraseModeEnu mode)
		{
			// Modes other than Cusp and Stroke need a generated cursor, so the plugin's cursor is
			// marked dirty and the timer restarted to rebuild it. The canvas is then invalidated
			// so the new mode shows at once.
			Keg.TabletEraseMode = mode;
			var plugin = Revu.Application.ActiveWorkspaceControl.PenPlugin;
			if (Keg.TabletEraseMode != PenEraseModeEnu.Cusp
				&& Keg.TabletEraseMode != PenEraseModeEnu.Stroke)
			{
				plugin.CursorDirty = true;
				m_oCursorUpdateTimer.Start();
			}
			UpdateCursor(false);
			ActiveDocumentCanvas.Invalidate();
		}

	    #endregion Events
    }
}
