/*
 * Wraps one stored tool set item as an editable tool chest item, reading and writing its display
 * mode, version, sequence and action and committing the owning tool set after each change. Most
 * setters write to the stored item, call Commit, update the cached field and raise a change
 * notification; on an exception they log and call Reset on the tool set. SaveUpdatedItem first
 * runs UpdateResources, which pairs BBObjPtr_ names in the edited copy with those in the stored
 * data, syncs the stored resources and returns the id map used to rewrite pointers. The recursive
 * mapping helpers re-enter _syncRoot, which C# lock allows.
 */
using Mirilix.Core.Utilities;
using SelviDex.Toolchest;
using Mirilix.Windows;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Windows.Tabs.ToolChest2.BTA
{
	using Redline = Mirilix.Framework.Redline;

	public class ToolSetItemModelBTA : AToolSetItemModel
	{
		/// <summary>
		/// The stored item that every getter reads and every setter writes before the tool set is
		/// committed.
		/// </summary>
		private SelviDex.Toolchest.ToolSetItem _toolSetItem;

		/// <summary>
		/// Edited copy of the item's content; element 0 holds the main raw data and later elements
		/// match the stored children in order.
		/// </summary>
		private BBCopyItem _copyItem;

		/// <summary>
		/// Cached sequence built from the stored item; replaced only after a successful commit or a
		/// reload in UpdateSequence.
		/// </summary>
		private ToolChestSequence _sequence = null;

		/// <summary>
		/// Cached action; null when the stored item has no action or its action type is not one of
		/// the three handled kinds.
		/// </summary>
		private ToolChestAction _action = null;

		private ToolSetModelBTA _toolSet;

		/// <summary>
		/// Fields are set before LoadToolChestAction and UpdateSequence run, because both read
		/// _toolSetItem and pass this into the objects they build.
		/// </summary>
		public ToolSetItemModelBTA(ToolSetModelBTA pToolSet, SelviDex.Toolchest.ToolSetItem pToolSetItem) : base(pToolSet)
		{
			this._toolSetItem = pToolSetItem;
			this._copyItem = new BBCopyItem(pToolSetItem, pToolSet.Context);
			this._toolSet = pToolSet;
			this._action = this.LoadToolChestAction();
			this.UpdateSequence(this._toolSetItem.Sequence());
		}

		public override ToolChestItemDisplayMode DisplayMode
		{
			get
			{
				// Any mode string other than "drawing", including null, reads as properties.
				if (this._toolSetItem.Mode() == "drawing")
				{
					return ToolChestItemDisplayMode.drawing;
				}
				return ToolChestItemDisplayMode.properties;
			}
			set
			{
				// Setting the current value does nothing, so no commit and no notification happen.
				if (value != this.DisplayMode)
				{
					if (value == ToolChestItemDisplayMode.drawing)
					{
						this._toolSetItem.SetMode("drawing");
					}
					else
					{
						this._toolSetItem.SetMode("properties");
					}
					// The notification is raised only after Commit succeeds; on failure the tool
					// set is reset and no notification is sent.
					try
					{
						this._toolSet.Commit();
						this.RaisePropertyChanged("DisplayMode");
						return;
					}
					catch (Exception value2)
					{
						ToolSetModelBTA.LogError("Error setting item display mode", value2);
						this._toolSet.Reset();
						return;
					}
				}
			}
		}

		internal string ID
		{
			get
			{
				return this._toolSetItem.Id();
			}
		}

		public override float Version
		{
			get
			{
				return this._toolSetItem.Version();
			}
			set
			{
				// Same pattern as DisplayMode: the value is written, the tool set committed, then
				// listeners notified; on failure it is logged and the tool set reset.
				if (value != this.Version)
				{
					try
					{
						this._toolSetItem.SetVersion(value);
						this._toolSet.Commit();
						this.RaisePropertyChanged("Version");
					}
					catch (Exception value2)
					{
						ToolSetModelBTA.LogError("Error setting item version", value2);
						this._toolSet.Reset();
					}
				}
			}
		}

		internal override void DisposeItemExt()
		{
			// The stored id is converted back to a document id, and the tool set deletes the item
			// by that id.
			this._toolSet.DeleteItem(DocumentId.TryFromString(this._toolSetItem.Id()));
		}

		public override BBCopyItem CopyItem
		{
			get
			{
				return this._copyItem;
			}
			set
			{
				// Only null is accepted, which releases the copy; any other value throws
				// NotSupportedException, so the copy built in the constructor cannot be swapped.
				if (value != null)
				{
					throw new NotSupportedException();
				}
				this._copyItem = value;
			}
		}

		internal override ToolChestSequence Sequence
		{
			get
			{
				return this._sequence;
			}
			set
			{
				// Null is ignored, so the stored sequence cannot be cleared here; a reference
				// equal to the cached one is also skipped.
				if (value != this._sequence && value != null)
				{
					try
					{
						lock (this._syncRoot)
						{
							// Enum values become the same strings ParseSequenceStyle reads back.
							// An unlisted style or reset mode throws inside the try, so it is
							// logged and the tool set reset instead of escaping.
							this._toolSetItem.SetSequence(new SequenceInput(value.Enabled, value.Style switch
								{
							Mirilix.Types.Core.SequenceStyle.RomanSmall => "RomanSmall",
							Mirilix.Types.Core.SequenceStyle.LetterSmall => "LetterSmall",
							Mirilix.Types.Core.SequenceStyle.Number => "Number",
							Mirilix.Types.Core.SequenceStyle.RomanBig => "RomanBig",
							Mirilix.Types.Core.SequenceStyle.LetterBig => "LetterBig",
							Mirilix.Types.Core.SequenceStyle.None => "None",
							_ => throw new ArgumentOutOfRangeException("value")
						}, value.Start, value.Increment, value.ResetMode switch
				{
					Mirilix.Types.Core.SequenceResetModeEnum.Document => "Document",
					Mirilix.Types.Core.SequenceResetModeEnum.Page => "Page",
					_ => throw new ArgumentOutOfRangeException("value")
				}, value.Renumber, value.ID, value.Prefix, value.Suffix));
							// The cache is updated only after Commit returns, so a failed commit
							// keeps the previous sequence.
							this._toolSet.Commit();
							this._sequence = value;
						}
						this.RaisePropertyChanged("Sequence");
					}
					catch (Exception value2)
					{
						ToolSetModelBTA.LogError("Error setting item sequence", value2);
						this._toolSet.Reset();
					}
				}
			}
		}

		protected override void ProcessEnabledUpdate()
		{
			// Writes the action's current Enabled flag to the stored item, then commits it.
			if (this.Action.Enabled)
			{
				this._toolSetItem.EnableAction();
			}
			else
			{
				this._toolSetItem.DisableAction();
			}
			try
			{
				this._toolSet.Commit();
			}
			catch (Exception value)
			{
				ToolSetModelBTA.LogError("Could not update Action enabled", value);
				// When the commit fails, Enabled is flipped back to the value it had before.
				this.Action.Enabled = !this.Action.Enabled;
			}
		}

		internal override ToolChestAction Action
		{
			get
			{
				return this._action;
			}
			set
			{
				// Computed before any write; the stored action is rewritten and committed even
				// when the same reference is set again, but the notification is raised only if the
				// reference changed.
				bool actionChanged = value != this.Action;
				try
				{
					if (value == null)
					{
						this._toolSetItem.SetAction(null);
					}
					else
					{
						// ActionItemToActionType may throw for an unknown item type; that is
						// caught below, logged, and the tool set reset.
						SelviDex.Toolchest.Action @object = new SelviDex.Toolchest.Action(value.ID, value.Enabled, ToolSetItemModelBTA.ActionItemToActionType(value.ActionItem));
						this._toolSetItem.SetAction(@object);
					}
					this._toolSet.Commit();
					this._action = value;
					if (actionChanged)
					{
						this.RaisePropertyChanged("Action");
					}
				}
				catch (Exception value2)
				{
					ToolSetModelBTA.LogError("Error setting action", value2);
					this._toolSet.Reset();
				}
			}
		}

		/// <summary>
		/// Converts a dialog action item to a stored action type, URL-path-encoding each path. Only
		/// URI, Launch and GoToR items are handled; anything else throws InvalidOperationException.
		/// LoadToolChestAction performs the reverse conversion with BBUrlDecode.
		/// </summary>
		internal static ActionType ActionItemToActionType(Mirilix.Windows.Dialogs.Actions.AActionItem item)
		{
			Mirilix.Windows.Dialogs.Actions.ActionURIItem actionURIItem;
			if ((actionURIItem = (item as Mirilix.Windows.Dialogs.Actions.ActionURIItem)) != null)
			{
				return new ActionType.Uri(WebUtil.BBUrlPathEncode(actionURIItem.URI), WebUtil.BBUrlPathEncode(actionURIItem.DMSPath));
			}
			Mirilix.Windows.Dialogs.Actions.ActionLaunchItem actionLaunchItem;
			if ((actionLaunchItem = (item as Mirilix.Windows.Dialogs.Actions.ActionLaunchItem)) != null)
			{
				return new ActionType.Launch(WebUtil.BBUrlPathEncode(actionLaunchItem.FileName), actionLaunchItem.IsRelative);
			}
			Mirilix.Windows.Dialogs.Actions.ActionGoToRItem actionGoToRItem;
			if ((actionGoToRItem = (item as Mirilix.Windows.Dialogs.Actions.ActionGoToRItem)) != null)
			{
				// PageIndex is cast to uint, and null Params stays null instead of becoming an
				// empty list.
				return new ActionType.GoToR(WebUtil.BBUrlPathEncode(actionGoToRItem.FileName), actionGoToRItem.IsRelative, (uint) actionGoToRItem.PageIndex, ToolSetItemModelBTA.DestinationToFitType(actionGoToRItem.DestinationType), actionGoToRItem.Params?.ToList<float>());
			}
			throw new InvalidOperationException("Invalid AAction type");
		}

		/// <summary>
		/// Inverse of BuildDestination, so a round trip keeps the value, e.g. FitBH becomes FitBh
		/// and comes back as FitBH; unlisted values fall back to Xyz.
		/// </summary>
		private static FitType DestinationToFitType(DradeZa.Actions.Destination.DestinationTypeEnu d)
		{
			switch (d)
			{
			case DradeZa.Actions.Destination.DestinationTypeEnu.Fit:
				return FitType.Fit;
			case DradeZa.Actions.Destination.DestinationTypeEnu.XYZ:
				return FitType.Xyz;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitR:
				return FitType.FitR;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitH:
				return FitType.FitH;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitV:
				return FitType.FitV;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitBH:
				return FitType.FitBh;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitBV:
				return FitType.FitBv;
			case DradeZa.Actions.Destination.DestinationTypeEnu.FitB:
				return FitType.FitB;
			default:
				return FitType.Xyz;
			}
		}

		/// <summary>
		/// This model keeps no unsupported XML: the getter always returns null and the setter
		/// discards the value.
		/// </summary>
		internal override string UnsupportedXML
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Rebuilds the dialog action from the stored one by decoding its paths. It returns null
		/// when the item has no action or the action type is not Uri, Launch or GoToR.
		/// </summary>
		private ToolChestAction LoadToolChestAction()
		{
			SelviDex.Toolchest.Action action = this._toolSetItem.Action();
			if (action == null)
			{
				return null;
			}

			bool enabled = action.enabled;
			string id = action.id;
			ActionType actionType = action.action;
			Mirilix.Windows.Dialogs.Actions.AActionItem actionItem = null;
			ActionType.Uri uri;
			if ((uri = (actionType as ActionType.Uri)) != null)
			{
				actionItem = new Mirilix.Windows.Dialogs.Actions.ActionURIItem(WebUtil.BBUrlDecode(uri.uri, true), WebUtil.BBUrlDecode(uri.dms, true));
			}
			else
			{
				ActionType.Launch launch;
				if ((launch = (actionType as ActionType.Launch)) != null)
				{
					actionItem = new Mirilix.Windows.Dialogs.Actions.ActionLaunchItem(WebUtil.BBUrlDecode(launch.path, true), launch.relative);
				}
				else
				{
					ActionType.GoToR goToR;
					if ((goToR = (actionType as ActionType.GoToR)) != null)
					{
						// The page number is cast from the stored unsigned value to int, and null
						// params stay null.
						actionItem = new Mirilix.Windows.Dialogs.Actions.ActionGoToRItem(WebUtil.BBUrlDecode(goToR.path, true), goToR.relative, this.BuildDestination(goToR.destination), (int)goToR.page, goToR.@params?.ToArray<float>());
					}
				}
			}
			if (actionItem == null)
			{
				return null;
			}
			ToolChestAction toolChestAction = new ToolChestAction(this, id, enabled, actionItem);
			// The new action is bound to the active document when there is one; otherwise it is
			// reset.
			DocumentContext activeDocumentContext = Redline.Core.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				toolChestAction.UpdateDocument(activeDocumentContext);
			}
			else
			{
				toolChestAction.Reset();
			}
			return toolChestAction;
		}

		/// <summary>
		/// Maps the stored fit type back to the destination type; unknown values become XYZ,
		/// matching the fallback in DestinationToFitType.
		/// </summary>
		private DradeZa.Actions.Destination.DestinationTypeEnu BuildDestination(FitType fitType)
		{
			switch (fitType)
			{
			case FitType.Fit:
				return DradeZa.Actions.Destination.DestinationTypeEnu.Fit;
			case FitType.FitH:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitH;
			case FitType.FitV:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitV;
			case FitType.FitR:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitR;
			case FitType.FitB:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitB;
			case FitType.FitBh:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitBH;
			case FitType.FitBv:
				return DradeZa.Actions.Destination.DestinationTypeEnu.FitBV;
			case FitType.Xyz:
				return DradeZa.Actions.Destination.DestinationTypeEnu.XYZ;
			default:
				return DradeZa.Actions.Destination.DestinationTypeEnu.XYZ;
			}
		}

		/// <summary>
		/// Builds the cached sequence from the stored one, or clears it when the item has none. The
		/// reset mode is always set to Document, whatever the stored data held.
		/// </summary>
		private void UpdateSequence(Sequence sequence)
		{
			if (sequence != null)
			{
				lock (this._syncRoot)
				{
					ToolChestSequence toolChestSequence = new ToolChestSequence(this, sequence.Id(), sequence.Enabled(), this.ParseSequenceStyle(sequence.Style()), sequence.Prefix(), sequence.Suffix(), Mirilix.Types.Core.SequenceResetModeEnum.Document, sequence.Start(), sequence.Increment(), sequence.Renumber());
					toolChestSequence.UpdateTempAnnotation();
					// Redline.Core is null-checked here, unlike in LoadToolChestAction; without a
					// document context the sequence is reset instead of bound.
					DocumentContext activeDocumentContext = Redline.Core?.ActiveDocumentContext;
					if (activeDocumentContext != null)
					{
						toolChestSequence.UpdateDocument(activeDocumentContext);
					}
					else
					{
						toolChestSequence.Reset();
					}
					this._sequence = toolChestSequence;
				}
			}
			else
			{
				this._sequence = null;
			}
		}

		/// <summary>
		/// Reverses the style strings written by the Sequence setter; null or any unknown string
		/// becomes None.
		/// </summary>
		private Mirilix.Types.Core.SequenceStyle ParseSequenceStyle(string value)
		{
			if (value == "RomanSmall")
			{
				return Mirilix.Types.Core.SequenceStyle.RomanSmall;
			}
			if (value == "LetterSmall")
			{
				return Mirilix.Types.Core.SequenceStyle.LetterSmall;
			}
			if (value == "Number")
			{
				return Mirilix.Types.Core.SequenceStyle.Number;
			}
			if (value == "RomanBig")
			{
				return Mirilix.Types.Core.SequenceStyle.RomanBig;
			}
			if (value == "LetterBig")
			{
				return Mirilix.Types.Core.SequenceStyle.LetterBig;
			}
			if (value == "None")
			{
				return Mirilix.Types.Core.SequenceStyle.None;
			}
			return Mirilix.Types.Core.SequenceStyle.None;
		}

		/// <summary>
		/// UpdateResources must run first: it syncs stored resources and returns the map from
		/// edited pointer ids to stored ids, which is applied to each raw stream. Copy element i (i
		/// ≥ 1) goes to child i-1, e.g. with three copy elements the item gets element 0 and
		/// children 0 and 1 get elements 1 and 2, so the stored children must number at least the
		/// copy count minus one.
		/// </summary>
		internal void SaveUpdatedItem()
		{
			lock (this._syncRoot)
			{
				Dictionary<string, string> dictionary = this.UpdateResources();
				string rawData = this._copyItem.CopyItemItems[0].getData();
				rawData = ToolSetItemModelBTA.ReplacePointers(rawData, dictionary);
				this._toolSetItem.SetRaw(rawData);
				this._toolSetItem.SetX(this._copyItem.CopyItemItems[0].GetOffset().X);
				this._toolSetItem.SetY(this._copyItem.CopyItemItems[0].GetOffset().Y);
				List<ToolSetItemChild> list = this._toolSetItem.Children();
				for (int i = 1; i < this._copyItem.CopyItemItems.Count; i++)
				{
					rawData = this._copyItem.CopyItemItems[i].getData();
					rawData = ToolSetItemModelBTA.ReplacePointers(rawData, dictionary);
					list[i - 1].SetRaw(rawData);
					list[i - 1].SetX(this._copyItem.CopyItemItems[i].GetOffset().X);
					list[i - 1].SetY(this._copyItem.CopyItemItems[i].GetOffset().Y);
				}
				this._toolSet.Commit();
			}
		}

		/// <summary>
		/// Rewrites each whole pointer name in one pass, using the map from edited id to stored id.
		/// </summary>
		private static string ReplacePointers(string text, Dictionary<string, string> map)
		{
			// The name ends at whitespace, a slash, brackets, braces or percent, so a whole id is
			// matched. Ids missing from the map keep their original text.
			return Regex.Replace(text, @"/BBObjPtr_([^\s/\[\]<>(){}%]+)", (Match m) => map.TryGetValue(m.Groups[1].Value, out string v) ? "/BBObjPtr_" + v : m.Value);
		}

		/// <summary>
		/// Starts from every stored resource id as a removal candidate and pairs pointers by
		/// position in the stored and edited raw data of element 0. A pointer id that pairs with
		/// two different stored ids is marked a conflict and dropped, so it is treated as a new
		/// resource.
		/// </summary>
		private Dictionary<string, string> UpdateResources()
		{
			Dictionary<string, string> resourceMap = new Dictionary<string, string>();
			HashSet<string> conflicts = new HashSet<string>();
			List<string> oldIds = this._toolSetItem.Resources().Select((ToolResource i) => {
				return i.Id();
			}).ToList<string>();
			DradeZa.PDFTypes.PDFDictionary originalDict = DradeZa.PDFTypes.PDFObject.ParseData(this._toolSetItem.Raw()) as DradeZa.PDFTypes.PDFDictionary;
			DradeZa.PDFTypes.PDFDictionary updatedDict = DradeZa.PDFTypes.PDFObject.ParseData(this._copyItem.CopyItemItems[0].getData()) as DradeZa.PDFTypes.PDFDictionary;
			MapDictResources(originalDict, updatedDict, resourceMap, conflicts);
			// A snapshot is iterated because MapSubResources adds entries to resourceMap while it
			// runs.
			foreach (KeyValuePair<string, string> kvp in new Dictionary<string, string>(resourceMap))
			{
				MapSubResources(kvp.Value, kvp.Key, resourceMap, conflicts);
			}
			foreach (string updatedResourceId in this._copyItem.GlobalResList)
			{
				if (resourceMap.ContainsKey(updatedResourceId))
				{
					string resourceData = null;
					if (this._copyItem.Context.GlobalPDFRes.Get(updatedResourceId, out resourceData))
					{
						ToolResource toolResource = this._toolSetItem.Resources().FirstOrDefault((ToolResource r) => {
							return r.Id() == resourceMap[updatedResourceId];
						});
						// A mapped id with no stored resource is added under the stored id with
						// its data unchanged, and that id is kept from removal.
						if (toolResource == null)
						{
							ToolResourceInput value = new ToolResourceInput(resourceMap[updatedResourceId], resourceData);
							this._toolSetItem.AddResource(value);
							oldIds.Remove(resourceMap[updatedResourceId]);
						}
						else
						{
							string mappedData = resourceData;
							mappedData = ToolSetItemModelBTA.ReplacePointers(mappedData, resourceMap);
							string storedData = toolResource.Data();
							// Data is written only if it differs, ignoring one extra newline:
							// mapped "<<a>>\n" against stored "<<a>>" removes the last newline,
							// compares equal and skips the write.
							if (mappedData != storedData && (mappedData.LastIndexOf('\n') < 0 || mappedData.Remove(mappedData.LastIndexOf('\n'), 1) != storedData))
							{
								toolResource.SetData(mappedData);
							}
							oldIds.Remove(resourceMap[updatedResourceId]);
						}
					}
				}
				else
				{
					// An unmapped id is a new resource and is added under its own edited id.
					string resourceData = null;
					if (this._copyItem.Context.GlobalPDFRes.Get(updatedResourceId, out resourceData))
					{
						ToolResourceInput value2 = new ToolResourceInput(updatedResourceId, resourceData);
						this._toolSetItem.AddResource(value2);
					}
				}
			}
			// Stored ids that no edited resource claimed are deleted.
			foreach (string id in oldIds)
			{
				this._toolSetItem.RemoveResource(id);
			}
			return resourceMap;
		}

		/// <summary>
		/// Follows a mapped pair into the resources themselves: it parses the stored and edited
		/// data and pairs nested pointers the same way. Newly found pairs are added and followed
		/// further, and each id that disagrees becomes a conflict and is removed. It stops when the
		/// id is already a conflict, the stored resource is missing, or the global store lacks the
		/// edited id.
		/// </summary>
		private void MapSubResources(string originalResourceId, string updatedResourceId, Dictionary<string, string> resourceMap, HashSet<string> conflicts)
		{
			lock (this._syncRoot)
			{
				if (conflicts.Contains(updatedResourceId))
				{
					return;
				}
				string originalData = this._toolSetItem.Resources().FirstOrDefault((ToolResource i) => {
					return i.Id() == originalResourceId;
				})?.Data();
				if (originalData == null)
				{
					return;
				}
				string updatedData;
				if (!this._copyItem.Context.GlobalPDFRes.Get(updatedResourceId, out updatedData))
				{
					return;
				}
				DradeZa.PDFTypes.PDFObject originalDict = DradeZa.PDFTypes.PDFObject.ParseData(originalData);
				DradeZa.PDFTypes.PDFObject updatedDict = DradeZa.PDFTypes.PDFObject.ParseData(updatedData);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				DradeZa.PDFTypes.PDFDictionary pdfdictionary;
				DradeZa.PDFTypes.PDFDictionary pdfdictionary2;
				DradeZa.PDFTypes.PDFArray pdfarray;
				DradeZa.PDFTypes.PDFArray pdfarray2;
				// Only matching shapes are compared: dictionary with dictionary, array with array;
				// mixed shapes add nothing.
				if ((pdfdictionary = (updatedDict as DradeZa.PDFTypes.PDFDictionary)) != null && (pdfdictionary2 = (originalDict as DradeZa.PDFTypes.PDFDictionary)) != null)
				{
					this.MapDictResources(pdfdictionary2, pdfdictionary, dictionary, conflicts);
				}
				else if ((pdfarray = (updatedDict as DradeZa.PDFTypes.PDFArray)) != null && (pdfarray2 = (originalDict as DradeZa.PDFTypes.PDFArray)) != null)
				{
					this.MapArrayResources(pdfarray2, pdfarray, dictionary, conflicts);
				}
				foreach (KeyValuePair<string, string> keyValuePair in dictionary)
				{
					if (!resourceMap.ContainsKey(keyValuePair.Key))
					{
						resourceMap.Add(keyValuePair.Key, keyValuePair.Value);
						this.MapSubResources(keyValuePair.Value, keyValuePair.Key, resourceMap, conflicts);
					}
					else if (resourceMap[keyValuePair.Key] != keyValuePair.Value)
					{
						conflicts.Add(keyValuePair.Key);
						resourceMap.Remove(keyValuePair.Key);
					}
				}
			}
		}

		/// <summary>
		/// Walks the edited dictionary by key. When both sides hold a BBObjPtr_ name under the same
		/// key, the edited id maps to the stored id with the prefix removed; nested dictionaries
		/// and arrays under shared keys are compared recursively. Keys that exist only in the
		/// edited data add nothing.
		/// </summary>
		private void MapDictResources(DradeZa.PDFTypes.PDFDictionary originalDict, DradeZa.PDFTypes.PDFDictionary updatedDict, Dictionary<string, string> resourceMap, HashSet<string> conflicts)
		{
			lock (this._syncRoot)
			{
				foreach (string key in updatedDict.GetKeys())
				{
					DradeZa.PDFTypes.PDFName pdfname;
					if ((pdfname = (updatedDict[key] as DradeZa.PDFTypes.PDFName)) != null && pdfname.Value.StartsWith("BBObjPtr_"))
					{
						if (originalDict.ContainsKey(key))
						{
							DradeZa.PDFTypes.PDFName pdfname2;
							if ((pdfname2 = (originalDict[key] as DradeZa.PDFTypes.PDFName)) != null && pdfname2.Value.StartsWith("BBObjPtr_"))
							{
								string item = pdfname2.Value.Replace("BBObjPtr_", "");
								string pointerId = pdfname.Value.Replace("BBObjPtr_", "");
								if (!conflicts.Contains(pointerId))
								{
									if (!resourceMap.ContainsKey(pointerId))
									{
										resourceMap.Add(pointerId, item);
									}
									else if (resourceMap[pointerId] != item)
									{
										conflicts.Add(pointerId);
										resourceMap.Remove(pointerId);
									}
								}
							}
						}
					}
					else
					{
						DradeZa.PDFTypes.PDFDictionary pdfdictionary;
						if ((pdfdictionary = (updatedDict[key] as DradeZa.PDFTypes.PDFDictionary)) != null && originalDict.ContainsKey(key))
						{
							DradeZa.PDFTypes.PDFDictionary pdfdictionary2;
							if ((pdfdictionary2 = (originalDict[key] as DradeZa.PDFTypes.PDFDictionary)) != null)
							{
								this.MapDictResources(pdfdictionary2, pdfdictionary, resourceMap, conflicts);
							}
						}
						else
						{
							DradeZa.PDFTypes.PDFArray pdfarray;
							if ((pdfarray = (updatedDict[key] as DradeZa.PDFTypes.PDFArray)) != null && originalDict.ContainsKey(key))
							{
								DradeZa.PDFTypes.PDFArray pdfarray2;
								if ((pdfarray2 = (originalDict[key] as DradeZa.PDFTypes.PDFArray)) != null)
								{
									this.MapArrayResources(pdfarray2, pdfarray, resourceMap, conflicts);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Compares by index; elements beyond the stored array's length are ignored, so appended
		/// entries add no pairs. Pointer pairs, conflicts and recursion follow the same rules as
		/// MapDictResources.
		/// </summary>
		private void MapArrayResources(DradeZa.PDFTypes.PDFArray originalArray, DradeZa.PDFTypes.PDFArray updatedArray, Dictionary<string, string> resourceMap, HashSet<string> conflicts)
		{
			for (int i = 0; i < updatedArray.Length; i++)
			{
				if (i < originalArray.Length)
				{
					DradeZa.PDFTypes.PDFName pdfname;
					if ((pdfname = (updatedArray[i] as DradeZa.PDFTypes.PDFName)) != null && pdfname.Value.StartsWith("BBObjPtr_"))
					{
						DradeZa.PDFTypes.PDFName pdfname2;
						if ((pdfname2 = (originalArray[i] as DradeZa.PDFTypes.PDFName)) != null && pdfname2.Value.StartsWith("BBObjPtr_"))
						{
							string item = pdfname2.Value.Replace("BBObjPtr_", "");
							string pointerId = pdfname.Value.Replace("BBObjPtr_", "");
							if (!conflicts.Contains(pointerId))
							{
								if (!resourceMap.ContainsKey(pointerId))
								{
									resourceMap.Add(pointerId, item);
								}
								else if (resourceMap[pointerId] != item)
								{
									conflicts.Add(pointerId);
									resourceMap.Remove(pointerId);
								}
							}
						}
					}
					else
					{
						DradeZa.PDFTypes.PDFDictionary pdfdictionary;
						if ((pdfdictionary = (updatedArray[i] as DradeZa.PDFTypes.PDFDictionary)) != null)
						{
							DradeZa.PDFTypes.PDFDictionary pdfdictionary2;
							if ((pdfdictionary2 = (originalArray[i] as DradeZa.PDFTypes.PDFDictionary)) != null)
							{
								this.MapDictResources(pdfdictionary2, pdfdictionary, resourceMap, conflicts);
							}
						}
						else
						{
							DradeZa.PDFTypes.PDFArray pdfarray;
							if ((pdfarray = (updatedArray[i] as DradeZa.PDFTypes.PDFArray)) != null)
							{
								DradeZa.PDFTypes.PDFArray pdfarray2;
								if ((pdfarray2 = (originalArray[i] as DradeZa.PDFTypes.PDFArray)) != null)
								{
									this.MapArrayResources(pdfarray2, pdfarray, resourceMap, conflicts);
								}
							}
						}
					}
				}
			}
		}
	}
}
