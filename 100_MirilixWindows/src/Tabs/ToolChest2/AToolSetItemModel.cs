using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Dependencies;
using DradeZa.Legend;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using SelviDex.Toolchest;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.Tabs.ToolChest2
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Base class, representing an item in a given toolset.  It is derived from the abstract
	/// model class because we want to use the same classes (more or less) in both toolchest2
	/// and toolchest1.
	/// </summary>
	public abstract class AToolSetItemModel : WeakPropertyChangedNotifier, IToolSetItemModel
	{
		/// <summary>
		/// Bit tested against SupportedProperties to decide whether the annotation takes a label.
		/// </summary>
		const long LabelPropertyFlag = 0x800000L;

		AToolSetModel _toolSet;

		BBCopyItemContext _context;


		object _imageSyncRoot = new object();
		protected object _syncRoot = new object();

		ImageSource _annotImageSource;
		int _annotImageSize;

		bool _isFiltered;

		bool _isRendering;

		#region properties


		/// <summary>
		/// Keeps track of how to display this item if it has an associated annotation
		/// </summary>
		public abstract ToolChestItemDisplayMode DisplayMode { get; set; }
		/// <summary>
		/// Version 1 items are entirely backwards compatible.  Version 2 items use
		/// features we can not write to older format files.
		/// </summary>
		public abstract float Version { get; set; }
		/// <summary>
		/// In the case that we have an annotation it will be stored in this copyitem,
		/// When we commit the annotation we commit this copyitem.
		/// </summary>
		public abstract BBCopyItem CopyItem { get; set; }
		/// <summary>
		/// Optional reference to a sequence.  Sequences are defined at the document level as
		/// well as when linked to this copyitem.
		/// </summary>
		internal abstract ToolChestSequence Sequence { get; set; }
		/// <summary>
		/// Optional reference to an actions.  Actions are defined at the document level as
		/// well as when linked to this copyitem.
		/// </summary>
		internal abstract ToolChestAction Action { get; set; }

		internal abstract String UnsupportedXML { get; set; }

		#endregion properties

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pParentToolSetModel">The toolset that we're being created for.</param>
		public AToolSetItemModel(AToolSetModel pParentToolSetModel)
		{
			_toolSet = pParentToolSetModel;

			// The context is captured once here. SetParent later swaps only the toolset, and
			// _context keeps this value.
			_context = _toolSet.Context;

			this._annotImageSource = null;
			this._annotImageSize = 0;

			this._isFiltered = false;

			SelectItemCommand = new RelayCommand<object>(SelectItemExecute);
			SelectItemRightCommand = new RelayCommand<object>(SelectItemRightExecute);

			DuplicateCommand = new RelayCommand<object>(DuplicateExecute, DuplicateCanExecute);
			ChangeColorsCommand = new RelayCommand<object>(ChangeColorsExecute, ChangeColorsCanExecute);
			PaintFormatCommand = new RelayCommand<object>(PaintFormatExecute, PaintFormatCanExecute);

			CreateCountCommand = new RelayCommand<object>(CreateCountExecute, CreateCountCanExecute);

			DefineSequenceCommand = new RelayCommand<object>(DefineSequenceExecute, DefineSequenceCanExecute);
			ResetSequenceCommand = new RelayCommand<object>(ResetSequenceExecute, ResetSequenceCanExecute);
			RebuildSequencesInDocumentCommand = new RelayCommand<object>(RebuildSequencesInDocumentExecute, RebuildSequencesInDocumentCanExecute);

			DefineActionCommand = new RelayCommand<object>(DefineActionExecute, DefineActionCanExecute);
		}

		/// <summary>
		/// Clones this toolsetitem, moving the passed in features and copying the rest.
		/// </summary>
		/// <param name="pCopyItemContext"></param>
		/// <returns></returns>
		internal AToolSetItemModel Clone(bool pMoveUniqueFeatures, BBCopyItemContext pCopyItemContext = null)
		{
			// A null context gives a plain clone; a context makes CloneMove transfer the copy item
			// into it. The flag decides whether the sequence and action copies move unique
			// features or copy them.
			lock (_syncRoot)
			{
				BBCopyItem copyItem;
				if (pCopyItemContext == null)
					copyItem = CopyItem.Clone();
				else
					copyItem = CopyItem.CloneMove(pCopyItemContext);

				AToolSetItemModel item = _toolSet.CreateToolSetItemModel(copyItem, CopyItem.Name);

				if (this.Sequence != null)
					item.Sequence = this.Sequence.Copy(item, pMoveUniqueFeatures);

				if (this.Action != null)
					item.Action = this.Action.Copy(item, pMoveUniqueFeatures);

				// Version and DisplayMode are copied after the factory call, so they override
				// whatever CreateToolSetItemModel set.
				item.Version = this.Version;
				item.DisplayMode = this.DisplayMode;
				return item;
			}
		}

		/// <summary>
		/// Sets the toolsetmodel for this item.  
		/// </summary>
		/// <param name="parent"></param>
		internal void SetParent(AToolSetModel parent)
		{
			lock (_syncRoot)
			{
				_toolSet = parent;
			}
		}

		protected void SetUpCoppyItem(String pName = null)
		{
			//if our copyitem is set, it has an annotation. 
			if (CopyItem != null)
			{
				// Nothing is done, including renaming, when there is no copy item.
				lock (_syncRoot)
				{
					//if the name is set, set it on the copyitem
					if (!String.IsNullOrEmpty(pName))
						CopyItem.Name = pName;

					// The nested group structure is built before RepairIntegrity, so the repair
					// sees the full group.
					if (CopyItem.Annotations.Count > 0)
					{
						//handle cloud 9
						if (CopyItem.Annotations[0].IsGroupedParent)
						{
							if (((AnnotationMarkup)CopyItem.Annotations[0]).GroupNesting == null)
								((AnnotationMarkup)CopyItem.Annotations[0]).BuildNestedGroupStructureFromTemp();
						}

						//fix integrity to the annotation from the author
						if (!CopyItem.RepairIntegrity("ToolSet " + this.ToolSetModel.Title))
							PDFUtil.Report.Warn("ToolSet " + this.ToolSetModel.Title + " - RepairIntegrity failed for " + CopyItem.Name);
					}

					// Redactions are activated on every setup, whether or not annotations were
					// repaired.
					ActivateRedactAnnotations();

					//If we are a single annot markup with a temp group we need to remove the temp group info.
					if (CopyItem.Annotations?.Count == 1)
					{
						AnnotationMarkup annotation = CopyItem.Annotations[0] as AnnotationMarkup;
						if (annotation.IsGroupedChild && annotation.GroupParent == null)
							annotation.RemoveTempGroupInfo();
					}
				}
			}
		}

		#region IToolSetItem Methods


		/// <summary>
		/// Gets the ToolSetModel.
		/// </summary>
		IToolSetModel IToolSetItemModel.ToolSetModel { get { return _toolSet; } }

		public AToolSetModel ToolSetModel { get { return _toolSet; } }

		/// <summary>
		/// Whether or not we can process this item version.  If
		/// true, we say YES I can handle version 2.  If false, 
		/// we do not "support" version 2 files, and will return false.
		/// </summary>
		public bool IsSupportedVersion { get { return Version <= 2.0f; } }

		/// <summary>
		/// Whether or not we can edit this object.
		/// </summary>
		internal bool Editable { set { CopyItem.Editable = value; } }

		/// <summary>
		/// Primary annotation if we have one.
		/// </summary>
		public Annotation PrimaryAnnotation { get { return CopyItem?.PrimaryAnnotation; } }

		/// <summary>
		/// List of annotations, used for searching all columns
		/// </summary>
		public List<Annotation> Annotations { get { return CopyItem?.Annotations; } }

		/// <summary>
		/// Returns true if all of our annots are entitled.
		/// </summary>
		public bool IsEntitled { get { return CopyItem?.Annotations.All(a => a.IsEntitled()) == true; } }

		/// <summary>
		/// Refreshes entitlement on an annot when we get the message.
		/// </summary>
		internal void RefreshEntitlement()
		{
			RaisePropertyChanged("IsEntitled");
		}

		/// <summary>
		/// Returns the text to that should be displayed in the 
		/// toolchest for this item
		/// Usually an AnnotationMarkup.DisplayText
		/// </summary>
		public String DisplayName { get { return (PrimaryAnnotation as AnnotationMarkup)?.DisplayText; } }

		/// <summary>
		/// Subject of the Annotation, null if no primary annotation
		/// </summary>
		public String Subject
		{
			get { return (PrimaryAnnotation as AnnotationMarkup)?.Subject; }
			set
			{
				
				var annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot != null)
				{
					//if we are a group parent, we need to set our group nesting subject as well.
					if (annot.GroupNesting != null)
					{
						// A null NodeSubject is always rewritten, even when the new value is also
						// null.
						if (annot.GroupNesting.NodeSubject == null || annot.GroupNesting.NodeSubject != value)
						{
							annot.GroupNesting.NodeSubject = value;
							annot.GroupNesting.Subject = value;
							//PDFMarkup encodes all of our nesting info during serialize, so we need to rebuild the appearances here.
							annot.Rebuild();
							foreach (var child in annot.GetGroupChildren())
							{
								child.GroupParent = annot; //force a reset
								child.Rebuild();
							}
						}
					}
					else
					{
						if (annot.Subject != value)
						{
							if ((value != annot.Subject))
							{
								annot.Subject = value;
								(annot as Annotation).Rebuild();
							}
						}
					}

					// Marking dirty and the notifications happen whenever there is a markup, even
					// if the subject did not change.
					_toolSet.SetDirty();
					RaisePropertyChanged(nameof(Subject));
					//here for display purposes, so we can swap between showing
					//the label and calling it a count.
					RaisePropertyChanged(nameof(DisplayName));
					NotifyDetailCellsUpdate(ToolSetColumnEnum.Subject);
				}
			}
		}

		public string Comment
		{
			get
			{
				AnnotationMarkup annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot == null)
					return string.Empty;
				// Measurements show an empty comment unless the item is in drawing mode.
				return (annot.IsMeasure && DisplayMode != ToolChestItemDisplayMode.drawing) ? string.Empty : annot.Contents;
			}
			set
			{
				AnnotationMarkup annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot != null && annot.Contents != value)
				{
					lock (_syncRoot)
					{
						annot.Edit();
						annot.Contents = value;

						annot.Rebuild();
					}
					_toolSet.SetDirty();
					RaisePropertyChanged(nameof(Comment));
					NotifyDetailCellsUpdate(ToolSetColumnEnum.Comment);


				}
			}
		}
		public string Label
		{
			get
			{
				AnnotationMarkup annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot == null)
					return string.Empty;
				// The label reads as empty when the annotation does not support labels, even if
				// one is stored.
				return (((long)annot.SupportedProperties & LabelPropertyFlag) == LabelPropertyFlag && !String.IsNullOrEmpty(annot.Label)) ? annot.Label : string.Empty;
			}
			set
			{
				AnnotationMarkup annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot != null && ((long)annot.SupportedProperties & LabelPropertyFlag) == LabelPropertyFlag)
				{
					lock (_syncRoot)
					{
						annot.Edit();
						annot.Label = value;

						// The order is Edit, set label, ReformatMeasure, then Rebuild, all under
						// the lock.
						annot.ReformatMeasure(false, false);

						annot.Rebuild();
					}
					_toolSet.SetDirty();
					RaisePropertyChanged(nameof(Label));
					NotifyDetailCellsUpdate(ToolSetColumnEnum.Label);
				}
			}
		}

		public String Layer
		{
			// A missing annotation or layer reads as an empty string, never null.
			get { String ret = (PrimaryAnnotation as AnnotationMarkup)?.GetLayerName(); return String.IsNullOrEmpty(ret) ? String.Empty : ret; }
			set
			{

				AnnotationMarkup annot = PrimaryAnnotation as AnnotationMarkup;
				if (annot != null && annot.GetLayerName() != value)
				{
					lock (_syncRoot)
					{
						annot.Edit();
						// SetLayer takes _syncRoot again. This works because a C# lock is
						// re-entrant on the same thread.
						SetLayer(value);

						//Force an update to the appearances
						annot.Rebuild();
					}
					_toolSet.SetDirty();
					RaisePropertyChanged(nameof(Layer));
					NotifyDetailCellsUpdate(ToolSetColumnEnum.Layer);
				}

			}
		}

		private void SetLayer(string pLayerName)
		{
			Annotation annot = PrimaryAnnotation;
			if (annot != null)
			{
				IOCGroup group = annot.GetOptionalContentGroup();
				// The name is matched against the group's ToString, not GetLayerName as in the
				// Layer setter.
				if (group != null && group.ToString() == pLayerName)
				{
					return;
				}
				else
				{
					lock (_syncRoot)
					{
						// An empty or null name clears the group on the primary annotation only. A
						// non-empty name assigns one group to every annotation in the item.
						if (string.IsNullOrEmpty(pLayerName))
						{
							annot.SetOptionalContentGroup(null);
						}
						else
						{
							// OCProperties is created first so the catalog has somewhere to hold
							// the new group.
							annot.Document.DocCatalog.CreateOCProperties();
							group = annot.Document.DocCatalog.OCProperties.CreateOCGroup(pLayerName, true, true, false, true);

							foreach (var annotation in Annotations)
								annotation.SetOptionalContentGroup(group);
						}
					}
				}
			}
		}

		/// <summary>
		/// The reason this item fails entitlement
		/// </summary>
		public EntitlementExtensions.EntitlementFailureReason EntitlementFailureReason
		{
			get
			{
				BBCopyItem i = this.CopyItem;
				// Returns the first failing reason. When every annotation passes, FirstOrDefault
				// yields the enum's default value.
				return i == null
					? EntitlementExtensions.EntitlementFailureReason.ItsFine
					: i.Annotations.Select(a => a.GetEntitlementFailureReason()).FirstOrDefault(a => a != EntitlementExtensions.EntitlementFailureReason.ItsFine);
			}
		}

		/// <summary>
		/// Returns the tooltip for the item in the toolchest.
		/// </summary>
		public string ToolTip
		{
			get
			{
				//handle the toolset density / Density detail setting.
				if (ToolSetModel.ViewSymbol && Annotations?.Count > 0)
				{
					//If we have an annotation, show more data
					if (Annotations[0] is AnnotationMarkup annot)
					{
						//Base string off the annotation type;
						String retval;

						if (!IsSupportedVersion)
						{
							retval = CoreLoc.Translated.StrUnsupportedTool;
						}
						else if (!IsEntitled)
						{
							switch (EntitlementFailureReason)
							{
								case EntitlementExtensions.EntitlementFailureReason.Colors:
									retval = String.Format(CoreLoc.Translated.PleaseUpgradeToolchestColorsFormat, annot.DisplayText);
									break;
								default:
									retval = String.Format(CoreLoc.Translated.PleaseUpgradeToolchestFormat, annot.DisplayText);
									break;
							}
						}
						else
						{
							retval = annot.DisplayText;
						}

						if (DisplayMode == ToolChestItemDisplayMode.drawing)
						{
							String annotationText = annot.Contents;
							// Contents are added only when longer than one character and different
							// from the title line. They are wrapped at 60 characters.
							if (!String.IsNullOrEmpty(annotationText) && annotationText.Length > 1 && annotationText != retval)
							{
								retval = retval + "\r" + GraphicUtil.WordWrap(annotationText, 60);
							}
						}

						if (!String.IsNullOrEmpty(annot.Label))
						{
							retval = retval + "\r" + CoreLoc.Translated.StrLabelColon + " " + annot.Label;
						}


						BSIColumns cols = annot.Document.DocCatalog.BSIColumns;
						if (cols != null)
						{
							List<String> colData = annot.GetBSIColumnData(cols);
							if (colData != null)
							{
								// Only columns that have data are listed. For example, 5 columns
								// with 3 values give at most 3 lines.
								int max = Math.Min(cols.Count, colData.Count);

								for (int i = 0; i < max; i++)
								{
									BSIColumnItem col = cols[i];
									String colValue = null;
									String colDataString = colData[i];

									if (col is BSIColumnItemText)
									{
										colValue = colDataString.Replace('\r', ' ');
									}
									else if (col is BSIColumnItemCheckmark)
									{
										bool b;
										// A value that does not parse as a bool leaves colValue
										// null, so that column is left out.
										if (bool.TryParse(colDataString, out b))
										{
											colValue = b ? CoreLoc.Translated.STR_Checked : CoreLoc.Translated.STR_Unchecked;
										}
									}
									else if (col is BSIColumnItemChoice)
									{
										colValue = colDataString;
										List<String> values, colors;
										(col as BSIColumnItemChoice).GetItems(annot.Subject, out values, out colors);
										// A value not in the choice list is shown as plain text
										// with no colour.
										int colValueIndex = values.IndexOf(colDataString);
										if (colValueIndex >= 0)
										{
											String colColorString = colors[colValueIndex];

											// If no custom color is defined, don't show a gray-colored square.
											// Showing the text will have to suffice, in the absence of a real color.
											if (!String.IsNullOrEmpty(colColorString))
											{
												// Yes, this requires a space between the text and the circle. Otherwise,
												// showing a non-kosher unicode emoji will cause the remainder of the string to vanish into nothingness!
												colValue += " " + colColorString;
											}
										}
									}
									else if (col is BSIColumnItemDate)
									{
										colValue = colDataString;
									}
									else if (col is BSIColumnItemNumber)
									{
										if (!String.IsNullOrEmpty(colDataString))
										{
											BSIColumnItemNumber sequence = col as BSIColumnItemNumber;

											decimal val;

											// Empty or unparseable numbers leave the column out of
											// the tooltip.
											if (BSIColumnItemNumeric.TryParse(colDataString, out val))
											{
												colValue = sequence.EncodeNumberForDisplay(val);
											}
										}
									}

									if (colValue != null)
									{
										retval = retval + "\r" + cols[i].Name + CoreLoc.Regional.StrColon + " " + colValue;
									}
								}
							}
						}

						IOCGroup layer = annot.GetOptionalContentGroup();
						if (layer != null)
						{
							retval = retval + "\r" + CoreLoc.Translated.StrFeatureLayer + " '" + layer.ToString() + "'";
						}

						return retval;
					}
				}
				return String.Empty;
			}
		}

		#region Binding Methods


		/// <summary>
		/// Whether or not the count display mode can be shown, returns false if not.
		/// </summary>
		public bool IsCount { get { return PrimaryAnnotation is AnnotationMeasureCount; } }

		public ImageSource AnnotImage
		{
			get
			{

				if (!IsFiltered)
				{
					// The image renders lazily on read, and again when the preferred size changes.
					// Filtered items return whatever is cached, possibly null.
					if (_annotImageSource == null || GetImagePreferedSize() != _annotImageSize)
					{
						RenderThumbnail();
					}
				}
				return _annotImageSource;
			}

			private set
			{
				if (_annotImageSource != value)
				{
					lock (_imageSyncRoot)
					{
						_annotImageSource = value;
						RaisePropertyChanged("AnnotImage");
					}
				}
			}
		}

		/// <summary>
		/// When true, the user can make this item a sequence.
		/// </summary>
		public bool Sequenceable { get { return ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems?.Count == 1 && DisplayMode == ToolChestItemDisplayMode.drawing && !_toolSet.IsRecents && !IsCount && CopyItem?.Annotations?.Any(a => a is AnnotationFreeText) == true; } }

		/// <summary>
		/// Sequence text in the binding.
		/// </summary>
		public bool SequenceActive { get { return Sequence?.Active ?? false; } }

		/// <summary>
		/// Gets or sets the value for whether the sequence is enabled or not.
		/// </summary>
		public bool SequenceEnabled
		{
			get { return SequenceDefined && Sequence.Enabled; }
			set
			{
				if (Sequence != null && Sequence.Enabled != value)
				{
					Sequence.Enabled = value;

					RaisePropertyChanged(nameof(SequenceEnabled));
					RaisePropertyChanged(nameof(SequenceDefined));
					RaisePropertyChanged(nameof(SequenceEnabled));
				}
			}
		}

		/// <summary>
		/// Returns true if this tool has a sequence defined.
		/// </summary>
		public bool SequenceDefined { get { return Sequence != null && IsSupportedVersion && IsEntitled && DisplayMode == ToolChestItemDisplayMode.drawing; } }

		/// <summary>
		/// Returns true when actions can be added to this toolchest item.
		/// </summary>
		public bool Actionable { get { return DisplayMode == ToolChestItemDisplayMode.drawing && !_toolSet.IsRecents && !IsCount; } }

		/// <summary>
		/// Returns whether the action is active or not
		/// </summary>
		public bool ActionActive { get { return Action?.Active ?? false; } }

		/// <summary>
		/// Gets or sets the value for whether the action is enabled.
		/// </summary>
		public bool ActionEnabled
		{
			get { return ActionDefined && Action.Enabled; }
			set
			{
				if (Action != null && Action.Enabled != value)
				{
					Action.Enabled = value;

					ProcessEnabledUpdate();

					RaisePropertyChanged(nameof(ActionEnabled));
					RaisePropertyChanged(nameof(ActionDefined));
					RaisePropertyChanged(nameof(AnyActionDefined));
					RaisePropertyChanged(nameof(ActionEnabled));
					RaisePropertyChanged(nameof(AnyActionEnabled));
				}
			}
		}

		/// <summary>
		/// Checks if one of the actions in any selected item is active.
		/// </summary>
		public bool AnyActionEnabled
		{
			get { return ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems?.Any(x => { AToolSetItemModel model = x as AToolSetItemModel; return (model != null && model.ActionEnabled); }) == true; }
			set
			{
				var selectedItems = ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems;
				if (selectedItems != null)
				{
					// Applies to every selected item with a defined action. Each item raises its
					// own notifications through ActionEnabled.
					foreach (AToolSetItemModel item in selectedItems.OfType<AToolSetItemModel>().Where(x => x.ActionDefined))
						item.ActionEnabled = value;
				}
			}
		}

		protected virtual void ProcessEnabledUpdate()
		{
		}

		/// <summary>
		/// Checks if one of the actions in any selected item is active.
		/// </summary>
		public bool AnyActionDefined  { get { return ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems?.Any(x => { AToolSetItemModel model = x as AToolSetItemModel; return (model != null && model.ActionDefined); }) == true;} }
		
		/// <summary>
		/// Wether there is an action assigned an is `aok to show it.
		/// </summary>
		public bool ActionDefined { get { return Action != null && IsSupportedVersion && IsEntitled && DisplayMode == ToolChestItemDisplayMode.drawing; } }

		public bool IsNumberable { get { return _toolSet.IsNumbered; } }

		/// <summary>
		/// The items position in the list.
		/// </summary>
		public int ItemNumber { get { var currentSet = this._toolSet.ToolSetItems; return currentSet == null ? 0 : currentSet.IndexOf(this) + 1; } }

		/// <summary>
		/// Gets the index for the item.
		/// </summary>
		public int Index { get { return _toolSet.ToolSetItems?.IndexOf(this) ?? 0; } }

		/// <summary>
		/// Sets and gets whether this is selected or not.
		/// </summary>
		public bool IsSelected
		{
			get { return _toolSet.SelectedItems.Contains(this); }
			set
			{
				if (IsSelected != value)
				{
					// SelectItem runs whether or not the value changed. Only the notifications
					// depend on a change.
					_toolSet.SelectItem(this);
					RaisePropertyChanged(nameof(IsSelected));
					RaisePropertyChanged(nameof(this.ShowChangeColors));
				}
				else
				{
					_toolSet.SelectItem(this);
				}
			}
		}

		/// <summary>
		/// Used for the details view column 1.
		/// </summary>
		public String ColumnCell1
		{
			get
			{
				return this.Column1.GetFieldData(this);
			}

			set
			{
				lock (_syncRoot)
				{
					this.Column1.SetFieldData(this, value);
				}
			}
		}

		/// <summary>
		/// Used for the details view column 2.
		/// </summary>
		public String ColumnCell2
		{
			get
			{
				return this.Column2.GetFieldData(this);
			}

			set
			{
				lock (_syncRoot)
				{
					this.Column2.SetFieldData(this, value);
				}
			}
		}

		/// <summary>
		/// Used for the details view column 3.
		/// </summary>
		public String ColumnCell3
		{
			get
			{
				return this.Column3.GetFieldData(this);
			}

			set
			{
				lock (_syncRoot)
				{
					this.Column3.SetFieldData(this, value);
				}
			}
		}

		/// <summary>
		/// Used for the details view column 4.
		/// </summary>
		public String ColumnCell4
		{
			get
			{
				return this.Column4.GetFieldData(this);
			}

			set
			{
				lock (_syncRoot)
				{
					this.Column4.SetFieldData(this, value);
				}
			}
		}

		public String ColumnCell1IsReadOnly
		{
			// Strings rather than bools are returned for the read-only binding.
			get { if (!Column1.CanEdit(this)) return "True"; else return "False"; }
		}
		public String ColumnCell2IsReadOnly
		{
			get { if (!Column2.CanEdit(this)) return "True"; else return "False"; }
		}
		public String ColumnCell3IsReadOnly
		{
			get { if (!Column3.CanEdit(this)) return "True"; else return "False"; }
		}
		public String ColumnCell4IsRedOnly
		{
			get { if (!Column4.CanEdit(this)) return "True"; else return "False"; }
		}

		public ToolSetColumnModel Column1 { get { return this._toolSet.ToolSetManager.DockTabToolChestViewModel.Column1; } }
		public ToolSetColumnModel Column2 { get { return this._toolSet.ToolSetManager.DockTabToolChestViewModel.Column2; } }
		public ToolSetColumnModel Column3 { get { return this._toolSet.ToolSetManager.DockTabToolChestViewModel.Column3; } }
		public ToolSetColumnModel Column4 { get { return this._toolSet.ToolSetManager.DockTabToolChestViewModel.Column4; } }


		internal void NotifyToolSetsChanged()
		{
			if (_toolSet.IsLoaded)
			{
				RaisePropertyChanged(nameof(IsNumberable));

				RaisePropertyChanged(nameof(ItemNumber));

				RaisePropertyChanged(nameof(ActionActive));
				RaisePropertyChanged(nameof(ActionEnabled));
				RaisePropertyChanged(nameof(AnyActionEnabled));
				RaisePropertyChanged(nameof(ActionDefined));
				RaisePropertyChanged(nameof(AnyActionDefined));

				RaisePropertyChanged(nameof(this.ShowChangeColors));
				RaisePropertyChanged(nameof(this.ShowPaintFormat));
			}
		}

		internal void NotifyNumberChanged()
		{
			if (_toolSet.IsLoaded && IsNumberable)
				RaisePropertyChanged(nameof(ItemNumber));
		}

		internal void NotifySelectionChanged()
		{
			if (_toolSet.IsLoaded)
			{
				RaisePropertyChanged(nameof(IsSelected));
				RefreshProperties();
			}
		}

		internal void NotifyDetailCellsUpdate(ToolSetColumnEnum pColumnType)
		{
			// All notifications are skipped until the toolset is loaded.
			if (_toolSet.IsLoaded)
			{
				switch (_toolSet.ToolSetManager.DockTabToolChestViewModel.GetColumnIndex(pColumnType))
				{
					case 1: RaisePropertyChanged(nameof(ColumnCell1)); break;
					case 2: RaisePropertyChanged(nameof(ColumnCell2)); break;
					case 3: RaisePropertyChanged(nameof(ColumnCell3)); break;
					case 4: RaisePropertyChanged(nameof(ColumnCell4)); break;
					// The column is not among the four shown. In details view every cell and
					// column definition is refreshed, and DisplayName is refreshed in both views.
					default:
						if (!_toolSet.ViewSymbol)
						{
							RaisePropertyChanged(nameof(ColumnCell1));
							RaisePropertyChanged(nameof(ColumnCell2));
							RaisePropertyChanged(nameof(ColumnCell3));
							RaisePropertyChanged(nameof(ColumnCell4));
							RaisePropertyChanged(nameof(Column1));
							RaisePropertyChanged(nameof(Column2));
							RaisePropertyChanged(nameof(Column3));
							RaisePropertyChanged(nameof(Column4));
						}
						RaisePropertyChanged(nameof(DisplayName));
						break;
				}
			}
		}

		internal void NotifyActionChanged()
		{
			RaisePropertyChanged(nameof(ActionEnabled));
			RaisePropertyChanged(nameof(AnyActionEnabled));
			this.RefreshProperties();
		}

		/// <summary>
		/// Used to refresh the properties for each item in case the sequence was defined by the DataUpdate.
		/// </summary>
		public void RefreshProperties()
		{
			if (_toolSet.IsLoaded)
			{
				// Sequence-related notifications fire only when a sequence exists.
				if (this.Sequence != null)
				{
					RaisePropertyChanged(nameof(SequenceActive));
					ResetSequenceCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
					RebuildSequencesInDocumentCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
					RaisePropertyChanged(nameof(SequenceEnabled));
					RaisePropertyChanged(nameof(SequenceDefined));
					RaisePropertyChanged(nameof(ShowChangeColors));
					RaisePropertyChanged(nameof(ShowPaintFormat));
				}
				if (this.Action != null)
					RaisePropertyChanged(nameof(ActionActive));
			}
		}

		#endregion Binding Methods

		#region Commands

		/// <summary>
		/// Select an item interaction, same as the select item method.
		/// </summary>
		public IBBCommand SelectItemCommand { get; }
		/// <summary>
		/// Right select an item, same as the select item right method.
		/// </summary>
		public IBBCommand SelectItemRightCommand { get; }

		private void SelectItemExecute(object obj)
		{
			_toolSet.SelectItem(this);
			this.NotifySelectionChanged();
		}

		private void SelectItemRightExecute(object obj)
		{
			_toolSet.SelectItem(this, true);
			this.NotifySelectionChanged();
		}

		#endregion Commands

		#endregion IToolSetItem Methods

		#region Extra Functions

		public bool IsGroup
		{
			get
			{
				// A null copy item reads as not a group.
				return CopyItem?.CopyItemItems.Count > 1;
			}
		}

		//Find out if this is really a cloud9...
		public bool IsCloud9
		{
			get
			{
				// Only groups are tested, so a single annotation never counts as Cloud9.
				return IsGroup ? EditCloud9.IsCloud9Markup(CopyItem?.CopyItemItems.ConvertAll(i => i.Annotation), Redline.Core.InputManager) : false;
			}
		}

		public bool IsFiltered
		{
			get
			{
				return this._isFiltered;
			}
			set
			{
				if (_isFiltered != value)
				{
					_isFiltered = value;
					RaisePropertyChanged(nameof(IsFiltered));
				}
			}
		}

		#region Wonderful new Filtering logic

		/// <summary>
		/// BuildSearchItems based on the columns they are looking at
		/// </summary>
		/// <returns></returns>
		public String[] BuildSearchItems()
		{
			//Search all columns
			List<String> toSearch = new List<string>(5);
			var model = _toolSet.ToolSetManager.DockTabToolChestViewModel;

			if (model?.Column1?.IsSearchable == true)
				toSearch.Add(model.Column1.GetFieldData(this));
			if (model?.Column2?.IsSearchable == true)
				toSearch.Add(model.Column2.GetFieldData(this));
			if (model?.Column3?.IsSearchable == true)
				toSearch.Add(model.Column3.GetFieldData(this));
			if (model?.Column4?.IsSearchable == true)
				toSearch.Add(model.Column4.GetFieldData(this));

			return toSearch.ToArray();
		}

		/// <summary>
		/// Returns true when the item should be hidden. Items without a primary markup return false
		/// and keep their previous IsFiltered.
		/// </summary>
		public bool Filter(String pSearchText)
		{
			if (CopyItem == null)
				return false;

			var markup = CopyItem.PrimaryAnnotation as AnnotationMarkup;
			if (markup == null)
				return false;

			String[] toSearch = BuildSearchItems();

			// An empty search shows every item.
			if (String.IsNullOrEmpty(pSearchText))
			{
				IsFiltered = false;
				return IsFiltered;
			}

			//need to invert the logic from "how we used to do it"
			// items are not filtered if they have text in them
			bool hasValue = true;
			foreach (String col in toSearch)
			{
				// Case-insensitive substring match on any searchable column. For example, "val"
				// matches "Valve", so the item stays visible.
				if (!String.IsNullOrEmpty(col) && col.IndexOf(pSearchText, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					hasValue = false;
					break;
				}
			}

			IsFiltered = hasValue;
			return hasValue;
		}

		#endregion Wonderful new Filtering logic

		/// <summary>
		/// Tells the associated toolset to mark itself as dirty.
		/// </summary>
		internal void SetDirty()
		{
			_toolSet?.SetDirty();
		}
		/// <summary>
		/// Look for a redaction annotation and trigger a FlushAppearance() to make it able to be saved.
		/// </summary>
		internal void ActivateRedactAnnotations()
		{
			if (CopyItem != null)
			{
				var redactions = CopyItem.Annotations.OfType<AnnotationRedact>();
				foreach (AnnotationRedact annot in redactions)
				{
					annot.Activate();
				}
			}
		}

		public void RefreshDetail()
		{
			if (_toolSet.IsLoaded)
			{
				if (!_toolSet.ViewSymbol)
				{
					RaisePropertyChanged(nameof(ColumnCell1));
					RaisePropertyChanged(nameof(ColumnCell2));
					RaisePropertyChanged(nameof(ColumnCell3));
					RaisePropertyChanged(nameof(ColumnCell4));
				}
				RaisePropertyChanged(nameof(DisplayName));
				// Setting null raises the change, and the next getter read queues a new render.
				AnnotImage = null;//gets regenerated 
			}
		}

		public void Refresh(bool pRefreshParent = false)
		{
			if (_toolSet.IsLoaded)
			{
				RenderThumbnail();
				RefreshProperties();
			}
		}

		private int GetImagePreferedSize()
		{
			// The small size is used only in the expanded details view; symbol view always uses
			// ImageSize.
			return (_toolSet.ViewSymbol == false && _toolSet.IsExpanded) ? _toolSet.ImageSizeSmall : _toolSet.ImageSize;
		}

		internal void CheckAnnotImage()
		{
			// The image is cleared only when one exists, its size no longer matches, and the
			// toolset is loaded.
			if (_annotImageSource != null && _annotImageSize != GetImagePreferedSize() && _toolSet.IsLoaded)
				AnnotImage = null;
		}

		//Render or rerender an annot for our binding.
		public void RenderThumbnail()
		{
			if (IsFiltered) return; //we don't bother if hidden...

			//Determine if this toolchest item requires R20.1
			if (IsCloud9 && DisplayMode == ToolChestItemDisplayMode.properties)
			{
				//If this is a new cloud style markup, the "drawing" version will not render correctly on an R20 and earlier client, so disable it (Release No. 99905)
				Version = 2.0f;
			}
			else
			{
				//Set the copied item version to 1, this means that if we have an advanced markup when it's added it will *not*
				//use the "advanced" version to render out the markup, but instead set its style to transparent.
				Version = 1.0f;
			}

			// Version has already been updated by now, so it changes even when thumbnails are
			// switched off by a zero ImageSize.
			if (_toolSet.ImageSize == 0)
				return;
			if (_context?.Page != null)
			{
				if (!_isRendering)
				{
					// The flag stops a second draw being queued while one is pending. It is
					// cleared only in the continuation, after the image has been stored.
					_isRendering = true;
					int size = this.GetImagePreferedSize();
					DrawImage(size, size).ContinueWith(t =>
						{
							// Records the size that was actually rendered. If the preferred size
							// changed while the draw was queued, the AnnotImage getter sees the
							// mismatch and renders again.
							_annotImageSize = size;
							AnnotImage = t.Result;
							_isRendering = false;
						});
				}

			}
		}

		public Task<ImageSource> DrawImage(int pWidth, int pHeight)
		{
			try
			{
				// The output is always square, using the smaller side scaled for the
				// high-resolution UI.
				int size = Math.Min(pWidth, pHeight);
				int imageSize = FormsUtil.ScaleUIHiRes(size);

				Task<ImageSource> t = null;
				// The task is created cold, so it runs only when DrawItemService starts it. Draws
				// therefore run one at a time through that queue, and the returned task completes
				// only after the queue reaches it.
				t = new Task<ImageSource>(() =>
				{
					Bitmap realImage = GetNewBitmap(new BBRectangle(0, 0, imageSize, imageSize));
					ImageConverter converter = new ImageConverter();
					// The GDI+ bitmap is encoded to bytes so WPF's ImageSourceConverter can build
					// an ImageSource from them. A null or empty array yields a null image.
					byte[] arr = (byte[])converter.ConvertTo(realImage, typeof(byte[]));
					realImage?.Dispose();
					if (arr != null)
					{
						ImageSourceConverter converterImage = new ImageSourceConverter();
						if (!arr.IsNullOrEmpty())
							return converterImage.ConvertFrom(arr) as ImageSource;
					}

					return null;
				});

				// If antialiasing and one of the SmoothingMode enums are set it gives many many more exceptions than if 
				// antialising is not enabled and SmoothingMode is turned off.
				// TT1 though does not do the SmoothingMode resetting, hence why we cannot see these exceptions.

				// Until a proper solution can be set in place when drawing these images, keeping them behind locks is the best solution
				// To do this we created a new task queue in order to drawing these images so they appear in a single file queue
				DockTabToolChestViewModel.DrawItemService.QueueTask(t);
				// Return the task itself
				return t;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			// A null task is returned if creating or queuing the draw throws, so callers must
			// allow for null.
			return null;
		}
		public Task<Bitmap> DrawBitmap(int pWidth, int pHeight)
		{
			try
			{
				int size = Math.Min(pWidth, pHeight);
				int imageSize = FormsUtil.ScaleUIHiRes(size);

				Task<Bitmap> t = null;
				t = new Task<Bitmap>(() =>
				{
					return GetNewBitmap(new BBRectangle(0, 0, imageSize, imageSize));
				});

				// If antialiasing and one of the SmoothingMode enums are set it gives many many more exceptions than if 
				// antialising is not enabled and SmoothingMode is turned off.
				// TT1 though does not do the SmoothingMode resetting, hence why we cannot see these exceptions.

				// Until a proper solution can be set in place when drawing these images, keeping them behind locks is the best solution
				// To do this we created a new task queue in order to drawing these images so they appear in a single file queue
				DockTabToolChestViewModel.DrawItemService.QueueTask(t);
				// Return the task itself
				return t;
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return null;
		}

		internal Bitmap GetNewBitmap(BBRectangle box)
		{
			try
			{
				// An empty box or a missing copy item returns null without drawing.
				if (!box.IsEmpty && CopyItem != null)
				{
					IPDFGraphicsFactory factory = PDFFactory.Worker.GetActiveGraphicsFactory();

					System.Drawing.Imaging.PixelFormat markupOutputFormat = WinExtentions.GetBitmapRenderSurfaceFormat(factory);

					bool isMarkupLegend = MarkupLegend.IsMarkupLegend(CopyItem.PrimaryAnnotation);

					bool isCountEditBox = PrimaryAnnotation is AnnotationMeasureCount;

					// Properties mode and markup legends draw a property preview with an arrow on
					// top. Counts never take this path; they always draw the markup itself.
					if ((DisplayMode == ToolChestItemDisplayMode.properties || isMarkupLegend) && !isCountEditBox)
					{
						//Create a bitmap the size of the who space, including the Custom mode preview image
						Bitmap newBitmap = new Bitmap(box.Width, box.Height, markupOutputFormat);
						var customImg = _toolSet.ToolSetItemTheme.Images.GetImageFromName(AnnotationImages.GetImageName(PrimaryAnnotation, false));
						if (customImg != null)
						{
							System.Drawing.Size imageSize = FormsUtil.ImageScalingSize;

							WinExtentions.AsPDFGraphics(newBitmap, factory, pGraphics =>
							{
								// The top strip, ImageScalingSize high, is kept for the arrow
								// image drawn afterwards. With a 64 box and a 16 image the markup
								// gets y 16..64 and the arrow sits at x 24.
								BBRectangle boundingRect = new BBRectangle(0, imageSize.Height, box.Width, box.Height - imageSize.Height);

								// Turn on antialiasing
								var prevSmoothing = pGraphics.SmoothingMode;
								pGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;

								// If Free Text icon, draw a mini-version on the left side, then propertyize on the right side
								if (this.PrimaryAnnotation is AnnotationFreeText && (this.PrimaryAnnotation as AnnotationFreeText).FreeTextType == AnnotationFreeText.FreeTextTypeEnu.Capture && this.Annotations.Count == 2)
								{
									// Render Mini Preview
									this.Annotations[1].DrawProperties(pGraphics, new BBRectangle(boundingRect.X + boundingRect.Width / 6 + 1, boundingRect.Y, boundingRect.Width / 6, boundingRect.Height));

									// Modify rect to the rest of the thumb area
									boundingRect.Width /= 6;
									// Worked example with a box 60 wide: the mini preview was
									// drawn 10 wide at x 11, and the main markup is now drawn 10
									// wide starting at x 40 (three sixths plus one sixth in).
									boundingRect.X += boundingRect.Width * 3 + boundingRect.Width; // 3 / 6 + 1 / 6
								}

								// Draw Markup
								PrimaryAnnotation.DrawProperties(pGraphics, boundingRect);

								// Restore initial anti-alias value
								pGraphics.SmoothingMode = prevSmoothing;
							});

							using (DradeZa.PDFGraphics.Rendering.APDFGraphics graphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(newBitmap)))
							{
								//Draw the down arrow in the upper center
								lock (customImg)
								{
									graphics.DrawRenderSurface(new PDFBitmapGDI(customImg), (float)((box.Width - imageSize.Width) / 2), 0, imageSize.Width, imageSize.Height);
								}
							}
						}
						return newBitmap;
					}
					else
					{
						BBCopyItem copyItem = CopyItem;
						// A sequence's display copy item, when present, is drawn in place of the
						// stored copy item.
						if (Sequence != null)
						{
							BBCopyItem displayItem = Sequence.DisplayCopyItem;
							if (displayItem != null)
								copyItem = displayItem;
						}

						BBRectangleF bbox = copyItem.BBox;
						float fileWidth = bbox.Width;
						float fileheight = bbox.Height;

						// A zero-width or zero-height bbox (a point or a straight line) would
						// otherwise give an infinite scale. It is treated as 1 unit instead.
						if (fileWidth == 0)
							fileWidth = 1;
						if (fileheight == 0)
							fileheight = 1;

						//handle a non-square area
						float scaleX = box.Width / fileWidth;
						float scaleY = box.Height / fileheight;
						// The smaller factor is used so the whole bbox fits. Example: box 64x64
						// and bbox 200x100 give scaleX 0.32 and scaleY 0.64, so scale is 0.32 and
						// the bitmap is 64x32.
						float scale = scaleX > scaleY ? scaleY : scaleX;

						// scale the item, while preserving the aspect ratio;
						float wScaled = fileWidth * scale;
						float hScaled = fileheight * scale;

						//create the space for the item, using the file aspect ratio, not the space
						//otherwise we stretch the output
						Bitmap img = new Bitmap((int)Math.Ceiling(wScaled), (int)Math.Ceiling(hScaled), markupOutputFormat);
						//handle the copyitem and copy the annotation into the temp image space
						WinExtentions.AsPDFGraphics(img, factory, pGraphics =>
						{
							// Draw annot
							pGraphics.InitializeClip();
							pGraphics.ScaleTransform(scale, -scale);
							// The translate applies before the scale, so the bbox top edge (Y +
							// height) lands on pixel row 0 and its bottom edge on row height *
							// scale. This flips y-up page space into the bitmap.
							pGraphics.TranslateTransform(-bbox.X, -fileheight - bbox.Y);

							copyItem.Draw(pGraphics, scale, Redline.BaseScaleX);
						});

						//Make the space
						if (PrimaryAnnotation is AnnotationMeasureCount)
						{
							PDFBitmapGDI newBitmap = new PDFBitmapGDI(box.Width, box.Height, PDFPixelFormat.Format32bppArgb);
							using (DradeZa.PDFGraphics.Rendering.APDFGraphics graphics = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(newBitmap))
							{
								//Draw the annotation image in the center
								graphics.DrawRenderSurface(new PDFBitmapGDI(img), (float)((newBitmap.Width - img.Width) / 2), (float)((newBitmap.Height - img.Height) / 2), wScaled, hScaled);

								//Draw the down arrow in the lower right
								var customImg = _toolSet.ToolSetItemTheme.Images.GetImageFromName(AnnotationImages.GetImageName(PrimaryAnnotation, false));
								if (customImg != null)
								{
									lock (customImg)
									{
										System.Drawing.Size imageScaledSize = FormsUtil.ImageScalingSize;
										graphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
										// The + 6 puts the arrow's bottom 6 rows below the
										// bitmap's lower edge, so only its upper part is drawn in
										// the corner.
										graphics.DrawRenderSurface(new PDFBitmapGDI(customImg), (float)(box.Width - imageScaledSize.Width), (float)(newBitmap.Height - imageScaledSize.Height + 6), imageScaledSize.Width, imageScaledSize.Height);
									}
								}
							}

							// The scaled image has been copied onto the full-size surface, so it
							// is released here. The caller owns the returned bitmap.
							img.Dispose();
							img = newBitmap.Bitmap;
						}

						return img;
					}
				}
			}
			catch (Exception e)
			{
				box = BBRectangle.Empty;
				PDFUtil.Report.Err(e);
			}
			return null;
		}

		#endregion Extra Functions

		#region Properties/ helpers

		internal virtual void DisposeItemExt()
		{

		}

		internal void DisposeItem()
		{
			// The item is removed from the toolset before the lock is taken. The lookup entries
			// are removed while the copy item still holds its annotations, and the subclass hook
			// runs last.
			_toolSet?.Remove(this);
			lock (_syncRoot)
			{
				if (Sequence != null) Sequence.Delete();
				if (CopyItem != null)
				{
					_toolSet?.ToolSetManager?.DockTabToolChestViewModel?.RipOutAnnotationFromLookupTable(CopyItem.Annotations, false);

					CopyItem.Delete();
					CopyItem = null;
				}

				DisposeItemExt();
			}
		}

		/// <summary>
		/// Switches between drawing and properties display mode.
		/// </summary>
		public void ToggleDisplayMode()
		{
			if (SupportsPropertiesMode)
			{
				switch (DisplayMode)
				{
					case ToolChestItemDisplayMode.drawing:
						DisplayMode = ToolChestItemDisplayMode.properties;
						break;
					case ToolChestItemDisplayMode.properties:
						DisplayMode = ToolChestItemDisplayMode.drawing;
						break;
				}

				RaisePropertyChanged(nameof(SwitchModeStr));
				RaisePropertyChanged(nameof(ActionEnabled));
				RaisePropertyChanged(nameof(AnyActionEnabled));
				RaisePropertyChanged(nameof(Actionable));
				RaisePropertyChanged(nameof(ShowChangeColors));
				RaisePropertyChanged(nameof(ShowPaintFormat));
				ChangeColorsCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
				// The image and properties are refreshed for the new mode before the toolset
				// reselects.
				Refresh();
				ToolSetModel.Reselect();
			}
		}

		internal void DeleteItem()
		{
			// Nothing happens unless the toolset grants its lock. The toolset is marked dirty
			// before the item is disposed.
			if (_toolSet != null && _toolSet.AskForLock())
			{
				_toolSet.SetDirty();
				DisposeItem();
			}
		}

		/// <summary>
		/// Whether this item can be shown in properties mode.
		/// </summary>
		public bool SupportsPropertiesMode
		{
			get
			{
				// Properties mode needs a single annotation or a Cloud9 group, a supported version
				// and entitlement. Stamps and counts are excluded, and an empty item returns
				// false.
				if ((IsGroup && !IsCloud9) || !IsSupportedVersion || !IsEntitled)
					return false;

				if (CopyItem != null && CopyItem.CopyItemItems.Count > 0)
				{
					Annotation first = CopyItem.CopyItemItems[0].Annotation;
					return !(first is AnnotationBRXStamp || first is AnnotationMeasureCount);
				}
				return false;
			}
		}

		/// <summary>
		/// Text for the menu entry that switches the display mode.
		/// </summary>
		public string SwitchModeStr
		{
			get
			{
				return DisplayMode == ToolChestItemDisplayMode.properties ? CoreLoc.Translated.StrDrawingMode : CoreLoc.Translated.StrPropertiesMode;
			}
		}

		public RelayCommand<object> DuplicateCommand { get; }
		public RelayCommand<object> ChangeColorsCommand { get; }
		public RelayCommand<object> PaintFormatCommand { get; }
		public RelayCommand<object> CreateCountCommand { get; }
		public RelayCommand<object> DefineSequenceCommand { get; }
		public RelayCommand<object> ResetSequenceCommand { get; }
		public RelayCommand<object> RebuildSequencesInDocumentCommand { get; }
		public RelayCommand<object> DefineActionCommand { get; }

		private bool DuplicateCanExecute(object obj)
		{
			return !_toolSet.IsRecents && IsSupportedVersion && IsEntitled;
		}

		private void DuplicateExecute(object obj)
		{
			try
			{
				_toolSet.DuplicateSelectedItems();
			}
			finally
			{
				// The selection is cleared even when duplicating throws.
				_toolSet.ClearSelection();
			}
		}

		public bool ShowChangeColors { get { return ChangeColorsCanExecute(null); } }

		private bool ChangeColorsCanExecute(object obj)
		{
			if (ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems?.Count != 1)
				return false;

			// A null annotation list is treated like a file stamp, so colours cannot be changed.
			bool isFileStamp = Annotations == null || (Annotations.Count == 1 && Annotations[0] is AnnotationBRXStamp stamp && !String.IsNullOrEmpty(stamp.BRXFileName));
			return DisplayMode == ToolChestItemDisplayMode.drawing && !isFileStamp && IsSupportedVersion && IsEntitled;
		}

		private void ChangeColorsExecute(object obj)
		{
			try
			{
				lock (_syncRoot)
				{
					_toolSet.ToolSetManager.DockTabToolChestViewModel.ChangeColors(this);
				}
				Refresh();
			}
			finally
			{
				_toolSet.ClearSelection();
			}
		}

		public bool ShowPaintFormat { get { return PaintFormatCanExecute(null); } }

		private bool PaintFormatCanExecute(object obj)
		{
			if (ToolSetModel?.ToolSetManager?.DockTabToolChestViewModel?.SelectedItems?.Count != 1)
				return false;

			var document = Redline.Core.ActiveDocument;
			return document != null && document.DocSecurityFlags.CanComment && IsSupportedVersion && IsEntitled;
		}

		private void PaintFormatExecute(object obj)
		{
			Redline.Core.InputManager.SetCurrentInteraction("FormatPainter");
		}

		/// <summary>
		/// Whether a count tool can be created from this item.
		/// </summary>
		public bool CanCreateCount
		{
			get
			{
				IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
				// Also requires the advanced measurement feature. Counts and file attachments
				// cannot become counts.
				if (!_toolSet.IsRecents && IsSupportedVersion && IsEntitled && !Revu.Application.IsInViewMode)
				{
					Annotation annot = PrimaryAnnotation;
					return annot != null && !(annot is AnnotationMeasureCount) && !(annot is AnnotationFileAttachment) && entitlementService.IsFeatureEnabled("Measurement.AdvancedTools");
				}
				return false;
			}
		}

		private bool CreateCountCanExecute(object obj)
		{
			if (!_toolSet.IsRecents && IsSupportedVersion && IsEntitled && !Revu.Application.IsInViewMode)
				return ToolSetModel.ToolSetManager.DockTabToolChestViewModel.SelectedItems.Any(x => x is AToolSetItemModel model && model.CanCreateCount);
			return false;
		}

		private void CreateCountExecute(object obj)
		{
			try
			{
				foreach (object selected in ToolSetModel.ToolSetManager.DockTabToolChestViewModel.SelectedItems)
				{
					if (selected is AToolSetItemModel item && item.CanCreateCount)
						_toolSet.ToolSetManager.DockTabToolChestViewModel.CreateCount(item);
				}
				_toolSet.ClearSelection();
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		private bool DefineSequenceCanExecute(object obj)
		{
			return Sequenceable;
		}

		private void DefineSequenceExecute(object obj)
		{
			_toolSet.ToolSetManager.DockTabToolChestViewModel.ShowSequenceDialog(this);
			RaisePropertyChanged(nameof(SequenceEnabled));
			RefreshProperties();
			DefineSequenceCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
		}

		private bool ResetSequenceCanExecute(object obj)
		{
			return SequenceActive;
		}

		private void ResetSequenceExecute(object obj)
		{
			lock (_syncRoot)
			{
				ToolSetModel.ClearSelection();
				Sequence?.Reset();
				DefineSequenceCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
				ResetSequenceCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
				RebuildSequencesInDocumentCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
			}
			RaisePropertyChanged(nameof(SequenceEnabled));
			RaisePropertyChanged(nameof(SequenceDefined));
			_toolSet.ClearSelection();
		}

		private bool RebuildSequencesInDocumentCanExecute(object obj)
		{
			bool containsSequence = false;
			if (Sequence != null)
			{
				lock (_syncRoot)
				{
					DocumentContext context = Redline.Core.ActiveDocumentContext;
					if (context != null)
					{
						var sequences = context.Document.DocCatalog.BSISequences;
						if (sequences != null)
							containsSequence = sequences.ContainsSequences(Sequence.ID);
					}
				}
			}
			return containsSequence && IsSupportedVersion && IsEntitled;
		}

		private void RebuildSequencesInDocumentExecute(object obj)
		{
			ToolSetModel.ClearSelection();
			lock (_syncRoot)
			{
				Sequence?.RebuildSequencesInDocument(Redline.Core.ActiveDocumentContext);
			}
			RefreshProperties();
			_toolSet.ClearSelection();
		}

		private bool DefineActionCanExecute(object obj)
		{
			return Actionable;
		}

		private void DefineActionExecute(object obj)
		{
			try
			{
				_toolSet.ToolSetManager.DockTabToolChestViewModel.ShowActionDialogMultiSelect();
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Compares the data of this item with another item in the same display mode.
		/// </summary>
		internal bool CompareData(AToolSetItemModel pItem)
		{
			// Items in different display modes never compare equal. Properties mode compares only
			// the properties data.
			switch (DisplayMode)
			{
				case ToolChestItemDisplayMode.properties:
					return pItem.DisplayMode == ToolChestItemDisplayMode.properties && CopyItem.CompareDataProperties(pItem.CopyItem);
				default:
					return pItem.DisplayMode == ToolChestItemDisplayMode.drawing && CopyItem.CompareData(pItem.CopyItem);
			}
		}

		public bool CanSetLayer
		{
			get { return !_toolSet.IsRecents && IsSupportedVersion && IsEntitled && !Revu.Application.IsInViewMode && PrimaryAnnotation != null; }
		}

		public Bitmap GetBitmapSmall()
		{
			Task<Bitmap> task = DrawBitmap(_toolSet.ImageSizeSmall, _toolSet.ImageSizeSmall);
			// Blocks until the draw queue has run this task. The bitmap is null when GetNewBitmap
			// fails, the box is empty, or there is no copy item.
			task.Wait();
			return task.Result;
		}

		public Bitmap GetBitmapLarge()
		{
			Task<Bitmap> task = DrawBitmap(_toolSet.ImageSize, _toolSet.ImageSize);
			task.Wait();
			return task.Result;
		}
		#endregion
	}
}
