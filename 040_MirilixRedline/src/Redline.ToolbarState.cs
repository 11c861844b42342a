using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Features;
using Mirilix.Redline.CreatePDF;
using Mirilix.Redline.DockTabs;

using Mirilix.Redline.Support.Toolbar;

using Mirilix.Redline.View;

using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.NavBar;

using Mirilix.Redline.View.DocumentTab.WebTab;

namespace Mirilix.Redline
{
	public partial class Redline : UserControl, IRedlineControl
	{
		/// <summary>
		/// Recomputes the enabled, checked and visible state of every menu item and toolbar button
		/// from the active tab, its document, security flags, selection, licensed features and
		/// current interaction mode. It returns early without touching any control when the guard
		/// below fails, so controls keep whatever state they had from the previous pass.
		/// </summary>
		internal void ᐴ()
		{
			// Check for :
			//
			// 1. User is Logged on
			//
			// 2. Not at Start Page
			//
			// 3. Is it worth calculating the toolbar state
			if (!bod || ᐇ() || bob)
			{
				return;
			}

			// Get the active document - May be NULL
			Document document = ActiveDocument;

			//Get the current viewmanager
			ViewManager viewManager = bfz.DocumentManager.ActiveViewManager;
			ADocumentTab activeDocumentTab = viewManager.ActiveTab;


			PDFPackageTab pDFPackageTab = activeDocumentTab as PDFPackageTab;
			PDFDocumentTab pdfDocTab = activeDocumentTab as PDFDocumentTab;
			// Only a PDF document tab owns the document used below. For package, web or start tabs
			// the document is forced to null, so every item gated on isActiveDocument turns off
			// even though ActiveDocument may still return one.
			if (pdfDocTab == null) document = null;

			// This is true for any tab kind, including web, start and package tabs. Items gated on
			// it stay enabled where items gated on isActiveDocument do not.
			bool isDocumentActive = (viewManager.ActiveTab != null);
			WebDocumentTab webDocumentTab = viewManager.ActiveTab as WebDocumentTab;
			StartPanelDocumentTab startTab = viewManager.ActiveTab as StartPanelDocumentTab;

			bool isStartTab = startTab != null;
			// A web tab that is not the start tab. Page Setup, Print and website options use it to
			// stay enabled with no PDF document.
			bool isOtherWebTab = ((webDocumentTab != null) && (!isStartTab));

			Page page = ActivePage;

			// Check the active document is available
			bool isActiveDocument = document != null;

			// Check the active page is available
			bool isActivePage = page != null;

			bool isActiveAnnotation = false;

			if (pdfDocTab != null)
			{
				isActiveAnnotation = pdfDocTab.ᐁ().ActiveAnnotation != null;
			}

			// This stays null when the active tab is not a PDF tab. The read-only check below then
			// keeps its default of true, which disables Cut and Delete.
			List<Annotation> activeAnnotations = null;

			if (pdfDocTab != null)
			{
				activeAnnotations = pdfDocTab.ᐁ().ActiveAnnotations;
			}

			// Enable refresh only if it is dirty
			bool canSaveDocument = (document != null && (document.IsDirty || ActiveDocument.IsTempLocation));

			// Enable revert only is it is dirty and revertable
			bool canRevertDocument = (document != null && (document.Revertable));

			// if the dirty document count is 0, disable the save all option and tool
			bool saveAll = (bmw.Count == 0);

			// check to see if the stapler is installed
			bool stapleFileExists = CreatePDFDialogs.StaplerExists;

			// get the acroform so that we can check if the document is signed
			AcroForm theForm = (pdfDocTab != null) ? document.DocCatalog.AcroForm : null;

			// true to disable field modification because it is signed
			bool docSigned = (theForm != null && document.DocCatalog.AcroForm.IsSigned);

			// Check to see if any of the non visible docs are dirty to check the save all button
			bool anyNonVisibleAreDirty = false;
			if (bmw.Count > 0)
			{
				foreach (Document doc in bmw)
				{
					if (doc.IsDirty)
					{
						anyNonVisibleAreDirty = true;
						break;
					}
				}
			}

			// Defaults to true, so with no selection list Cut and Delete stay off. An empty but
			// non-null list sets it to false, leaving those items to the clipboard handler's
			// answer. One read-only or locked annotation in the selection is enough to block them.
			bool currentIsReadOnlyorLocked = true;

			if (activeAnnotations != null)
			{
				currentIsReadOnlyorLocked = false;

				foreach (Annotation annotation in activeAnnotations)
				{
					if (annotation.ReadOnly || annotation.Locked) 
					{
						currentIsReadOnlyorLocked = true;
						break;
					}
				}
			}



			// With no document the flags stay at SECURITY_FLAGS_NONE. Every later permission test
			// therefore reads the flags of that value rather than dereferencing a null document.
			DocSecurityFlags docSecurityFlags = DocSecurityFlags.SECURITY_FLAGS_NONE;
			if (document != null)
			{
				docSecurityFlags = document.DocSecurityFlags;
			}

            bool bMayCut;
			bool bMayCopy;
			bool bMayDelete;
			bnf.CanCopyItem(out bMayCut, out bMayCopy, out bMayDelete);

			// determine if a selected item can be pasted.
			bool bMayPaste = bnf.CanPasteItem();

			// Undo is also tied to canSaveDocument, so it stays off for a document that is neither
			// dirty nor in a temporary location even if the undo stack has entries. Redo has no
			// such condition.
			bool canUndo = canSaveDocument && bnc.CanUndo(document);
			bool canRedo = bnc.CanRedo(document);

			// update the units for the page size label at the bottom of the redline document
			if (isActivePage)
			{
				Double w = 0.0;
				Double h = 0.0;

				// Page width and height are in points, at 72 per inch. An A4 page of 595 x 842
				// points shows as "8.26 x 11.69 in" or "20.99 x 29.70 cm". Any other units value
				// leaves the label unchanged.
				switch (PreferenceKeg.ApplicationUnits)
				{
					case PreferenceKeg.UnitsEnu.U_IMPERIAL:
						const float inches = 72;
						// convert w and h from points (72 dpi) to inches
						float widthInches = page.Width / inches;
						float heightInches = page.Height / inches;
                        // show the converted sizes in the status bar
                        bfx.Text = widthInches.ToString("0.00") + " x " + heightInches.ToString("0.00") + " in";
						break;
					case PreferenceKeg.UnitsEnu.U_METRIC:
						// convert w and h from points (72 dpi) to centimeters   2.54 cm = 1 inch
						w = page.Width / 72f * 2.54;
						h = page.Height / 72f * 2.54;
                        // show the converted sizes in the status bar
                        bfx.Text = w.ToString("0.00") + " x " + h.ToString("0.00") + " cm";
						break;
				}

            }
            else
            {
                // With no active page the label is cleared, so a size from a previously viewed
                // page is never left showing.
                bfx.Text = "";
            }


            // Update each ToolStrip component
            bjj.Enabled = isDocumentActive && docSecurityFlags.CanEdit && docSecurityFlags.CanSaveRemote;		// File
			bdh.Enabled = isDocumentActive;		// New
			bdi.Enabled = isDocumentActive;		// Open
            ᓫ.Enabled = ᓫ.Visible = stapleFileExists;	// Create Bookmarks for merged files
            ᓬ.Enabled = ᓬ.Visible = stapleFileExists;	// Create Thumbnails for merged files

			// Close, Revert, Import Markups and Email also require the document not to be remote.
			// The isActiveDocument test must come first, because document is null whenever it is
			// false.
			bib.Enabled = (isActiveDocument) && !(document.IsRemote);	// Close
			bdx.Enabled = (canSaveDocument) && (docSecurityFlags.CanSave);	// Save
			// A package tab with a document takes its Save, Save As and Save All state from the
			// package document's own dirty flag and security flags. The document used elsewhere is
			// null for that tab.
			if (pDFPackageTab != null && pDFPackageTab.Document!=null)
			{
				Document packageDocument = pDFPackageTab.Document;
				DocSecurityFlags packageDocumentSecurityFlags = packageDocument.DocSecurityFlags;
				bdx.Enabled = (packageDocument.IsDirty) && (packageDocumentSecurityFlags.CanSave);	// Save 
				// Save As is allowed when the document can be saved, or when it has no unsaved
				// changes, but always only with remote Save As permission.
				bdy.Enabled = ((packageDocumentSecurityFlags.CanSave && packageDocument.IsSaveable) || (!packageDocument.IsDirty)) && (packageDocumentSecurityFlags.CanSaveAsRemote) ;// Save As
				bed.Enabled = true;	// Save All
			}
			else 
			{
				// This repeats the Save assignment made just above the package check, so both
				// branches leave Save set.
				bdx.Enabled = (canSaveDocument) && (docSecurityFlags.CanSave);	// Save
				bdy.Enabled = isActiveDocument && 
					(((docSecurityFlags.CanSave && document.IsSaveable) || !(document.IsDirty)) && docSecurityFlags.CanSaveAsRemote);	// Save As
				bed.Enabled = isActiveDocument;	// Save All
			}
			bja.Enabled = anyNonVisibleAreDirty;	// Close All
			bdz.Enabled = canRevertDocument && docSecurityFlags.CanRevert && !(document.IsRemote);	// Revert
			bea.Enabled = isActiveDocument && docSecurityFlags.CanSave &&
				docSecurityFlags.CanSaveAsRemote && !(docSigned);	// Save As Remote
			bjv.Enabled = isActiveDocument && docSecurityFlags.CanSave && docSecurityFlags.CanSaveAsRemote;	// Save As Flat Copy
			bju.Enabled = isActiveDocument && docSecurityFlags.CanSave && docSecurityFlags.CanSaveAsRemote;	// Save Comments

			ᓝ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print
			ᓠ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Preview
			ᓞ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Page Setup
			ᓟ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Selection
			ᓢ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:PDF
			ᓡ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:BMP
			ᓣ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:JPG
			ᓥ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:GIF
			ᓦ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:PNG
			ᓧ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:TIF
			ᓨ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:HTML
			ᓩ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:TXT
			ᓤ.Enabled = isActiveDocument && ((docSecurityFlags.CanPrint) || (docSecurityFlags.CanCopy));	// Print Format:RTF
			bjr.Enabled = isActiveDocument && (docSecurityFlags.CanComment);	// Export Markups
			bjt.Enabled = isActiveDocument && (docSecurityFlags.CanComment) && !(document.IsRemote);	// Import Markups Local
			bjs.Enabled = isActiveDocument && (docSecurityFlags.CanComment) && !(document.IsRemote);	// Import Markups Remote
			// Page Setup is enabled for a printable document or for a non-start web tab. Unlike
			// the print items above, the copy permission alone is not enough here.
			bef.Enabled = (isActiveDocument && docSecurityFlags.CanPrint) ? true : isOtherWebTab;	// Page Setup


			bek.Enabled = canUndo;	// Undo
			bel.Enabled = canRedo;	// Redo
			ben.Enabled = bMayCut && !(currentIsReadOnlyorLocked);	// Cut
			beo.Enabled = bMayCopy;	// Copy
			bep.Enabled = bMayPaste;	// Paste
			beq.Enabled = bMayDelete && !(currentIsReadOnlyorLocked);	// Delete
			bes.Enabled = (isActiveDocument && docSecurityFlags.CanCopy);	// Select All
            ᓁ.Enabled = isActiveDocument && docSecurityFlags.CanEdit && bnf.IsTextSelected();	// Edit Text

            bjd.Enabled = isActiveDocument && (docSecurityFlags.CanComment);	// Get Comments
			bie.Enabled = isActiveDocument && (docSecurityFlags.CanCopy);	// Text Selection Tool
			bif.Enabled = isActiveDocument && (docSecurityFlags.CanCopy);	// Capture Snapshot Tool
			bji.Enabled = isActiveDocument && (docSecurityFlags.CanComment);	// Markup Select

			bjg.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument) && docSecurityFlags.CanSaveRemote;	// Edit Hyperlinks

