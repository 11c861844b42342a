using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.Measurements.Captions
{
	/// <summary>
	/// One caption type offered for the selected measurements. It is selected while every markup
	/// shows that caption; selecting it adds the type to each markup's caption types (clearing it
	/// removes it) as one undo step. It follows the markups, so a change made elsewhere shows here.
	/// </summary>
	public class CaptionOption : ViewModel, ICaptionOption
	{
		private readonly IBatchDataManager _batchManager;
		private readonly IDocumentModel _document;

		public CaptionOption(MeasurementTypesEnu pKey, string pTitle, List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument)
		{
			Key = pKey;
			Title = pTitle;
			Captionables = pCaptionables;
			_batchManager = pBatchManager;
			_document = pDocument;

			foreach (var captionable in Captionables)
			{
				captionable.PropertyChanged += OnCaptionablePropertyChanged;
			}
		}

		public MeasurementTypesEnu Key { get; }

		public string Title { get; }

		protected List<ICaptionable> Captionables { get; }

		public virtual bool Selected
		{
			get => Captionables.Count > 0 && Captionables.All(captionable => (captionable.CaptionTypes & Key) != 0);
			set => SetCaptionType(Key, value);
		}

		public virtual bool Enabled => true;

		/// <summary>
		/// Adds or removes the caption type on every markup that does not already agree, in one
		/// batch, then tells the view that the options changed.
		/// </summary>
		protected void SetCaptionType(MeasurementTypesEnu pType, bool pShow)
		{
			var changing = Captionables.Where(captionable => ((captionable.CaptionTypes & pType) != 0) != pShow).ToList();
			if (changing.Count == 0)
			{
				return;
			}

			_batchManager.Begin(_document, CoreLoc.Translated.StrEditMarkups);
			try
			{
				foreach (var captionable in changing)
				{
					captionable.CaptionTypes = pShow ? captionable.CaptionTypes | pType : captionable.CaptionTypes & ~pType;
				}
			}
			catch
			{
				_batchManager.Cancel(_document);
				RaiseOptionChanged();
				throw;
			}
			_batchManager.End(_document);
			RaiseOptionChanged();
		}

		/// <summary>
		/// Shows the slope caption when a markup has a slope, as the length caption of a sloped
		/// measurement goes with its slope.
		/// </summary>
		protected void SelectSlopeCaptionOption()
		{
			if (HasSlopeValue())
			{
				SetCaptionType(MeasurementTypesEnu.Slope, true);
			}
		}

		protected bool LengthOptionSelected()
		{
			return Captionables.Count > 0 && Captionables.All(captionable => (captionable.CaptionTypes & MeasurementTypesEnu.Length) != 0);
		}

		protected bool HasSlopeValue()
		{
			return Captionables.OfType<ISupportsSlope>().Any(captionable => captionable.Slope != 0);
		}

		protected bool HasRiseDropValue()
		{
			return Captionables.OfType<ISupportsRiseDrop>().Any(captionable => captionable.RiseDrop != 0);
		}

		protected bool HasDepthValue()
		{
			return Captionables.OfType<ISupportsDepth>().Any(captionable => captionable.Depth != 0);
		}

		public bool Equals(ICaptionOption pOther)
		{
			return pOther != null && pOther.Key == Key;
		}

		public override bool Equals(object pOther)
		{
			return Equals(pOther as ICaptionOption);
		}

		public override int GetHashCode()
		{
			return Key.GetHashCode();
		}

		public void Dispose()
		{
			foreach (var captionable in Captionables)
			{
				captionable.PropertyChanged -= OnCaptionablePropertyChanged;
			}
		}

		private void OnCaptionablePropertyChanged(object pSender, PropertyChangedEventArgs pArgs)
		{
			RaiseOptionChanged();
		}

		private void RaiseOptionChanged()
		{
			RaisePropertyChanged(nameof(Selected));
			RaisePropertyChanged(nameof(Enabled));
		}
	}

	public class AreaCaptionOption : CaptionOption
	{
		public AreaCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Area, CoreLoc.Translated.StrArea, pCaptionables, pBatchManager, pDocument) { }

		/// <summary>
		/// The area caption and the slope caption exclude each other: area cannot be chosen while
		/// a markup shows its slope.
		/// </summary>
		public override bool Enabled
		{
			get
			{
				return !Captionables.Any(captionable => (captionable.CaptionTypes & MeasurementTypesEnu.Slope) != 0);
			}
		}
	}
}
