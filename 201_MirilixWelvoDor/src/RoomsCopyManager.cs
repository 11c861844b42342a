using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Plugin.Localization;
using SelviDex;

namespace Mirilix.WelvoDor
{
	public class RoomsCopyManager
	{
		#region Private Fields

		private RevitPlugin _revitPlugin;
		private RevitNativeDoc _nativeDoc;
		private TransactionGroup _transactionGroup;
		private List<Document> _processedLinkedDocumnents;
		private List<double?> _targetLevelElevations;
		private IProgressCallback _callback;

		#endregion

		#region Constructor

		public RoomsCopyManager(RevitPlugin pRevitPlugin,
		                        RevitNativeDoc pNativeDoc,
		                        IProgressCallback pCallback)
		{
			_revitPlugin = pRevitPlugin;
			_nativeDoc = pNativeDoc;
			_transactionGroup = null;
			_processedLinkedDocumnents = new List<Document>();
			_targetLevelElevations = new List<double?>();
			_callback = pCallback;
		}

		#endregion

		#region Public Methods

		public AddToPubDocResultEnu CopyLinkedRoomsToHostModel(Document pHostDoc, string[] pViewNames = null)
		{
			//  Already processed hosted linked document
			if (_processedLinkedDocumnents.Contains(pHostDoc))
			{
				return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
			}
			else
			{
				_processedLinkedDocumnents.Add(pHostDoc);
			}

			Transaction trans = null;
			try
			{
				//  Find all instances of the link in this host
				IList<RevitLinkInstance> linkInstances = new FilteredElementCollector(pHostDoc)
				                                         .OfClass(typeof(RevitLinkInstance))
				                                         .Cast<RevitLinkInstance>()
				                                         .ToList<RevitLinkInstance>();
				int linkInstancesCount = linkInstances.Count;
				// Without view names every link instance is kept and no target elevations are
				// added, so only elevations already gathered by an earlier call can select rooms.
				if (linkInstancesCount > 0 && pViewNames != null)
				{
					linkInstancesCount = GetRelatedInstances(linkInstances, pHostDoc, pViewNames);
				}

				//  Check to see if there were any linked instances in the current host
				if (linkInstancesCount > 0)
				{
					int iterationCount = 1;
					// One more slot than instances keeps the bar short of full while work remains,
					// e.g. 3 instances give steps of 25 and a last value of 75.
					double progressDivider = 100.0 / (linkInstancesCount + 1);
					double progressValue = 0.0;

					//  Start revit transaction group if we are copying rooms in the main document
					if (pHostDoc == _nativeDoc.RevitDoc)
					{
						var revitApp = _revitPlugin.RevitApp;
						revitApp.Application.FailuresProcessing += FailureProcessor;
						_transactionGroup = new TransactionGroup(_nativeDoc.RevitDoc);
						_transactionGroup.Start("Transaction Group");
					}

					foreach (var linkInstance in linkInstances)
					{
						var linkedDoc = linkInstance.GetLinkDocument();
						if (_callback != null)
						{
							string filename = linkedDoc?.Title;
							// A title longer than 25 characters is shown as its first 25
							// characters plus "...".
							if (filename?.Length > 25)
							{
								filename = filename.Substring(0, 25) + "...";
							}
							_callback.StepTo(progressValue);
							var textString =
								string.Format(CoreLoc.Translated.StrProcessingXofY, filename ?? string.Empty, iterationCount,
								              linkInstancesCount);
							_callback.SetText(textString);
							// Pumping messages keeps the progress dialog responsive and lets a
							// cancel click reach IsAborting.
							System.Windows.Forms.Application.DoEvents();
						}
						if (linkedDoc != null)
						{
							// Nested links are handled first, so their rooms are already in this
							// linked document before its own rooms are copied up.
							var result = CopyLinkedRoomsToHostModel(linkedDoc);
							if (result != AddToPubDocResultEnu.pbAddToPubDocSuccessful)
							{
								return result;
							}
							trans = CopyRoomsFromLinkedToHostDocument(linkedDoc, pHostDoc);
						}

						if (_callback != null)
						{
							System.Windows.Forms.Application.DoEvents();
						}

						if (_callback != null)
						{
							if (_callback.IsAborting)
							{
								// A cancel stops at once with eERROR; no further instances are
								// copied.
								return AddToPubDocResultEnu.pbRuntimeError;
							}
							progressValue += progressDivider;
							System.Windows.Forms.Application.DoEvents();
						}

						iterationCount++;
					}
				}
			}
			catch (Exception ex)
			{
				// Only a transaction still open is rolled back; one that committed or was disposed
				// is left alone.
				if (trans != null && trans.IsValidObject && trans.HasStarted() && !trans.HasEnded())
				{
					trans.RollBack();
				}

				//  Only roll back transactions in the main Host model
				if (pHostDoc == _nativeDoc.RevitDoc)
				{
					// Failures are logged and undone only at the main document, where the
					// transaction group lives.
					RollBackTransactions();
					PushbuttonPub.log.Err("Mirilix.WelvoDor.RoomsCopyUtility  CopyLinkedRoomsToHostModel()", "Failure On Document: " + pHostDoc.Title, ex);
				}
				else
				{
					// Nested levels rethrow so the main-document call does the rollback and
					// logging.
					throw ex;
				}
			}
			finally
			{
				//  Remove Processor
				if (pHostDoc == _nativeDoc.RevitDoc)
				{
					var revitApp = _revitPlugin.RevitApp;
					revitApp.Application.FailuresProcessing -= FailureProcessor;
				}
			}

			return AddToPubDocResultEnu.pbAddToPubDocSuccessful;
		}