			// update the status indicator in the status tray when spelling or other tasks are occurring
			string hotWord = bnf.GetHotWord();
			bnt.ᐁ()[ToolbarButtonEnu.Spellcheck].Enabled = ᓚ.Enabled = (isActiveDocument) && (docSecurityFlags.CanComment || docSecurityFlags.CanFillFormFields);	// Spelling
			// A null or empty hot word disables Spell Check Word. The menu text still gets the
			// resource prefix followed by an empty suffix. The Tag is only replaced when there is
			// a word, so otherwise it keeps the last one.
			beu.Enabled = !(null == hotWord || "" == hotWord);	// Spell Check Word
			beu.Text = Properties.Resources.ᙂ() + " " + ((null != hotWord) ? hotWord : "");
			if ((null != hotWord) && ("" != hotWord))
			{
				beu.Tag = hotWord;
			}
			bev.Enabled = true;	// Account For
			{
				// The search dock tab is cast with "as" and then dereferenced, so this relies on
				// FindDockTab always returning a DockTabSearch2 here.
				DockTabSearch2 dock = bfz.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2;
				bgy.Enabled = dock.HasResults;	// Delete results
			}
			

			bif.Checked = bng == InteractionModeEnu.SelectSnapshot;	// Capture SnapShot Check
			bie.Checked = bng == InteractionModeEnu.SelectText;	// Select Text Check
			bji.Checked = bng == InteractionModeEnu.LassoSelect;	// Markup Select Check

