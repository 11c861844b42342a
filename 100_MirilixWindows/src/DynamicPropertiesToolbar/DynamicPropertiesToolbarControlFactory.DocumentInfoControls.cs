/*
 * Builds the WPF controls that the dynamic properties toolbar shows for annotation subject and
 * layer, document info, attachments and security, each from a component descriptor. Each builder
 * creates an ImagePopupButton or BBImageButton and binds it and its popup content to property
 * paths on the component's source object. It then wires commands and gives the button a fixed
 * automation id. The flyout's tool chest and set-as-default commands act on the annotations in
 * _activeData's active document context, falling back to its temporary annotations. The tool chest
 * command reaches whichever tool chest dock tab the ToolChestToolBoxes feature flag selects.
 */
using Mirilix.FeatureFlags.Core;
using DradeZa.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Windows.Dock;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WPF.Behaviors;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.UI.WPF.Converters;
using Mirilix.Windows.User;
using Mirilix.Windows.View.Input.Edit;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Eventing = Mirilix.Core.Utilities.Eventing;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        /// <summary>
        /// Builds the subject and layer flyout: a button whose popup hosts a SubjectLayerControl.
        /// Every data binding uses a path named by the component against SourceObject, except the
        /// layer list, which reads from LayersDataSourceObject. A path missing on its source gives
        /// a WPF binding failure, so the target keeps its default value.
        /// </summary>
        private ImagePopupButton BuildSubjectLayerFlyoutControl(SubjectLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            ImagePopupButton subjectLayerFlyoutButton = new();
            // Sets the ComboBoxPreviewCloseBehavior.PreviewClose attached property on the button
            // before any content is attached.
            subjectLayerFlyoutButton.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);

            // Only the Pen type gets a live image and tooltip: both are bound to the source's
            // Highlight property through converters, so they follow changes to Highlight. Every
            // other type gets a fixed image and tooltip that are set once here.
            if (component.ImageType == SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Pen)
            {
                subjectLayerFlyoutButton.SetBinding(ImagePopupButton.ImageProperty, new Binding(nameof(InkAnnotation.Highlight)) { Source = component.SourceObject, Converter = new InkAnnotationImageConverter() });
                subjectLayerFlyoutButton.SetBinding(FrameworkElement.ToolTipProperty, new Binding(nameof(InkAnnotation.Highlight)) { Source = component.SourceObject, Converter = new InkAnnotationTooltipConverter() });
            }
            else
            {
                // The image can be null here when GetSubjectLayerFlyoutImage has no arm for the
                // type, or when the resource is not a DrawingBrush.
                subjectLayerFlyoutButton.Image = GetSubjectLayerFlyoutImage(component.ImageType);
                subjectLayerFlyoutButton.ToolTip = component.ToolTipText;
            }

            SubjectLayerControl subjectLayerFlyoutControl = new();
            subjectLayerFlyoutControl.SetBinding(SubjectLayerControl.SubjectProperty, new Binding(component.SubjectPath) { Source = component.SourceObject });
            subjectLayerFlyoutControl.SetBinding(SubjectLayerControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath) { Source = component.LayersDataSourceObject });
            // TwoWay, so a layer picked in the control is written back to the LayerPath property
            // on the source object. The other bindings here only read.
            subjectLayerFlyoutControl.SetBinding(SubjectLayerControl.SelectedLayerProperty, new Binding(component.LayerPath) { Source = component.SourceObject, Mode = BindingMode.TwoWay });
            // Editability follows the value at CanEditPath through the shared
            // BuildIsEnabledMultiBinding helper. Layer selection below is also gated on
            // CanEditPath, but it builds its own multi-binding.
            subjectLayerFlyoutControl.SetBinding(SubjectLayerControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
            subjectLayerFlyoutControl.AddLayerCommand = component.CreateNewLayerCommand;
            // Each flyout gets its own AddToToolchestDataSource instance. Only its Items
            // collection is kept, as the control's tool chest choices.
            subjectLayerFlyoutControl.ToolChestItemsSource = new AddToToolchestDataSource().Items;
            subjectLayerFlyoutControl.AddToToolChestCommand = CreateAddToToolChestCommand();
            // CanSetAsDefault is captured when the command is created, so the command's CanExecute
            // never changes for the life of this flyout.
            subjectLayerFlyoutControl.SetAsDefaultCommand = CreateSetAsDefaultCommand(component.CanSetAsDefault);
            subjectLayerFlyoutControl.CanAddToToolChest = component.CanAddToToolChest;
            // Layer selection combines the live value at CanEditPath with the component's
            // CanSelectLayer through BoolAndConverter. The second binding has a Source and no
            // Path, so it yields the CanSelectLayer value as read at build time and does not track
            // later changes to that property.
            MultiBinding canSelectLayerBinding = new();
            canSelectLayerBinding.Converter = new BoolAndConverter();
            canSelectLayerBinding.Bindings.Add(new Binding(component.CanEditPath) { Source = component.SourceObject });
            canSelectLayerBinding.Bindings.Add(new Binding { Source = component.CanSelectLayer });
            subjectLayerFlyoutControl.SetBinding(SubjectLayerControl.CanSelectLayerProperty, canSelectLayerBinding);
            subjectLayerFlyoutButton.PopupContent = subjectLayerFlyoutControl;

            // The fixed automation id lets UI automation find this button. The other builders set
            // their own ids the same way.
            subjectLayerFlyoutButton.SetValue(AutomationProperties.AutomationIdProperty, "subjectLayerFlyout");
            return subjectLayerFlyoutButton;
        }

        /// <summary>
        /// Builds the add-to-tool-chest command. The feature flag is read each time the command
        /// runs, not when it is built, so one flyout follows the flag as it changes. The new path
        /// looks up the "Tool Chest" dock tab. The classic path needs the "Tool Chest Classic" tab
        /// to be a DockTabToolChest. If the tab is absent, or the classic tab is another type, the
        /// command does nothing.
        /// </summary>
        private ICommand CreateAddToToolChestCommand()
        {
            return new Eventing.RelayCommand<object>(commandParameter =>
            {
                if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestToolBoxes])
                {
                    DockTab? dockTab = _dockTabs["Tool Chest"];
                    if (dockTab != null)
                    {
                        // The active annotations are read before the tab is shown and focused.
                        // ShowTab runs next, then the add, and focus moves to the tab only after
                        // the items are added.
                        List<Annotation> annotationsToAdd = _activeData.ActiveDocumentContext.ActiveAnnotations;
                        dockTab.ShowTab();
                        // The parameter is passed with as, so anything that is not an
                        // AToolSetModel, including null, arrives as null.
                        Revu.Application.ToolSetManager.DockTabToolChestViewModel.AddItemToToolchest(commandParameter as AToolSetModel, annotationsToAdd, false);
                        dockTab.Focus();
                    }
                }
                else
                {
                    if (_dockTabs["Tool Chest Classic"] is DockTabToolChest dockTabToolChest)
                    {
                        List<Annotation> annotationsToAdd = _activeData.ActiveDocumentContext.ActiveAnnotations;
                        dockTabToolChest.ShowTab();
                        // This path calls ToString on the parameter, so it requires a non-null
                        // command parameter and passes the item by its string form.
                        dockTabToolChest.AddItemToToolchest(commandParameter.ToString(), annotationsToAdd, false);
                        dockTabToolChest.Focus();
                    }
                }
            });
        }

        /// <summary>
        /// Builds the set-as-default command. CanExecute always returns the canSetAsDefault value
        /// captured here. Execute stores up to two defaults through _defaultsManager, from the
        /// active annotations or, when none are active, from the temporary ones.
        /// </summary>
        private ICommand CreateSetAsDefaultCommand(bool canSetAsDefault = true)
        {
            return new Eventing.RelayCommand<object>(delegate (object _)
            {
                // Clearing keyboard focus first makes any focused editor lose focus before the
                // annotation is read. Bindings that update on lost focus then push their values
                // first.
                Keyboard.Focus(null);
                // Prefers the active document's single active annotation and falls back to the
                // temporary annotation. If both are null, no default is set from this step.
                Annotation? annotation = _activeData.ActiveDocumentContext.ActiveAnnotation ?? _activeData.TempAnnotation;
                if (annotation != null)
                {
                    _defaultsManager.SetDefaultAnnotation(annotation);
                }

                List<Annotation> activeAnnotations = _activeData.ActiveDocumentContext.ActiveAnnotations;
                // A null or empty active list falls back to the temporary list. For example, with
                // no selection on the page, TempAnnotations is used.
                if (activeAnnotations == null || activeAnnotations.Count == 0)
                {
                    activeAnnotations = _activeData.TempAnnotations;
                }

                // When EditCloud9 reports the list as Cloud9 markup, the element at index 1 is
                // also stored as a default after the one above. This indexing relies on the check
                // returning true only for lists with at least two entries.
                if (EditCloud9.IsCloud9Markup(activeAnnotations, _inputManager))
                {
                    _defaultsManager.SetDefaultAnnotation(activeAnnotations[1]);
                }
            }, (object _) => canSetAsDefault);
        }

        /// <summary>
        /// Maps a flyout image type to an application resource key and returns the brush. Most keys
        /// follow the pattern type name plus "AnnotationImage", such as Cloud giving
        /// "CloudAnnotationImage". Some do not: Attachment maps to "AttachmentImage", Stamp to
        /// "AnnotationStampImage" and SearchResult to "SearchTextHighlightImage". FindResource
        /// throws if a key is missing. A resource that is not a DrawingBrush gives null, and so
        /// does any type without an arm.
        /// </summary>
        private DrawingBrush? GetSubjectLayerFlyoutImage(SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType type) => type switch
        {
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Text => Application.Current.FindResource("TextboxAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Callout => Application.Current.FindResource("CalloutAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.TypeWriter => Application.Current.FindResource("TypeWriterAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Note => Application.Current.FindResource("NoteAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Pen => Application.Current.FindResource("PenAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Line => Application.Current.FindResource("LineAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Arrow => Application.Current.FindResource("ArrowAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Arc => Application.Current.FindResource("ArcAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Polyline => Application.Current.FindResource("PolylineAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Dimension => Application.Current.FindResource("DimensionAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Rectangle => Application.Current.FindResource("RectangleAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Ellipse => Application.Current.FindResource("EllipseAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Polygon => Application.Current.FindResource("PolygonAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Cloud => Application.Current.FindResource("CloudAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.CloudPlus => Application.Current.FindResource("CloudPlusAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Image => Application.Current.FindResource("ImageAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Snapshot => Application.Current.FindResource("SnapshotAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureLength => Application.Current.FindResource("MeasureLengthAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasurePolylength => Application.Current.FindResource("MeasurePolylengthAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasurePerimeter => Application.Current.FindResource("MeasurePerimeterAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureArea => Application.Current.FindResource("MeasureAreaAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureVolume => Application.Current.FindResource("MeasureVolumeAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureDiameter => Application.Current.FindResource("MeasureDiameterAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureAngle => Application.Current.FindResource("MeasureAngleAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureRadius => Application.Current.FindResource("MeasureRadiusAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.MeasureCount => Application.Current.FindResource("MeasureCountAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Legend => Application.Current.FindResource("LegendAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PolylineSketchToScale => Application.Current.FindResource("PolylineSketchToScaleImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.PolygonSketchToScale => Application.Current.FindResource("PolygonSketchToScaleImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.RectangleSketchToScale => Application.Current.FindResource("RectangleSketchToScaleImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.EllipseSketchToScale => Application.Current.FindResource("EllipseSketchToScaleImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Hyperlink => Application.Current.FindResource("HyperlinkAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Attachment => Application.Current.FindResource("AttachmentImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Stamp => Application.Current.FindResource("AnnotationStampImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.SearchResult => Application.Current.FindResource("SearchTextHighlightImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Group => Application.Current.FindResource("GroupAnnotationImage") as DrawingBrush,
            SubjectLayerFlyoutDynamicPropertiesToolbarComponent.FlyoutImageType.Flag => Application.Current.FindResource("FlagImage") as DrawingBrush,
            _ => null,
        };

        /// <summary>
        /// Builds the document info popup for a local or network PDF. Created, last modified,
        /// author and size are one-way bindings to paths on the component's source, and the raw
        /// size is shown through FileSizeToStringConverter. The details command does not come from
        /// the component: it invokes the factory's _showDocProperties delegate with the General
        /// tab.
        /// </summary>
        private ImagePopupButton BuildLocalDocInfoControl(LocalOrNetworkPDFDocumentInfoComponent component)
        {
            ImagePopupButton localDocInfoButton = new() { Image = Application.Current.FindResource("DocumentPropertiesFlyoutImage") as DrawingBrush };

            LocalOrNetworkedPDFDocumentInfoControl localDocInfoControl = new();
            localDocInfoControl.SetBinding(LocalOrNetworkedPDFDocumentInfoControl.CreatedProperty, new Binding(component.CreatedPath) { Source = component.SourceObject });
            localDocInfoControl.SetBinding(LocalOrNetworkedPDFDocumentInfoControl.LastModifiedProperty, new Binding(component.LastModifiedPath) { Source = component.SourceObject });
            localDocInfoControl.SetBinding(LocalOrNetworkedPDFDocumentInfoControl.AuthorProperty, new Binding(component.AuthorPath) { Source = component.SourceObject });
            localDocInfoControl.SetBinding(LocalOrNetworkedPDFDocumentInfoControl.FileSizeProperty, new Binding(component.SizePath) { Source = component.SourceObject, Converter = new FileSizeToStringConverter() });
            localDocInfoControl.ShowDocumentInfoDialogCommand = new Eventing.RelayCommand<object>(_ => _showDocProperties.Invoke(Dialogs.DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab.General));
            localDocInfoButton.PopupContent = localDocInfoControl;
            localDocInfoButton.ToolTip = component.ToolTipText;

            localDocInfoButton.SetValue(AutomationProperties.AutomationIdProperty, "localDocInfo");
            return localDocInfoButton;
        }

        /// <summary>
        /// Builds the same kind of document info popup for a project document, with the same four
        /// bindings and size converter as the local version. All three commands, for properties,
        /// version history and share link, come straight from the component, so the factory adds no
        /// behavior to them.
        /// </summary>
        private ImagePopupButton BuildStudioProjectDocInfoControl(StudioProjectDocumentInfoDynamicPropertiesToolbarComponent component)
        {
            ImagePopupButton studioProjectDocInfoControl = new() { Image = Application.Current.FindResource("DocumentPropertiesFlyoutImage") as DrawingBrush };

            StudioProjectDocumentInfoControl studioProjectDocInfo = new();
            studioProjectDocInfo.SetBinding(StudioProjectDocumentInfoControl.CreatedProperty, new Binding(component.CreatedPath) { Source = component.SourceObject });
            studioProjectDocInfo.SetBinding(StudioProjectDocumentInfoControl.LastModifiedProperty, new Binding(component.LastModifiedPath) { Source = component.SourceObject });
            studioProjectDocInfo.SetBinding(StudioProjectDocumentInfoControl.AuthorProperty, new Binding(component.AuthorPath) { Source = component.SourceObject });
            studioProjectDocInfo.SetBinding(StudioProjectDocumentInfoControl.FileSizeProperty, new Binding(component.SizePath) { Source = component.SourceObject, Converter = new FileSizeToStringConverter() });
            studioProjectDocInfo.ShowDocumentInfoDialogCommand = component.ShowDocumentPropertiesCommand;
            studioProjectDocInfo.ShowVersionHistoryCommand = component.ShowVersionHistoryCommand;
            studioProjectDocInfo.ShareLinkCommand = component.ShareLinkCommand;
            studioProjectDocInfoControl.PopupContent = studioProjectDocInfo;
            studioProjectDocInfoControl.ToolTip = component.ToolTipText;

            studioProjectDocInfoControl.SetValue(AutomationProperties.AutomationIdProperty, "studioProjectDocInfo");
            return studioProjectDocInfoControl;
        }

        /// <summary>
        /// Builds the attachments button. The component supplies only the tooltip, and the
        /// DocumentAttachmentsControl popup content is created with its default state and no
        /// bindings.
        /// </summary>
        private ImagePopupButton BuildDocumentAttachmentsControl(DocumentAttachmentsDynamicPropertiesToolbarComponent component)
        {
            ImagePopupButton documentAttachments = new() { Image = Application.Current.FindResource("AttachmentImage") as DrawingBrush };
            DocumentAttachmentsControl documentAttachmentsControl = new();
            documentAttachments.PopupContent = documentAttachmentsControl;
            documentAttachments.ToolTip = component.ToolTipText;

            documentAttachments.SetValue(AutomationProperties.AutomationIdProperty, "documentAttachments");
            return documentAttachments;
        }

        /// <summary>
        /// Builds the security indicator as a plain image button rather than a popup. It shows only
        /// while the value at HasSecurityPath is true, because BooleanToVisibilityConverter turns
        /// false into Collapsed.
        /// </summary>
        private BBImageButton BuildDocumentSecurityControl(DocumentSecurityDynamicPropertiesToolbarComponent component)
        {
            BBImageButton documentSecurityControl = new()
            {
                ShowBorder = false,
                Image = Application.Current.FindResource("LockImage") as DrawingBrush
            };

            documentSecurityControl.SetBinding(FrameworkElement.VisibilityProperty, new Binding(component.HasSecurityPath) { Source = component.SourceObject, Converter = new System.Windows.Controls.BooleanToVisibilityConverter(), Mode = BindingMode.OneWay });
            // The "Document.Security" feature is looked up in _featureManager on every click
            // rather than once at build time, then executed.
            documentSecurityControl.Click += (sender, e) => _featureManager["Document.Security"].Execute();
            documentSecurityControl.ToolTip = component.ToolTipText;

            documentSecurityControl.SetValue(AutomationProperties.AutomationIdProperty, "documentSecurity");
            return documentSecurityControl;
        }
    }
}
