using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ILineStyleableExtension = Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles.ILineStyleableExtension;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations
{
	/// <summary>
	/// PDF implementation of <see cref="IAnnotationLineModel"/>
	/// </summary>
	/// <seealso cref="PDFAnnotationMarkupModel" />
	/// <seealso cref="IAnnotationLineModel" />
	public class PDFAnnotationLineModel : PDFAnnotationMarkupModel, IAnnotationLineModel
	{
		private AnnotationLine AnnotationLine
		{
			get { return _annotation as AnnotationLine; }
		}
		private ILineStyleOptions _lineStyleOptions;

		/// <summary>
		/// Initializes a new instance of the <see cref="PDFAnnotationLineModel"/> class.
		/// </summary>
		/// <param name="pAnnotationLine"></param>
		public PDFAnnotationLineModel(AnnotationLine pAnnotationLine)
			: base(pAnnotationLine)
		{
			// The base constructor is expected to store the annotation too; it is assigned again
			// here so AnnotationLine resolves before the line style is read below.
			_annotation = pAnnotationLine;

			// Cloud options exist only when the resolved style is built in and has a cloud
			// intensity; -1 marks a style with no cloud.
			LineStyleBuiltIn lineStyleBuiltIn = LineStyle?.Data as LineStyleBuiltIn;
			if (lineStyleBuiltIn != null && lineStyleBuiltIn.CloudIntensity != -1f)
			{
				_lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, AnnotationLine);
			}
		}


		/// <summary>
		/// Notifications from the cloud options are held back for the whole edit, so they are
		/// raised once, after the annotation is changed.
		/// </summary>
		internal override void StartEdit([CallerMemberName] string pPropertyName = null)
		{
			(_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.SuspendPropertyChanged(null);

			base.StartEdit(pPropertyName);
		}

		/// <summary>
		/// Cloud options resume before the base call, so their notifications come before the base
		/// EndEdit finishes the session.
		/// </summary>
		internal override void EndEdit([CallerMemberName] string pPropertyName = null)
		{
			(_lineStyleOptions as PDFCloudLineStyleOptionsModel)?.ResumePropertyChanged(null);

			base.EndEdit(pPropertyName);
		}

		internal override void ReSyncModel(Annotation pAnnotation, ReSyncModelOptions pResyncOptions)
		{
			// Options are rebuilt only if they already existed, so that they read the resynced
			// annotation; a resync never creates them.
			if (_lineStyleOptions != null)
			{
				_lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, pAnnotation as AnnotationMarkup);
			}

			base.ReSyncModel(pAnnotation, pResyncOptions);
		}

		internal override void UpdateCloudOptions()
		{
			// Create and Hide swap the options object and announce it. Update rebuilds the options
			// in place through ReSyncModel with default options, so it raises no LineStyleOptions
			// change.
			switch (ILineStyleableExtension.CloudLineStyleOptionsState(this))
			{
				case ILineStyleableExtension.CloudOptionsState.Create:
					_lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, AnnotationLine);
					NotifyPropertyChanged("LineStyleOptions");
					break;
				case ILineStyleableExtension.CloudOptionsState.Update:
					ReSyncModel(AnnotationLine, default(ReSyncModelOptions));
					break;
				case ILineStyleableExtension.CloudOptionsState.Hide:
					_lineStyleOptions = null;
					NotifyPropertyChanged("LineStyleOptions");
					break;
			}
		}

		#region ILineColorable
		/// <summary>
		/// Gets or sets the color of the line.
		/// </summary>
		/// <value>
		/// The color of the border.
		/// </value>
		public BBColor LineColor
		{
			get { return AnnotationLine.Color; }
			set
			{
				if (!Equals(value, LineColor))
				{
					// A colour on a zero-width line would not show, so the weight is raised to 1
					// first. That change runs as its own edit session, ahead of the one for the
					// colour.
					if (LineWeight == 0)
					{
						LineWeight = 1;
					}

					StartEdit();

					AnnotationLine.Color = value;

					EndEdit();
				}
			}
		}
		#endregion

		#region ILineOpacitable
		/// <summary>
		/// Gets or sets the line opacity used for when drawing the
		/// annotation.
		/// <para>
		/// Range is 0.0f to 1.0f where 0.0f is transparent and 1.0f is opaque.
		/// </para>
		/// </summary>
		/// <value>
		/// The line opacity.
		/// </value>
		public float LineOpacity
		{
			get { return AnnotationLine.Opacity; }
			set
			{
				if (AnnotationLine.Opacity != value)
				{
					StartEdit();

					AnnotationLine.Opacity = value;

					EndEdit();
				}
			}
		}
		#endregion

		#region ILineStyleable
		/// <summary>
		/// Gets the line style to use when drawing this annotation.
		/// </summary>
		/// <value>
		/// The line style.
		/// </value>
		public ILineStyleModel LineStyle
		{
			get
			{
				string lineStyleName = AnnotationLine.LineStyleName;
				// With no named style, a built-in style is looked up from the border pattern. The
				// border intensity is passed only when the border effect is Cloudy, and -1
				// otherwise.
				if (lineStyleName == null)
				{
					LineStyleBuiltIn lineStyleBuiltIn = PDFFactory.Worker.GetBuiltInLineStyle(AnnotationLine.BorderPattern, (AnnotationLine.BorderEffect == Annotation.BorderEffectEnum.Cloudy) ? AnnotationLine.BorderEffectIntensity : -1.0f) as LineStyleBuiltIn;
					if (lineStyleBuiltIn != null)
					{
						// The built-in style's cloud settings are overwritten with this
						// annotation's values, so the returned model matches the annotation.
						if (lineStyleBuiltIn.IsLineEffect)
						{
							lineStyleBuiltIn.CloudIntensity = AnnotationLine.BorderEffectIntensity;
							lineStyleBuiltIn.CloudInverted = AnnotationLine.BorderEffectInverted;
						}
						return new PDFLineStyleModel(lineStyleBuiltIn.Name, lineStyleBuiltIn.Description, lineStyleBuiltIn);
					}
					return null;
				}
				ILineStyle lineStyle = PDFFactory.Worker.GetLineStyle(lineStyleName);
				if (lineStyle != null)
				{
					return new PDFLineStyleModel(lineStyle.Name, lineStyle.Description, lineStyle);
				}
				// A name that cannot be resolved still gives a model that keeps the name, with an
				// empty description and null data. This getter returns null only when no built-in
				// style matches.
				return new PDFLineStyleModel(lineStyleName, string.Empty, null);
			}
			set
			{
				// Each read of LineStyle builds a new model, so this relies on Equals rather than
				// reference identity. A null value is ignored.
				if (LineStyle == null || !LineStyle.Equals(value))
				{
					if (value != null)
					{
						StartEdit();

						AnnotationLine.SetLineStyle(value.Data);

						EndEdit();


						// The style is read back after the edit so the options follow what the
						// annotation actually stored, not the value passed in.
						LineStyleBuiltIn builtIn = LineStyle?.Data as LineStyleBuiltIn;
						if (builtIn != null)
						{
							if (builtIn.CloudIntensity != -1f)
							{
								_lineStyleOptions = new PDFCloudLineStyleOptionsModel(this, AnnotationLine);
								NotifyPropertyChanged("LineStyleOptions");
							}
							else if (_lineStyleOptions != null)
							{
								_lineStyleOptions = null;
								NotifyPropertyChanged("LineStyleOptions");
							}
						}
						else if (_lineStyleOptions != null)
						{
							_lineStyleOptions = null;
							NotifyPropertyChanged("LineStyleOptions");
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets optional line style options available.
		/// <para>
		/// Line style options can be used when appropriate on some annotations.
		/// Eg: using the Cloud option on a line style.
		/// </para>
		/// </summary>
		/// <value>
		/// The line style options.
		/// </value>
		public ILineStyleOptions LineStyleOptions
		{
			get { return _lineStyleOptions; }
		}
		#endregion

		#region ILineWeightable
		/// <summary>
		/// Gets or sets the width of the line or border.
		/// </summary>
		/// <value>
		/// The width of the border.
		/// </value>
		public float LineWeight
		{
			get { return AnnotationLine.BorderWidth; }
			set
			{
				if (AnnotationLine.BorderWidth != value)
				{
					StartEdit();

					AnnotationLine.BorderWidth = value;

					EndEdit();
				}
			}
		}
		#endregion

		#region ILineEndable
		/// <summary>
		/// Gets or sets the end type of the line's start. <see cref="LineEndEnum"/>
		/// </summary>
		/// <value>
		/// The start of the line style.
		/// </value>
		public LineEndEnum LineStartStyle
		{
			get { return AnnotationLine.StartLine; }
			set
			{
				if (LineStartStyle != value)
				{
					StartEdit();

					AnnotationLine.StartLine = value;

					EndEdit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale of the start line. This is a multiplier
		/// and should start at 1.0 for normal scale.
		/// </summary>
		/// <value>
		/// The start line scale.
		/// </value>
		public float LineStartScale
		{
			get { return AnnotationLine.StartLineScale; }
			set
			{
				if (value != LineStartScale)
				{
					StartEdit();

					AnnotationLine.StartLineScale = value;

					EndEdit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the end type of the lines end. <see cref="LineEndEnum"/>
		/// </summary>
		/// <value>
		/// The end of the line style.
		/// </value>
		public LineEndEnum LineEndStyle
		{
			get { return AnnotationLine.EndLine; }
			set
			{
				if (LineEndStyle != value)
				{
					StartEdit();

					AnnotationLine.EndLine = value;

					EndEdit();
				}
			}
		}

		/// <summary>
		/// Gets or sets the scale of the end line.
		/// This is a multiplier and should start at 1.0 for normal scale.
		/// </summary>
		/// <value>
		/// The end line scale.
		/// </value>
		public float LineEndScale
		{
			get { return AnnotationLine.EndLineScale; }
			set
			{
				if (value != LineEndScale)
				{
					StartEdit();

					AnnotationLine.EndLineScale = value;

					EndEdit();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether both ends of the line is
		/// enabled to be set. If false <see cref="LineStartStyle"/> and
		/// <see cref="LineEndStyle"/> will do nothing.
		/// </summary>
		/// <value>
		///   <c>true</c> if [tip head tail enabled]; otherwise, <c>false</c>.
		/// </value>
		public bool LineEndEnabled
		{
			// Both line ends are always settable on a line annotation.
			get { return true; }
		}
		#endregion

		#region IFillColorable
		/// <summary>
		/// Gets or sets the color of the line endings.
		/// </summary>
		/// <value>
		/// The color of the fill.
		/// </value>
		public BBColor FillColor
		{
			get { return AnnotationLine.InteriorColor; }
			set
			{
				if (!Equals(AnnotationLine.InteriorColor, value))
				{
					StartEdit();

					AnnotationLine.InteriorColor = value;

					EndEdit();
				}
			}
		}
		#endregion

		#region IHighlightable
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="PDFAnnotationLineModel"/> is highlight.
		/// </summary>
		/// <value>
		///   <c>true</c> if highlight; otherwise, <c>false</c>.
		/// </value>
		public bool Highlight
		{
			// Highlight is stored as the Multiply blend mode. Turning it off sets Normal, which
			// replaces any other blend mode.
			get { return AnnotationLine.BlendMode == Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply; }
			set
			{
				if (Highlight != value)
				{
					StartEdit();

					AnnotationLine.BlendMode = value ? Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Multiply : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

					EndEdit();
				}
			}
		}
		#endregion
		public override AnnotationTypeEnum AnnotationType
		{
			get
			{
				return AnnotationTypeEnum.Line;
			}
		}

		#region ILineStyleable

		/// <summary>
		/// Determines whether this annotation supports the specified line style.
		/// </summary>
		/// <param name="pLineStyle">The line style.</param>
		/// <returns>
		///   <c>true</c> if [is supported line style] [the specified line style]; otherwise, <c>false</c>.
		/// </returns>
		public bool SupportsLineStyle(ILineStyle pLineStyle)
		{
			return AnnotationLine.SupportsLineStyle(pLineStyle);
		}
		#endregion
	}
}