			ᓯ.Enabled = isActiveDocument;	// Continuous
			// Continuous is checked when the view manager reports the opposite of ᐕ, and only
			// while a document is active.
			ᓯ.Checked = (isActiveDocument && !(viewManager.ᐕ()));
			bdo.Enabled = isActiveDocument;	// Page Layout: Single Page
			bdp.Enabled = isActiveDocument;	// Page Layout: Continuous
			bdq.Enabled = isActiveDocument;	// Page Layout: Continuous Facing
			bdt.Enabled = isActiveDocument;	// Zoom: Zoom In
			bdu.Enabled = isActiveDocument;	// Zoom: Zoom Out
			bdv.Enabled = isActiveDocument;	// Zoom: Zoom 100 Percent


			bool isEditViewMode = (bng == InteractionModeEnu.EditText);
			bfd.Enabled = isActiveDocument;	// View: Single
			// The multi-page views are disabled while the text-edit interaction mode is active.
			// Single view stays available.
			bfe.Enabled = isActiveDocument && (!isEditViewMode);	// View: Two-Up
			bff.Enabled = isActiveDocument && (!isEditViewMode);	// View: Facing Two-Up
			bfu.Enabled = isActiveDocument && (!isEditViewMode);	// View: Book
			bfh.Enabled = isActiveDocument;	// View: Rulers
			bhc.Enabled = isActiveDocument || isOtherWebTab || (pDFPackageTab != null);	// View: Full Screen

				bool rulersVisible = PreferenceKeg.ShowRulers;

				bfh.Checked = rulersVisible;

				// The rulers preference is pushed to the document manager on every pass, not only
				// when the menu is clicked, so a changed preference takes effect here.
				bfz.DocumentManager.ShowRulers(rulersVisible);

				bfz.DocumentManager.ᐊ();

