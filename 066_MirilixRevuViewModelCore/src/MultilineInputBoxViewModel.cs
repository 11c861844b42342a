/*
 * Backs a dialog that asks for multi-line text. The text and its optional character limit are
 * handed to a CharacterLimitedMessageViewModel, and OK is allowed only while the text is within
 * that limit. The constructor subscribes to the child's property changes, so a change of
 * IsOverLimit makes OkCommand re-query whether it can run.
 */
using System.ComponentModel;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core
{
	public class MultilineInputBoxViewModel : WindowViewModel
	{
		#region Constructors

		public MultilineInputBoxViewModel(string pTitle = "", string pStatement = "", string pSubHeader = "",
			string pWatermarkNote = "", string pOkText = null, bool pShowCancel = true, int? pLimit = null)
		{
			Title = pTitle;
			Statement = pStatement;
			SubHeader = pSubHeader;
			// A null OK caption falls back to the translated OK text; an empty string is kept as
			// given.
			OkText = pOkText ?? CoreLoc.Translated.StrOK1;
			ShowCancel = pShowCancel;
            CharLimitedVM = new CharacterLimitedMessageViewModel(pLimit, pWatermarkNote, true);
			CharLimitedVM.PropertyChanged += CharLimitedVM_PropertyChanged;
		}
		
		#endregion Constructors

		#region Inherited Properties

		public override string Title { get; }

		#endregion
		
		#region Public Properties

		public CharacterLimitedMessageViewModel CharLimitedVM { get; }

		public string Statement { get; }

		public string SubHeader { get; }

		public string OkText { get; }

		public bool ShowCancel { get; }

		#endregion
		
		#region Event Listeners
		
		private void CharLimitedVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(CharLimitedVM.IsOverLimit))
			{
				OkCommand.RaiseCanExecuteChanged();
			}
		}

		#endregion

		#region Overrides

		protected override bool OnOkCanExecute(object arg)
		{
            // OK stays enabled whenever limiting is off, whatever the over-limit flag says.
            return !CharLimitedVM.IsCharacterLimiting || !CharLimitedVM.IsOverLimit;
		}

		#endregion
	}
}
