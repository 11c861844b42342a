/*
 * Builds the toolbar popup buttons for layer-related properties: a subject with source page range,
 * a subject with label, a type with description, a file-name subject, and a studio project
 * document status. Each builder creates an ImagePopupButton, places a dedicated control in its
 * popup, and ties that control's properties to paths on the component's SourceObject through WPF
 * data bindings. The four layer builders share one wiring pattern. The layer list binds to a
 * separate data source, the selected layer binds two-way back to the source, and editability comes
 * from BuildIsEnabledMultiBinding. Layer selection is gated by an AND of the edit flag and
 * CanSelectLayer. Each builder ends by giving the button a fixed automation id.
 */
using System;
using Mirilix.Windows.DynamicPropertiesToolbar.Controls;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using System.Windows;
using Mirilix.Windows.UI.WPF.Behaviors;
using System.Windows.Data;
using Mirilix.Windows.UI.WPF.Converters;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering;
using System.Windows.Automation;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public partial class DynamicPropertiesToolbarControlFactory : IDynamicPropertiesToolbarControlFactory
    {
        #region Subject Source Page Range

        /// <summary>
        /// Builds the subject-plus-page-range flyout; besides the usual layer wiring, its selected
        /// page range is computed from two separate source properties by SourcePagesConverter.
        /// </summary>
        private ImagePopupButton BuildSubjectSourcePagesLayerControl(SubjectSourcePagesLayerDynamicPropertiesToolbarComonent component)
        {
            return new ImagePopupButton
            {
                Image = GetSubjectLayerFlyoutImage(component.ImageType),
                ToolTip = component.ToolTipText,
            }.Also(c =>
            {
                // The type description builder does not set this behavior, and the other three
                // builders here do.
                c.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
                c.PopupContent = new SubjectSourcePagesLayerControl().Also(sfc =>
                {
                    // No Mode is given, so the binding direction follows the target dependency
                    // property's default metadata.
                    sfc.SetBinding(SubjectSourcePagesLayerControl.SubjectProperty, new Binding(component.SubjectPath)
                    {
                        Source = component.SourceObject
                    });
                    // The layer list path is resolved against LayersDataSourceObject, not
                    // SourceObject, so the layer list and the chosen layer can live on different
                    // objects.
                    sfc.SetBinding(SubjectSourcePagesLayerControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath)
                    {
                        Source = component.LayersDataSourceObject
                    });
                    // TwoWay so that choosing a layer in the popup writes the choice back to the
                    // source object at LayerPath.
                    sfc.SetBinding(SubjectSourcePagesLayerControl.SelectedLayerProperty, new Binding(component.LayerPath)
                    {
                        Source = component.SourceObject,
                        Mode = BindingMode.TwoWay,
                    });
                    // The same helper with the same final argument of true is used for IsEditable
                    // in each of the four layer builders in this file.
                    sfc.SetBinding(SubjectSourcePagesLayerControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
                    sfc.AddLayerCommand = component.CreateNewLayerCommand;
                    // BoolAndConverter combines the child bindings below, so layer selection needs
                    // both the edit flag and CanSelectLayer to hold; for example CanEdit true and
                    // CanSelectLayer false gives false.
                    var boolMultiConverter = new BoolAndConverter();
                    MultiBinding multiBinding = new MultiBinding()
                    {
                        Converter = boolMultiConverter,
                    };
                    multiBinding.Bindings.Add(new Binding(component.CanEditPath)
                    {
                        Source = component.SourceObject
                    });
                    // A Binding with no path and an explicit Source yields the source value
                    // itself, so the CanSelectLayer value captured here enters the AND as it was
                    // when the control was built.
                    multiBinding.Bindings.Add(new Binding()
                    {
                        Source = component.CanSelectLayer,
                    });
                    sfc.SetBinding(SubjectSourcePagesLayerControl.CanSelectLayerProperty, multiBinding);
                    // A new AddToToolchestDataSource is created per popup, so each control gets
                    // its own item list instance.
                    sfc.ToolChestItemsSource = new AddToToolchestDataSource().Items;
                    sfc.AddToToolChestCommand = CreateAddToToolChestCommand();
                    // The set-as-default argument is fixed at true here, while the type
                    // description builder passes component.CanSetAsDefault instead.
                    sfc.SetAsDefaultCommand = CreateSetAsDefaultCommand(true);
                    sfc.CanAddToToolChest = component.CanAddToToolChest;
                    sfc.PageRangeDataSource = component.PageRangeItemsSource;
                    // The active document is read once, when the control is built, and handed to
                    // the converter; the converter keeps that reference rather than re-reading
                    // _activeData later.
                    var convert = new SourcePagesConverter(_activeData.ActiveDocument);
                    MultiBinding selectedPageRangeBinding = new MultiBinding()
                    {
                        Converter = convert,
                    };
                    // A multi-converter receives its values in the order the bindings are added,
                    // so the range type comes first and the custom pages second; swapping these
                    // lines would change what SourcePagesConverter sees.
                    selectedPageRangeBinding.Bindings.Add(new Binding(component.PageRangeTypePath) { Source = component.SourceObject });
                    selectedPageRangeBinding.Bindings.Add(new Binding(component.CustomPagesPath) { Source = component.SourceObject });
                    sfc.SetBinding(SubjectSourcePagesLayerControl.SelectedPageRangeProperty, selectedPageRangeBinding);
                });
                // A fixed automation id lets UI automation locate this button regardless of its
                // image or tooltip.
                c.SetValue(AutomationProperties.AutomationIdProperty, "subjectSourcePagesLayer");
            });
        }

        #endregion

        #region Subject Label Layer Control Builder


        /// <summary>
        /// Facade for Subject Labe Layer Control Builder.
        /// </summary>
        private ImagePopupButton BuildSubjectLabelLayerControl(SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            // Builds the subject-plus-label flyout; the popup's bindings come from the delegate
            // returned by CreateSubjectLabelLayerControl.
            return new ImagePopupButton
            {
                Image = GetSubjectLayerFlyoutImage(component.ImageType),
                ToolTip = component.ToolTipText,
            }.Also(i =>
            {
                i.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
                i.PopupContent = new SubjectLabelLayerControl().Also(CreateSubjectLabelLayerControl(component));
                i.SetValue(AutomationProperties.AutomationIdProperty, "subjectLabelLayer");
            });
        }

        /// <summary>
        /// Returns a configuring delegate instead of configuring a control directly, so it can be
        /// handed to Also; every binding and converter is created fresh each time the delegate
        /// runs.
        /// </summary>
        private Action<SubjectLabelLayerControl> CreateSubjectLabelLayerControl(SubjectLabelLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            return c =>
            {
                c.SetBinding(SubjectLabelLayerControl.SubjectProperty, new Binding(component.SubjectPath)
                {
                    Source = component.SourceObject
                });
                c.SetBinding(SubjectLabelLayerControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath)
                {
                    Source = component.LayersDataSourceObject
                });
                c.SetBinding(SubjectLabelLayerControl.SelectedLayerProperty, new Binding(component.LayerPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                });
                // TwoWay so that label text typed in the popup is written back to the source at
                // LabelPath.
                c.SetBinding(SubjectLabelLayerControl.LabelProperty, new Binding(component.LabelPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                });
                c.SetBinding(SubjectLabelLayerControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
                c.AddLayerCommand = component.CreateNewLayerCommand;
                c.ToolChestItemsSource = new AddToToolchestDataSource().Items;
                c.AddToToolChestCommand = CreateAddToToolChestCommand();
                c.SetAsDefaultCommand = CreateSetAsDefaultCommand(true);
                c.CanAddToToolChest = component.CanAddToToolChest;
                // This is the same edit-and-CanSelectLayer AND gate as in the page-range builder,
                // written with a collection initializer instead of separate Add calls.
                c.SetBinding(SubjectLabelLayerControl.CanSelectLayerProperty, new MultiBinding
                {
                    Converter = new BoolAndConverter(),
                    Bindings =
                    {
                        new Binding(component.CanEditPath)
                        {
                            Source = component.SourceObject
                        },
                        new Binding()
                        {
                            Source = component.CanSelectLayer
                        }
                    }
                });
            };
        }

        #endregion

        #region Type Description Layer Popup control builder

        /// <summary>
        /// Builds the type-and-description flyout; unlike the other layer builders, it does not set
        /// ComboBoxPreviewCloseBehavior.PreviewCloseProperty on the button.
        /// </summary>
        private ImagePopupButton BuildTypeDescriptionLayerControl(TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            return new ImagePopupButton
            {
                Image = GetSubjectLayerFlyoutImage(component.ImageType),
                ToolTip = component.ToolTipText,
            }.Also(i =>
            {
                i.PopupContent = new TypeDescriptionLayerFlyoutControl().Also(CreateTypeDescriptionLayerControl(component));
                i.SetValue(AutomationProperties.AutomationIdProperty, "typeDescriptionLayer");
            });
        }

        /// <summary>
        /// TypeDescriptionLayerControl builder.
        /// </summary>
        private Action<TypeDescriptionLayerFlyoutControl> CreateTypeDescriptionLayerControl(TypeDescriptionLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            // Type name and description are bound without a Mode, so they take the default
            // direction of their dependency properties.
            return c =>
            {
                c.SetBinding(TypeDescriptionLayerFlyoutControl.TypeNameProperty, new Binding(component.TypePath)
                {
                    Source = component.SourceObject
                });
                c.SetBinding(TypeDescriptionLayerFlyoutControl.DescriptionProperty, new Binding(component.DescriptionPath)
                {
                    Source = component.SourceObject
                });
                // This builder takes its layer list source from component.LayersDataSource, while
                // the others use LayersDataSourceObject.
                c.SetBinding(TypeDescriptionLayerFlyoutControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath)
                {
                    Source = component.LayersDataSource
                });
                c.SetBinding(TypeDescriptionLayerFlyoutControl.SelectedLayerProperty, new Binding(component.LayerPath)
                {
                    Source = component.SourceObject,
                    Mode = BindingMode.TwoWay,
                });
                c.SetBinding(TypeDescriptionLayerFlyoutControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
                c.AddLayerCommand = component.CreateNewLayerCommand;
                c.ToolChestItemsSource = new AddToToolchestDataSource().Items;
                c.AddToToolChestCommand = CreateAddToToolChestCommand();
                // Whether set-as-default is offered follows the component's CanSetAsDefault here,
                // unlike the fixed true used by the other layer builders.
                c.SetAsDefaultCommand = CreateSetAsDefaultCommand(component.CanSetAsDefault);
                c.CanAddToToolChest = component.CanAddToToolChest;
                // Layer selection is enabled only when the edit flag at CanEditPath and the
                // CanSelectLayer value are both true.
                c.SetBinding(TypeDescriptionLayerFlyoutControl.CanSelectLayerProperty, new MultiBinding
                {
                    Converter = new BoolAndConverter(),
                    Bindings =
                    {
                        new Binding(component.CanEditPath)
                        {
                            Source = component.SourceObject
                        },
                        new Binding()
                        {
                            Source = component.CanSelectLayer
                        }
                    }
                });
            };
        }

        #endregion

        #region File Name Subject Layer Control Builder

        /// <summary>
        /// Builds a <see cref="FileNameSubjectLayerControl"/> bound to a <see cref="FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent"/>
        /// </summary>
        private ImagePopupButton BuildFileNameSubjectLayerControl(FileNameSubjectLayerFlyoutDynamicPropertiesToolbarComponent component)
        {
            // Builds the file-name subject flyout; Image and ToolTip are assigned inside Also
            // instead of in an object initializer, which gives the same end state.
            return new ImagePopupButton().Also(c =>
            {
                c.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
                c.Image = GetSubjectLayerFlyoutImage(component.ImageType);
                c.ToolTip = component.ToolTipText;
                c.PopupContent = new FileNameSubjectLayerControl().Also(sfc =>
                {
                    sfc.SetBinding(FileNameSubjectLayerControl.SubjectProperty, new Binding(component.SubjectPath)
                    {
                        Source = component.SourceObject
                    });
                    sfc.SetBinding(FileNameSubjectLayerControl.LayersItemsSourceProperty, new Binding(component.LayersDataSourcePath)
                    {
                        Source = component.LayersDataSourceObject
                    });
                    sfc.SetBinding(FileNameSubjectLayerControl.SelectedLayerProperty, new Binding(component.LayerPath)
                    {
                        Source = component.SourceObject,
                        Mode = BindingMode.TwoWay,
                    });
                    // OneWay, so the file name only flows from the source to the control, and
                    // nothing typed in the control is pushed back.
                    sfc.SetBinding(FileNameSubjectLayerControl.FileNameProperty, new Binding(component.FileNamePath)
                    {
                        Source = component.SourceObject,
                        Mode = BindingMode.OneWay,
                    });
                    // Editability uses the same helper and arguments as the other layer builders,
                    // so the file-name control follows the same edit rule.
                    sfc.SetBinding(FileNameSubjectLayerControl.IsEditableProperty, BuildIsEnabledMultiBinding(component.CanEditPath, component.SourceObject, true));
                    sfc.AddLayerCommand = component.CreateNewLayerCommand;
                    sfc.ToolChestItemsSource = new AddToToolchestDataSource().Items;
                    sfc.AddToToolChestCommand = CreateAddToToolChestCommand();
                    sfc.SetAsDefaultCommand = CreateSetAsDefaultCommand(true);
                    sfc.CanAddToToolChest = component.CanAddToToolChest;
                    // The same AND gate controls layer selection, combining the edit flag from the
                    // source with the captured CanSelectLayer value.
                    sfc.SetBinding(FileNameSubjectLayerControl.CanSelectLayerProperty, new MultiBinding
                    {
                        Converter = new BoolAndConverter(),
                        Bindings =
                        {
                            new Binding(component.CanEditPath)
                            {
                                Source = component.SourceObject
                            },
                            new Binding()
                            {
                                Source = component.CanSelectLayer
                            }
                        }
                    });
                });
                // Gives this button its own automation id, distinct from the other layer buttons.
                c.SetValue(AutomationProperties.AutomationIdProperty, "fileNameSubjectLayer");
            });
        }
        #endregion

        #region Verify Builder
        /// <summary>
        /// Builds the Studio Project Document Status Control.
        /// </summary>
        private ImagePopupButton BuildStudioProjectDocumentStatusControl(StudioProjectDocumentStatusDynamicPropertiesToolbarComponent component)
        {
            // Builds the document status button; unlike the layer builders, its image and tooltip
            // are bound to StatusPath, so both follow status changes on the source object.
            return new ImagePopupButton().Also(c =>
            {
                c.SetValue(ComboBoxPreviewCloseBehavior.PreviewCloseProperty, true);
                // ProjectStatusConverter turns the status value into the button image; this
                // binding passes it no parameter.
                c.SetBinding(ImagePopupButton.ImageProperty, new Binding(component.StatusPath)
                {
                    Source = component.SourceObject,
                    Converter = new ProjectStatusConverter()
                });
                // The converter parameter is evaluated once at build time; if SourceObject is not
                // a DMSStudioProjectDocument, the as-cast gives null and the parameter is null.
                c.SetBinding(FrameworkElement.ToolTipProperty, new Binding(component.StatusPath)
                {
                    Source = component.SourceObject,
                    Converter = new ProjectStatusConverter(),
                    ConverterParameter = (component.SourceObject as DMSStudioProjectDocument)?.FileNameOnly
                });
                // The popup's document source and commands are plain assignments, not bindings, so
                // later changes to these component properties do not reach the control.
                c.PopupContent = new StudioProjectStatusControl().Also(sfc =>
                {
                    sfc.DocumentSource = component.DocumentSource;
                    sfc.CheckOutCommand = component.CheckOutFileCommand;
                    sfc.CheckInCommand = component.CheckInFileCommand;
                    sfc.ReplaceFileCommand = component.ReplaceFileCommand;
                    sfc.UndoCheckOutCommand = component.UndoCheckOutCommand;
                    sfc.RevertChangesCommand = component.RevertChangesCommand;
                    sfc.UpdateServerCopyCommand = component.UpdateServerCopyCommand;
                });
                // A fixed automation id lets UI automation locate the status button.
                c.SetValue(AutomationProperties.AutomationIdProperty, "studioProjectDocumentStatus");
            });
        }
        #endregion
    }
}