		#endregion

		#region Private Methods

		// Get the number of linked instances that would generate rooms in the current hosted links
		private int GetRelatedInstances(IList<RevitLinkInstance> pLinkInstances, Document pHostDoc, string[] pViewNames)
		{
			//  We can not copy rooms if we cannot find a valid view
			List<View> hostViews = new List<View>();
			foreach (string viewName in pViewNames)
			{
				View roomsView = _nativeDoc.GetViewByName(viewName);
				if (roomsView is ViewPlan && !roomsView.GetCategoryHidden(Category.GetCategory(pHostDoc, BuiltInCategory.OST_Rooms).Id))
				{
					hostViews.Add(roomsView);

					// Obtain the elevation of the target view
					double? elevation = GetElevation(roomsView.GenLevel);
					// Elevations accumulate across calls and stay unique, so the room filter sees
					// every chosen level once.
					if (elevation != null && !_targetLevelElevations.Contains((double)elevation))
					{
						_targetLevelElevations.Add((double)elevation);
					}
				}
			}
			if (hostViews.Count == 0)
			{
				// No usable plan view with rooms shown means there is nothing to copy, so a count
				// of 0 skips all instances.
				return 0;
			}

			//  Filter out Link instances that do not contain rooms in the corresponding elevations of the given views
			int relatedInstancesCount = pLinkInstances.Count;

			// The loop runs backwards so RemoveAt does not shift the items still to be checked.
			for (int i = relatedInstancesCount - 1; i >= 0; i--)
			{
				var instance = pLinkInstances[i];

				if (!IsRelatedToHost(instance, hostViews))
				{
					pLinkInstances.RemoveAt(i);
					relatedInstancesCount--;
				}
			}
			return relatedInstancesCount;
		}

		/// <summary>
		/// Obtain the Elevation of a level, taking in account the rounding errors.
		/// </summary>
		/// <param name="pLevel"><see cref="Level"/></param>
		private double? GetElevation(Level pLevel)
		{
			if (pLevel == null)
			{
				return null;
			}
			// Rounding to 3 decimals lets levels that differ by tiny float errors compare equal,
			// e.g. 10.0004 and 9.9996 both give 10.0.
			return Math.Round(pLevel.ProjectElevation, 3);
		}

