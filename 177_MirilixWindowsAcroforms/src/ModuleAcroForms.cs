/*
 * Adds form-field authoring to the host application as a module. It registers feature commands,
 * the Form toolbar, a Forms menu, the Forms dock tab and one input interaction for each field
 * type. It also keeps the enabled and checked state of those features in line with the active
 * document's security flags and the current interaction. Every "add field" feature goes through
 * SetAddMode, which switches the input manager to the interaction registered under the same key in
 * RegisterInteractions, so those two sets of constants must stay in step. Copy and Delete both ask
 * TryCanCopyItem first: Copy then puts a copy item on the clipboard, and Delete hands the selected
 * widgets to the Forms dock tab. Auto-detection first looks for page text (offering OCR if there
 * is none), then runs DoAutoDetect under a progress dialog, which suggests fields page by page and
 * adds them on the main thread inside a document transaction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Interop;
using Mirilix.Core.Application;
using Mirilix.Core.Application.FormDetection;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Acroforms.Input.Add;
using Mirilix.Windows.Acroforms.Input.Edit;
using Mirilix.Windows.Acroforms.Tabs;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.AcroForms;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Modules;
using Mirilix.Windows.OCR;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI.WPF;
using Mirilix.Windows.User;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.Utilities.Brand;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Redline=Mirilix.Windows.Utilities.Redline;

namespace Mirilix.Windows.Acroforms
{
    public class ModuleAcroForms : AModule
    {
        #region private keys
                                                            
        /// <summary>
        /// Key of the default Form toolbar; it is the only name TryLookupLocalizedName resolves, so
        /// renaming it here changes both places.
        /// </summary>
        private const string KEY_TOOLBAR_FORM = "toolStripForm";
        private const string KEY_FORM = "Form";                            
        /// <summary>
        /// Toolbar category that Initialize creates and under which every form toolbar item is
        /// initialized.
        /// </summary>
        private const string CATEGORY_FORM = "Form";                       
        private const string KEY_FORM_INSERT = "Form.Insert";              
        private const string KEY_FORM_DATA = "Form.Data";                  
        #endregion
        #region public keys
        /// <summary>
        /// Feature keys used with the FeatureManager indexer and with the pItems map in
        /// LoadDefaultToolbars, so each one must be registered before either lookup runs.
        /// </summary>
        public const string FeatureAcroForms = "Form.Editor";
        public const string FeatureAcroformDigitalSignature = "Form.DigitalSignature";
        public const string FeatureAcroformTextField = "Form.TextField";
        public const string FeatureAcroformCheckBox = "Form.CheckBox";
        public const string FeatureAcroformListBox = "Form.ListBox";
        public const string FeatureAcroformComboBox = "Form.ComboBox";
        public const string FeatureAcroformButton = "Form.Button";
        public const string FeatureAcroformRadioButton = "Form.RadioButton";
        public const string FeatureGlobalScripts = "GlobalScripts";
        public const string FeatureAutoCreate = "AutoCreate"; 
        public const string HelpForms = "Help.Forms";

        /// <summary>
        /// Interaction keys: RegisterInteractions binds a factory to each, SetAddMode and Acroforms
        /// switch to them, and RefreshDisplay compares them with the current interaction's Key to
        /// decide which feature shows as checked.
        /// </summary>
        public const string EditAcroformField = "EditAcroformField";
        public const string AddAcroformField = "AddAcroformField";
        public const string AddAcroformTextField = "AddAcroformTextField";
        public const string AddAcroformCheckBox = "AddAcroformCheckBox";
        public const string AddAcroformRadioButton = "AddAcroformRadioButton";
        public const string AddAcroformListBox = "AddAcroformListBox";
        public const string AddAcroformComboBox = "AddAcroformComboBox";
        public const string AddAcroformButton = "AddAcroformButton";
        public const string AddAcroformDigitalSignature = "AddAcroformDigitalSignature";
        /// <summary>
        /// Serves both as the key for registering and looking up the dock tab and as the dock tab's
        /// class name; C# reads it as the type after "new" and "as" and as this string everywhere
        /// else.
        /// </summary>
        public const string DockTabAcroforms = "Acroforms";
        #endregion

        #region private fields

        /// <summary>
        /// Forms menu entry created in Initialize. It holds only a placeholder separator until
        /// BuildMenu fills it, so a drop-down count of one or less means the menu has not been
        /// built yet.
        /// </summary>
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem m_oFormMenuItem;

        #endregion

        #region Properties

        /// <summary>
        /// Fetched from the factory on every access rather than cached in a field.
        /// </summary>
        private IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        #endregion

        #region Override Support Methods
        public override string Name => "Forms";

        /// <summary>
        /// Registers this assembly's resources with the high-resolution resource manager before the
        /// check, so the resources are set up even when the module reports it is not valid; only
        /// the two listed values of BestCode make it valid.
        /// </summary>
        public override bool Validate()
        {
            HighResResourceManager.Initialize(typeof(Mirilix.Windows.Acroforms.Properties.Resources), "Mirilix.Windows.Acroforms.Properties.Resources");
            return Redline.Core.BestCode == 370 || Redline.Core.BestCode == 400;
        }

        /// <summary>
        /// Resolves only the Form toolbar key; any other name gives false and a null localized
        /// name, which leaves the lookup to whatever the caller does next.
        /// </summary>
        public override bool TryLookupLocalizedName(string pName, out string pLocalizedName)
        {
            pLocalizedName = null;
            if (pName == KEY_TOOLBAR_FORM)
            {
                pLocalizedName = Resources.StrForm;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The pItems indexer throws KeyNotFoundException if any listed feature was never
        /// initialized as a toolbar item, and Dictionary.Add throws ArgumentException if the
        /// toolbar map already holds this key.
        /// </summary>
        public override void LoadDefaultToolbars(Dictionary<string, Toolbar> pToolbarMap, Dictionary<string, AToolbarItem> pItems)
        {
            var oToolbarForm = new Toolbar(KEY_TOOLBAR_FORM, Resources.StrForm, Name, new[]
            {
                pItems[FeatureAcroForms],
                new ToolbarItemSeparator(),                 
                pItems[FeatureAcroformTextField],		          
                pItems[FeatureAcroformRadioButton],		      
                pItems[FeatureAcroformCheckBox],  
                pItems[FeatureAcroformListBox], 
                pItems[FeatureAcroformComboBox],		      
                pItems[FeatureAcroformButton],
                pItems[FeatureAcroformDigitalSignature]
            });
            pToolbarMap.Add(KEY_TOOLBAR_FORM, oToolbarForm);
        }

        #region Copy/Cut/Delete
        /// <summary>
        /// Decides copy, cut and delete rights for the current selection. It returns false, with
        /// every right false, when nothing is selected, when any item is not a form widget, or when
        /// any signature field is already signed. Copy needs permission to add signature fields if
        /// every item is a signature field, and permission to add form fields otherwise. Cut and
        /// delete also need no locked or read-only item. Example: two unsigned signature fields,
        /// one locked, give copy = CanAddSignatureFields and cut = delete = false. A text field
        /// mixed with a signature field makes the check use CanAddFormFields.
        /// </summary>
        public override bool TryCanCopyItem(out bool pCanCopy, out bool pCanCut, out bool pCanDelete)
        {
            pCanCopy = pCanCut = pCanDelete = false;
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext docContext = canvas.DocumentContext;
            // With no document context the method returns true but leaves all three rights false.
            if (null == docContext)
            {
                return true;
            }

            List<Annotation> oAnnotations = docContext.ActiveAnnotations;
            if (null == oAnnotations || 0 == oAnnotations.Count)
            {
                return false;
            }

            // signatureFields stays true only if every selected widget is a signature field; one
            // other field type switches the permission check to CanAddFormFields.
            bool signatureFields = true, locked = false;
            foreach (Annotation oAnnotation in oAnnotations)
            {
                if (null == oAnnotation || !(oAnnotation is AnnotationWidget))
                {
                    //not an AnnotationWidget and can't support copy, cut or delete form annotations.
                    return false;
                }
                // The "as" cast yields null for every widget whose field is not a signature field,
                // which sends it to the else branch.
                AcroFormFieldSignature sig_field = ((AnnotationWidget)oAnnotation).FormField as AcroFormFieldSignature;
                if (sig_field != null)
                {
                    if (sig_field.Signature != null)
                    {
                        return false; //cannot add a signed signature field
                    }
                }
                else
                {
                    signatureFields = false;
                }
                if (oAnnotation.Locked || oAnnotation.ReadOnly)
                {
                    locked = true;
                }
            }

            DocSecurityFlags oSecurity = docContext.Document.DocSecurityFlags;
            if (signatureFields)
            {
                pCanCopy = oSecurity.CanAddSignatureFields;
            }
            else
            {
                pCanCopy = oSecurity.CanAddFormFields;
            }
            // Delete follows cut, so a locked or read-only item blocks both, while copy is still
            // allowed.
            pCanCut = pCanCopy && !locked;
            pCanDelete = pCanCut;

            return true;
        }

        /// <summary>
        /// Returns true after putting the selected widgets on the clipboard, and false when
        /// TryCanCopyItem denies copying or there is no document context.
        /// </summary>
        public override bool Copy()
        {
            bool bCanCopy = false, bCanCut = false, bCanDelete = false;
            TryCanCopyItem(out bCanCopy, out bCanCut, out bCanDelete);
            if (!bCanCopy)
            {
                return false;
            }

            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext docContext = canvas.DocumentContext;
            if (null != docContext)
            {
                List<Annotation> oAnnotations = docContext.ActiveAnnotations;
                if (0 == oAnnotations.Count)
                {
                    // nothing selected: check if anything is selected at the text level and copy that instead
                    if (Redline.Core.TextManager.IsTextSelected())
                    {
                        Redline.Core.TextManager.CopyText();
                        return true;
                    }
                }
                else
                {
                    // By default the copy is anchored to the first selected annotation's
                    // rectangle. With Ctrl held and the left mouse button down, the rectangle is
                    // widened to the box around all selected annotations' control points.
                    BBRectangleF oBoundingRect = oAnnotations[0].Rect;
                    if (Redline.Core.InputManager.CTRLDown && MouseButtons.Left == Control.MouseButtons)
                    {
                        oBoundingRect = Annotation.FindBoundingBoxControlPoints(oAnnotations);
                    }

                    // The copy item takes its page from the first selected annotation, and each
                    // widget is added relative to the same bounding rectangle.
                    BBCopyItem oCopyItem = new BBCopyItem(oAnnotations[0].Page, oBoundingRect);

                    foreach (Annotation oAnnotation in oAnnotations)
                    {
                        AnnotationWidget oFormAnnotation = oAnnotation as AnnotationWidget;
                        if (null != oFormAnnotation)
                        {
                            //adding all annotations.
                            oCopyItem.AddItem(oFormAnnotation, oBoundingRect);
                        }
                    }

                    // Sorting and storing the shared resources happen before the item is wrapped
                    // in the DataObject, so the stored item is complete when it reaches the
                    // clipboard.
                    oCopyItem.SortAnnotations();
                    oCopyItem.StoreGlobalResources();

                    DataObject dataObject = new DataObject();
                    // Format name under which the copy item is stored; the paste side must read
                    // the same string to get the item back.
                    dataObject.SetData("Mirilix.Windows.View.Input.BBCopyItem", oCopyItem);
                    // For a single selection with non-empty Contents, the contents are also
                    // offered as plain text so other programs can paste something.
                    if (1 == oAnnotations.Count)
                    {
                        Annotation annot = oAnnotations[0];
                        string annotContents = annot.Contents;
                        if (null != annotContents && 0 < annotContents.Length)
                        {
                            dataObject.SetText(annotContents);
                        }
                    }
                    // Passing true asks the clipboard to keep the data after the application
                    // exits.
                    Clipboard.SetDataObject(dataObject, true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless TryCanCopyItem grants delete and the Forms dock tab is registered.
        /// The removal itself is left to the dock tab's DeleteFields.
        /// </summary>
        public override void Delete()
        {
            bool bCanCopy = false, bCanCut = false, bCanDelete = false;
            TryCanCopyItem(out bCanCopy, out bCanCut, out bCanDelete);
            if (!bCanDelete)
            {
                return;
            }
            DockTabAcroforms oDockTabForm = Redline.Core.DockTabLookup[DockTabAcroforms] as DockTabAcroforms;
            if (null == oDockTabForm)
            {
                return;
            }
            AnnotationWidget oFormAnnotation = null;
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            DocumentContext docContext = canvas.DocumentContext;
            if (null != docContext && null != docContext.ActiveAnnotations)
            {
                // TryCanCopyItem has already refused any selection holding a non-widget, so this
                // loop only turns the selection into the widget-typed list that DeleteFields
                // takes.
                List<AnnotationWidget> oFormAnnotations = new List<AnnotationWidget>();
                foreach (Annotation oAnnotation in docContext.ActiveAnnotations)
                {
                    oFormAnnotation = oAnnotation as AnnotationWidget;
                    if (null != oFormAnnotation)
                    {
                        oFormAnnotations.Add(oFormAnnotation);
                    }
                }
                oDockTabForm.DeleteFields(oFormAnnotations);
            }
        }
#endregion

        #region Initialize

        /// <summary>
        /// Creates the Form toolbar category and its items, then adds the Forms menu. The text
        /// field, check box, list box, combo box, button and signature items are initialized with
        /// their add-field interaction keys; the editor and radio button items are initialized with
        /// no interaction key.
        /// </summary>
        public override void Initialize()
        {
            FeatureManager oFM = Redline.Core.FeatureManager;
            ToolbarManager pToolbarManager = Revu.Application.ToolbarManager;
            pToolbarManager.AddCategory(CATEGORY_FORM, Resources.StrForm);

            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroForms);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformTextField, AddAcroformTextField);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformRadioButton);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformCheckBox, AddAcroformCheckBox);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformListBox, AddAcroformListBox);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformComboBox, AddAcroformComboBox);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformButton, AddAcroformButton);
            pToolbarManager.InitializeItem(CATEGORY_FORM, FeatureAcroformDigitalSignature, AddAcroformDigitalSignature);

            #region [Menu] Forms
            MenuManager oMenuManager = Revu.Application.MenuManager;

            m_oFormMenuItem = new Windows.UI.WinForms.Controls.NorraReltripMenuItem(Resources.StrFeatureForm);
            // The single placeholder separator is what the lazy-build checks take as "not built
            // yet".
            m_oFormMenuItem.DropDownItems.Add(new Windows.UI.WinForms.Controls.NorraReltripSeparator());
            m_oFormMenuItem.IsMarkupModeOnly = true;
            // Both hooks, opening the drop-down and activating the menu strip, lead to BuildMenu,
            // which runs at most once in practice because the checks look at the item count.
            m_oFormMenuItem.DropDownOpening += m_oFormMenuItem_DropDownOpening;
            oMenuManager.EmplaceMenu(MenuManager.FormsMenuKey, m_oFormMenuItem);

            oMenuManager.MenuStrip.MenuActivate += MenuStrip_MenuActivate;

            #endregion
        }

        private void MenuStrip_MenuActivate(object sender, EventArgs e)
        {
            MenuManager menuManager = Revu.Application.MenuManager;
            // A menu activation with the cursor over the menu strip is left to the drop-down
            // handler. Otherwise, as with keyboard activation, the menu is built now if it is
            // still only the placeholder separator, so its shortcuts are available.
            if (menuManager.MenuStrip.RectangleToScreen(menuManager.MenuStrip.Bounds).Contains(Cursor.Position))
            {
                return;
            }
            // After BuildMenu the count is well above one, so later activations leave the menu
            // alone.
            if (m_oFormMenuItem.DropDownItems.Count <= 1)
            {
                BuildMenu();
            }
            
        }

        /// <summary>
        /// Builds the menu the first time its drop-down opens; once it has more than the
        /// placeholder, later openings return at once.
        /// </summary>
        private void m_oFormMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if (m_oFormMenuItem.DropDownItems.Count > 1)
            {
                return;
            }
            BuildMenu();
        }

        /// <summary>
        /// Clears the placeholder and fills the menu from the feature manager. The Professional
        /// edition gets auto-create, the seven field types, the import, export, merge and migrate
        /// data items and two separators (14 items); every edition then gets highlight fields,
        /// reset data, a separator and global scripts (4 items). Because the count checks stop any
        /// rebuild, the menu keeps the layout from the first build.
        /// </summary>
        private void BuildMenu()
        {
            m_oFormMenuItem.DropDownItems.Clear();
            FeatureManager oFM = Redline.Core.FeatureManager;

            List<ToolStripItem> oMenuItemList = new List<ToolStripItem>();
            if (Redline.Core.Edition == EditionEnum.Professional)
            {
                oMenuItemList.Add(oFM[FeatureAutoCreate].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformTextField].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformRadioButton].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformCheckBox].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformListBox].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformComboBox].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformButton].BuildMenuItem());
                oMenuItemList.Add(oFM[FeatureAcroformDigitalSignature].BuildMenuItem());
                oMenuItemList.Add(new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator());
                oMenuItemList.Add(oFM["Document.FormImportData"].BuildMenuItem());
                oMenuItemList.Add(oFM["Document.FormExportData"].BuildMenuItem());
                oMenuItemList.Add(oFM["Document.FormMergeData"].BuildMenuItem());
                oMenuItemList.Add(oFM["Document.FormMigrateTypewrittenText"].BuildMenuItem());
                oMenuItemList.Add(new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator());
            }
            oMenuItemList.Add(oFM["Form.ToggleHighlightFields"].BuildMenuItem());
            oMenuItemList.Add(oFM["Document.FormResetData"].BuildMenuItem());
            oMenuItemList.Add(new Mirilix.Windows.UI.WinForms.Controls.NorraReltripSeparator());
            oMenuItemList.Add(oFM[FeatureGlobalScripts].BuildMenuItem());
            m_oFormMenuItem.DropDownItems.AddRange(oMenuItemList.ToArray());
        }

        /// <summary>
        /// Recomputes the form features' state. Every creation feature, global scripts and
        /// auto-create is enabled only when the document's flags allow both editing and saving to
        /// remote. Each add-field feature is checked only when its own interaction is current.
        /// Example: with AddAcroformCheckBox current, only the check box feature is checked, and
        /// the Forms editor is not, because its check compares against AddAcroformField.
        /// </summary>
        public override void RefreshDisplay()
        {
            FeatureManager oFM = Redline.Core.FeatureManager;
            DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
            PDF.Document oActiveDoc = oDocContext?.Document;
            bool bIsDocOpened = null != oActiveDoc;
            bool bIsRemote = bIsDocOpened && oActiveDoc.IsRemote;
            // With no open document the flags fall back to SECURITY_FLAGS_NONE, so the Enabled
            // expressions below still have flags to read.
            DocSecurityFlags oFlags = bIsDocOpened ? oActiveDoc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;
            bool bTextSelected = Redline.Core.TextManager.IsTextSelected();

            string strInteractionKey = Redline.Core.InputManager.CurrentInteraction.Key;

            oFM[FeatureAutoCreate].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;

            oFM[FeatureAcroForms].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            // Checked only while the general field editor interaction is current, not while one of
            // the specific add-field interactions is.
            oFM[FeatureAcroForms].Checked = strInteractionKey == AddAcroformField;

            oFM[FeatureAcroformButton].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformDigitalSignature].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformCheckBox].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformTextField].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformListBox].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformComboBox].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;
            oFM[FeatureAcroformRadioButton].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;

            oFM[FeatureGlobalScripts].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;

            oFM[FeatureAutoCreate].Enabled = oFlags.CanEdit && oFlags.CanSaveRemote;

            oFM[FeatureAcroformButton].Checked = strInteractionKey == AddAcroformButton;
            oFM[FeatureAcroformDigitalSignature].Checked = strInteractionKey == AddAcroformDigitalSignature;
            oFM[FeatureAcroformCheckBox].Checked = strInteractionKey == AddAcroformCheckBox;
            oFM[FeatureAcroformTextField].Checked = strInteractionKey == AddAcroformTextField;
            oFM[FeatureAcroformListBox].Checked = strInteractionKey == AddAcroformListBox;
            oFM[FeatureAcroformComboBox].Checked = strInteractionKey == AddAcroformComboBox;
            oFM[FeatureAcroformRadioButton].Checked = strInteractionKey == AddAcroformRadioButton;
        }

        /// <summary>
        /// Binds each interaction key to a factory that the input manager calls to create the
        /// interaction. Inside the lambdas the same identifiers, read after "new", name the
        /// interaction classes rather than the string constants.
        /// </summary>
        public override void RegisterInteractions(InputManager pInputManager)
        {
            pInputManager.RegisterInteraction(AddAcroformField, (pKey) =>
            {
                return new AcroformFieldEditor(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(EditAcroformField, (pKey) =>
            {
                return new EditAcroformField(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformDigitalSignature, (pKey) =>
            {
                return new AddAcroformDigitalSignature(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformTextField, (pKey) =>
            {
                return new AddAcroformTextField(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformCheckBox, (pKey) =>
            {
                return new AddAcroformCheckBox(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformListBox, (pKey) =>
            {
                return new AddAcroformListBox(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformComboBox, (pKey) =>
            {
                return new AddAcroformComboBox(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformRadioButton, (pKey) =>
            {
                return new AddAcroformRadioButton(pInputManager, pKey);
            });
            pInputManager.RegisterInteraction(AddAcroformButton, (pKey) =>
            {
                return new AddAcroformButton(pInputManager, pKey);
            });
        }
        /// <summary>
        /// Registers the Forms dock tab under the DockTabAcroforms key with Alt+Q. Its factory
        /// builds the tab and initializes it with the key and text the dock system passes in, and
        /// the tab is then looked up by this key in Delete, RefreshDocument and Acroforms.
        /// </summary>
        public override void RegisterDockTabs(DockTabs docTabs)
        {
            ADockTabs.DockTabItem oDockTabForms = new ADockTabs.DockTabItem(
                    DockTabAcroforms,
                    Resources.StrFeatureForms,
                    "Forms",
                    Keys.Q | Keys.Alt,
                    null,
                    false,
                    (pKey, pText) =>
                    {
                        DockTab oTab = new DockTabAcroforms();
                        oTab.Initialize(pKey, pText);
                        return oTab;
                    }
            );
            docTabs.AppendDockTab(DockTabAcroforms, oDockTabForms, true);
        }
        /// <summary>
        /// Connects each feature key to its handler. The Forms editor opens with Ctrl+Shift+F and
        /// global scripts with Ctrl+Shift+J. The seven field features route through SetAddMode, and
        /// help is registered without an icon name.
        /// </summary>
        public override void RegisterFeatures(FeatureManager pFeatureManager)
        {
            pFeatureManager.Register(FeatureAcroForms, Resources.StrFeatureAcroforms, "Forms",
                (sender, e) =>
                {
                    Acroforms();
                },
                Keys.Shift | Keys.Control | Keys.F
                );
            pFeatureManager.Register(FeatureAcroformButton, Resources.StrAcroformButtonName, "FormsButton",
                (sender, e) =>
                {
                    AddButton();
                }
                );
            pFeatureManager.Register(FeatureAcroformTextField, Resources.StrFeatureAddTextBox, "FormsTextField",
                (sender, e) =>
                {
                    AddText();
                }
                );
            pFeatureManager.Register(FeatureAcroformListBox, Resources.StrAcroformListBoxName, "FormsListBox",
                (sender, e) =>
                {
                    AddListBox();
                }
                );
            pFeatureManager.Register(FeatureAcroformComboBox, Resources.StrAcroformComboBoxName, "FormsComboBox",
                (sender, e) =>
                {
                    AddComboBox();
                }
                );
            pFeatureManager.Register(FeatureAcroformCheckBox, Resources.StrAcroformCheckBoxName, "FormsCheckBox",
                (sender, e) =>
                {
                    AddCheckBox();
                }
                );
            pFeatureManager.Register(FeatureAcroformRadioButton, Resources.StrFeatureAddRadioButton, "FormsRadioButton",
                (sender, e) =>
                {
                    AddRadioButton();
                }
                );
            pFeatureManager.Register(FeatureAcroformDigitalSignature, Resources.StrAddDigitalSignature, "FormsDigitalSignature",
                (sender, e) =>
                {
                    AddSignature();
                }
                );
            pFeatureManager.Register(FeatureGlobalScripts, Resources.StrGlobalJavaScript, string.Empty,
                (sender, e) =>
                {
                    GlobalScriptsFct();
                },
                Keys.Shift | Keys.Control | Keys.J
                );
            pFeatureManager.Register(FeatureAutoCreate, Resources.StrFeatureAutoCreate, "FormsAutomator",
                (sender, e) =>
                {
                    // Passing null makes the detection use the active document, skipping the
                    // AutoCreateDialog choice that AutoDetectFormFields offers.
                    AutoDetectFormFieldsForDocument(null);
                }
                );
            pFeatureManager.Register(HelpForms, Resources.StrFormHelp,
                (sender, e) =>
                {
                    HelpUtil.ShowRevuExtremeFormsHelp(Redline.Core.ParentWindow as Control);
                }
                );
        }

        /// <summary>
        /// Shows the document JavaScript dialog modally, then refreshes the active document's
        /// scripts once it closes, whatever the dialog result.
        /// </summary>
        public void GlobalScriptsFct()
        {
            DialogDocumentJavascript globalScripts = new DialogDocumentJavascript();
            globalScripts.ShowDialog(Redline.Core.ParentWindow);
            Redline.Core.ActiveDocument.RefreshJavaScript();
        }

        /// <summary>
        /// Worker run by the progress dialog. It falls back to the active document when docObj is
        /// not a document. For each page it checks for cancellation, asks the detector for
        /// suggestions, adds the suggestion count to the total, and adds the fields on the main
        /// thread inside a transaction for that page. Example: three pages with 2, 0 and 1
        /// suggestions give a total of 3, so the document is refreshed and the Forms tab opened; a
        /// total of 0 shows the "no fields" message with the file name instead.
        /// </summary>
        private void DoAutoDetect(IProgress<Tuple<int, string>> progress, CancellationToken ct, object docObj)
        {
            PDF.Document doc = docObj as PDF.Document;
            if (null == doc)
            {
                doc = Redline.Core.ActiveDocument;
            }
            if (null == doc)
            {
                return;
            }
            int nNumFormFieldsAdded = 0;
            int num = doc.Pages.Count;
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            try
            {
                Analytics.EventTrack(AnalyticsCategory.Forms, "ProcessStarted", null);

                FormDetectionOptions detectorOptions = new FormDetectionOptions();
                // Detector options come from FormDetectionOptions.json in the preference folder
                // when that file exists; otherwise the defaults built above are used.
                string strOptionLoc = System.IO.Path.Combine(Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, "FormDetectionOptions.json");
                if (System.IO.File.Exists(strOptionLoc))
                {
                    detectorOptions = FormDetectionOptions.Restore(strOptionLoc);
                }
                // The detector is given the page count up front, before any page is processed.
                FormDetector detector = new FormDetector(doc.Pages.Count, detectorOptions);

                foreach (Page page in doc.Pages)
                {
                    // A cancellation returns at once, skipping the zero-count message, the refresh
                    // and the opening of the Forms tab; pages already processed keep their fields.
                    if (ct.IsCancellationRequested) return;

                    RenderService rs = (FeatureFlags.Core.FeatureFlagsCollection.Current[FeatureFlags.Core.FeatureFlagDefinition.RenderService]) ? Revu.Application.RenderService : null;

                    List<FormSuggestion> suggestedFields = detector.SuggestFormFieldsForPage(page, progress, ct, Revu.Application.RenderService);

                    if (ct.IsCancellationRequested) return;
                    // The total counts suggestions, not fields confirmed as added, and the test
                    // below uses it to choose between the message and the refresh.
                    nNumFormFieldsAdded += suggestedFields.Count;

                    // Each page's additions are wrapped in their own transaction, and the finally
                    // block ends it even when adding on the main thread throws.
                    doc.TransactionStart(Resources.StrTransactionDetectFormFields);
                    try
                    {
                        //Must be done on the main thread
                        invoker.Invoke(() => { detector.AddSuggestedFormFieldsToPage(page, suggestedFields, progress, ct); });
                    }
                    finally
                    {
                        doc.TransactionEnd();
                    }
                }
            }
            catch (Exception exc)
            {
                Analytics.EventTrack(AnalyticsCategory.Forms, "ExceptionCaught", null);
                // The error report is sent to the main thread. Afterwards execution falls through
                // to the count check, so a failure before any suggestion also shows the "no fields
                // detected" message.
                invoker.Invoke(() => { PDFUtil.Report.Err(exc); });
            }

            if (nNumFormFieldsAdded == 0)
            {
                invoker.Invoke(() =>
                {
                    Redline.Core.DoMessage(string.Format(Resources.StrNoFormFieldsDetected, System.IO.Path.GetFileName(doc.LocalFileName)));
                });
                return;
            }

            // Refreshes the document, then opens the Forms tab in editor mode so the new fields
            // can be reviewed.
            invoker.Invoke(() => { Redline.Core.RefreshDocument(); });
            invoker.Invoke(() => { Acroforms(); });
        }

        /// <summary>
        /// Entry point for detecting fields in one document, using the active document when given
        /// null. It first looks for page text. If none is found it asks Yes/No/Cancel: Cancel
        /// aborts, Yes runs OCR first, and No goes on without it. Errors during this check are
        /// reported but do not stop the detection that follows in the progress dialog.
        /// </summary>
        public void AutoDetectFormFieldsForDocument(PDF.Document doc)
        {
            if (null == doc)
            {
                doc = Redline.Core.ActiveDocument;
            }
            if (null == doc)
            {
                return;
            }

            try
            {
                bool hasText = false;
                foreach (Page page in doc.Pages)
                {
                    // Text is loaded page by page only until the first page with a text command is
                    // found, so a document whose first page has text loads just that page here.
                    page.LoadText();
                    if (page.TextData != null && page.TextData.FirstCommand != null)
                    {
                        hasText = true;
                        break;
                    }
                }
                if (hasText == false)
                {
                    DialogQuestion oDlg = new DialogQuestion();
                    oDlg.SetupQuestion(BrandManager.ProductNameShort, string.Format(Resources.StrNoTextOCRPrompt, System.IO.Path.GetFileName(doc.LocalFileName)), DialogQuestion.DialogQuestionEnum.YesNoCancel);
                    DialogResult result = oDlg.ShowDialog();
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (result == DialogResult.Yes)
                    {
                        ModuleOCR oOCR = new ModuleOCR();
                        oOCR.OCR();
                    }
                }
            }
            catch (Exception exc)
            {
                Analytics.EventTrack(AnalyticsCategory.Forms, "ExceptionCaught", null);
                PDFUtil.Report.Err(exc);
            }

            // The document is passed as the state object that DoAutoDetect receives as docObj; the
            // using block disposes the dialog after it closes.
            using (DialogTaskProgress_Deprecated oTaskProgress = new DialogTaskProgress_Deprecated(DoAutoDetect, doc))
            {
                // The progress dialog takes the application window's title.
                oTaskProgress.Text = ((Redline)Revu.Application).Title;
                oTaskProgress.ShowDialog();
            }
        }

        /// <summary>
        /// Lets the user choose between the active document and a browsed one, then runs detection
        /// on it. A browsed document that fails to open, or a cancelled dialog, ends without
        /// detection. A document from a document management system is checked out first, and the
        /// analytics event records which source was used.
        /// </summary>
        public void AutoDetectFormFields()
        {
            using(AutoCreateDialog oDialog = new AutoCreateDialog())
            {
                oDialog.Initialize(Redline.Core.ActiveDocument);
                if (DialogResult.OK == oDialog.ShowDialog(Redline.Core.ParentWindow))
                {
                    PDF.Document oSelectedDocument = null;
                    if (oDialog.UseActiveDocument)
                    {
                        oSelectedDocument = Redline.Core.ActiveDocument;
                    }
                    else
                    {
                        // Starts as CancelledByUser; Open writes the real result through the ref
                        // parameter, and any result other than Success drops the document.
                        PDF.Documents.DocumentOpenResultEnu oDocumentOpenResult = PDF.Documents.DocumentOpenResultEnu.CancelledByUser;
                        oSelectedDocument = Redline.Core.Documents.Open(oDialog.SelectedDocumentPath, false, ref oDocumentOpenResult, false, oDialog.SelectedDMSDocument);
                        if (oDocumentOpenResult != PDF.Documents.DocumentOpenResultEnu.Success)
                        {
                            oSelectedDocument = null;
                        }
                    }

                    if (null != oSelectedDocument)
                    {
                        if (null != oSelectedDocument.DMSDocument)
                        {
                            oSelectedDocument.DMSDocument.CheckOut();
                        }
                        if (oDialog.UseActiveDocument)
                        {
                            Analytics.EventTrack(AnalyticsCategory.Forms, "CreateFromActiveDocument", null);
                        }
                        else
                        {
                            Analytics.EventTrack(AnalyticsCategory.Forms, "CreateFromBrowsedDocument", null);
                        }

                        AutoDetectFormFieldsForDocument(oSelectedDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the refresh to the Forms dock tab, but only when a document context exists for
        /// the given document.
        /// </summary>
        public override void RefreshDocument(PDF.Document pDocument)
        {
            DockTabAcroforms oForms = Redline.Core.DockTabLookup[DockTabAcroforms] as DockTabAcroforms;

            DocumentContext pDocContext = Redline.Core.FindDocumentContext(pDocument);
            if (null != pDocContext)
            {
                oForms.RefreshDocument(pDocContext);
            }
        }
        #endregion

        #endregion

        #region functionality: dock tabs
        /// <summary>
        /// Show the Forms dock tab.
        /// </summary>
        public void Acroforms()
        {
            // Showing the tab and then setting AddAcroformField makes the general field editor
            // current, which RefreshDisplay shows by checking the Forms editor feature.
            DockTabAcroforms oDockTab = Redline.Core.DockTabLookup[DockTabAcroforms] as DockTabAcroforms;
            oDockTab.ShowTab();

            Redline.Core.InputManager.SetCurrentInteraction(AddAcroformField);
        }
        #endregion
        #region functionality: Forms
        /// <summary>
        /// Each of these wrappers is a feature handler that hands its own interaction key to
        /// SetAddMode.
        /// </summary>
        public void AddCheckBox()
        {
            SetAddMode(AddAcroformCheckBox);
        }

        public void AddListBox()
        {
            SetAddMode(AddAcroformListBox);
        }

        public void AddComboBox()
        {
            SetAddMode(AddAcroformComboBox);
        }

        public void AddRadioButton()
        {
            SetAddMode(AddAcroformRadioButton);
        }


        public void AddButton()
        {
            SetAddMode(AddAcroformButton);
        }

        public void AddSignature()
        {
            SetAddMode(AddAcroformDigitalSignature);
        }

        public void AddText()
        {
            SetAddMode(AddAcroformTextField);
        }

        /// <summary>
        /// Switches to the add-field interaction for pKey. If that interaction is already current,
        /// it does nothing, so repeated clicks do not stack copies. If a different add-field
        /// interaction is current, it is popped and the new one set in its place. Otherwise the
        /// general field editor is made current first when it is not already, and the add-field
        /// interaction is set on top of it. Example: from the editor, choosing check box and then
        /// list box leaves the editor with list box over it, not check box and list box both.
        /// </summary>
        public void SetAddMode(string pKey)
        {
            AAddAcroFormField oInteraction = Redline.Core.InputManager.CurrentInteraction as AAddAcroFormField;
            if (oInteraction != null)
            {
                if (oInteraction.Key == pKey)
                {
                    return;
                }
                else
                {
                    Redline.Core.InputManager.PopInteraction();
                    Redline.Core.InputManager.SetCurrentInteraction(pKey, true);
                }
            }
            else
            {
                AcroformFieldEditor pFinder = Redline.Core.InputManager.CurrentInteraction as AcroformFieldEditor;
                if (null == pFinder)
                {
                    Redline.Core.InputManager.SetCurrentInteraction(AddAcroformField);
                }
                Redline.Core.InputManager.SetCurrentInteraction(pKey, true);
            }
        }
        #endregion
    }
}
