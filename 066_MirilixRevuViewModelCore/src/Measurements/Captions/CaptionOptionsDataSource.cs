/*
 * Collects the caption options offered for one or more selected captionable items. The constructor
 * accepts only a non-empty set whose items share one runtime type. It walks every
 * MeasurementTypesEnu value, builds an option for each type the first item supports, and sorts the
 * options by SupportedMeasurementTypesHelper's sort index. The subclasses override Enabled or
 * Selected by combining base-class checks such as HasSlopeValue and LengthOptionSelected, so the
 * options constrain one another. Dispose disposes every built option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.Measurements.Captions
{
	public class CaptionOptionsDataSource : IDisposable
	{
		private readonly IBatchDataManager _batchManager;
		private readonly IDocumentModel _document;

		/// <summary>
		/// Wraps a single item in a one-element list, so it follows the same path as a
		/// multi-selection.
		/// </summary>
		public CaptionOptionsDataSource(ICaptionable pCaptionable, IBatchDataManager pBatchManager, IDocumentModel pDocument) : this(new List<ICaptionable> { pCaptionable }, pBatchManager, pDocument) { }

		public CaptionOptionsDataSource(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument)
		{
			_batchManager = pBatchManager;
			_document = pDocument;
			var currentOptions = new List<ICaptionOption>();
			// Require a body of captionables and that they are the same type. Used for multi-selection scenarios in things like props for markup
			if (pCaptionables.Count <= 0 || !pCaptionables.All(captionable => captionable.GetType() == pCaptionables.First().GetType()))
			{
				// An empty list or a mix of runtime types yields an empty, non-null option list,
				// so CaptionOptions and Dispose still work.
				CaptionOptions = currentOptions;
				return;
			}

			// The above checks guarantee that all captionables are the same, so we can just use the first to query for caption types in common
			var firstCaption = pCaptionables.First();
			// Only values whose bits overlap SupportedCaptionTypes go on, so a zero value never
			// builds an option. For example, if the first item supports only Area and Length, just
			// those two iterations call BuildCaptionOption.
			foreach (var measType in Enum.GetValues(typeof(MeasurementTypesEnu)).Cast<MeasurementTypesEnu>())
			{
				if ((firstCaption.SupportedCaptionTypes & measType) != 0)
				{
					// BuildCaptionOption returns null for types it does not list; a supported
					// flag without a case here is not offered.
					var option = BuildCaptionOption(pCaptionables, measType);
					if (option != null)
					{
						currentOptions.Add(option);
					}
				}
			}

			// Order the options in the predefined order
			currentOptions.Sort(CompareOptions);

			CaptionOptions = currentOptions;
		}

        public void Dispose()
        {
			foreach (var option in CaptionOptions)
            {
				option.Dispose();
            }
        }

        private int CompareOptions(ICaptionOption first, ICaptionOption second)
		{
			// Subtracting the sort indexes gives the sign that List.Sort needs: indexes 2 and 5
			// give -3, which places the first option earlier. List.Sort is not stable, so options
			// with equal indexes may come out in either order.
			return SupportedMeasurementTypesHelper.GetTypesSortIndex(first.Key) - SupportedMeasurementTypesHelper.GetTypesSortIndex(second.Key);
		}

		public IEnumerable<ICaptionOption> CaptionOptions { get; }
		/// <summary>
		/// Types with no cross-rules get a plain CaptionOption with a localized title; types whose
		/// availability depends on other options get their own subclass.
		/// </summary>
		private CaptionOption BuildCaptionOption(List<ICaptionable> pCaptionables, MeasurementTypesEnu pMeasurementItem)
		{
			switch (pMeasurementItem)
			{
				case MeasurementTypesEnu.Angle:
					return new CaptionOption(pMeasurementItem, CoreLoc.Translated.StrAngle, pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Arc:
					return new CaptionOption(pMeasurementItem, CoreLoc.Translated.StrArc, pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Area:
					return new AreaCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Count:
					return new CaptionOption(pMeasurementItem, CoreLoc.Translated.StrCount, pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Depth:
					return new DepthCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Diameter:
					return new CaptionOption(pMeasurementItem, CoreLoc.Translated.StrDiameter, pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Height:
					return new HeightCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Label:
					return new CaptionOption(pMeasurementItem, CoreLoc.Translated.StrLabel, pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Length:
					// The title depends on the whole selection. If every item is a radius model,
					// it uses the radius title. Otherwise, if every item is a diameter model, it
					// uses the circumference title. Any other mix, such as one radius and one
					// diameter, keeps the length title.
					var lengthTitle = CoreLoc.Translated.StrFeatureMeasureLength;
					if (pCaptionables.All(captionable => captionable is IAnnotationMeasureRadiusModel))
					{
						lengthTitle = CoreLoc.Translated.StrFeatureMeasureRadius;
					}
					else if (pCaptionables.All(captionable => captionable is IAnnotationMeasureDiameterModel))
					{
						lengthTitle = CoreLoc.Translated.StrCircumference;
					}

					return new LengthCaptionOption(pCaptionables, lengthTitle, _batchManager, _document);
				case MeasurementTypesEnu.RiseDrop:
					return new RiseDropCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Slope:
					return new SlopeCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Volume:
					return new VolumeCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.WallArea:
					return new WallAreaCaptionOption(pCaptionables, _batchManager, _document);
				case MeasurementTypesEnu.Width:
					return new WidthCaptionOption(pCaptionables, _batchManager, _document);
				default:
					return null;
			}
		}
	}

	public class DepthCaptionOption : CaptionOption
	{ 
		public DepthCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Depth, CoreLoc.Translated.StrDepth, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                // Disabled as soon as either HasRiseDropValue or HasSlopeValue is true.
                return !HasRiseDropValue() && !HasSlopeValue();
            }
        }
    }

	public class HeightCaptionOption : CaptionOption
	{
		public HeightCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Height, CoreLoc.Translated.StrHeight, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                return !HasSlopeValue();
            }
        }
    }

	public class LengthCaptionOption : CaptionOption
	{
		public LengthCaptionOption(List<ICaptionable> pCaptionables, string pTitle, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Length, pTitle, pCaptionables, pBatchManager, pDocument) { }

		public override bool Enabled
		{
			get
			{
				// When every captionable is a length measurement, the option stays enabled even if
				// HasSlopeValue is true; any other kind of item in the selection brings the slope
				// check back.
				if (Captionables.All(captionable => captionable is IAnnotationMeasureLengthModel))
				{
					return true;
				}
				return !HasSlopeValue();
			}
		}
        public override bool Selected 
		{ 
			get => base.Selected;
			set
			{
				// Returning early on an unchanged value keeps SelectSlopeCaptionOption from
				// running again on a repeated selection.
				if (Selected == value)
				{
					return;
				}
				if (value)
				{
					// Turning the option on calls SelectSlopeCaptionOption before base.Selected
					// changes, so that call still sees this option as unselected; turning it off
					// skips the call.
					SelectSlopeCaptionOption();
				}

				base.Selected = value;
			}
		}
	}

	public class RiseDropCaptionOption : CaptionOption
	{
		public RiseDropCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.RiseDrop, CoreLoc.Translated.StrRiseDrop, pCaptionables, pBatchManager, pDocument) { }
        public override bool Selected
        {
            get
            {
				// Starts from the stored state, is forced on while LengthOptionSelected is true,
				// and is forced off when there is no rise/drop value; the second check wins. For
				// example, length selected with no rise/drop value gives false.
				var defaultSelected = base.Selected;
				if (LengthOptionSelected())
                {
					defaultSelected = true;
                }

				if (!HasRiseDropValue())
                {
					defaultSelected = false;
                }

				return defaultSelected;
            }
            set
            {
                // The setter stores the value even while the getter overrides it, so the stored
                // value comes back once neither check forces the result.
                base.Selected = value;
            }
        }
        public override bool Enabled
        {
            get
            {
                // While LengthOptionSelected is true, Selected can read true while Enabled is
                // false.
                return HasRiseDropValue() && !LengthOptionSelected();
            }
        }
    }

	public class SlopeCaptionOption : CaptionOption
	{
		public SlopeCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base (MeasurementTypesEnu.Slope, CoreLoc.Translated.StrSlope, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                // Any one blocking condition disables slope: length selected, HasDepthValue, or an
                // Area caption on any item. For example, HasSlopeValue alone enables it, and
                // adding a depth value disables it.
                var hasSlope = HasSlopeValue();
                var lengthSelected = LengthOptionSelected();
                var depthSelected = HasDepthValue();
                var areaSelected = AreaOptionSelected();

                return hasSlope && !lengthSelected && !depthSelected && !areaSelected;
            }
        }

        private bool AreaOptionSelected()
        { 
			// Reads each captionable's current CaptionTypes rather than the Area option object, so
			// a single item in a multi-selection that has an Area caption is enough to return
			// true.
			return Captionables.Any(caption => (caption.CaptionTypes & MeasurementTypesEnu.Area) != 0);
		}
	}

	public class VolumeCaptionOption : CaptionOption
	{
        public VolumeCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Volume, CoreLoc.Translated.StrVolume, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                return !HasSlopeValue();
            }
        }
    }

	public class WallAreaCaptionOption : CaptionOption
	{
        public WallAreaCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.WallArea, CoreLoc.Translated.StrWallArea, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                // Uses the same rule as depth: either HasRiseDropValue or HasSlopeValue disables
                // this option.
                return !HasRiseDropValue() && !HasSlopeValue();
            }
        }
    }

	public class WidthCaptionOption : CaptionOption
	{
		public WidthCaptionOption(List<ICaptionable> pCaptionables, IBatchDataManager pBatchManager, IDocumentModel pDocument) : base(MeasurementTypesEnu.Width, CoreLoc.Translated.StrWidth, pCaptionables, pBatchManager, pDocument) { }
        public override bool Enabled
        {
            get
            {
                return !HasSlopeValue();
            }
        }
    }
}
