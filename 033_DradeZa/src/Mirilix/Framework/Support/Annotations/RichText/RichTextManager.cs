namespace Mirilix.Framework.Support.Annotations.RichText
{
  using Mirilix.Fonts;
  using DradeZa.Annotations;
  using DradeZa.Fonts;
  using DradeZa.Fonts.Cache.FontItem;
  using DradeZa.Fonts.RichText;
  using DradeZa.Fonts.RichText.Elements;
  using DradeZa.Fonts.Type1.Standard14;
  using DradeZa.Forms;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;

  /// This will manage an external RichText editor implementation (for use with PDF.Dll)
  /// The PDF.Dll has NO visibility to this manager. It only fires delegates with text image
  /// events which provides updated text images to the PDF.Dll.
  /// This will attempt to maintain the user edit context:
  ///   -- Static properties (Font, Color, Size, ect...) will persist between text edit sessions
  ///   -- Enabling edits will apply to any selected region
  ///
  public class RichTextManager
  {

    #region Public Delegates and Events

    // Delegates the user can attach for interactions

    /// Called when an editor is activated or deactivated.
    public delegate void RichTextEditorHandler(RichTextEditor pRichTextEdtior);

    public event RichTextEditorHandler OnEditorActivate;

    public event RichTextEditorHandler OnEditorDeactivate;

    public event RichTextEditor.RichTextActiveElementsHandler OnActiveElementsChange;

    #endregion


    #region Public Constructors

    /// <summary>
    /// Subscribes to core lifetime and annotation update events for as long as the core raises
    /// them; the store is initialised here but only loaded once the core finishes loading.
    /// </summary>
    public RichTextManager()
    {
      m_oActiveEditor = null;
      m_oFocusStealers = new List<Control>();
      m_oTempTextAnnot = null;
      
      m_oRichTextStore = new RichTextStore();
      m_oRichTextStore.Init();

      Redline.Core.OnRedlineLoadComplete += Core_OnRedlineLoadComplete;
      Redline.Core.OnRedlineClosing += Core_OnRedlineClosing;
      Redline.Core.Documents.OnAnnotationBeforeUpdate += Documents_OnAnnotationBeforeUpdate;
      Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;

    }

    #endregion


    #region Private Methods

    void Core_OnRedlineLoadComplete()
    {
      // Posts the store load to the UI message queue, so it runs after the current load-complete
      // notification has finished rather than inside it.
      Redline.Core.ParentControl.BeginInvoke(new Mirilix.Framework.Support.Handler(DeferredOnRedlineLoadComplete));
    }
    void DeferredOnRedlineLoadComplete()
    {
      m_oRichTextStore.Load();
    }

    /// <summary>
    /// Called when the Core is closing
    /// </summary>
    void Core_OnRedlineClosing()
    {
      m_oRichTextStore.Finish();
    }
		/// <summary>
		/// Before an annotation is updated, copies the active editor's flat text into the
		/// annotation's contents. Only markup and other non-widget annotations are handled;
		/// form-field widgets are skipped.
		/// </summary>
		void Documents_OnAnnotationBeforeUpdate(DradeZa.Annotations.Annotation pAnnotation)
		{
			if (m_oActiveEditor != null && m_oActiveEditor.Enabled)
			{
				if (m_oActiveEditor.RichText.Annotation == pAnnotation && !(pAnnotation is AnnotationWidget))
				{
					AnnotationMarkup oMarkup = pAnnotation as AnnotationMarkup;
					if (oMarkup != null)
					{
						// Markup annotations take the flat text through their own update method;
						// other annotation types have Contents assigned directly.
						oMarkup.UpdateContentsFromRichText(m_oActiveEditor.RichText.GetFlatText());
					}
					else
					{
						pAnnotation.Contents = m_oActiveEditor.RichText.GetFlatText();
					}
				}
			}
		}
		/// <summary>
		/// After an update, the editor is pointed back at the annotation's rich text, because the
		/// update may have replaced that object. The container is then invalidated so the editor
		/// redraws.
		/// </summary>
		void Documents_OnAnnotationUpdate(DradeZa.Annotations.Annotation pAnnotation)
		{
			if (m_oActiveEditor != null && m_oActiveEditor.Enabled)
			{
				if (m_oActiveEditor.RichText.Annotation == pAnnotation)
				{
					if (pAnnotation is AnnotationWidget)
          {
            // A widget's field may be a text field or a combo box; any other field type leaves the
            // editor's rich text unchanged, but the container is still invalidated.
            AcroFormFieldText textField = (pAnnotation as AnnotationWidget).FormField as AcroFormFieldText;
            if (textField != null) {
              m_oActiveEditor.RichText = textField.RichText;
            }
            AcroFormFieldChoiceComboBox comboField = (pAnnotation as AnnotationWidget).FormField as AcroFormFieldChoiceComboBox;
            if (comboField != null) {
              m_oActiveEditor.RichText = comboField.RichText;
            }
          }
          else if (pAnnotation is AnnotationMarkup)
          {
            m_oActiveEditor.RichText = (pAnnotation as AnnotationMarkup).RichText;
					}
          m_oActiveEditor.RichTextContainer.InvalidateRichText(false);
        }
			}
		}

		#endregion

		#region public Properties

		public RichTextEditor ActiveEditor
    {
      get { return m_oActiveEditor; }
    }

    /// <summary>
    /// Get a temporary Annotation for this manager (redline specific)
    /// Useful for font resource targeting of rich text layout.
    /// The resources are cached in the Page's resource dictionary
		/// NOTE If we want to persist the resources outside this manager
		/// you can CopyTo() the resources object so you own it.
		/// </summary>
    public AnnotationMarkup TempRichTextAnnotation
    {
      get
      {
        // Created once, on the core's temporary page, and reused for the life of the manager.
        if (m_oTempTextAnnot == null)
        {
          m_oTempTextAnnot = Redline.Core.TempPage.AddAnnotation(AnnotationTypeEnu.TextWidget) as AnnotationMarkup;
          m_oTempTextAnnot.Rebuild();
        }
        return m_oTempTextAnnot;
      }
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Call this so you don't have to implement a IsStolenFocus method
    /// This manager will stash these for you
    /// </summary>
    public void RegisterFocusStealer(Control pControl)
    {
      // Each control is stored only once, however often it registers.
      if (!m_oFocusStealers.Contains(pControl))
        m_oFocusStealers.Add(pControl);
    }
    /// <summary>
    /// Indicates a focus stealing control has the focus. someone could call Focus() or BringToFront()
    /// </summary>
    public bool IsFocusStolen
    {
      get
      {
        Control parentCnt = Redline.Core.GetFocusedControl();
        // True only when the focused control is itself a registered stealer, not a child of one.
        return m_oFocusStealers.Contains(parentCnt);
      }
    }

    /// <summary>
    /// Registers an editor and begins edits on its control. 
    /// You must unregister the current editor first.
    /// </summary>
    public bool RegisterEditor(RichTextEditor pRichTextEditor)
    {
      // Re-registering the active editor returns at once, without raising the activate event again
      // or resetting focus.
      if(pRichTextEditor == m_oActiveEditor)
        return true; // already registered, nothing to do...

      // The previous editor only has its empty elements removed here. It stays enabled and
      // subscribed, so callers unregister it before registering another.
      if(m_oActiveEditor != null)
        m_oActiveEditor.DeleteAnyEmptyElement();

      m_oActiveEditor = pRichTextEditor;

      // The store is attached to the new editor before it is enabled and before listeners hear of
      // the activation.
      m_oRichTextStore.SetEditor(m_oActiveEditor);

      m_oActiveEditor.Enabled = true;
      m_oActiveEditor.OnActiveElementsChange += ElementsChange;
      if(OnEditorActivate != null)
        OnEditorActivate(m_oActiveEditor);

      SetFocus();
      return true;
    }
    /// <summary>
    /// Unregisters an editor. 
    /// </summary>
    public bool UnregisterEditor(RichTextEditor pRichTextEditor)
    {
      // Returns false and changes nothing unless the given editor is the active one.
      if (m_oActiveEditor != pRichTextEditor)
        return false; // not the active editor, nothing to do...

      // The store is detached first and the field cleared before the deactivate event, so handlers
      // see no active editor. The editor itself is still enabled while they run.
      m_oRichTextStore.SetEditor(null);

      m_oActiveEditor = null;
      if (OnEditorDeactivate != null)
        OnEditorDeactivate(pRichTextEditor);

 
      pRichTextEditor.Enabled = false;
      pRichTextEditor.OnActiveElementsChange -= ElementsChange;
      return true;
    }


    /// <summary>
    /// Relays element changes from the active editor to this manager's subscribers.
    /// </summary>
    void ElementsChange(List<AElement> pActiveElements)
    {
      if (OnActiveElementsChange != null)
        OnActiveElementsChange(pActiveElements);
    }


    public RichTextStore RichTextStore
    {
      get { return m_oRichTextStore; }
    }

    /// <summary>
    /// Call when PDF view redraws (needed by TSF). Should be called externally  when PDF view redraws
    /// </summary>
    public void SetFocus()
    {
      m_oRichTextStore.SetFocus();
    }

    /// <summary>
    /// call when the viewport has moved or update or scroll w/o a layout function called...
    /// </summary>
    public void LayoutChanged()
    {
      if (m_oActiveEditor != null) {
        // A layout change is reported only while an editor is active, using that editor's ID.
        m_oRichTextStore.Sink.OnLayoutChange(TSF.TsLayoutCode.TS_LC_CHANGE, m_oActiveEditor.ID);
      }
    }

		// Style
    public void SetTextColor(Color pColor)
    {
      // Every style setter does nothing when no editor is active; otherwise the style applies to
      // the editor's current selection or insertion point.
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
    }
    public void SetFont(AFontItem pFontItem)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Font, pFontItem);
    }
    public void SetFontStyle(Standard14.FontStyleEnu pFontStyle)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontStyle, pFontStyle);
    }
    public void SetFontSize(float pFontSize)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, pFontSize);
    }
    public void SetFontUnderline(bool pUnderline)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Underline, pUnderline);
    }
    public void SetFontStrikeThrough(bool pStrikeThrough)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.StrikeThrough, pStrikeThrough);
    }
    public void SetSubscript(bool pSubscript)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Subscript, pSubscript);
    }
    public void SetSuperscript(bool pSuperscript)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Superscript, pSuperscript);
    }
    public void SetJustification(Annotation.JustificationEnu pJustification)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, pJustification);
    }
    public void SetLineHeight(float  pLineHeight)
    {
      if (m_oActiveEditor != null)
        m_oActiveEditor.SetStyle(PDFRichText.RichTextStyleSetEnu.LineHeight, pLineHeight);
    }

    #endregion

    #region Private Fields

    RichTextEditor m_oActiveEditor;
    List<Control> m_oFocusStealers;
    AnnotationMarkup m_oTempTextAnnot;

    RichTextStore m_oRichTextStore;

    #endregion


  }

  /// <summary>
  /// Helps the TSF undo/redo stuff.
  /// </summary>
  public class RichTextUndoItem
  {
    private string m_sRawXml;
    private int m_iCursorPosition;
    private int m_iSelectionPosition;

    public RichTextUndoItem(String pRawXml, int pCursorPosition, int pSelectionPosition)
    {
      m_sRawXml = pRawXml;
      m_iCursorPosition = pCursorPosition;
      m_iSelectionPosition = pSelectionPosition;
    }

    public String RawXml
    {
      get { return m_sRawXml; }
    }

    public int CursorPosition
    {
      get { return m_iCursorPosition; }
    }

    public int SelectionPosition
    {
      get { return m_iSelectionPosition; }
    }
  }

}
