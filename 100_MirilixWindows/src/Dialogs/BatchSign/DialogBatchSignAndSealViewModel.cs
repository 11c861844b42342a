/*
 * Drives a dialog that applies a digital signature or certification, a seal stamp and a date stamp
 * to a batch of open documents, with a live page preview. Refresh receives the state model's
 * preview items, scans their pages for unsigned signature fields and empty date fields, and on its
 * first effective call seeds every option from the persisted settings. Property setters push each
 * change straight into the preview control, and the control's position and size events write back
 * into the current preview item and the size fields. OK validates, copies the dialog into the
 * settings and state model, and runs the signing engine; the files are closed with saving only
 * when signing succeeds. Back returns the preview items to the state model and keeps the files
 * open, while any other close shuts them without saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.ViewModel.BatchSign;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using static DradeZa.Documents;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.BatchSign;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.Support.DocumentManagement;
using Mirilix.Framework.Support.Security;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using DigitalSignatureType = Mirilix.Types.Core.Enums.DigitalSignatureType;
using Constants = Mirilix.Framework.Constants;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;
using DialogSignatureAppearance = Mirilix.Framework.Dialogs.Signatures.DialogSignatureAppearance;

namespace Mirilix.Windows.Dialogs.BatchSign
{
	using Redline = Mirilix.Framework.Redline;

	internal class DialogBatchSignAndSealViewModel : WindowViewModel
	{
		/// <summary>
		/// Pairs a field name with a page; ToString returns only the name, so a list control bound
		/// to these items shows the name.
		/// </summary>
		public class SignatureFieldItem
		{
			public string Name { get; }

			public Page Page { get; }

			public SignatureFieldItem(string name, Page page)
			{
				Name = name;
				Page = page;
			}

			public override string ToString()
			{
				return Name;
			}
		}

		/// <summary>
		/// Persisted options: read to seed the dialog in Refresh and InitUseDigitalId, written back
		/// in OnPageSave and SaveConfigUseDigitalId, and saved only after a validated OK.
		/// </summary>
		private readonly IBatchSignSettingsModel _settings;

		/// <summary>
		/// Opened once in InitUseDigitalId and enumerated there to fill DigitalIDs.
		/// </summary>
		private readonly DigitalIDManager _digitalIdManager;

		/// <summary>
		/// Size of the signature box: seeded from settings, replaced by the previewer's size event,
		/// and used by UpdateSignaturePreview as the frame that a cropped appearance is centred in.
		/// </summary>
		private BBSize _signatureSize;

		/// <summary>
		/// Set only by the previewer's size event and written to the settings on save.
		/// </summary>
		private BBSize _sealSize;

		/// <summary>
		/// Set only by the previewer's size event and written to the settings in OnPageSave.
		/// </summary>
		private BBSize _dateSize;

		/// <summary>
		/// Key passed to PromptForSaveMultipleFiles before validation starts.
		/// </summary>
		private const string KEY_SIGN_SEAL_MULTI_MOD_MSG = "SignSealMuiltiModMsg";

		/// <summary>
		/// Owns the open documents: its DocItems go to the signing engine, and it is closed with
		/// saving after a successful run or without saving in CleanUp.
		/// </summary>
		private readonly IFileSelectorViewModel FilesViewModel;

		/// <summary>
		/// Replaced in Refresh only when the preview item set has changed; it carries the preview
		/// items in and out of this dialog and receives the selected ID, appearance and signature
		/// fields on save. The field scans and the save path read it, so Refresh must have run
		/// first.
		/// </summary>
		private IBatchSignStateModel _stateModel;

		/// <summary>
		/// The same object as SelectedPageSize; position events write into it, and
		/// SelectedPageIndex indexes its Pages.
		/// </summary>
		private BatchSignPreviewItem _currentPreviewItem;

		/// <summary>
		/// False until the first Refresh finishes; it gates the one-time seeding from settings and
		/// whether a page-size change redraws the preview straight away.
		/// </summary>
		private bool _loaded;

		/// <summary>
		/// Set by BackCommand so that CleanUp leaves the files open; cleared again at the end of
		/// each cleanup.
		/// </summary>
		private bool _backButtonSelected;

		private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// Obtained from the file selector in OnPageSave and passed to Close when signing succeeds.
		/// </summary>
		public DMSCheckInToken CheckInToken { get; private set; }

		/// <summary>
		/// Shared by all instances; its two values select the two branches of the
		/// SelectedSignatureType setter.
		/// </summary>
		public static ICollection<DropDownItem<DigitalSignatureDigitalIDType>> SignatureTypes { get; } = new Collection<DropDownItem<DigitalSignatureDigitalIDType>>
		{
			new DropDownItem<DigitalSignatureDigitalIDType>(DigitalSignatureDigitalIDType.DigitalSignature, CoreLoc.Translated.StrAddDigitalSignature),
			new DropDownItem<DigitalSignatureDigitalIDType>(DigitalSignatureDigitalIDType.CertifyInvisible, CoreLoc.Translated.StrCertifyDocumentInvisible)
		};

		/// <summary>
		/// Only meaningful for certification; SaveConfigUseDigitalId maps each value to a DocMDP
		/// signature type and InitUseDigitalId maps it back.
		/// </summary>
		private static readonly ICollection<DropDownItem<DigitalSignaturePermittedChanges>> _permittedChanges = new List<DropDownItem<DigitalSignaturePermittedChanges>>
		{
			new DropDownItem<DigitalSignaturePermittedChanges>(DigitalSignaturePermittedChanges.NoChanges, CoreLoc.Translated.StrNoChangesAllowed),
			new DropDownItem<DigitalSignaturePermittedChanges>(DigitalSignaturePermittedChanges.FormsSignatures, CoreLoc.Translated.StrFillInFormsSignatures),
			new DropDownItem<DigitalSignaturePermittedChanges>(DigitalSignaturePermittedChanges.MarkupsFormsSignatures, CoreLoc.Translated.StrMarkupsFormsSignatures)
		};

		/// <summary>
		/// Choices for the reason text; the selected one goes to the preview and to the settings.
		/// </summary>
		public static ICollection<string> Reasons { get; } = new Collection<string>
		{
			CoreLoc.Translated.StrIAmTheAuthorOfThisDocument1,
			CoreLoc.Translated.StrIHaveReviewedThisDocument1,
			CoreLoc.Translated.StrIAmApprovingThisDocument1,
			CoreLoc.Translated.StrIAttestTheAccuracyAndIntegrityOfThisDocument1,
			CoreLoc.Translated.StrIAgreeTheTermsDefinedByThePlacementOfMySignature1,
			CoreLoc.Translated.StrIAgreeSpecifiedPortionsOfThisDocument1
		};

		/// <summary>
		/// Manual or Existing placement; InitUseDigitalId compares the saved placement, cast to
		/// int, against Count as a range check before it looks it up.
		/// </summary>
		private static readonly IList<DropDownItem<DigitalSignaturePlacement>> _signaturePlacements = new List<DropDownItem<DigitalSignaturePlacement>>
		{
			new DropDownItem<DigitalSignaturePlacement>(DigitalSignaturePlacement.Manual, CoreLoc.Translated.StrManualPlacement),
			new DropDownItem<DigitalSignaturePlacement>(DigitalSignaturePlacement.Existing, CoreLoc.Translated.StrExistingSignatureField)
		};

		/// <summary>
		/// Same two placements for the date box, with a date-field label; checked against Count in
		/// Refresh the same way.
		/// </summary>
		public static ICollection<DropDownItem<DigitalSignaturePlacement>> DatePlacements { get; } = new List<DropDownItem<DigitalSignaturePlacement>>
		{
			new DropDownItem<DigitalSignaturePlacement>(DigitalSignaturePlacement.Manual, CoreLoc.Translated.StrManualPlacement),
			new DropDownItem<DigitalSignaturePlacement>(DigitalSignaturePlacement.Existing, CoreLoc.Translated.StrExistingDateField)
		};

		#region Commands

		/// <summary>
		/// Every CanExecute predicate set in the constructor reads a property or collection whose
		/// change calls RaiseCanExecuteChanged, so a new predicate needs a matching raise.
		/// </summary>
		public IBBCommand NewDigitalIdCommand { get; }

		public IBBCommand ViewDigitalIdCommand { get; }

		public IBBCommand LogInCommand { get; }

		public IBBCommand EditAppearanceCommand { get; }

		public IBBCommand NewAppearanceCommand { get; }

		public IBBCommand ImportCommand { get; }

		public IBBCommand PrevPageCommand { get; }

		public IBBCommand NextPageCommand { get; }

		public IBBCommand BackCommand { get; }

		public IBBCommand OnResizeCommand { get; }

		/// <summary>
		/// Runs UpdatePreview, which does nothing until Refresh has set a current preview item.
		/// </summary>
		public IBBCommand OnLoadedCommand { get; }

		/// <summary>
		/// Runs CleanUp, which unhooks the preview events and, unless Back was used, closes the
		/// files unsaved.
		/// </summary>
		public IBBCommand OnClosing { get; }

		#endregion

		public override string Title => CoreLoc.Translated.StrSignSeal;

		/// <summary>
		/// Creates every collection before the commands and handlers that read them, and hooks the
		/// selection handlers so field choices relock the preview. No settings are read here:
		/// Refresh supplies the state model and the defaults, and the placement setters index
		/// _currentPreviewItem, so they need a Refresh beforehand.
		/// </summary>
		public DialogBatchSignAndSealViewModel(IBatchSignSettingsModel settings, DigitalIDManager digitalIdManager, IFileSelectorViewModel filesViewModel, IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;
			_settings = settings;
			_digitalIdManager = digitalIdManager;
			FilesViewModel = filesViewModel;
			SelectedSignatureFields = new RangeObservableCollection<KeyValuePair<string, List<Page>>>();
			SelectedDateFields = new ObservableCollection<string>();
			SelectedSignatureFields.CollectionChanged += SelectedSignatureFields_CollectionChanged;
			SelectedDateFields.CollectionChanged += SelectedDateFields_CollectionChanged;
			DigitalIDs = new ObservableCollection<DigitalIDManager.ADigitalID>();
			SignatureAppearances = new ObservableCollection<SignatureAppearance>();
			DateFields = new ObservableCollection<string>();
			DateFormats = new ObservableCollection<string>();
			Fonts = new ObservableCollection<FontFamilyItem>();
			FontSizes = new ObservableCollection<string>();
			Seals = new RangeObservableCollection<string>();
			PageSizes = new RangeObservableCollection<BatchSignPreviewItem>();
			Pages = new ObservableCollection<string>();
			NewDigitalIdCommand = new RelayCommand<object>(delegate
			{
				NewDigitalId();
			});
			// Viewing needs at least one ID; DigitalIds_CollectionChanged re-raises this predicate
			// when the list changes.
			ViewDigitalIdCommand = new RelayCommand<object>(delegate
			{
				ViewDigitalId();
			}, (object s) => DigitalIDs.Count > 0);
			// Enabled only while PasswordEnabled, which UpdatePassword sets for a PFX ID that is
			// not logged in.
			LogInCommand = new RelayCommand<object>(delegate
			{
				LogIn();
			}, (object s) => PasswordEnabled);
			EditAppearanceCommand = new RelayCommand<object>(delegate
			{
				EditAppearance();
			}, (object s) => IsSignatureAppearancesEnabled);
			NewAppearanceCommand = new RelayCommand<object>(delegate
			{
				NewAppearance();
			}, (object s) => DigitalIDs.Count > 0);
			ImportCommand = new RelayCommand<object>(delegate
			{
				ImportSeals();
			});
			PrevPageCommand = new RelayCommand<object>(delegate
			{
				SelectPrevPage();
			}, (object s) => PrevPageEnabled);
			NextPageCommand = new RelayCommand<object>(delegate
			{
				SelectNextPage();
			}, (object s) => NextPageEnabled);
			// The flag is set first so the closing cleanup keeps the files open; the preview
			// items, including positions the user dragged, are copied into the state model before
			// the dialog closes with Cancel.
			BackCommand = new RelayCommand<object>(delegate
			{
				_backButtonSelected = true;
				_stateModel.PreviewItems.Clear();
				_stateModel.PreviewItems.AddRange(PageSizes);
				RequestClose(BBDialogResult.Cancel);
			});
			OnResizeCommand = new RelayCommand<object>(delegate
			{
				OnResize();
			});
			OnLoadedCommand = new RelayCommand<object>(delegate
			{
				UpdatePreview();
			});
			OnClosing = new RelayCommand<object>(delegate
			{
				CleanUp();
			});
			DigitalIDs.CollectionChanged += DigitalIds_CollectionChanged;
			// The preview is a Windows Forms control that fills its host; its position and size
			// events are hooked in Refresh, not here.
			BatchSignDocumentPreviewViewModel dataContext = new BatchSignDocumentPreviewViewModel(new BatchSignPreviewModel());
			Previewer = new BatchSignDocumentPreviewControl(dataContext, dmsManager)
			{
				Dock = DockStyle.Fill
			};
		}

		/// <summary>
		/// OK is available when at least one of signature, seal or date is on; with only the date
		/// on, the inner return yields true.
		/// </summary>
		protected override bool OnOkCanExecute(object arg)
		{
			if (!IsSignatureEnabled && !IsSealEnabled)
			{
				return IsDateEnabled;
			}
			return true;
		}

		/// <summary>
		/// The render queue stays suspended for the whole run and is resumed in finally even if
		/// validation or signing throws. ValidatePage already copies the dialog into the settings
		/// before ValidateDate runs, and SaveSettings is reached only when both pass. The dialog
		/// closes with OK after settings are saved whether or not RunSigning reports success; only
		/// the save-and-close of the files depends on it.
		/// </summary>
		protected override void OnOkExecute(object arg)
		{
			try
			{
				Revu.Application.RenderService.SuspendQueueProcessing();
				if (ValidatePage() && ValidateDate())
				{
					// A new engine is built for each run from the settings and state model just
					// filled by OnPageSave; RunSigning receives the seal stamp loaded in the
					// previewer.
					BatchSignEngine batchSignEngine = new BatchSignEngine(_settings, _stateModel, FilesViewModel.DocItems, _dmsManager);
					if (batchSignEngine.RunSigning(Previewer.Stamp))
					{
						FilesViewModel.Close(pSaveFiles: true, CheckInToken, Document.SaveTypeEnum.Auto);
					}
					_settings.SaveSettings();
					base.OnOkExecute(arg);
				}
			}
			finally
			{
				Revu.Application.RenderService.ResumeQueueProcessing();
			}
		}

		/// <summary>
		/// Closes the preview stamp and detaches the two handlers that Refresh attached.
		/// </summary>
		private void CleanUp()
		{
			Previewer.CloseStamp();
			Previewer.OnControlPosChanged -= BatchSignPreviewer_OnControlPosChanged;
			Previewer.OnControlSizeUpdate -= BatchSignPreviewer_OnControlSizeUpdate;
			if (!_backButtonSelected)
			{
				FilesViewModel.Close(pSaveFiles: false, null, Document.SaveTypeEnum.Auto);
			}
			// Cleared so that a later close of this instance closes the files again.
			_backButtonSelected = false;
		}

		/// <summary>
		/// Re-evaluates the two commands whose CanExecute depends on DigitalIDs.Count.
		/// </summary>
		private void DigitalIds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			NewAppearanceCommand.RaiseCanExecuteChanged();
			ViewDigitalIdCommand.RaiseCanExecuteChanged();
		}

		#region Public Properties

		#region Digitally Sign

		private bool _isSignatureEnabled;

		/// <summary>
		/// Redraws or clears the signature preview through UpdateSignaturePreview and re-evaluates
		/// OK, which needs at least one of the three parts on.
		/// </summary>
		public bool IsSignatureEnabled
		{
			get
			{
				return _isSignatureEnabled;
			}
			set
			{
				if (_isSignatureEnabled != value)
				{
					_isSignatureEnabled = value;
					UpdateSignaturePreview();
					OkCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("IsSignatureEnabled");
				}
			}
		}

		private DropDownItem<DigitalSignatureDigitalIDType> _selectedSignatureType;

		/// <summary>
		/// Switches between a visible signature and an invisible certification. For
		/// DigitalSignature the first appearance is picked when none is selected or appearances
		/// were off, permitted changes are cleared, Manual placement becomes the default, and
		/// placement is enabled only when unsigned fields exist. For CertifyInvisible, appearance
		/// and placement are disabled and permitted changes are enabled, defaulting to
		/// forms-and-signatures. value.Value is read without a null check, so only list items are
		/// assigned.
		/// </summary>
		public DropDownItem<DigitalSignatureDigitalIDType> SelectedSignatureType
		{
			get
			{
				return _selectedSignatureType;
			}
			set
			{
				if (_selectedSignatureType != value)
				{
					_selectedSignatureType = value;
					switch (value.Value)
					{
					case DigitalSignatureDigitalIDType.DigitalSignature:
						if (!IsSignatureAppearancesEnabled || SelectedSignatureAppearance == null)
						{
							if (SignatureAppearances.Count > 0)
							{
								SelectedSignatureAppearance = SignatureAppearances.First();
								SignatureFieldsEnabled = SignatureFields.Count > 0;
								PermittedChangesEnabled = false;
							}
						}
						// Enabling appearances after an appearance is picked triggers
						// UpdateSignaturePreview with that appearance already set.
						IsSignatureAppearancesEnabled = true;
						SelectedPermittedChanges = null;
						if (SelectedSignaturePlacement == null)
						{
							SelectedSignaturePlacement = SignaturePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
						}
						if (SignatureFields.Count > 0)
						{
							IsSignaturePlacementEnabled = true;
						}
						break;
					case DigitalSignatureDigitalIDType.CertifyInvisible:
						IsSignatureAppearancesEnabled = false;
						IsSignaturePlacementEnabled = false;
						PermittedChangesEnabled = true;
						if (SelectedPermittedChanges == null)
						{
							SelectedPermittedChanges = PermittedChanges.FirstOrDefault((DropDownItem<DigitalSignaturePermittedChanges> i) => i.Value == DigitalSignaturePermittedChanges.FormsSignatures);
						}
						SignatureFieldsEnabled = false;
						break;
					}
					RaisePropertyChanged("SelectedSignatureType");
				}
			}
		}

		public ObservableCollection<DigitalIDManager.ADigitalID> DigitalIDs { get; }

		private DigitalIDManager.ADigitalID _selectedDigitalId;

		/// <summary>
		/// Rebuilds SignatureAppearances from the new ID's own list and resets the password state
		/// for it. value.Appearances is read without a null check, so null is never assigned here.
		/// </summary>
		public DigitalIDManager.ADigitalID SelectedDigitalId
		{
			get
			{
				return _selectedDigitalId;
			}
			set
			{
				if (_selectedDigitalId != value)
				{
					_selectedDigitalId = value;
					UpdatePassword(value);
					SignatureAppearances.Clear();
					if (value.Appearances.Count == 0)
					{
						// Added to the ID's own list, not only to the view copy, so First below
						// always finds an item and the default appearance stays with the ID.
						value.Appearances.Add(new SignatureAppearance());
					}
					foreach (SignatureAppearance appearance in value.Appearances)
					{
						SignatureAppearances.Add(appearance);
					}
					SelectedSignatureAppearance = SignatureAppearances.First();
					RaisePropertyChanged("SelectedDigitalId");
				}
			}
		}

		private bool _passwordEnabled;

		/// <summary>
		/// Drives LogInCommand, so turning it off also disables the log-in button.
		/// </summary>
		public bool PasswordEnabled
		{
			get
			{
				return _passwordEnabled;
			}
			set
			{
				if (_passwordEnabled != value)
				{
					_passwordEnabled = value;
					LogInCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("PasswordEnabled");
				}
			}
		}

		private string _password;

		/// <summary>
		/// Plain text passed to the PFX login; UpdatePassword overwrites it whenever the ID or its
		/// login state changes.
		/// </summary>
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				if (_password != value)
				{
					_password = value;
					RaisePropertyChanged("Password");
				}
			}
		}

		private bool _permittedChangesEnabled;

		public bool PermittedChangesEnabled
		{
			get
			{
				return _permittedChangesEnabled;
			}
			set
			{
				if (_permittedChangesEnabled != value)
				{
					_permittedChangesEnabled = value;
					RaisePropertyChanged("PermittedChangesEnabled");
				}
			}
		}

		public ICollection<DropDownItem<DigitalSignaturePermittedChanges>> PermittedChanges => _permittedChanges;

		private DropDownItem<DigitalSignaturePermittedChanges> _selectedPermittedChanges;

		/// <summary>
		/// Null while a visible signature is selected; SaveConfigUseDigitalId reads its Value in
		/// certification mode.
		/// </summary>
		public DropDownItem<DigitalSignaturePermittedChanges> SelectedPermittedChanges
		{
			get
			{
				return _selectedPermittedChanges;
			}
			set
			{
				if (_selectedPermittedChanges != value)
				{
					_selectedPermittedChanges = value;
					RaisePropertyChanged("SelectedPermittedChanges");
				}
			}
		}

		private string _selectedReason;

		/// <summary>
		/// Each change is pushed into the reason text of the preview signature and later saved to
		/// the settings.
		/// </summary>
		public string SelectedReason
		{
			get
			{
				return _selectedReason;
			}
			set
			{
				if (_selectedReason != value)
				{
					_selectedReason = value;
					Previewer.SetSignatureTextValue(SignatureAppearance.SignatureTextItemEnu.Reason, value);
					RaisePropertyChanged("SelectedReason");
				}
			}
		}

		private string _location;

		/// <summary>
		/// Same pattern as SelectedReason, for the location text of the preview signature.
		/// </summary>
		public string Location
		{
			get
			{
				return _location;
			}
			set
			{
				if (_location != value)
				{
					_location = value;
					Previewer.SetSignatureTextValue(SignatureAppearance.SignatureTextItemEnu.Location, value);
					RaisePropertyChanged("Location");
				}
			}
		}

		private string _contactInfo;

		/// <summary>
		/// Same pattern as SelectedReason, for the contact text of the preview signature.
		/// </summary>
		public string ContactInfo
		{
			get
			{
				return _contactInfo;
			}
			set
			{
				if (_contactInfo != value)
				{
					_contactInfo = value;
					Previewer.SetSignatureTextValue(SignatureAppearance.SignatureTextItemEnu.ContactInfo, value);
					RaisePropertyChanged("ContactInfo");
				}
			}
		}

		private bool _isSignatureAppearancesEnabled;

		/// <summary>
		/// Off in certification mode or when no IDs exist; a change re-evaluates the edit command
		/// and redraws or clears the signature preview.
		/// </summary>
		public bool IsSignatureAppearancesEnabled
		{
			get
			{
				return _isSignatureAppearancesEnabled;
			}
			set
			{
				if (_isSignatureAppearancesEnabled != value)
				{
					_isSignatureAppearancesEnabled = value;
					EditAppearanceCommand.RaiseCanExecuteChanged();
					UpdateSignaturePreview();
					RaisePropertyChanged("IsSignatureAppearancesEnabled");
				}
			}
		}

		public ObservableCollection<SignatureAppearance> SignatureAppearances { get; }

		private SignatureAppearance _selectedSignatureAppearance;

		/// <summary>
		/// The preview is cleared when the signature is off, the value is null, or certification is
		/// selected; otherwise it is redrawn. The condition short-circuits before
		/// SelectedSignatureType is read when the signature is off or the value is null.
		/// </summary>
		public SignatureAppearance SelectedSignatureAppearance
		{
			get
			{
				return _selectedSignatureAppearance;
			}
			set
			{
				if (_selectedSignatureAppearance != value)
				{
					_selectedSignatureAppearance = value;
					if (!IsSignatureEnabled || value == null || SelectedSignatureType.Value == DigitalSignatureDigitalIDType.CertifyInvisible)
					{
						Previewer.ClearSignatureAppearance();
					}
					else
					{
						UpdateSignaturePreview();
					}
					RaisePropertyChanged("SelectedSignatureAppearance");
				}
			}
		}

		private bool _isDigitalSignatureEnabled;

		/// <summary>
		/// Set by InitUseDigitalId according to whether the ID manager held any IDs.
		/// </summary>
		public bool IsDigitalSignatureEnabled
		{
			get
			{
				return _isDigitalSignatureEnabled;
			}
			set
			{
				if (_isDigitalSignatureEnabled != value)
				{
					_isDigitalSignatureEnabled = value;
					RaisePropertyChanged("IsDigitalSignatureEnabled");
				}
			}
		}

		private bool _isSignaturePlacementEnabled;

		public bool IsSignaturePlacementEnabled
		{
			get
			{
				return _isSignaturePlacementEnabled;
			}
			set
			{
				if (_isSignaturePlacementEnabled != value)
				{
					_isSignaturePlacementEnabled = value;
					RaisePropertyChanged("IsSignaturePlacementEnabled");
				}
			}
		}

		public IList<DropDownItem<DigitalSignaturePlacement>> SignaturePlacements => _signaturePlacements;

		private DropDownItem<DigitalSignaturePlacement> _selectedSignaturePlacement;

		/// <summary>
		/// Null disables both placement and the field list. Manual frees the signature box from
		/// fields; Existing enables the field list and locks the box onto the selected fields of
		/// the shown page, which needs _currentPreviewItem and a valid SelectedPageIndex.
		/// </summary>
		public DropDownItem<DigitalSignaturePlacement> SelectedSignaturePlacement
		{
			get
			{
				return _selectedSignaturePlacement;
			}
			set
			{
				if (_selectedSignaturePlacement != value)
				{
					_selectedSignaturePlacement = value;
					if (value == null)
					{
						IsSignaturePlacementEnabled = false;
						SignatureFieldsEnabled = false;
					}
					else
					{
						switch (value.Value)
						{
						case DigitalSignaturePlacement.Manual:
							Previewer.UnlockSignatureFromExisting();
							SignatureFieldsEnabled = false;
							break;
						case DigitalSignaturePlacement.Existing:
							SignatureFieldsEnabled = true;
							Previewer.LockSignatureToExisting(_currentPreviewItem.Pages[SelectedPageIndex], SelectedSignatureFields);
							break;
						}
					}
					RaisePropertyChanged("SelectedSignaturePlacement");
				}
			}
		}

		private bool _signatureFieldsEnabled;

		public bool SignatureFieldsEnabled
		{
			get
			{
				return _signatureFieldsEnabled;
			}
			set
			{
				if (_signatureFieldsEnabled != value)
				{
					_signatureFieldsEnabled = value;
					RaisePropertyChanged("SignatureFieldsEnabled");
				}
			}
		}

		private bool _dateFieldsEnabled;

		public bool DateFieldsEnabled
		{
			get
			{
				return _dateFieldsEnabled;
			}
			set
			{
				if (_dateFieldsEnabled != value)
				{
					_dateFieldsEnabled = value;
					RaisePropertyChanged("DateFieldsEnabled");
				}
			}
		}

		/// <summary>
		/// Maps a full field name to every previewed page that holds an unsigned signature field of
		/// that name; rebuilt by GetExistingSignatures in each effective Refresh.
		/// </summary>
		private Dictionary<string, List<Page>> _signatureFields;

		public Dictionary<string, List<Page>> SignatureFields => _signatureFields;

		/// <summary>
		/// Chosen entries of SignatureFields; Refresh drops names that no longer exist, and any
		/// change relocks the preview while Existing placement is active.
		/// </summary>
		public RangeObservableCollection<KeyValuePair<string, List<Page>>> SelectedSignatureFields { get; }

		#endregion

		#region Timestamp

		private bool _isDateEnabled;

		/// <summary>
		/// Turning the date on makes flattening available; turning it off clears FlattenDate, which
		/// also disables and clears date markup recovery. The date box is shown or hidden, and OK
		/// is re-evaluated.
		/// </summary>
		public bool IsDateEnabled
		{
			get
			{
				return _isDateEnabled;
			}
			set
			{
				if (_isDateEnabled != value)
				{
					_isDateEnabled = value;
					if (value)
					{
						FlattenDateEnabled = true;
					}
					else
					{
						FlattenDate = false;
					}
					Previewer.SetDateVisibility(value);
					OkCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("IsDateEnabled");
				}
			}
		}

		private bool _isDatePlacementEnabled;

		public bool IsDatePlacementEnabled
		{
			get
			{
				return _isDatePlacementEnabled;
			}
			set
			{
				if (_isDatePlacementEnabled != value)
				{
					_isDatePlacementEnabled = value;
					RaisePropertyChanged("IsDatePlacementEnabled");
				}
			}
		}

		private DropDownItem<DigitalSignaturePlacement> _selectedDatePlacement;

		/// <summary>
		/// Manual clears the chosen fields, frees the date box back to the item's stored date
		/// position and, while the date is on, restores flattening from settings. Existing locks
		/// the date box onto the chosen fields and forces flattening off and unavailable.
		/// value.Value is read without a null check.
		/// </summary>
		public DropDownItem<DigitalSignaturePlacement> SelectedDatePlacement
		{
			get
			{
				return _selectedDatePlacement;
			}
			set
			{
				if (_selectedDatePlacement != value)
				{
					_selectedDatePlacement = value;
					switch (value.Value)
					{
					case DigitalSignaturePlacement.Manual:
						// The field runs before Clear, so the collection handler already sees
						// Manual and does not relock the date box onto an empty field set.
						SelectedDateFields.Clear();
						DateFieldsEnabled = false;
						Previewer.UnlockDateFromExisting(IsDateEnabled, _currentPreviewItem.DatePos);
						if (IsDateEnabled)
						{
							FlattenDateEnabled = true;
							FlattenDate = _settings.FlattenDate;
						}
						break;
					case DigitalSignaturePlacement.Existing:
						Previewer.LockDateToExisting(_currentPreviewItem.Pages[SelectedPageIndex], SelectedDateFields);
						DateFieldsEnabled = true;
						// The chained assignment sets FlattenDate to false first, which clears
						// recovery, then makes flattening unavailable.
						FlattenDateEnabled = (FlattenDate = false);
						break;
					}
					RaisePropertyChanged("SelectedDatePlacement");
				}
			}
		}

		public ObservableCollection<string> DateFields { get; }

		public ObservableCollection<string> SelectedDateFields { get; }

		/// <summary>
		/// Relocks the date box to the new field set on Add, Remove or Reset while Existing
		/// placement is active; Replace and Move are ignored.
		/// </summary>
		private void SelectedDateFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				DropDownItem<DigitalSignaturePlacement> selectedDatePlacement = SelectedDatePlacement;
				if (selectedDatePlacement != null && selectedDatePlacement.Value == DigitalSignaturePlacement.Existing)
				{
					Previewer.LockDateToExisting(_currentPreviewItem.Pages[SelectedPageIndex], SelectedDateFields);
				}
			}
		}

		/// <summary>
		/// Same rule as the date handler, for the signature box and its chosen fields.
		/// </summary>
		private void SelectedSignatureFields_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
			{
				DropDownItem<DigitalSignaturePlacement> selectedSignaturePlacement = SelectedSignaturePlacement;
				if (selectedSignaturePlacement != null && selectedSignaturePlacement.Value == DigitalSignaturePlacement.Existing)
				{
					Previewer.LockSignatureToExisting(_currentPreviewItem.Pages[SelectedPageIndex], SelectedSignatureFields);
				}
			}
		}

		public ObservableCollection<string> DateFormats { get; }

		private string _selectedDateFormat;

		/// <summary>
		/// The format text is sent to the preview on each change and saved to settings in
		/// OnPageSave.
		/// </summary>
		public string SelectedDateFormat
		{
			get
			{
				return _selectedDateFormat;
			}
			set
			{
				if (_selectedDateFormat != value)
				{
					_selectedDateFormat = value;
					SetDatePreviewerValue(value);
					RaisePropertyChanged("SelectedDateFormat");
				}
			}
		}

		public ObservableCollection<FontFamilyItem> Fonts { get; }

		private FontFamilyItem _selectedFont;

		/// <summary>
		/// Uses the item's first face for the preview and stores its family name in the settings at
		/// once; a null or empty item only changes the selection.
		/// </summary>
		public FontFamilyItem SelectedFont
		{
			get
			{
				return _selectedFont;
			}
			set
			{
				if (_selectedFont != value)
				{
					_selectedFont = value;
					if (value != null && value.Count > 0)
					{
						SetDatePreviewerValue(value[0]);
						_settings.FontFamily = value[0].FamilyName;
					}
					RaisePropertyChanged("SelectedFont");
				}
			}
		}

		public ObservableCollection<string> FontSizes { get; }

		private string _selectedFontSize;

		/// <summary>
		/// Values come from Constants.SUPPORTED_FONT_SIZES and from the saved FontSize via
		/// ToString, and are parsed with int.Parse here, so they must be integer text such as "12";
		/// OnPageSave parses the same text with float.Parse.
		/// </summary>
		public string SelectedFontSize
		{
			get
			{
				return _selectedFontSize;
			}
			set
			{
				if (_selectedFontSize != value)
				{
					_selectedFontSize = value;
					SetDatePreviewerValue(int.Parse(value));
					RaisePropertyChanged("SelectedFontSize");
				}
			}
		}

		private Color _dateColor;

		/// <summary>
		/// Converted to the library colour type for the preview on each change; written to the
		/// settings only in OnPageSave.
		/// </summary>
		public Color DateColor
		{
			get
			{
				return _dateColor;
			}
			set
			{
				if (_dateColor != value)
				{
					_dateColor = value;
					Previewer.SetDateValue(value.ToBBColor());
					RaisePropertyChanged("DateColor");
				}
			}
		}

		private bool _flattenDate;

		/// <summary>
		/// Flattening and date markup recovery move together: true enables and checks recovery,
		/// false disables and clears it. For example, FlattenDate = false leaves
		/// AllowMarkupRecoveryDateEnabled and AllowMarkupRecoveryDate both false.
		/// </summary>
		public bool FlattenDate
		{
			get
			{
				return _flattenDate;
			}
			set
			{
				if (_flattenDate != value)
				{
					// The chained assignment stores the new value in _flattenDate before it is
					// copied into both recovery properties.
					AllowMarkupRecoveryDateEnabled = (_flattenDate = value);
					AllowMarkupRecoveryDate = _flattenDate;
					RaisePropertyChanged("FlattenDate");
				}
			}
		}

		private bool _flattenDateEnabled;

		public bool FlattenDateEnabled
		{
			get
			{
				return _flattenDateEnabled;
			}
			set
			{
				if (_flattenDateEnabled != value)
				{
					_flattenDateEnabled = value;
					RaisePropertyChanged("FlattenDateEnabled");
				}
			}
		}

		private bool _allowMarkupRecoveryDate;

		/// <summary>
		/// Refresh may replace the value FlattenDate gave it with the saved setting.
		/// </summary>
		public bool AllowMarkupRecoveryDate
		{
			get
			{
				return _allowMarkupRecoveryDate;
			}
			set
			{
				if (_allowMarkupRecoveryDate != value)
				{
					_allowMarkupRecoveryDate = value;
					RaisePropertyChanged("AllowMarkupRecoveryDate");
				}
			}
		}

		private bool _allowMarkupRecoveryDateEnabled;

		public bool AllowMarkupRecoveryDateEnabled
		{
			get
			{
				return _allowMarkupRecoveryDateEnabled;
			}
			set
			{
				if (_allowMarkupRecoveryDateEnabled != value)
				{
					_allowMarkupRecoveryDateEnabled = value;
					RaisePropertyChanged("AllowMarkupRecoveryDateEnabled");
				}
			}
		}

		#endregion

		#region Seal

		private bool _isSealEnabled;

		/// <summary>
		/// Enabling with no seal selected first runs the import; if nothing is imported, the change
		/// is dropped and the property stays false. Disabling also clears flattening. Afterwards
		/// the stamp is loaded or hidden and OK is re-evaluated.
		/// </summary>
		public bool IsSealEnabled
		{
			get
			{
				return _isSealEnabled;
			}
			set
			{
				if (_isSealEnabled != value)
				{
					// Returning here skips the assignment, so the stored value remains false.
					if (value && SelectedSeal == null && !ImportSeals())
					{
						return;
					}
					_isSealEnabled = value;
					if (!value)
					{
						FlattenSeal = false;
					}
					TryLoadSelectedSeal();
					OkCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("IsSealEnabled");
				}
			}
		}

		public RangeObservableCollection<string> Seals { get; }

		/// <summary>
		/// A file name relative to SealLocation; a change reloads the stamp through
		/// TryLoadSelectedSeal while seals are on.
		/// </summary>
		private string _selectedSeal;

		public string SelectedSeal
		{
			get
			{
				return _selectedSeal;
			}
			set
			{
				if (_selectedSeal != value)
				{
					_selectedSeal = value;
					TryLoadSelectedSeal();
					RaisePropertyChanged("SelectedSeal");
				}
			}
		}

		private bool _flattenSeal;

		/// <summary>
		/// Tied to seal markup recovery the same way FlattenDate is tied to date recovery.
		/// </summary>
		public bool FlattenSeal
		{
			get
			{
				return _flattenSeal;
			}
			set
			{
				if (_flattenSeal != value)
				{
					AllowMarkupRecoverySealEnabled = (_flattenSeal = value);
					AllowMarkupRecoverySeal = _flattenSeal;
					RaisePropertyChanged("FlattenSeal");
				}
			}
		}

		private bool _flattenSealEnabled;

		/// <summary>
		/// Also copies its value to AllowMarkupRecoverySealEnabled, so TryLoadSelectedSeal turning
		/// it on or off toggles the recovery option too, whatever FlattenSeal holds.
		/// </summary>
		public bool FlattenSealEnabled
		{
			get
			{
				return _flattenSealEnabled;
			}
			set
			{
				if (_flattenSealEnabled != value)
				{
					_flattenSealEnabled = value;
					AllowMarkupRecoverySealEnabled = value;
					RaisePropertyChanged("FlattenSealEnabled");
				}
			}
		}

		private bool _allowMarkupRecoverySealEnabled;

		public bool AllowMarkupRecoverySealEnabled
		{
			get
			{
				return _allowMarkupRecoverySealEnabled;
			}
			set
			{
				if (_allowMarkupRecoverySealEnabled != value)
				{
					_allowMarkupRecoverySealEnabled = value;
					RaisePropertyChanged("AllowMarkupRecoverySealEnabled");
				}
			}
		}

		private bool _allowMarkupRecoverySeal;

		public bool AllowMarkupRecoverySeal
		{
			get
			{
				return _allowMarkupRecoverySeal;
			}
			set
			{
				if (_allowMarkupRecoverySeal != value)
				{
					_allowMarkupRecoverySeal = value;
					RaisePropertyChanged("AllowMarkupRecoverySeal");
				}
			}
		}

		#endregion

		#region Preview Properties

		private IBatchSignDocumentPreviewControl _previewer;

		/// <summary>
		/// Set in the constructor; nearly every setter calls into it, so it exists before any of
		/// them run.
		/// </summary>
		internal IBatchSignDocumentPreviewControl Previewer
		{
			get
			{
				return _previewer;
			}
			set
			{
				if (_previewer != value)
				{
					_previewer = value;
					RaisePropertyChanged("Previewer");
				}
			}
		}

		/// <summary>
		/// Mirrors the state model's preview items; the selected one becomes _currentPreviewItem.
		/// </summary>
		public RangeObservableCollection<BatchSignPreviewItem> PageSizes { get; }

		private BatchSignPreviewItem _selectedPageSize;

		/// <summary>
		/// Rebuilds Pages with one label per page of the new item and resets to the first page.
		/// Setting SelectedPageIndex to 0 redraws only if the index actually changed, so the
		/// explicit UpdatePreview after the first load covers an index that was already 0.
		/// </summary>
		public BatchSignPreviewItem SelectedPageSize
		{
			get
			{
				return _selectedPageSize;
			}
			set
			{
				if (_selectedPageSize != value)
				{
					_selectedPageSize = value;
					_currentPreviewItem = value;
					if (_currentPreviewItem != null)
					{
						Pages.Clear();
						foreach (Page page in _currentPreviewItem.Pages)
						{
							int count = page.Document.Pages.Count;
							string fileName = System.IO.Path.GetFileName(page.Document.FileName);
							// The page number is shown 1-based: index 0 of a 3-page file is
							// labelled as page 1 of 3.
							string item = string.Format(CoreLoc.Translated.StrFilePageOf, fileName, page.Index + 1, count);
							Pages.Add(item);
						}
						SelectedPageIndex = 0;
					}
					if (_loaded)
					{
						UpdatePreview();
					}
					UpdateSignaturePreview();
					RaisePropertyChanged("SelectedPageSize");
				}
			}
		}

		public ObservableCollection<string> Pages { get; }

		private int _selectedPageIndex;

		/// <summary>
		/// A value of -1 is stored without drawing; any other value is used by UpdatePreview as an
		/// index into _currentPreviewItem.Pages.
		/// </summary>
		public int SelectedPageIndex
		{
			get
			{
				return _selectedPageIndex;
			}
			set
			{
				if (_selectedPageIndex != value)
				{
					_selectedPageIndex = value;
					if (value > -1)
					{
						UpdatePreview();
					}
					RaisePropertyChanged("SelectedPageIndex");
				}
			}
		}

		private bool _prevPageEnabled;

		/// <summary>
		/// Drives PrevPageCommand; UpdatePreview sets it to false on the first page.
		/// </summary>
		public bool PrevPageEnabled
		{
			get
			{
				return _prevPageEnabled;
			}
			set
			{
				if (_prevPageEnabled != value)
				{
					_prevPageEnabled = value;
					PrevPageCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("PrevPageEnabled");
				}
			}
		}

		private bool _nextPageEnabled;

		/// <summary>
		/// Drives NextPageCommand; UpdatePreview sets it to false on the last page.
		/// </summary>
		public bool NextPageEnabled
		{
			get
			{
				return _nextPageEnabled;
			}
			set
			{
				if (_nextPageEnabled != value)
				{
					_nextPageEnabled = value;
					NextPageCommand.RaiseCanExecuteChanged();
					RaisePropertyChanged("NextPageEnabled");
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Rebuilds only when the incoming preview items differ from PageSizes in count or
		/// membership; the same two items in another order count as unchanged and only reload the
		/// seal. An empty list on a first call with an empty PageSizes also counts as unchanged, so
		/// the seeding is skipped. The first rebuild also restores seal, date, flatten, font and
		/// placement choices from settings; later ones refresh fields and pages and keep the user's
		/// choices.
		/// </summary>
		internal void Refresh(IBatchSignStateModel stateModel)
		{
			if (stateModel.PreviewItems.Count != PageSizes.Count || !stateModel.PreviewItems.All(PageSizes.Contains))
			{
				_stateModel = stateModel;
				InitExistingDates();
				_signatureFields = GetExistingSignatures();
				// Keeps only the previously chosen fields that still exist, with their freshly
				// scanned page lists, and applies them in one reset.
				if (SelectedSignatureFields.Any())
				{
					Dictionary<string, List<Page>> dictionary = new Dictionary<string, List<Page>>();
					foreach (KeyValuePair<string, List<Page>> selectedSignatureField in SelectedSignatureFields)
					{
						if (_signatureFields.ContainsKey(selectedSignatureField.Key))
						{
							dictionary.Add(selectedSignatureField.Key, _signatureFields[selectedSignatureField.Key]);
						}
					}
					SelectedSignatureFields.ResetToRange(dictionary);
				}
				PageSizes.ResetToRange(_stateModel.PreviewItems);
				if (PageSizes.Count > 0)
				{
					SelectedPageSize = PageSizes[0];
				}
				// Both checks walk only the pages of _currentPreviewItem, the first item that was
				// just selected.
				bool allowsManual = AllPagesAllowManual();
				bool allowsExisting = AllPagesAllowExisting();
				// Placement is recomputed on every rebuild; the rest of the ID setup runs only
				// before the first load.
				InitUseDigitalId();
				if (!_loaded)
				{
					// Seals are listed by file name only; TryLoadSelectedSeal rebuilds the full
					// path from SealLocation.
					foreach (string seal in StampUtil.GetStampList(_settings.SealLocation, true))
					{
						Seals.Add(System.IO.Path.GetFileName(seal));
					}
					if (Seals.Count > 0)
					{
						SelectedSeal = Seals[0];
					}
					// The saved seal is restored only when a path is stored, every page allows
					// manual placement, and the file still exists; a stored path whose file is
					// gone leaves IsSealEnabled unchanged.
					if (string.IsNullOrEmpty(_settings.SealPath) || !allowsManual)
					{
						IsSealEnabled = false;
					}
					else if (File.Exists(_settings.SealPath))
					{
						SelectedSeal = System.IO.Path.GetFileName(_settings.SealPath);
						IsSealEnabled = true;
					}
					// The saved date choice is honoured only when manual placement is allowed or
					// existing placement is allowed and date fields exist.
					if (allowsManual || (allowsExisting && DateFields.Count > 0))
					{
						IsDateEnabled = _settings.AddDate;
					}
					else
					{
						IsDateEnabled = false;
					}
					// Removing the handlers before adding them keeps each attached once.
					Previewer.OnControlPosChanged -= BatchSignPreviewer_OnControlPosChanged;
					Previewer.OnControlSizeUpdate -= BatchSignPreviewer_OnControlSizeUpdate;
					Previewer.OnControlPosChanged += BatchSignPreviewer_OnControlPosChanged;
					Previewer.OnControlSizeUpdate += BatchSignPreviewer_OnControlSizeUpdate;
					// The FlattenSeal and FlattenDate setters overwrite both recovery flags, so
					// the saved recovery values are reapplied afterwards. The reapply is skipped
					// only when flattening is off and recovery was saved as true; the setter has
					// then already left recovery false.
					FlattenSeal = _settings.FlattenSeal;
					FlattenDate = _settings.FlattenDate;
					if (FlattenSeal || !_settings.AllowSealRecovery)
					{
						AllowMarkupRecoverySeal = _settings.AllowSealRecovery;
					}
					if (FlattenDate || !_settings.AllowMarkupRecoveryDate)
					{
						AllowMarkupRecoveryDate = _settings.AllowMarkupRecoveryDate;
					}
					// The lists are filled before the saved size and format are selected, so the
					// selection matches an entry.
					string[] supportedFontSizes = Constants.SUPPORTED_FONT_SIZES;
					foreach (string fontSize in supportedFontSizes)
					{
						FontSizes.Add(fontSize);
					}
					SelectedFontSize = _settings.FontSize.ToString();
					string[] dateFormats = Constants.DATE_FORMATS;
					foreach (string dateFormat in dateFormats)
					{
						DateFormats.Add(dateFormat);
					}
					SelectedDateFormat = _settings.DateFormat;
					InitFonts();
					DateColor = _settings.DateColor.ToGDIColor();
					// A saved Existing placement is used only when date fields exist; otherwise
					// Manual is chosen.
					if (DatePlacements.Count > (int)_settings.DatePlacement && DateFields.Count > 0)
					{
						SelectedDatePlacement = DatePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == _settings.DatePlacement);
					}
					else
					{
						SelectedDatePlacement = DatePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
					}
				}
				else
				{
					TryLoadSelectedSeal();
				}
			}
			else
			{
				TryLoadSelectedSeal();
			}
			_loaded = true;
		}

		/// <summary>
		/// Placement is recomputed on every call; the rest runs only before the first load and
		/// restores type, enabled state, size, IDs, permitted changes, texts and appearance from
		/// settings. If the ID store cannot be opened, an error is shown and the remaining steps
		/// are skipped.
		/// </summary>
		private void InitUseDigitalId()
		{
			// Existing placement is restored only when unsigned signature fields exist.
			if (SignaturePlacements.Count > (int)_settings.SignaturePlacement && SignatureFields.Count > 0)
			{
				SelectedSignaturePlacement = SignaturePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == _settings.SignaturePlacement);
			}
			else
			{
				SelectedSignaturePlacement = SignaturePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
			}
			if (_loaded)
			{
				return;
			}
			// A saved type of None selects a visible signature but leaves the signature switched
			// off.
			if (_settings.DigitalIDType == DigitalSignatureDigitalIDType.None)
			{
				SelectedSignatureType = SignatureTypes.FirstOrDefault((DropDownItem<DigitalSignatureDigitalIDType> i) => i.Value == DigitalSignatureDigitalIDType.DigitalSignature);
				IsSignatureEnabled = false;
			}
			else
			{
				SelectedSignatureType = SignatureTypes.FirstOrDefault((DropDownItem<DigitalSignatureDigitalIDType> i) => i.Value == _settings.DigitalIDType);
				IsSignatureEnabled = _settings.AddSignature;
			}
			_signatureSize = _settings.SignatureSize;
			if (!_digitalIdManager.Open())
			{
				DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrErrorLoadingDigitalIDs, AlertButtons.Ok, AlertIcons.Error);
				return;
			}
			// With no IDs the related options are disabled and the password is forced off;
			// SelectedDigitalId is still null here.
			if (_digitalIdManager.Count == 0)
			{
				if (SelectedSignatureAppearance == null || !IsSignatureEnabled)
				{
					Previewer.ClearSignatureAppearance();
				}
				IsDigitalSignatureEnabled = false;
				PermittedChangesEnabled = false;
				SignatureFieldsEnabled = false;
				IsSignatureAppearancesEnabled = false;
				UpdatePassword(SelectedDigitalId, pForceDisable: true);
			}
			else
			{
				// Selects the ID whose thumbprint matches the saved one; with several matches the
				// last wins, and with none the first ID is used.
				int selectedIndex = 0;
				int index = 0;
				foreach (DigitalIDManager.ADigitalID item in _digitalIdManager)
				{
					DigitalIDs.Add(item);
					if (item.Thumbprint == _settings.DigitalID)
					{
						selectedIndex = index;
					}
					index++;
				}
				// The assignment rebuilds the appearance list and the password state for that ID.
				SelectedDigitalId = DigitalIDs[selectedIndex];
				IsDigitalSignatureEnabled = true;
			}
			// A plain DigitalSignature type matches no case and leaves SelectedPermittedChanges as
			// it was.
			switch (_settings.DigitalSignatureType)
			{
			case DigitalSignatureType.CertDocMDPNoChangesAllowed:
				SelectedPermittedChanges = PermittedChanges.FirstOrDefault((DropDownItem<DigitalSignaturePermittedChanges> i) => i.Value == DigitalSignaturePermittedChanges.NoChanges);
				break;
			case DigitalSignatureType.CertDocMDPFillFormFields:
				SelectedPermittedChanges = PermittedChanges.FirstOrDefault((DropDownItem<DigitalSignaturePermittedChanges> i) => i.Value == DigitalSignaturePermittedChanges.FormsSignatures);
				break;
			case DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup:
				SelectedPermittedChanges = PermittedChanges.FirstOrDefault((DropDownItem<DigitalSignaturePermittedChanges> i) => i.Value == DigitalSignaturePermittedChanges.MarkupsFormsSignatures);
				break;
			}
			SelectedReason = _settings.Reason;
			Location = _settings.Location;
			ContactInfo = _settings.ContactInfo;
			// The saved appearance is found by title, falling back to the first; the result is
			// null only when the list is empty.
			SignatureAppearance signatureAppearance = SignatureAppearances.FirstOrDefault((SignatureAppearance i) => i.Title == _settings.Appearance);
			SelectedSignatureAppearance = signatureAppearance ?? SignatureAppearances.FirstOrDefault();
		}

		/// <summary>
		/// Fills DateFields with every empty date field found and preselects those listed in the
		/// settings; each preselection fires the collection handler, which relocks only under
		/// Existing placement.
		/// </summary>
		private void InitExistingDates()
		{
			DateFields.Clear();
			foreach (string existingDateField in GetExistingDateFields())
			{
				DateFields.Add(existingDateField);
				if (_settings.ExistingDateFields.Contains(existingDateField))
				{
					SelectedDateFields.Add(existingDateField);
				}
			}
		}

		/// <summary>
		/// The fallback order is the saved family name, then the first font whose first face has a
		/// PostScript name from the locale list, in that list's order, then Helvetica by family
		/// name only when the locale lookup fails. If nothing matches, SelectedFont becomes null.
		/// </summary>
		private void InitFonts()
		{
			Fonts.Clear();
			foreach (FontFamilyItem fontItem in Revu.Application.AnnotationPropertyManager.FontDisplayList)
			{
				// Separator entries are skipped so every item in Fonts has real faces.
				if (!fontItem.IsSeparator)
				{
					Fonts.Add(fontItem);
				}
			}
			FontFamilyItem font = Fonts.FirstOrDefault((FontFamilyItem i) => i[0].FamilyName == _settings.FontFamily);
			if (font != null)
			{
				SelectedFont = font;
				return;
			}
			if (PDFFactory.Worker.GetFontServiceProvider().FontNameProvider.TryGetFontsForCurrentLocale(false, out var fontNames))
			{
				string[] array = fontNames;
				foreach (string fontName in array)
				{
					font = Fonts.FirstOrDefault((FontFamilyItem i) => string.Equals(i[0].PostscriptName, fontName, StringComparison.CurrentCultureIgnoreCase));
					if (font != null)
					{
						break;
					}
				}
			}
			else
			{
				font = Fonts.FirstOrDefault((FontFamilyItem i) => string.Equals(i[0].FamilyName, "Helvetica"));
			}
			SelectedFont = font;
		}

		/// <summary>
		/// Asks for the check-in message first, then copies the dialog into the settings and the
		/// preview items into the state model, and finishes with the ID-related part in
		/// SaveConfigUseDigitalId. It runs only from ValidatePage after the ID checks pass.
		/// </summary>
		private void OnPageSave()
		{
			CheckInToken = FilesViewModel.PromptForCheckInMessage();
			_settings.AddSignature = IsSignatureEnabled;
			// The seal is stored as a full path, or as an empty string while seals are off.
			_settings.SealPath = (IsSealEnabled ? System.IO.Path.Combine(_settings.SealLocation, SelectedSeal) : "");
			_settings.AddDate = IsDateEnabled;
			_settings.DateSize = _dateSize;
			_settings.DateFormat = SelectedDateFormat;
			_settings.FontFamily = SelectedFont[0].FamilyName;
			_settings.FontSize = float.Parse(SelectedFontSize);
			_settings.DateColor = DateColor.ToBBColor();
			_settings.AllowSealRecovery = AllowMarkupRecoverySeal;
			_settings.FlattenSeal = FlattenSeal;
			_settings.AllowMarkupRecoveryDate = AllowMarkupRecoveryDate;
			_settings.FlattenDate = FlattenDate;
			_stateModel.PreviewItems.Clear();
			_stateModel.PreviewItems.AddRange(PageSizes);
			SaveConfigUseDigitalId();
		}

		/// <summary>
		/// The first checks run only while the signature is on: the ID must exist, be selected and
		/// be logged in so it has a certificate, and a visible signature with Existing placement
		/// needs at least one chosen field. Certification also fails if any previewed page already
		/// holds a signed signature field. Each failure shows one alert and returns false.
		/// </summary>
		private bool ValidateUseDigitalID(DigitalSignatureDigitalIDType pIDType, DigitalIDManager.ADigitalID pDigitalID, bool pUseExistingSignature, bool pIsSignatureChecked, bool pIsSignatureEnabled)
		{
			if (pIsSignatureEnabled)
			{
				if (pDigitalID != null)
				{
					if (pDigitalID.Certificate == null)
					{
						DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseLogIn, AlertButtons.Ok, AlertIcons.Information);
						return false;
					}
				}
				else
				{
					// The application-wide ID manager's count chooses between asking the user to
					// create an ID and asking them to select one.
					if (Redline.Core.DigitalIDManager.Count == 0)
					{
						DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseCreateDigitalID, AlertButtons.Ok, AlertIcons.Information);
						return false;
					}
					DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseSelectDigitalID, AlertButtons.Ok, AlertIcons.Information);
					return false;
				}
				if (pIDType != DigitalSignatureDigitalIDType.CertifyInvisible && pUseExistingSignature && !pIsSignatureChecked)
				{
					DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseSelectExistingSignature, AlertButtons.Ok, AlertIcons.Information);
					return false;
				}
			}
			if (pIsSignatureEnabled && pIDType == DigitalSignatureDigitalIDType.CertifyInvisible)
			{
				bool hasSignedField = false;
				foreach (BatchSignPreviewItem item in _stateModel.PreviewItems)
				{
					foreach (Page page in item.Pages)
					{
						page.Annotations.Load(false, true);
						foreach (Annotation annotation in page.Annotations)
						{
							// The inner breaks stop scanning the current item's pages once a
							// signed field is found.
							if ((annotation as AnnotationWidget)?.FormField is AcroFormFieldSignature acroFormFieldSignature && acroFormFieldSignature.Signature != null)
							{
								hasSignedField = true;
								break;
							}
						}
						if (hasSignedField)
						{
							break;
						}
					}
				}
				if (hasSignedField)
				{
					DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrCannotCertifySignedDoc, AlertButtons.Ok, AlertIcons.Warning);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The file selector first confirms saving several modified files, and a refusal aborts. On
		/// success OnPageSave writes the dialog into the settings, so nothing is written before the
		/// ID checks pass.
		/// </summary>
		private bool ValidatePage()
		{
			if (!FilesViewModel.PromptForSaveMultipleFiles(KEY_SIGN_SEAL_MULTI_MOD_MSG))
			{
				return false;
			}
			bool isValid = ValidateUseDigitalID(SelectedSignatureType.Value, SelectedDigitalId, SelectedSignaturePlacement?.Value == DigitalSignaturePlacement.Existing, SelectedSignatureFields.Count > 0, IsSignatureEnabled);
			if (isValid)
			{
				OnPageSave();
			}
			return isValid;
		}

		/// <summary>
		/// Existing date placement needs at least one chosen date field while the date is on.
		/// </summary>
		private bool ValidateDate()
		{
			if (IsDateEnabled && SelectedDatePlacement.Value == DigitalSignaturePlacement.Existing && SelectedDateFields.Count == 0)
			{
				DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseSelectExistingDateField, AlertButtons.Ok, AlertIcons.Information);
				return false;
			}
			return true;
		}

		/// <summary>
		/// A visible signature is saved as DigitalSignature; certification maps each
		/// permitted-changes value to its DocMDP type. The selected ID goes to the state model even
		/// when null, but the saved thumbprint changes only for a non-null ID. The appearance is
		/// saved only while appearances are enabled, so certification keeps the earlier one.
		/// </summary>
		private void SaveConfigUseDigitalId()
		{
			_settings.DigitalIDType = SelectedSignatureType.Value;
			if (SelectedSignatureType.Value == DigitalSignatureDigitalIDType.DigitalSignature)
			{
				_settings.DigitalSignatureType = DigitalSignatureType.DigitalSignature;
			}
			else
			{
				switch (SelectedPermittedChanges.Value)
				{
				case DigitalSignaturePermittedChanges.NoChanges:
					_settings.DigitalSignatureType = DigitalSignatureType.CertDocMDPNoChangesAllowed;
					break;
				case DigitalSignaturePermittedChanges.FormsSignatures:
					_settings.DigitalSignatureType = DigitalSignatureType.CertDocMDPFillFormFields;
					break;
				case DigitalSignaturePermittedChanges.MarkupsFormsSignatures:
					_settings.DigitalSignatureType = DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup;
					break;
				}
			}
			_stateModel.DigitalID = SelectedDigitalId;
			if (_stateModel.DigitalID != null)
			{
				_settings.DigitalID = _stateModel.DigitalID.Thumbprint;
			}
			_settings.Reason = SelectedReason;
			_settings.Location = Location;
			_settings.ContactInfo = ContactInfo;
			if (IsSignatureAppearancesEnabled)
			{
				_stateModel.SignatureAppearance = SelectedSignatureAppearance;
				_settings.Appearance = SelectedSignatureAppearance.Title;
			}
			_settings.SignatureSize = _signatureSize;
			_settings.SealSize = _sealSize;
			_settings.SignaturePlacement = SelectedSignaturePlacement.Value;
			// The state model receives this same collection instance, not a copy of it.
			_stateModel.ExistingSignatureFields = SelectedSignatureFields;
			_settings.DatePlacement = SelectedDatePlacement.Value;
			_settings.ExistingDateFields = SelectedDateFields.ToList();
		}

		#region Event Handlers

		/// <summary>
		/// After a successful login the password field is locked and the preview is redrawn, now
		/// with the ID's certificate.
		/// </summary>
		private void LogIn()
		{
			if (LogInToDigitalID(SelectedDigitalId, Password))
			{
				UpdatePassword(SelectedDigitalId);
				UpdateSignaturePreview();
			}
		}

		/// <summary>
		/// Only PFX IDs can log in here; any other non-null ID returns false without an alert.
		/// </summary>
		private bool LogInToDigitalID(DigitalIDManager.ADigitalID pDigitalID, string pPassword)
		{
			bool result = false;
			if (pDigitalID == null)
			{
				DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrPleaseSelectDigitalID, AlertButtons.Ok, AlertIcons.Information);
			}
			else if (pDigitalID is DigitalIDManager.DigitalIDPFX digitalIDPFX)
			{
				if (digitalIDPFX.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
				{
					DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrDigitalIDUnavailable, AlertButtons.Ok, AlertIcons.Warning);
				}
				else if (!digitalIDPFX.Login(pPassword))
				{
					DialogService.ShowAlert(Title, CoreLoc.Translated.StrIncorrectPassword, AlertButtons.Ok, AlertIcons.Information);
				}
				else
				{
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// When no certificate is loaded yet, the ID is treated as PFX and logged in with no parent
		/// window before the standard certificate dialog is shown; a failed login returns silently.
		/// </summary>
		private void ViewDigitalId()
		{
			DigitalIDManager.ADigitalID selectedDigitalId = SelectedDigitalId;
			if (selectedDigitalId == null)
			{
				return;
			}
			if (selectedDigitalId.Certificate == null)
			{
				DigitalIDManager.DigitalIDPFX digitalIDPFX = selectedDigitalId as DigitalIDManager.DigitalIDPFX;
				if (digitalIDPFX.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable)
				{
					DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrDigitalIDUnavailable, AlertButtons.Ok, AlertIcons.Warning);
					return;
				}
				IWin32Window parent = null;
				if (digitalIDPFX.Login(parent))
				{
					// Marks the ID as logged in the same way UpdatePassword does for a logged-in
					// PFX ID.
					Password = "dummy";
					PasswordEnabled = false;
				}
				else
				{
					return;
				}
			}
			X509Certificate2UI.DisplayCertificate(selectedDigitalId.Certificate);
		}

		/// <summary>
		/// On OK the edited appearance replaces the old one at the same index of the view list,
		/// keeping the order, and is then selected; the ID's own list is not changed here.
		/// </summary>
		private void EditAppearance()
		{
			if (SelectedSignatureAppearance != null)
			{
				DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance();
				dialogSignatureAppearance.SetIDAndAppearance(SelectedDigitalId, SelectedSignatureAppearance);
				if (dialogSignatureAppearance.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					int index = SignatureAppearances.IndexOf(SelectedSignatureAppearance);
					SignatureAppearances.RemoveAt(index);
					SignatureAppearances.Insert(index, dialogSignatureAppearance.Appearance);
					SelectedSignatureAppearance = dialogSignatureAppearance.Appearance;
				}
			}
		}

		/// <summary>
		/// On OK the object that was passed to the dialog, not the dialog's Appearance property, is
		/// added to both the ID and the view list.
		/// </summary>
		private void NewAppearance()
		{
			SignatureAppearance signatureAppearance = new SignatureAppearance();
			DialogSignatureAppearance dialogSignatureAppearance = new DialogSignatureAppearance();
			dialogSignatureAppearance.SetIDAndAppearance(SelectedDigitalId, signatureAppearance);
			if (dialogSignatureAppearance.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				SelectedDigitalId.Appearances.Add(signatureAppearance);
				SignatureAppearances.Add(signatureAppearance);
				SelectedSignatureAppearance = signatureAppearance;
			}
		}

		/// <summary>
		/// Uses the application-wide manager's add flow; on success the ID is added and selected,
		/// and for the first ID CheckDocumentPermissions re-derives placement availability for the
		/// shown page.
		/// </summary>
		private void NewDigitalId()
		{
			DigitalIDManager.ADigitalID pDigitalId;
			Redline.Core.DigitalIDManager.TryProcessAdd(null, out pDigitalId);
			if (pDigitalId != null)
			{
				DigitalIDs.Add(pDigitalId);
				SelectedDigitalId = pDigitalId;
				IsSignatureAppearancesEnabled = true;
				if (DigitalIDs.Count == 1)
				{
					CheckDocumentPermissions();
				}
			}
		}

		/// <summary>
		/// The previewer imports seal files, given SealLocation; new names not already listed are
		/// added in one range, and the first imported file is selected. The result tells
		/// IsSealEnabled whether enabling may proceed.
		/// </summary>
		private bool ImportSeals()
		{
			List<string> source = Previewer.ImportSeal(_settings.SealLocation);
			if (source.Count > 0)
			{
				List<string> list = new List<string>();
				foreach (string item in source)
				{
					string fileName = System.IO.Path.GetFileName(item);
					if (Seals.IndexOf(fileName) < 0)
					{
						list.Add(fileName);
					}
				}
				Seals.AddRange(list);
				SelectedSeal = System.IO.Path.GetFileName(source[0]);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Stops at the first page; the new index redraws through the SelectedPageIndex setter.
		/// </summary>
		private void SelectPrevPage()
		{
			if (SelectedPageIndex > 0)
			{
				SelectedPageIndex--;
			}
		}

		/// <summary>
		/// Stops at the last page; the new index redraws through the SelectedPageIndex setter.
		/// </summary>
		private void SelectNextPage()
		{
			if (SelectedPageIndex < Pages.Count - 1)
			{
				SelectedPageIndex++;
			}
		}

		private void OnResize()
		{
			Previewer?.Invalidate();
		}

		#endregion

		#region Helpers

		/// <summary>
		/// A logged-in PFX ID shows fixed text and a locked field; a PFX ID not logged in shows an
		/// empty, editable field; any other ID, null, or a forced disable shows an empty, locked
		/// field.
		/// </summary>
		private void UpdatePassword(DigitalIDManager.ADigitalID pId, bool pForceDisable = false)
		{
			if (!pForceDisable && pId is DigitalIDManager.DigitalIDPFX digitalIDPFX)
			{
				if (digitalIDPFX.Status == DigitalIDManager.DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn)
				{
					Password = "dummy";
					PasswordEnabled = false;
				}
				else
				{
					Password = string.Empty;
					PasswordEnabled = true;
				}
			}
			else
			{
				Password = string.Empty;
				PasswordEnabled = false;
			}
		}

		/// <summary>
		/// Draws the shown page of the current item: permission checks may first force Manual
		/// placement, then the bitmap and seal position are set, and the signature and date are
		/// either locked to fields or placed at the stored positions. For 3 pages at index 2, Prev
		/// is enabled and Next disabled.
		/// </summary>
		private void UpdatePreview()
		{
			if (_currentPreviewItem != null)
			{
				Page page = _currentPreviewItem.Pages[SelectedPageIndex];
				CheckDocumentPermissions();
				Previewer.SetPreviewBitmap(page);
				Previewer.SetSealControlPosition((BBPointF)_currentPreviewItem.SealPos);
				if (SelectedSignaturePlacement?.Value == DigitalSignaturePlacement.Existing)
				{
					Previewer.LockSignatureToExisting(page, SelectedSignatureFields);
				}
				else
				{
					Previewer.SetSignatureControlPosition((BBPointF)_currentPreviewItem.SignaturePos);
				}
				if (SelectedDatePlacement.Value == DigitalSignaturePlacement.Existing)
				{
					Previewer.LockDateToExisting(page, SelectedDateFields);
				}
				else
				{
					Previewer.SetDateControlPosition((BBPointF)_currentPreviewItem.DatePos);
				}
				PrevPageEnabled = SelectedPageIndex != 0;
				NextPageEnabled = SelectedPageIndex != Pages.Count - 1;
			}
		}

		/// <summary>
		/// The control is frozen under Manual placement, or under Existing once fields are chosen.
		/// When the appearance crops the box, the control moves by half the difference to stay
		/// centred: 200×100 cropped to 160×80 moves it by (20, 10). Existing placement is then
		/// relocked to the chosen fields.
		/// </summary>
		private void UpdateSignaturePreview()
		{
			X509Certificate2 certificate = SelectedDigitalId?.Certificate;
			if (!IsSignatureAppearancesEnabled || SelectedSignatureAppearance == null || !IsSignatureEnabled)
			{
				Previewer.ClearSignatureAppearance();
				return;
			}
			bool isControlFrozen = SelectedSignaturePlacement?.Value == DigitalSignaturePlacement.Manual || (SelectedSignaturePlacement?.Value == DigitalSignaturePlacement.Existing && SelectedSignatureFields.Count > 0);
			BBSize bBSize = SelectedSignatureAppearance.CropSize(_signatureSize);
			if (bBSize != _signatureSize)
			{
				Previewer.AdjustSignatureControlPosition(new BBPointF((_signatureSize.Width - bBSize.Width) / 2f, (_signatureSize.Height - bBSize.Height) / 2f));
			}
			Previewer.SetSignatureAppearance(SelectedSignatureAppearance, bBSize, certificate, ContactInfo, Location, SelectedReason, isControlFrozen);
			if (SelectedSignaturePlacement?.Value == DigitalSignaturePlacement.Existing && _currentPreviewItem != null)
			{
				Previewer.LockSignatureToExisting(_currentPreviewItem.Pages[SelectedPageIndex], SelectedSignatureFields);
			}
		}

		/// <summary>
		/// Sends the date values stored in the settings, not the dialog's current selections, to
		/// the preview.
		/// </summary>
		private void UpdateDatePreview()
		{
			Previewer.SetDate(_settings.DateFormat, _settings.FontFamily, _settings.DateColor, _settings.FontSize);
		}

		/// <summary>
		/// While seals are on, loads the file from SealLocation into the preview; on failure it
		/// alerts by cause, drops a missing file from the list, and falls back to the first
		/// remaining seal, which re-enters through the SelectedSeal setter. If the first seal is
		/// the one that failed, the setter sees no change and no retry happens; with no seals left,
		/// seals are turned off.
		/// </summary>
		private void TryLoadSelectedSeal()
		{
			if (IsSealEnabled)
			{
				string path = System.IO.Path.Combine(_settings.SealLocation, SelectedSeal);
				if (Previewer.LoadStamp(path, out var result))
				{
					Previewer.Invalidate();
				}
				else
				{
					string message = null;
					switch (result)
					{
					case DocumentOpenResultEnu.FileNotFound:
						Seals.Remove(SelectedSeal);
						message = string.Format(CoreLoc.Translated.ErrMsgOpenStampFileNotFound, SelectedSeal);
						break;
					case DocumentOpenResultEnu.PasswordFailure:
						message = string.Format(CoreLoc.Translated.ErrMsgOpenStampPasswordFailure, SelectedSeal);
						break;
					case DocumentOpenResultEnu.FileLocked:
					case DocumentOpenResultEnu.TemporaryWritingProtectionFailed:
						message = string.Format(CoreLoc.Translated.ErrMsgOpenStampFileLocked, SelectedSeal);
						break;
					}
					if (message != null)
					{
						DialogService.ShowAlert(Title, message, AlertButtons.Ok, AlertIcons.Error);
					}
					if (Seals.Count > 0)
					{
						SelectedSeal = Seals[0];
					}
					else
					{
						// Turning seals off first means the following null assignment does not
						// build a path from a null name.
						IsSealEnabled = false;
						SelectedSeal = null;
					}
				}
				FlattenSealEnabled = true;
			}
			else
			{
				Previewer.HideStamp();
				FlattenSealEnabled = false;
			}
		}

		/// <summary>
		/// The same call receives a format string, a font face or an int size from the date
		/// setters.
		/// </summary>
		private void SetDatePreviewerValue(object pData)
		{
			Previewer.SetDateValue(pData);
		}

		/// <summary>
		/// Collects unsigned signature fields across every page of every preview item, keyed by
		/// full name. A name present on pages 1 and 3 gives one entry with both pages, and two
		/// widgets of one field on the same page add that page twice.
		/// </summary>
		private Dictionary<string, List<Page>> GetExistingSignatures()
		{
			Dictionary<string, List<Page>> dictionary = new Dictionary<string, List<Page>>();
			foreach (BatchSignPreviewItem previewItem in _stateModel.PreviewItems)
			{
				foreach (Page page in previewItem.Pages)
				{
					page.Annotations.Load(false, true);
					foreach (Annotation annotation in page.Annotations)
					{
						if ((annotation as AnnotationWidget)?.FormField is AcroFormFieldSignature acroFormFieldSignature && acroFormFieldSignature.Signature == null)
						{
							if (!dictionary.ContainsKey(acroFormFieldSignature.NameFull))
							{
								dictionary.Add(acroFormFieldSignature.NameFull, new List<Page>());
							}
							dictionary[acroFormFieldSignature.NameFull].Add(page);
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Collects the names of empty text fields with a date format, each once, in first-seen
		/// order.
		/// </summary>
		private List<string> GetExistingDateFields()
		{
			List<string> list = new List<string>();
			foreach (BatchSignPreviewItem previewItem in _stateModel.PreviewItems)
			{
				foreach (Page page in previewItem.Pages)
				{
					page.Annotations.Load(false, true);
					foreach (Annotation annotation in page.Annotations)
					{
						if ((annotation as AnnotationWidget)?.FormField is AcroFormFieldText acroFormFieldText && acroFormFieldText.GetFormatCategory() == AcroFormField.FormatCategory.Date && acroFormFieldText.Value == null && !list.Contains(acroFormFieldText.NameFull))
						{
							list.Add(acroFormFieldText.NameFull);
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// If the page allows existing fields, signature placement stays enabled for visible
		/// signatures when fields exist and is otherwise forced to Manual and disabled; date
		/// placement is enabled when date fields exist and is otherwise forced to Manual. Otherwise
		/// both are disabled and set to Manual when manual placement is allowed; if it is not,
		/// signature and date are switched off.
		/// </summary>
		private void CheckDocumentPermissions()
		{
			Page page = _currentPreviewItem.Pages[SelectedPageIndex];
			if (AllowsExisting(page))
			{
				if (SignatureFields.Count > 0 && SelectedSignatureType.Value != DigitalSignatureDigitalIDType.CertifyInvisible)
				{
					IsSignaturePlacementEnabled = true;
				}
				else
				{
					SelectedSignaturePlacement = SignaturePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
					IsSignaturePlacementEnabled = false;
				}
				if (DateFields.Count > 0)
				{
					IsDatePlacementEnabled = true;
					return;
				}
				SelectedDatePlacement = DatePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
				IsDatePlacementEnabled = false;
			}
			else
			{
				IsSignaturePlacementEnabled = false;
				IsDatePlacementEnabled = false;
				if (AllowsManual(page))
				{
					SelectedSignaturePlacement = SignaturePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
					SelectedDatePlacement = DatePlacements.FirstOrDefault((DropDownItem<DigitalSignaturePlacement> i) => i.Value == DigitalSignaturePlacement.Manual);
				}
				else
				{
					IsSignatureEnabled = false;
					IsDateEnabled = false;
				}
			}
		}

		/// <summary>
		/// True only when every page of the current item allows manual placement; an item with no
		/// pages gives true.
		/// </summary>
		private bool AllPagesAllowManual()
		{
			foreach (Page page in _currentPreviewItem.Pages)
			{
				if (!AllowsManual(page))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Allowed when the security flags permit adding signature fields; otherwise only for a
		/// certified document that allows form filling and markup. A restricted document without
		/// certification is refused.
		/// </summary>
		private bool AllowsManual(Page pPage)
		{
			bool allowed = true;
			if (!pPage.Document.DocSecurityFlags.CanAddSignatureFields)
			{
				if (pPage.Document.DocCatalog.PermsDocMDP != null && pPage.Document.DocCatalog.PermsDocMDP.IsCertification)
				{
					if (pPage.Document.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
					{
						allowed = false;
					}
				}
				else
				{
					allowed = false;
				}
			}
			return allowed;
		}

		/// <summary>
		/// True only when every page of the current item allows existing-field placement.
		/// </summary>
		private bool AllPagesAllowExisting()
		{
			foreach (Page page in _currentPreviewItem.Pages)
			{
				if (!AllowsExisting(page))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Same rule as AllowsManual, but a certification that allows only form filling is accepted
		/// as well, so a page can allow existing fields while refusing manual placement.
		/// </summary>
		private bool AllowsExisting(Page pPage)
		{
			bool allowed = true;
			if (!pPage.Document.DocSecurityFlags.CanAddSignatureFields)
			{
				if (pPage.Document.DocCatalog.PermsDocMDP != null && pPage.Document.DocCatalog.PermsDocMDP.IsCertification)
				{
					if (pPage.Document.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFields && pPage.Document.DocCatalog.PermsDocMDP.DigitalSignatureType != DradeZa.Forms.Signature.DigitalSignatureType.CertDocMDPFillFormFieldsAndMarkup)
					{
						allowed = false;
					}
				}
				else
				{
					allowed = false;
				}
			}
			return allowed;
		}

		/// <summary>
		/// Dragged positions are stored on the current preview item, so each item keeps its own
		/// signature, seal and date positions.
		/// </summary>
		private void BatchSignPreviewer_OnControlPosChanged(object pControl, BBPoint pPosition)
		{
			if (pControl is BatchSignPreviewControlSignature)
			{
				_currentPreviewItem.SignaturePos = pPosition;
			}
			else if (pControl is BatchSignPreviewControlSeal)
			{
				_currentPreviewItem.SealPos = pPosition;
			}
			else if (pControl is BatchSignPreviewControlDate)
			{
				_currentPreviewItem.DatePos = pPosition;
			}
		}

		/// <summary>
		/// Sizes are kept in shared fields rather than per item, so a resize applies to every
		/// preview item.
		/// </summary>
		private void BatchSignPreviewer_OnControlSizeUpdate(object pControl, BBSize pSize)
		{
			if (pControl is BatchSignPreviewControlSignature)
			{
				_signatureSize = pSize;
			}
			else if (pControl is BatchSignPreviewControlSeal)
			{
				_sealSize = pSize;
			}
			else if (pControl is BatchSignPreviewControlDate)
			{
				_dateSize = pSize;
			}
		}

		#endregion

	}
}