		// Check if current linked instance is related to the host by checking the Level elevation of the current levels and the given view levels
		private bool IsRelatedToHost(RevitLinkInstance pInstance, List<View> pHostViews)
		{
			Document linkedDoc = pInstance.GetLinkDocument();
			if (linkedDoc != null && !linkedDoc.IsFamilyDocument)
			{
				FilteredElementCollector viewCollector = new FilteredElementCollector(linkedDoc);

				List<View> linkedViews = viewCollector.OfCategory(BuiltInCategory.OST_Views)
				                         .ToList()
				                         .Cast<View>()
				                         .Where(view => view is ViewPlan).ToList();

				foreach (var linkedView in linkedViews)
				{
					foreach (var view in pHostViews)
					{
						// Only views of the same type are compared.
						if (linkedView.ViewType == view.ViewType)
						{
							double? linkedViewElevation = GetElevation(linkedView.GenLevel);
							double? hostViewElevation = GetElevation(view.GenLevel);

							//  Compare level elevations of both views, and if they are the same return true
							if (linkedViewElevation == hostViewElevation)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		private Transaction CopyRoomsFromLinkedToHostDocument(Document linkedDoc, Document pHostDoc)
		{
			Transaction transaction = null;

			FilteredElementCollector elemCollector = new FilteredElementCollector(linkedDoc);
			FilteredElementCollector roomCollector = elemCollector.OfCategory(BuiltInCategory.OST_Rooms);

			if (roomCollector.Count<Element>() > 0)
			{
				//  Find all rooms that are in a Level with the given elevation.
				List<ElementId> roomIds = roomCollector
				                          .ToElements()
				                          .Where(el =>
				                                 _targetLevelElevations.Contains(GetElevation(linkedDoc.GetElement(el.LevelId) as Level)) && !el.ViewSpecific)
				                          .Select(r => r.Id)
				                          .ToList();

				if (roomIds.Count<ElementId>() > 0)
				{
					CopyPasteOptions cpOpt = new CopyPasteOptions();
					cpOpt.SetDuplicateTypeNamesHandler(new CopyPasteRoomsHandler());

					using (transaction = new Transaction(pHostDoc, "Copy linked rooms"))
					{
						transaction.Start();
						ElementTransformUtils.CopyElements(linkedDoc, roomIds, pHostDoc, null, cpOpt);
						transaction.Commit();
					}
				}
			}

			return transaction;
		}

		private class CopyPasteRoomsHandler : IDuplicateTypeNamesHandler
		{
			public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
			{
				// When type names clash, the host's existing types are kept instead of the linked
				// ones.
				return DuplicateTypeAction.UseDestinationTypes;
			}
		}

		private void FailureProcessor(object sender, Autodesk.Revit.DB.Events.FailuresProcessingEventArgs eventArgs)
		{
			bool changed = false;

			FailuresAccessor fa = eventArgs.GetFailuresAccessor();
			var failures = fa.GetFailureMessages().ToList();
			foreach (FailureMessageAccessor failure in failures)
			{
				// Every warning message is removed so copying is not halted by warnings from the
				// pasted rooms.
				if (failure.GetSeverity() == FailureSeverity.Warning)
				{
					fa.DeleteWarning(failure);
					changed = true;
				}
			}

			if (changed == true)
			{
				eventArgs.SetProcessingResult(FailureProcessingResult.ProceedWithCommit);
			}

			eventArgs.SetProcessingResult(FailureProcessingResult.Continue);
		}

		public void RollBackTransactions()
		{
			// The group is disposed even when it never started, releasing it after the rollback.
			if (_transactionGroup != null && _transactionGroup.IsValidObject)
			{
				if (_transactionGroup.HasStarted())
				{
					_transactionGroup.RollBack();
				}

				_transactionGroup.Dispose();
			}
		}
		#endregion
	}
}