				// Each pair holds the menu item and its duplicate that mirror one toolbar's
				// visibility. Both are set from the toolbar itself, so the checks follow it
				// whichever control changed it.
				bim.Checked = bga.Checked = bnt.ᐁ().Visible;
				bin.Checked = bgb.Checked = bnt.ᐂ().Visible;
				bio.Checked = bgc.Checked = bnt.ᐃ().Visible;
				bip.Checked = bgd.Checked = bnt.ᐄ().Visible;
				biq.Checked = bge.Checked = bnt.ᐅ().Visible;
				bkl.Checked = bkk.Checked = bnt.ᐆ().Visible; 
				bir.Checked = bgf.Checked = bnt.ᐇ().Visible;
				biz.Checked = bgg.Checked = bnt.ᐈ().Visible;
				bis.Checked = bgh.Checked = bnt.ᐉ().Visible;
				bit.Checked = bgi.Checked = bnt.ᐋ().Visible;
				bix.Checked = biv.Checked = bnt.ᐊ().Visible;
				biy.Checked = biw.Checked = bnt.ᐌ().Visible;
				bjn.Checked = bjm.Checked = bnt.ᐍ().Visible;
				bkd.Checked = bkc.Checked = bnt.ᐎ().Visible;
				ᓈ.Checked = ᓇ.Checked = bnt.ᐏ().Visible;
				ᓲ.Checked = ᓱ.Checked = bnt.ᐐ().Visible;

				bfa.Checked = bcl.Visible;
				bfb.Checked = bcm.Visible;

				bho.Checked = bfz.DocumentManager.StartNavBar.Visible;
				// While there is no page, both values stay at -1. Every navigation item below is
				// also gated on isActivePage, so those values never enable anything.
				int index = -1;
				int documentSize = -1;

                if (page != null)
				{
					index = page.Index;
					// This assumes that a page is only available when the PDF document is too. If
					// page were non-null while document is null, this line would throw.
					documentSize = document.DocCatalog.Pages.Count;
                }

				// With index 0 of 5 pages, First and Previous are off and Last and Next are on. On
				// a single-page document, all four are off.
				bhf.Enabled = isActivePage && index > 0; // First Page
				bhg.Enabled = isActivePage && index < documentSize - 1; // Last Page
				bhe.Enabled = isActivePage && (index != 0); // Previous Page
				bhh.Enabled = isActivePage && (index != documentSize - 1); // Next Page
				ᓕ.Enabled = isActiveDocument; // Go to Page

				bhj.Enabled = isActivePage && bfz.DocumentManager.PDFNavBar.ContainsBackwardHistory;
				bhk.Enabled = isActivePage && bfz.DocumentManager.PDFNavBar.ContainsForwardHistory;
                bhm.Enabled = isDocumentActive;
				bhn.Enabled = isDocumentActive;
				bfc.Enabled = isActiveDocument;
				bhd.Enabled = isDocumentActive;

			bool featureSafePdfForms = PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_MARKUP_FORMS);


			// Add Form Fields needs an unsigned document with edit and remote-save rights, and
			// then follows the forms licence.
			ᒹ.Enabled = (!isActiveDocument || (docSigned) || (!docSecurityFlags.CanEdit) || (!docSecurityFlags.CanSaveRemote)) ? false : featureSafePdfForms;	// Add Form Fields
			ᒺ.Enabled = (isActiveDocument && (theForm != null));	// Field Properties
			// Clear Fields mirrors the Add Form Fields condition but requires the document to be
			// signed. It also needs edit and remote-save rights and the forms licence.
			ᒽ.Enabled = (!isActiveDocument || (!docSigned) || (!docSecurityFlags.CanEdit) || (!docSecurityFlags.CanSaveRemote)) ? false : featureSafePdfForms;	// Clear Fields
			ᒻ.Enabled = featureSafePdfForms;	// Sign Fields Info

			bhv.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Insert Pages
			bij.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Extract Pages
			blb.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Delete Pages
			ᓴ.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Rotate Pages

