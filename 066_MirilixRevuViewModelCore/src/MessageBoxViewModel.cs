/*
 * Holds the content, buttons and outcome of a modal message box. Each public constructor ends in
 * one of two body constructors. One builds buttons from caption strings; the other builds them
 * from BBDialogResult values and gives each a localized caption. Both pick a body icon and reset
 * the do-not-show-again and result state. A button click goes through ClickCommand, which records
 * the button's position and caption and asks the window to close with that button's result.
 * Callers read ResultIndex, ResultText and IsDoNotShowAgainChecked once the dialog has closed.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using MessageBoxButtonViewModel = Mirilix.Plugins.UI.MessageBoxButtonViewModel;

namespace Mirilix.Revu.ViewModel.Core
{
	public class MessageBoxViewModel : WindowViewModel
	{
		private IBBCommand _clickCommand;

		/// <summary>
		/// Turns the AlertButtons choice into an array of dialog results and chains to the
		/// result-array constructor with no header.
		/// </summary>
		public MessageBoxViewModel(string pTitle = null, string pMessage = null,
			AlertButtons pButtons = AlertButtons.Ok,
			AlertIcons pIcon = AlertIcons.Information, bool pIsDoNotShowAgainVisible = false,
			string pCustomIconPath = null,
			BBDialogResult pDefaultResult = BBDialogResult.OK)
			: this(pTitle, null, pMessage, pIcon, pIsDoNotShowAgainVisible,
				pButtons.ToDialogResults(), pCustomIconPath, pDefaultResult)
		{
		}

		public MessageBoxViewModel(string pTitle = null, string pMessageHeader = null, string pMessage = null,
			AlertButtons pButtons = AlertButtons.Ok,
			AlertIcons pIcon = AlertIcons.Information, bool pIsDoNotShowAgainVisible = false,
			string pCustomIconPath = null,
			BBDialogResult pDefaultResult = BBDialogResult.OK)
			: this(pTitle, pMessageHeader, pMessage, pIcon, pIsDoNotShowAgainVisible,
				pButtons.ToDialogResults(), pCustomIconPath, pDefaultResult)
		{
		}

		/// <summary>
		/// Caption-based variant without a header; it chains to the caption-array constructor.
		/// </summary>
		public MessageBoxViewModel(string pTitle = null, string pMessage = null,
			AlertIcons pAlertType = AlertIcons.None, bool pIsDoNotShowAgainVisible = false, string[] pButtonText = null,
			string pCustomIconPath = null, string pDefaultResultText = null)
			: this(pTitle, null, pMessage, pAlertType, pIsDoNotShowAgainVisible, pButtonText, pCustomIconPath,
				pDefaultResultText)
		{
		}
		
		/// <summary>
		/// Buttons built from captions carry BBDialogResult.None, so callers tell them apart
		/// through ResultIndex or ResultText rather than through the close result.
		/// </summary>
		public MessageBoxViewModel(string pTitle = null, string pMessageHeader = null, string pMessage = null,
			AlertIcons pAlertType = AlertIcons.None, bool pIsDoNotShowAgainVisible = false, string[] pButtonText = null,
			string pCustomIconPath = null, string pDefaultResultText = null)
		{
			Title = pTitle;
			MessageHeader = pMessageHeader;
			Message = pMessage;
			Buttons = CreateButtons(pButtonText, pDefaultResultText);
			AlertType = pAlertType;
			// A custom icon path wins; otherwise the path follows the alert type, and None gives
			// no icon.
			BodyIcon = pCustomIconPath ?? GetDefaultAlertIconPath(pAlertType);
			IsDoNotShowAgainVisible = pIsDoNotShowAgainVisible;
			IsDoNotShowAgainChecked = false;
			DoNotShowAgainText = CoreLoc.Translated.StrDoNotShowThisMessageAgain;
			DialogWidth = DEFAULT_DIALOG_WIDTH;
			// -1 and null mean no button has been clicked; only OnClickExecute changes them.
			ResultIndex = -1;
			ResultText = null;
		}

		public MessageBoxViewModel(string pTitle = null, string pMessageHeader = null, string pMessage = null,
			AlertIcons pAlertType = AlertIcons.None, bool pIsDoNotShowAgainVisible = false,
			BBDialogResult[] pButtonResults = null, string pCustomIconPath = null,
			BBDialogResult pDefaultResult = BBDialogResult.OK)
		{
			Title = pTitle;
			MessageHeader = pMessageHeader;
			Message = pMessage;
			// Each button whose result equals pDefaultResult is marked default. With the default
			// of OK and a list that lacks OK, no button is marked.
			Buttons = CreateButtons(pButtonResults, pDefaultResult);
			AlertType = pAlertType;
			BodyIcon = pCustomIconPath ?? GetDefaultAlertIconPath(pAlertType);
			IsDoNotShowAgainVisible = pIsDoNotShowAgainVisible;
			IsDoNotShowAgainChecked = false;
			DoNotShowAgainText = CoreLoc.Translated.StrDoNotShowThisMessageAgain;
			DialogWidth = DEFAULT_DIALOG_WIDTH;
			ResultIndex = -1;
			ResultText = null;
		}
		
		#region Icons

		/// <summary>
		/// Question and OrangeQuestion share one image; None and any unlisted value return null.
		/// </summary>
		private string GetDefaultAlertIconPath(AlertIcons pIconType)
		{
			switch (pIconType)
			{
				case AlertIcons.Information:
					return CoreLoc.Const.StrAlertInformationImage;
				case AlertIcons.Warning:
					return CoreLoc.Const.StrAlertWarningImage;
				case AlertIcons.Error:
					return CoreLoc.Const.StrAlertErrorImage;
				case AlertIcons.Question:
				case AlertIcons.OrangeQuestion:
					return CoreLoc.Const.StrAlertQuestionImage;
				default:
					return null;
			}
		}

		#endregion

		#region Properties

		private const int DEFAULT_DIALOG_WIDTH = 420;

		public override string Title { get; }

		public string MessageHeader { get; }

		public string Message { get; }

		public List<MessageBoxButtonViewModel> Buttons { get; }

		public string BodyIcon { get; }

		public AlertIcons AlertType { get; }

		public bool IsDoNotShowAgainVisible { get; }

		public bool IsDoNotShowAgainChecked { get; set; }

		public string DoNotShowAgainText { get; set; }

		public int DialogWidth { get; set; }

		public int ResultIndex { get; private set; }

		public string ResultText { get; private set; }

		#endregion

		#region Commands

		public IBBCommand ClickCommand
		{
			get
			{
				// Built on first access and cached, so bindings always see the same command
				// instance.
				return _clickCommand ?? (_clickCommand = new RelayCommand<object>(OnClickExecute));
			}
		}

		/// <summary>
		/// Arguments that are not button view models are ignored. IndexOf gives the button's
		/// position in Buttons, e.g. 1 for No in Yes, No, or -1 if the object is not in the list.
		/// Both results are stored before RequestClose is called.
		/// </summary>
		protected void OnClickExecute(object arg)
		{
			var vm = arg as MessageBoxButtonViewModel;
			if (vm != null)
			{
				ResultIndex = Buttons.IndexOf(vm);
				ResultText = vm.Text;
				RequestClose(vm.Result);
			}
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Each caption becomes a button with result None. Every caption equal to
		/// pDefaultButtonText is marked default, so repeated copies of it are all marked. Null
		/// input gives an empty list.
		/// </summary>
		protected List<MessageBoxButtonViewModel> CreateButtons(IEnumerable<string> pText, 
			string pDefaultButtonText)
		{
			
			if(pText != null)
			{
				return new List<MessageBoxButtonViewModel>(
						pText.Select(s => new MessageBoxButtonViewModel(s, BBDialogResult.None,
							s == pDefaultButtonText)));
			}
			return new List<MessageBoxButtonViewModel>();
		}

		/// <summary>
		/// Null input gives an empty list rather than null, so Buttons is never null.
		/// </summary>
		protected List<MessageBoxButtonViewModel> CreateButtons(IEnumerable<BBDialogResult> pResult,
			BBDialogResult pDefaultResult)
		{
			if (pResult != null)
			{
				return new List<MessageBoxButtonViewModel>(
						pResult.Select(r => new MessageBoxButtonViewModel(r.ToLocalizedString(), r, 
							r == pDefaultResult)));
			}
			return new List<MessageBoxButtonViewModel>();
		}
		
		#endregion
	}
}
