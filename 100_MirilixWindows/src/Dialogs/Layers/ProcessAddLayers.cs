/*
 * Combines page layers into overlaid pages while a progress dialog runs. RunProcess makes a new
 * progress dialog, hooks ProcessOverlay, the cancel handler and the document progress event, runs
 * the task and then unhooks the document event. ProcessOverlay either edits an existing target
 * layer's pages inside a transaction, or copies the first added layer into a new temporary
 * document. It recolors the pages and, depending on preferences, unflattens and deletes markups,
 * then copies and recolors each other layer the same way. DialogInsertPages.ApplyLayeredPage then
 * merges everything into the final document and returns the optional content groups. Progress is
 * shared through _progressStep, _progressFactor and _progressCount, and a cancel clears _success,
 * which each CheckProgress call checks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using DradeZa;
using DradeZa.Util;
using Newtonsoft.Json.Linq;
using Mirilix.Fonts;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using System.Diagnostics;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using Mirilix.Preview;
using Mirilix.Windows.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Core.Localization;
using UniqueID = DradeZa.UniqueID;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using InsertFileData = Mirilix.Framework.Dialogs.PagesManagement.InsertFiles.InsertFileData;
using DialogInsertPages = Mirilix.Redline.Dialogs.PagesManagement.DialogInsertPages;

namespace Mirilix.Windows.Dialogs.Layers
{
  using Redline = Mirilix.Framework.Redline;

  public class ProcessAddLayers
  {
    #region Variables

    /// <summary>
    /// Inputs fixed by the constructor; the target layer may be null, in which case _addLayers
    /// supplies the base layer.
    /// </summary>
    LayersAddViewModel.LayerTypeEnum _layerType;
    LayerModel _targetLayer;
    List<LayerModel> _addLayers;
    Documents _documents;
    bool _addToBackground;
    
    /// <summary>
    /// Check if process was successful.
    /// </summary>
    bool _success;
    /// <summary>
    /// Factor to use when current progress bar gets filled.
    /// </summary>
    float _progressFactor;
    /// <summary>
    /// The current progress step (the value the progress bar should be starting at when filling up current progress bar).
    /// </summary>
    float _progressStep;
    /// <summary>
    /// The amount of pages within the current factor.
    /// </summary>
    int _progressCount;
    /// <summary>
    /// Filled through the out argument of ApplyLayeredPage and stays null until that call.
    /// </summary>
    List<OCGroup> _ocGroups;

    /// <summary>
    /// Tags every document call made here, so Documents_OnProgressDoc reacts only to progress
    /// events from this process.
    /// </summary>
    private static readonly int ADD_LAYERS_ID = UniqueID.Get();

    readonly IShowMessage _messageManager;

    /// <summary>
    /// Replaced by a fresh dialog on each RunProcess call.
    /// </summary>
    DialogProgressViewModel _dialogProgress = new DialogProgressViewModel(Mirilix.Core.Localization.CoreLoc.Translated.StrOverlayingPages, true, 0.0, 100.0);

    #endregion

    /// <summary>
    /// pTmpDocument is the document collection used to create and close the temporary layer
    /// documents; _progressCount starts at 1 so the division in Documents_OnProgressDoc never
    /// divides by zero.
    /// </summary>
    public ProcessAddLayers(Documents pTmpDocument, LayersAddViewModel.LayerTypeEnum pLayerType, LayerModel pTargetLayer, List<LayerModel> pAddLayers, bool pAddToBackground, IShowMessage pMessageManager)
    {
      _documents = pTmpDocument;

      _layerType = pLayerType;
      _targetLayer = pTargetLayer;
      _addLayers = pAddLayers;
      _messageManager = pMessageManager;
      _addToBackground = pAddToBackground;

      _progressFactor = 0;
      _progressStep = 0;
      _progressCount = 1;
      _success = false;

      _ocGroups = null;
    }

    #region Run Process.
    
    /// <summary>
    /// The document progress handler is attached only around the run, so progress events outside it
    /// never move this dialog's bar.
    /// </summary>
    public void RunProcess()
    {
      _success = false;
      _dialogProgress = new DialogProgressViewModel(Mirilix.Core.Localization.CoreLoc.Translated.StrOverlayingPages, true, 0.0, 100.0);
      _dialogProgress.OnProgressProcess += ProcessOverlay;
      _dialogProgress.OnProgressCancel += DialogProgress_OnProgressCancel;

      Redline.Core.Documents.OnProgressDoc += Documents_OnProgressDoc;

      // Run progress task (cannot be terminated).
      _dialogProgress.RunProgressTask(false);
      Redline.Core.Documents.OnProgressDoc -= Documents_OnProgressDoc;
    }

    /// <summary>
    /// Set to true when processing starts and back to false by a cancel.
    /// </summary>
    public bool Status { get { return _success; } }

    public List<OCGroup> OCGroups { get { return _ocGroups; } }

    /// <summary>
    /// The overlay process.
    /// Loads all documents, calls overlay function and then closes all documents. 
    /// </summary>
    /// <param name="pDialogProgress: DialogProgressViewModel - dialog progress provided by progress runner."></param>
    void ProcessOverlay(DialogProgressViewModel pDialogProgress)
    {

      // Elapsed time is reported to analytics on both the success and failure paths.
      var timer = new Stopwatch();
      timer.Start();
      // Declared outside the try so the catch and finally blocks can cancel or end it.
      DocumentTransaction pTransaction = null;

      try
      {
        if (_documents == null)
          return;

        // Set before the work starts so a cancel arriving later can turn it false.
        _success = true;
        // Starts a phase weighting scheme: this first phase is worth 0.1, then 0.3 for base pages,
        // 0.1 for setup, 0.3 split across the other layers, and 0.3 for the merge. With two other
        // layers, each gets 0.15 and the step reaches 0.8 before the merge.
        _progressFactor = 0.1f; //(10 / 100)
        _progressCount = 1;

        Document pNewDocument = null;

        LayerModel pTargetLayer1 = null;

        // An existing target layer is changed in place, so its edits run inside an undoable
        // transaction.
        if (_targetLayer != null)
        {
          pTargetLayer1 = _targetLayer;
          pNewDocument = pTargetLayer1.Document;

          pTransaction = pTargetLayer1.Document.TransactionStart(CoreLoc.Translated.StrAddLayer);

          // A false result means a cancel; the return goes through the finally block, which
          // cancels the transaction because _success is false.
          if (!CheckProgress(pDialogProgress, 0.3f, pTargetLayer1.Pages.Count))
            return;

          // Target pages are touched only when the layer has a visible color or background, or
          // when adding to the background with opacity below 1 or a blend other than Normal.
          if(pTargetLayer1.LayerColor.A != 0 || pTargetLayer1.BackgroundColor.A != 0 || (_addToBackground && (pTargetLayer1.Opacity < 1 || pTargetLayer1.BlendMode != GraphicsUtil.BlendModeEnum.Normal)))
          {
            //Process Target layers
            foreach (int pageIndex in pTargetLayer1.Pages)
            {
              // The layer's Pages are page indexes into the target document.
              Page pPage = pNewDocument.DocCatalog.Pages[pageIndex];

              // Unflatten markups if needed.
              if (((_layerType == LayersAddViewModel.LayerTypeEnum.Overlay) && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                  ((_layerType == LayersAddViewModel.LayerTypeEnum.AddLayer) && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
                UnflattenDeleteMarkups(pPage);

              // With a background color, the color engine applies it only when not adding to the
              // background; otherwise the form object step below applies it.
              if (pTargetLayer1.LayerColor.A != 0 || (pTargetLayer1.BackgroundColor.A != 0 && !_addToBackground))
              {
                //Process new pages with layer color.
                PDFCleanseColorProcess pColorEngineResult = pPage.ProcessColorBegin(ADD_LAYERS_ID, new CancellationToken());
                if (pColorEngineResult != null)
                {
                  if (pTargetLayer1.LayerColor.A != 0)
                  {
                    // Colors are mapped along a range from the layer color to white.
                    var pColorInterpolation = new ColorInterpolation(pTargetLayer1.LayerColor, BBColor.White);

                    foreach (var ci in pColorEngineResult.ColorDictionary.Values)
                    {
                      // The preference chooses between scaling each color along that range and
                      // replacing it with the layer color through the white check.
                      if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                        ci.SetColorScale(pColorInterpolation);
                      else
                        ci.SetNewColorWhiteCheck(pTargetLayer1.LayerColor.ToArgb());
                    }

                    pColorEngineResult.SetColorScaleImage(pColorInterpolation);
                  }

                  if (pTargetLayer1.BackgroundColor.A != 0 && !_addToBackground)
                    pColorEngineResult.SetBackgrounColor(pTargetLayer1.BackgroundColor);

                  pColorEngineResult.RunProcess();
                }
              }

              // Adding to the background wraps the page content as a form object carrying the
              // layer's blend mode, opacity and background color.
              if(_addToBackground && (pTargetLayer1.Opacity < 1 || pTargetLayer1.BlendMode != GraphicsUtil.BlendModeEnum.Normal || pTargetLayer1.BackgroundColor.A != 0))
              {
                pPage.PageToFormObjOnPage(pTargetLayer1.BlendMode, pTargetLayer1.Opacity, pTargetLayer1.BackgroundColor, processID: ADD_LAYERS_ID);
              }
            }
          }
        }
        else
        {
          // With no target, the first added layer becomes the base and _addLayers must not be
          // empty; its pages are copied into a new temporary document.
          pTargetLayer1 = _addLayers[0];
          pNewDocument = _documents.CreateNewDocument(Path.GetFileName(pTargetLayer1.Document.FileName));

          // If the page copy fails, the temporary document is saved and closed and the run ends.
          if (!pNewDocument.DocCatalog.Pages.Insert(-1, pTargetLayer1.Document, pTargetLayer1.Pages, keepTags: false, keepBookmarks: false, embedFonts: false, loadPages: true, ignorePageTransform: false, processID: ADD_LAYERS_ID))
          {
            pNewDocument.Save(Document.SaveTypeEnum.IncrimentalUpdate);
            _documents.Close(pNewDocument);
            return;
          }
          // Data is loaded after the insert and before its pages are enumerated.
          pNewDocument.DocCatalog.LoadData();

          if (!CheckProgress(pDialogProgress, 0.3f, pTargetLayer1.Pages.Count))
            return;

          //Process new pages.
          foreach (Page pPage in pNewDocument.DocCatalog.Pages)
          {
            // Unflatten markups if needed.
            if (((_layerType == LayersAddViewModel.LayerTypeEnum.Overlay) && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                ((_layerType == LayersAddViewModel.LayerTypeEnum.AddLayer) && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
              UnflattenDeleteMarkups(pPage);

            //Process new pages with layer color.
            if (pTargetLayer1.LayerColor.A != 0)
            {
              // Unlike the target branch, this path never applies a background color or a form
              // object.
              PDFCleanseColorProcess pColorEngineResult = pPage.ProcessColorBegin(ADD_LAYERS_ID, new CancellationToken());
              if (pColorEngineResult != null)
              {
                var pColorInterpolation = new ColorInterpolation(pTargetLayer1.LayerColor, BBColor.White);

                foreach (var ci in pColorEngineResult.ColorDictionary.Values)
                {
                  if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                    ci.SetColorScale(pColorInterpolation);
                  else
                    ci.SetNewColorWhiteCheck(pTargetLayer1.LayerColor.ToArgb());
                }

                pColorEngineResult.SetColorScaleImage(pColorInterpolation);

                pColorEngineResult.RunProcess();
              }
            }
          }

          // Drops the base layer so the loop below handles only the other layers; the list is the
          // caller's, so the caller sees it shortened.
          _addLayers.RemoveAt(0);
        }

        // Sets the page count of a newly created final document: with a base layer of 3 pages, the
        // target pages are 0, 1 and 2.
        int newLargestpageCount = pTargetLayer1.Pages.Count;

        // The layer model's blend mode is reset in both branches before its layer item is built
        // below.
        pTargetLayer1.BlendMode = GraphicsUtil.BlendModeEnum.Normal;

        if (!CheckProgress(pDialogProgress, 0.1f, 1))
          return;

        //Process additional layers.
        var insertFilesData = new List<InsertFileData>();
        // In the no-target case the base document is also the first entry to insert, so its pages
        // take part in the merge.
        var targetLayerData = new InsertFileData(pTargetLayer1.ToDocumentLayerItem());

        if(_targetLayer == null)
          insertFilesData.Add(new InsertFileData(pNewDocument, pTargetLayer1.ToDocumentLayerItem()));

        // Sums the pages of all other layer documents; it only sets the progress item count for
        // the merge phase.
        var newlargestpageCount = 0;
        foreach (var currentLayer in _addLayers)
        {
          Document currentDocument = _documents.CreateNewDocument(Path.GetFileName(currentLayer.Document.FileName));

          if (!currentDocument.DocCatalog.Pages.Insert(-1, currentLayer.Document, currentLayer.Pages, keepTags: false, keepBookmarks: false, embedFonts: false, loadPages: true, ignorePageTransform: false, processID: ADD_LAYERS_ID))
          {
            currentDocument.Save(Document.SaveTypeEnum.IncrimentalUpdate);
            _documents.Close(currentDocument);
            return;
          }
          currentDocument.DocCatalog.LoadData();
          newlargestpageCount += currentDocument.DocCatalog.Pages.Count;

          // Each other layer gets an equal share of 0.3; with three layers, 0.1 each.
          if (!CheckProgress(pDialogProgress, 0.3f / _addLayers.Count, currentDocument.DocCatalog.Pages.Count))
            return;

          if(newLargestpageCount < pTargetLayer1.Pages.Count)
            newLargestpageCount = pTargetLayer1.Pages.Count;

          //Process colors.
          var layerARGB = currentLayer.LayerColor.ToArgb();
          foreach (Page currentPage in currentDocument.DocCatalog.Pages)
          {
            // Unflatten markups if needed.
            if (((_layerType == LayersAddViewModel.LayerTypeEnum.Overlay) && !APreferences.Keg.OverlayPagesIncludeFlattenedMarkups) ||
                ((_layerType == LayersAddViewModel.LayerTypeEnum.AddLayer) && !APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups))
              UnflattenDeleteMarkups(currentPage);

            if (currentLayer.LayerColor.A != 0)
            {
              //Process new pages with layer color.
              PDFCleanseColorProcess pColorEngineResult2 = currentPage.ProcessColorBegin(ADD_LAYERS_ID, new CancellationToken());
              if (pColorEngineResult2 != null)
              {
                var pColorInterpolation = new ColorInterpolation(currentLayer.LayerColor, BBColor.White);

                foreach (var ci in pColorEngineResult2.ColorDictionary.Values)
                {
                  if (APreferences.Keg.OverlayPagesAdvancedColorShading)
                    ci.SetColorScale(pColorInterpolation);
                  else
                    ci.SetNewColorWhiteCheck(layerARGB);
                }

                pColorEngineResult2.SetColorScaleImage(pColorInterpolation);

                pColorEngineResult2.RunProcess();
              }
            }
          }
          insertFilesData.Add(new InsertFileData(currentDocument, currentLayer.ToDocumentLayerItem()));
        }

        //Process saving to final documents..
        Document pFinalDocument = null;
        var pTargetPages = new List<int>();
        var isNewDocument = false;

        // The final document is either the target's document with the target layer's pages, or a
        // new document with pages 0 through newLargestpageCount minus 1.
        if (_targetLayer != null)
        {
          pFinalDocument = _targetLayer.Document;
          pTargetPages.AddRange(_targetLayer.Pages);
        }
        else
        {
          isNewDocument = true;
          pFinalDocument = Redline.Core.Documents.CreateNewDocument(Core.Localization.CoreLoc.Translated.StrOverlayPDF);

          for (int i = 0; i < newLargestpageCount; i++)
            pTargetPages.Add(i);
        }

        if (!CheckProgress(pDialogProgress, 0.3f, newlargestpageCount))
          return;

        // The flag tells the merge whether it writes into the existing target document.
        DialogInsertPages.ApplyLayeredPage(pFinalDocument, pTargetPages, targetLayerData, insertFilesData, _targetLayer != null, keepOverlayOCIfNeeded: true, addLayersToBackground: _addToBackground, out _ocGroups, processID: ADD_LAYERS_ID);

        // Closes the merge phase directly, without a cancel check.
        _progressStep += _progressFactor;
        pDialogProgress.Progress = _progressStep;
            
        // A cancel during the merge leaves a new final document saved and closed; for an existing
        // target, the finally block cancels the transaction.
        if (!_success)
        {
          if(isNewDocument)
          {
            pFinalDocument.Save(Document.SaveTypeEnum.IncrimentalUpdate);
            Redline.Core.Documents.Close(pFinalDocument);
          }

          return;
        }
        else
        {
          // A new document is activated through the core invoker; an existing target is activated
          // only if it is still open.
          if(_targetLayer == null)
            Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.Documents.ActivateNewDocument), pFinalDocument);
          else if (Redline.Core.Documents.Contains(_targetLayer.Document))
            Redline.Core.GetInvoker().Invoke(new HandlerDocument(Redline.Core.ActivateDocument), _targetLayer.Document);
        }
        timer.Stop();
        // Seconds with one decimal, for example "12.3 (success)".
        string elapsed = $"{timer.Elapsed.TotalSeconds:0.0}";
        UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Overlay, $"{elapsed} (success)");
      }
      catch(Exception e)
      {
        PDFUtil.Report.Err(e);

        // The transaction is cancelled and cleared here, so the finally block neither ends nor
        // cancels it again.
        if (pTransaction != null)
        {
          pTransaction.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
          pTransaction = null;
        }

        timer.Stop();
        string elapsed = $"{timer.Elapsed.TotalSeconds:0.0}";
        UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.Overlay, $"{elapsed} (failed)");
      }
      finally
      {
        // A transaction exists only for an existing target: on success it is ended and the
        // document saved, otherwise it is cancelled.
        if (pTransaction != null)
        {
          if (_success)
          {
            pTransaction.Document.TransactionEnd();

            if (_documents.Contains(_targetLayer.Document))
            {
              // For a DMS document, it is checked out first when available; if it still can't be
              // edited, an error names the file and the transaction is cancelled instead of
              // saving.
              if (_targetLayer.Document.DMSDocument != null)
              {
                bool pNeedCheckin = false;
                bool pProceed = true;
                if (_targetLayer.Document.DMSDocument.IsAvailable())
                {
                  _targetLayer.Document.DMSDocument.AutomatedCheckout(ADD_LAYERS_ID);
                  pNeedCheckin = true;
                }
                if (!_targetLayer.Document.DMSDocument.CanEdit())
                {
                  _messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.StrFileIsCurrentlyCheckedOutByAnotherUser, Path.GetFileName(_targetLayer.Document.FileName)));
                  pTransaction.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
                  pProceed = false;
                }
                if (pProceed)
                {
                  _targetLayer.Document.Save(APreferences.Keg.DocumentSaveMode);
                  // Checks in only a checkout made here.
                  if (pNeedCheckin)
                  {
                    _targetLayer.Document.DMSDocument.AutomatedCheckin(-1, CoreLoc.Translated.StrOverlay);
                  }
                }
              }
              else
              {
                _targetLayer.Document.Save(APreferences.Keg.DocumentSaveMode);
              }
            }
          }
          else
          {
            pTransaction.Document.TransactionCancelInvoke(Redline.Core.GetInvoker());
          }
        }
      }
    }

    /// <summary>
    /// Adds the previous phase's share to the step, stores the next phase's share and item count
    /// (at least 1), and returns false once cancelled. Example: step 0.1 with factor 0.3 and 4
    /// pages.
    /// </summary>
    private bool CheckProgress(DialogProgressViewModel pDialogProgress, float pProgressFactor, int pProgressCount)
    {
      _progressStep += _progressFactor;
      _progressCount = Math.Max(pProgressCount, 1);
      _progressFactor = pProgressFactor;
      pDialogProgress.Progress = _progressStep;

      if (!_success)
        return false;

      return true;
    }

    /// <summary>
    /// Spreads a phase's share over its items: at step 0.1 with factor 0.3 and 4 pages, a pProgress
    /// of 0.5 gives 0.5 × 0.075 + 0.1 = 0.1375.
    /// </summary>
    private void Documents_OnProgressDoc(Document pDocument, float pProgress, int pProgressID)
    {
      if (pProgressID == ADD_LAYERS_ID)
        _dialogProgress.Progress = (pProgress * (_progressFactor / _progressCount)) + _progressStep;
    }

    /// <summary>
    /// Only sets the flag; the work stops at the next CheckProgress or at the check after the
    /// merge.
    /// </summary>
    void DialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
    {
      _success = false;
    }

    /// <summary>
    /// After unflattening, every annotation on the page is deleted, including ones that were there
    /// before. They are copied to a list first so the collection is not changed while it is being
    /// enumerated.
    /// </summary>
    void UnflattenDeleteMarkups(Page pPage)
    {
      pPage.UnFlattenMarkups(ADD_LAYERS_ID);

      // Delete markups that were unflattened first.
      var annots = new List<Annotation>();
      foreach (Annotation annot in pPage.Annotations)
        annots.Add(annot);
      for (int i = 0; i < annots.Count; i++)
        pPage.Annotations.Delete(annots[i]);
    }

    #endregion
  }
}