			bhw.Enabled = isActiveDocument && (docSecurityFlags.CanExtract) && (docSecurityFlags.CanSaveAsRemote);	// Replace Pages
			bhx.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Split Pages
			// Swap Pages needs at least two pages. documentSize is -1 when there is no page, which
			// also keeps it off.
			bhy.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument) && (documentSize > 1);	// Swap Pages
			bnt.ᐁ()[ToolbarButtonEnu.CropPages].Enabled = bkb.Enabled = bhz.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Crop Pages
			bia.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Resize Pages
			bnt.ᐁ()[ToolbarButtonEnu.HeadersAndFooters].Enabled = bjo.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);	// Headers and Footers
			ᓏ.Enabled = isActiveDocument && (docSecurityFlags.CanComment);	// Show Comments Creator
			ᓛ.Enabled = isActiveDocument && (docSecurityFlags.CanComment);	// Page Label Numbering
			ᓷ.Enabled = isActiveDocument && (docSecurityFlags.CanEdit) && (docSecurityFlags.CanSaveRemote);	// Optimize
			ᓍ.Enabled = isActiveDocument && (docSecurityFlags.CanEdit) && (docSecurityFlags.CanSaveRemote);	// Digital Signatures Info
			if (pDFPackageTab != null && pDFPackageTab.Document != null)
			{
				Document packageDocument = pDFPackageTab.Document;
				bft.Enabled = !packageDocument.IsRemote;	// Document Properties
			}
			else
			{
				bft.Enabled = isActiveDocument && !(document.IsRemote);	// Document Properties
			}
			ᓙ.Enabled = isActiveDocument && (docSecurityFlags.CanEdit);	// Flatten Markups
			bjf.Enabled = isActiveDocument && (docSecurityFlags.CanEdit) && (docSecurityFlags.CanSaveRemote);	// Flatten Forms
			bnt.ᐁ()[ToolbarButtonEnu.FlattenMarkups].Enabled = bjk.Enabled = isActiveDocument && (docSecurityFlags.CanEdit) && (docSecurityFlags.CanSaveRemote);	// Flatten All

			ActiveViewManager.InsertBlankPageButton.Enabled = isActiveDocument && (docSecurityFlags.CanAssembleDocument);

			bool showForms = isActiveDocument && (docSecurityFlags.CanFillFormFields) && (theForm != null);

			ᓑ.Enabled = showForms;
			ᓒ.Enabled = showForms;
			ᓔ.Enabled = showForms;
			ᓔ.Checked = PreferenceKeg.FormsHighlight;
			ᓖ.Enabled = showForms;
			ᓓ.Enabled = showForms;

			// Split menu
			bool splitEnabled = bfz.DocumentManager.IsSplit;
            // Save All uses the reverse of saveAll, so it is enabled when the bmw collection is
            // non-empty and ᐉ allows it. The plain menu copies further down read bdc and bde, so
            // these lines must run first.
            bkx.Enabled = bdc.Enabled = !saveAll && bfz.DocumentManager.ᐉ();
			bky.Enabled = splitEnabled;//File - Close split view
			bde.Enabled = bfz.DocumentManager.ᐈ();
			bdd.Enabled = splitEnabled; //File - Close secondary
			bfv.Enabled = splitEnabled;// View - Swap splits

            ᓉ.Visible = isActiveDocument;
			// CreatePDF Options is only shown while a document is active. Its enabled state
			// follows the same rule as Save.
			ᓉ.Enabled = canSaveDocument && docSecurityFlags.CanSave; // CreatePDF Options
			bdj.Enabled = bdc.Enabled; //File - Save all
			bkz.Enabled = bkx.Enabled; //File - Close All
			bdk.Enabled = bde.Enabled; //File - Close Secondary
			bdm.Enabled = isActiveDocument; //File - Close
			bla.Enabled = (isActiveDocument) ? true : isOtherWebTab; // plan - website options
			bfk.Enabled = isDocumentActive; // File Health Check
			bfn.Enabled = (PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_PLANNER));
			

			if (pDFPackageTab != null && pDFPackageTab.Document != null)
			{
				Document packageDocument = pDFPackageTab.Document;
                bnt.ᐁ()[ToolbarButtonEnu.Save].Enabled = packageDocument.IsDirty && packageDocument.DocSecurityFlags.CanSave; // Save
			}
			else
            {
                bnt.ᐁ()[ToolbarButtonEnu.Save].Enabled = canSaveDocument && docSecurityFlags.CanSave; // Save
            }
            bnt.ᐁ()[ToolbarButtonEnu.Print].Enabled = (isActiveDocument && docSecurityFlags.CanPrint) ? true : isOtherWebTab;	// Print
			bnt.ᐁ()[ToolbarButtonEnu.Undo].Enabled = canUndo;											// Undo
			bnt.ᐁ()[ToolbarButtonEnu.Redo].Enabled = canRedo;											// Redo
			bnt.ᐁ()[ToolbarButtonEnu.CreatePDF].Enabled = stapleFileExists;								// CreatePDF 

			// These calls run after the Undo and Redo buttons are enabled above, so anything ᐁ and
			// ᐂ set on those buttons takes precedence.
			bnc.ᐁ(document, bnt.ᐁ()[ToolbarButtonEnu.Undo]);
			bnc.ᐂ(document, bnt.ᐁ()[ToolbarButtonEnu.Redo]);
			bnt.ᐁ()[ToolbarButtonEnu.Cut].Enabled = bMayCut && !(currentIsReadOnlyorLocked);			// Cut
			bnt.ᐁ()[ToolbarButtonEnu.Copy].Enabled = bMayCopy;											// Copy
			bnt.ᐁ()[ToolbarButtonEnu.Paste].Enabled = bMayPaste;											// Paste
			bnt.ᐁ()[ToolbarButtonEnu.Delete].Enabled = (bMayDelete) && !(currentIsReadOnlyorLocked);	// Delete
			if (pDFPackageTab != null && pDFPackageTab.Document != null)
			{
				bnt.ᐁ()[ToolbarButtonEnu.Email].Enabled = true;											// Email
			}
			else
			{
				bnt.ᐁ()[ToolbarButtonEnu.Email].Enabled = isActiveDocument && !(document.IsRemote);		// Email
			}
			// The eraser is hidden on machines without the tablet SDK. Its enabled state is still
			// computed below.
			bkr.Visible = bnt.ᐁ()[ToolbarButtonEnu.Eraser].Visible = TabletUtil.SupportsTabletSDK;			// Eraser
			bkn.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Pen].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Pen
			bko.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Highlight].Enabled = (isActiveDocument && docSecurityFlags.CanComment);	// Highlighter
			bkr.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Eraser].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Eraser
			bool featureSafeEditText = PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_EDIT_TEXT);
            // Edit Text depends only on the edit permission and the licence, not on
            // isActiveDocument. With no document, the flags are those of SECURITY_FLAGS_NONE.
            ᒾ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.EditText].Enabled = (!(docSecurityFlags.CanEdit)) ? false : featureSafeEditText;					// Text Edit tool
			bks.Enabled = bnt.ᐁ()[ToolbarButtonEnu.ReviewText].Enabled = isActiveDocument && docSecurityFlags.CanComment;		// Text Review tool
			bkt.Enabled = bnt.ᐁ()[ToolbarButtonEnu.AnnotUnderline].Enabled = isActiveDocument && docSecurityFlags.CanComment;		// Text Underline tool
			bku.Enabled = bnt.ᐁ()[ToolbarButtonEnu.AnnotSquiggly].Enabled = isActiveDocument && docSecurityFlags.CanComment;		// Text Squiggly tool
			bkv.Enabled = bnt.ᐁ()[ToolbarButtonEnu.AnnotStrikethrough].Enabled = isActiveDocument && docSecurityFlags.CanComment;		// Text StrikeOut tool
			bgm.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Line].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Line
			ᓄ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Arrow].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Arrow
			ᓳ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Arc].Enabled = (isActiveDocument && docSecurityFlags.CanComment); 			// Arc
			bgn.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Polyline].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// PolyLine
			bgo.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Callout].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Callout
			bgp.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Dimension].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Dimension
			bgr.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Rectangle].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Rectangle
			bgs.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Ellipse].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Ellipse
			bgt.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Polygon].Enabled = (isActiveDocument && docSecurityFlags.CanComment);		// Polygon
			bgu.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Cloud].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Cloud
			bkp.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Image].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Add Image
			// The scanner item shares the Image toolbar button with the Add Image item above and
			// sets it to the same value.
			ᓵ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Image].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Add Image from Scanner
			bgw.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Stamp].Enabled = (isActiveDocument && docSecurityFlags.CanComment);			// Stamp
			bkq.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Hyperlink].Enabled = (isActiveDocument && docSecurityFlags.CanEdit) && (docSecurityFlags.CanSaveRemote);	// Hyperlink
			bkw.Enabled = bnt.ᐁ()[ToolbarButtonEnu.FileAttachment].Enabled = isActiveDocument && docSecurityFlags.CanComment;	// File attachment
			ᓊ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Select].Enabled = isActiveDocument;													// Select
			bhp.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Pan].Enabled = isActiveDocument;														// Pan Zoom
			bhq.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Zoom].Enabled = isActiveDocument;														// Zoom
			// Every redaction item needs an active document with edit and remote-save rights, and
			// then follows the redactions licence.
			ᒿ.Enabled = (!isActiveDocument || (!docSecurityFlags.CanEdit) || (!docSecurityFlags.CanSaveRemote)) ? false : PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_MARKUP_REDACTIONS);	// Markup Redactions
            ᓀ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.MarkForRedaction].Enabled = (!isActiveDocument || (!docSecurityFlags.CanEdit) || (!docSecurityFlags.CanSaveRemote)) ? false : PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_MARKUP_REDACTIONS);
            ᓂ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.ApplyRedactions].Enabled = (!isActiveDocument || (!docSecurityFlags.CanEdit) || (!docSecurityFlags.CanSaveRemote)) ? false : PreferenceKeg.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.FEAT_MARKUP_REDACTIONS);
            bnt.ᐁ()[ToolbarButtonEnu.Scale].Enabled = isActiveDocument;	// Scale
            bgj.Enabled = bnt.ᐁ()[ToolbarButtonEnu.TextBox].Enabled = isActiveDocument && docSecurityFlags.CanComment;		// FreeText	Text Box
            ᒶ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Typewriter].Enabled = isActiveDocument && docSecurityFlags.CanComment;	// Typewriter
			bkm.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Note].Enabled = isActiveDocument && docSecurityFlags.CanComment;			// TextNotes
			ᓮ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.Flag].Enabled = isActiveDocument && docSecurityFlags.CanComment && docSecurityFlags.CanAssembleDocument;	// Flag	Stick Note
            // Signing and adding a signature field need the add-form-fields and remote-save
            // rights, and then follow the forms licence.
            ᓅ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.SignDocument].Enabled = (!isActiveDocument || (!docSecurityFlags.CanAddFormFields) || (!docSecurityFlags.CanSaveRemote)) ? false : featureSafePdfForms;	// Sign Document
            ᓆ.Enabled = bnt.ᐁ()[ToolbarButtonEnu.AddSignatureField].Enabled = (!isActiveDocument || (!docSecurityFlags.CanAddFormFields) || (!docSecurityFlags.CanSaveRemote)) ? false : featureSafePdfForms;	// Add Signature Field


			// activate control point add/subtract/convert tools only
			// when PolyLine, Polygon, or Cloud types are curently
			// selected on the current page.  Otherwise, the tools
			// must be deactivated.
			bool activateCPManipulationTools = isActiveDocument && isActiveAnnotation && docSecurityFlags.CanComment;
			      
            // Control-point tools stay on only if every selected annotation is an editable
            // polygon-like shape. Count and angle measurements are excluded even though they
            // derive from AnnotationPolyBase. activeAnnotations is assumed non-null whenever an
            // active annotation exists.
            if (activateCPManipulationTools)
			{
				foreach (Annotation annotation in activeAnnotations)
				{
					if (annotation.Locked || annotation.ReadOnly)
					{
						activateCPManipulationTools = false;
						break;
					}
					if (!(annotation is AnnotationPolyBase) || (annotation is AnnotationMeasureCount) || (annotation is AnnotationMeasureAngle))
					{
						activateCPManipulationTools = false;
						break;
					}
				}
			}



			bnt.ᐁ()[ToolbarButtonEnu.ControlPointAdd].Enabled = activateCPManipulationTools; 	// Polylike Add CP Tool
            bnt.ᐁ()[ToolbarButtonEnu.ControlPointSubtract].Enabled = activateCPManipulationTools; 	// Polylike Subtract CP Tool
            bnt.ᐁ()[ToolbarButtonEnu.ControlPointConvert].Enabled = activateCPManipulationTools; 	// Polylike Convert CP Tool

			
			bnp.ᐅ();
			
			bnt.ᐁ()[ToolbarButtonEnu.SelectText].Enabled = isActiveDocument && docSecurityFlags.CanCopy;									// Select Text
			bnt.ᐁ()[ToolbarButtonEnu.Snapshot].Enabled = isActiveDocument && docSecurityFlags.CanCopy;									// Snap Shot 
			bnt.ᐁ()[ToolbarButtonEnu.Lasso].Enabled = isActiveDocument && docSecurityFlags.CanComment;									// Lasso
            bnt.ᐁ()[ToolbarButtonEnu.RotateClockwise].Enabled = isActiveDocument;															// View rotate right
            bnt.ᐁ()[ToolbarButtonEnu.RotateCounterclockwise].Enabled = isActiveDocument;													// View rotate left
            bnt.ᐁ()[ToolbarButtonEnu.Search].Enabled =	true;																				// Search Document
            bnt.ᐁ()[ToolbarButtonEnu.MeasureTool].Enabled = isActiveDocument;																// Measure Tool
			// Tab-specific state is refreshed only after the shared toolbar state is set, so it
			// can override it. The argument is null for non-PDF tabs.
			this.ᐁ(pdfDocTab);

            ANavBar viewerPanel = bfz.DocumentManager.ActiveNavBar;
			if (viewerPanel != null)
			{
				viewerPanel.RefreshDisplay();
			}

			// get the active page layout
			PageLayoutEnum pageLayout = viewManager.PageLayout;
			bfd.Checked = pageLayout == PageLayoutEnum.SINGLE_PAGE;			// View: Single
			bfe.Checked = pageLayout == PageLayoutEnum.TWO_UP;				// View: Two Up
			bff.Checked = (pageLayout == PageLayoutEnum.FACING) || (pageLayout == PageLayoutEnum.FACING_CONT); // Facing
			bfu.Checked = (pageLayout == PageLayoutEnum.COVER) || (pageLayout == PageLayoutEnum.COVER_CONT); // View: Book
			
			// get the current zoom setting
			ZoomFitEnu zoomFit = (pdfDocTab != null) ? (pdfDocTab.ᐁ().ScaleType) : ZoomFitEnu.Custom;
			bdt.Checked = zoomFit == ZoomFitEnu.Actual;
			bdu.Checked = zoomFit == ZoomFitEnu.Page;
			bdv.Checked = zoomFit == ZoomFitEnu.Width;

			bhq.Checked = bnt.ᐁ()[ToolbarButtonEnu.Zoom].Checked = bng == InteractionModeEnu.ZoomRectangle;
            ᓊ.Checked = bnt.ᐁ()[ToolbarButtonEnu.Select].Checked = bng == InteractionModeEnu.Select;
			bhp.Checked = bnt.ᐁ()[ToolbarButtonEnu.Pan].Checked = bng == InteractionModeEnu.PanZoom;
			bnt.ᐁ()[ToolbarButtonEnu.MeasureTool].Checked = IsMeasureInterraction;
			bnt.ᐁ()[ToolbarButtonEnu.Snapshot].Checked = bng == InteractionModeEnu.SelectSnapshot;
			bnt.ᐁ()[ToolbarButtonEnu.SelectText].Checked = bng == InteractionModeEnu.SelectText;
			bnt.ᐁ()[ToolbarButtonEnu.Lasso].Checked = bng == InteractionModeEnu.LassoSelect;
            bkn.Checked = bnt.ᐁ()[ToolbarButtonEnu.Pen].Checked = bng == InteractionModeEnu.AddInk;
			bko.Checked = bnt.ᐁ()[ToolbarButtonEnu.Highlight].Checked = bng == InteractionModeEnu.AddInkHighlight;
			bkr.Checked = bnt.ᐁ()[ToolbarButtonEnu.Eraser].Checked = bng == InteractionModeEnu.EraseInk;

			bgj.Checked = bnt.ᐁ()[ToolbarButtonEnu.TextBox].Checked = bng == InteractionModeEnu.AddFreeText;
			ᒶ.Checked = bnt.ᐁ()[ToolbarButtonEnu.Typewriter].Checked = bng == InteractionModeEnu.AddTypewriter;
			bkm.Checked = bnt.ᐁ()[ToolbarButtonEnu.Note].Checked = bng == InteractionModeEnu.AddText;
			ᓮ.Checked = bnt.ᐁ()[ToolbarButtonEnu.Flag].Checked = bng == InteractionModeEnu.AddFlag;
			bkq.Checked = bnt.ᐁ()[ToolbarButtonEnu.Hyperlink].Checked = bng == InteractionModeEnu.AddLink;
			ᒾ.Checked = bnt.ᐁ()[ToolbarButtonEnu.EditText].Checked = bng == InteractionModeEnu.EditText;
			bks.Checked = bnt.ᐁ()[ToolbarButtonEnu.ReviewText].Checked = bng == InteractionModeEnu.ReviewText;
			bkt.Checked = bnt.ᐁ()[ToolbarButtonEnu.AnnotUnderline].Checked = bng == InteractionModeEnu.AddUnderline;
			bku.Checked = bnt.ᐁ()[ToolbarButtonEnu.AnnotSquiggly].Checked = bng == InteractionModeEnu.AddSquiggly;
			bkv.Checked = bnt.ᐁ()[ToolbarButtonEnu.AnnotStrikethrough].Checked = bng == InteractionModeEnu.AddStrikeOut;

			bgm.Checked = bnt.ᐁ()[ToolbarButtonEnu.Line].Checked = bng == InteractionModeEnu.AddLine;
			ᓄ.Checked = bnt.ᐁ()[ToolbarButtonEnu.Arrow].Checked = bng == InteractionModeEnu.AddArrow;
			ᓳ.Checked = bnt.ᐁ()[ToolbarButtonEnu.Arc].Checked = bng == InteractionModeEnu.AddArc;
			bgo.Checked = bnt.ᐁ()[ToolbarButtonEnu.Callout].Checked = bng == InteractionModeEnu.AddCallout;
			bgp.Checked = bnt.ᐁ()[ToolbarButtonEnu.Dimension].Checked = bng == InteractionModeEnu.AddLeaderLine;
			bgr.Checked = bnt.ᐁ()[ToolbarButtonEnu.Rectangle].Checked = bng == InteractionModeEnu.AddRectangle;
			bgs.Checked = bnt.ᐁ()[ToolbarButtonEnu.Ellipse].Checked = bng == InteractionModeEnu.AddCircle;
			bgn.Checked = bnt.ᐁ()[ToolbarButtonEnu.Polyline].Checked = bng == InteractionModeEnu.AddPolyLine;
			bgt.Checked = bnt.ᐁ()[ToolbarButtonEnu.Polygon].Checked = bng == InteractionModeEnu.AddPolygon;
			bgu.Checked = bnt.ᐁ()[ToolbarButtonEnu.Cloud].Checked = bng == InteractionModeEnu.AddCloud;

			bkp.Checked = bnt.ᐁ()[ToolbarButtonEnu.Image].Checked = bng == InteractionModeEnu.AddImage;
			ᓵ.Checked = bng == InteractionModeEnu.AddImageFromScanner;
			bgw.Checked = bnt.ᐁ()[ToolbarButtonEnu.Stamp].Checked = bng == InteractionModeEnu.AddStamp;
			bkw.Checked = bnt.ᐁ()[ToolbarButtonEnu.FileAttachment].Checked = bng == InteractionModeEnu.AddFileAttachment;
			ᓀ.Checked = bnt.ᐁ()[ToolbarButtonEnu.MarkForRedaction].Checked = bng == InteractionModeEnu.AddRedact;
			bnt.ᐁ()[ToolbarButtonEnu.CropPages].Checked = bng == InteractionModeEnu.SelectCropBox;
			ᓅ.Checked = bnt.ᐁ()[ToolbarButtonEnu.SignDocument].Checked = bng == InteractionModeEnu.SignDocument;
			ᓆ.Checked = bnt.ᐁ()[ToolbarButtonEnu.AddSignatureField].Checked = bng == InteractionModeEnu.AddDigitalSignature;
			bnt.ᐁ()[ToolbarButtonEnu.ControlPointAdd].Checked = bng == InteractionModeEnu.AddControlPoint;			// CP Add
			bnt.ᐁ()[ToolbarButtonEnu.ControlPointSubtract].Checked = bng == InteractionModeEnu.SubtractControlPoint; 	// CP Remove
			bnt.ᐁ()[ToolbarButtonEnu.ControlPointConvert].Checked = bng == InteractionModeEnu.ConvertControlPoint;	// CP convert

			// The status message is shown last, after all control state has been updated.
			ᐄ(bnf.StatusMessage);
		}
	}
}
