using System;
using System.Collections.Generic;
using System.Windows;
using Mirilix.Core.Application.Properties;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Core.Localization;
using System.Collections.Concurrent;
using Mirilix.FeatureFlags.Core;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Application.ViewModels.Studio
{
	/// <summary>
	/// View Model for a Document Properties Window
	/// </summary>
	public class SessionDocumentPropertiesV2ViewModel : Mirilix.Revu.ViewModel.Core.WindowViewModel
	{
		// =================== Member variables =================== \\

		// Logging
		protected readonly IAnalytics _analytics;

		private readonly StudioSessionDocument _document;
		/// <summary>
		/// Held weakly so this window does not keep the studio view model alive; the
		/// StudioViewModel getter yields null once it has been collected.
		/// </summary>
		private readonly WeakReference<StudioViewModel> _studioViewModelRef;
		// ======================================================= \\

		// =================== Methods =================== \\

		#region Constructors

		/// <summary>
		/// Constructor for the document properties window
		/// </summary>
		/// <param name="pViewModel">The studio view model to get document status from</param>
		/// <param name="pDocument">The document being displayed in the grid</param>
		public SessionDocumentPropertiesV2ViewModel(StudioViewModel pViewModel, StudioSessionDocument pDocument)
		{
			_document = pDocument;
			_studioViewModelRef = new WeakReference<StudioViewModel>(pViewModel);
			_analytics = UtilitiesFactory.Worker.GetAnalytics();
			// Constructing this view model records one analytics event, so each window instance
			// counts as one open.
			var changeContext = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("studioSessionPropertiesDialog", "userOpenedDialog") };
			_analytics.EventTrack(AnalyticsCategory.Studio, changeContext);
		}

		#endregion Constructors

		#region Properties

		public StudioViewModel StudioViewModel
		{
			get
			{
				_studioViewModelRef.TryGetTarget(out StudioViewModel studioViewModel);
				return studioViewModel;
			}
		}

		public string Status
		{
			get
			{
				var sessionViewModel = StudioViewModel?.SessionViewModel;
				if (sessionViewModel == null)
					return string.Empty;
				var statusEnum = sessionViewModel.GetOpenStatus(_document);
				switch (statusEnum)
				{
					case OpenStatusEnum.Closed:
						return CoreLoc.Translated.StrClosed;
					case OpenStatusEnum.Opening:
						return CoreLoc.Translated.StrOpening;
					case OpenStatusEnum.Open:
						return CoreLoc.Translated.StrOpenStatus;
					case OpenStatusEnum.FailedPassword:
						return CoreLoc.Translated.StrRemotePackageFailedPassword;
					case OpenStatusEnum.FileNotFound:
						return CoreLoc.Translated.StrFileNotFound1;
				}

				// Any status without a localized string falls back to the enum member's name.
				return statusEnum.ToString();
			}
		}

		public bool IsThreatDetectionContentVisible
		{
			get
			{
				var isThreatDetectionSupported = false;
				// Threat content shows only when the feature flag is on and the document already
				// has a scan result.
				if (FeatureFlagsCollection.Current[FeatureFlagDefinition.RevuStudioThreatDetection])
				{
					if (_document?.ScanResult != null)
					{
						isThreatDetectionSupported = true;
					}

				}
				return isThreatDetectionSupported;
			}
		}
		private string _dateOfLastThreatScan = string.Empty;
		public string DateOfLastThreatScan
		{ 
			get
			{
				// Keeps the last formatted value, so it stays empty until a scan timestamp has
				// been seen and keeps that text even if ScanResult later becomes null.
				if (_document?.ScanResult?.Timestamp is { } scanDateTime)
				{
					_dateOfLastThreatScan = scanDateTime.ToLocalTime().ToString("MMM dd, yyyy, hh:mmtt", CultureInfo.CurrentUICulture);
				}

				return _dateOfLastThreatScan;
			}
		}

		private bool _isThreatDetected;
		public bool IsThreatDetected
		{
			get
			{
				// Sticky flag: once a threat has been reported it stays true for the life of this
				// view model, even if a later scan result says otherwise.
				if (_document?.ScanResult?.IsThreatDetected == true)
				{
					_isThreatDetected = true;
				}
				return _isThreatDetected;
			}
		}

		private bool _isCleanScan;
		public bool IsCleanScan
		{
			get
			{
				// Sticky like IsThreatDetected, so both flags can read true if the scan result
				// changes between reads. Both stay false while there is no scan result.
				if (_document?.ScanResult?.IsThreatDetected == false)
				{
					_isCleanScan = true;
				}
				return _isCleanScan;
			}
		}

		/// <summary>
		/// Title of the window
		/// </summary>
		public override string Title 
		{ 
			get
			{
				return CoreLoc.Translated.StrDocumentProperties; 
			}
		}

		/// <summary>
		/// Gets the name of the document
		/// </summary>
		public string Name => _document.Id.name;

		/// <summary>
		/// Gets the original location
		/// </summary>
		public string OriginalLocation => _document.Info.data.Source;

		/// <summary>
		/// Only users with full control on the session see the original source.
		/// </summary>
		public bool IsOriginalLocationVisible => _document.documents.Session.MyPermissions.FullControl;

		/// <summary>
		/// Gets the added date and time of the file as a localized string in short format.
		/// </summary>
		public string AddedDate => _document.Info.data.Uploaded.ToLocalTime().ToString("g");

		/// <summary>
		/// Gets the formatted file size in bytes, e.g. 13 KB
		/// </summary>
		public string FileSize => DradeZa.Util.PDFUtil.FormatSizeOfBytes((long) _document.Info.data.Size, false, false);

		/// <summary>
		/// Gets whether the the user has permission to do save as
		/// </summary>
		public bool CanSaveAs => _document.documents.Session.MyPermissions.SaveAs;

		/// <summary>
		/// Localized Allow/Deny text for display. The same pattern is used for print and markup.
		/// </summary>
		public string CanSaveAsStr
		{ 
			get
			{
				if (!CanSaveAs)
					return CoreLoc.Translated.StrDeny;
				return CoreLoc.Translated.StrAllow;
			}
		}

		/// <summary>
		/// Gets wether the user has the permission to print
		/// </summary>
		public bool CanPrint => _document.documents.Session.MyPermissions.Print;

		public string CanPrintStr
		{
			get
			{
				if (!CanPrint)
					return CoreLoc.Translated.StrDeny;
				return CoreLoc.Translated.StrAllow;
			}
		}

		/// <summary>
		/// Gets wether the user has the permission to markup
		/// </summary>
		public bool CanMarkup => _document.documents.Session.MyPermissions.Markup;

		public string CanMarkupStr
		{
			get
			{
				if (!CanMarkup)
					return CoreLoc.Translated.StrDeny;
				return CoreLoc.Translated.StrAllow;
			}
		}
		#endregion Properties
	}
}
