using System;
using System.Collections.Generic;
using System.Drawing;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using DradeZa.PDFFonts;
using DradeZa.PDFFonts.FreeType;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Block;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFGraphics.Path;
using DradeZa.PDFGraphics.Text;
using DradeZa.PDFSecurity;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Stream;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	#region - AnnotationShapeBase Class -

	/// <summary>
	/// The base class of all closed, 2D shapes
	/// </summary>
	public abstract class AnnotationShapeBase : AnnotationMarkup
	{
		#region - Constructors -

		/// <summary>
		/// Create a new AnnotationShapeBase from an existing PDFDictionary object.
		/// </summary>
		/// <remarks>
		/// Not meant to be called directly by a user program (use type casting instead).
		/// </remarks>
		/// <param name="pDoc">The Document</param>
		/// <param name="pParent">The Parent Page</param>
		/// <param name="pDict">The PDF dictionary</param>
		internal AnnotationShapeBase(Document pDoc, Page pParent, PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
			m_bRebuildPattern = false;
		}

		/// <summary>
		/// Creates a new AnnotationShapeBase
		/// </summary>
		/// <param name="pDoc">The Document</param>
		/// <param name="pParent">The Parent Page</param>
		internal AnnotationShapeBase(Document pDoc, Page pParent) : base(pDoc, pParent)
		{
			m_bRebuildPattern = false;
		}

		#endregion

		#region - Public Properties -

		/// <summary>
		/// Gets whether the Fill Opacity is supported.
		/// </summary>
		/// <see cref="OpacityFill"/>
		public virtual bool SupportsFillOpacity
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether the Hatch Pattern is supported.  If this is false, the hatch pattern will be unaffected.
		/// </summary>
		public virtual bool SupportsHatchPatterns
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the name of the pattern for this shape.
		/// </summary>
		public string HatchName
		{
			get { return m_sHatchName; }
		}

		/// <summary>
		/// Gets or sets the hatch color.
		/// </summary>
		public Color HatchColor
		{
			get { return m_oHatchColor; }
			set { m_oHatchColor = value; }
		}

		/// <summary>
		/// Gets or sets the fill opacity.
		/// </summary>
		public float OpacityFill
		{
			get
			{
				return m_fOpacityFill;
			}
			set
			{
				m_fOpacityFill = value;
			}
		}

		/// <summary>
		/// Gets or sets the scale of the pattern.
		/// </summary>
		public float HatchScale
		{
			get { return m_fHatchScale; }
			set { m_fHatchScale = value; }
		}

		/// <summary>
		/// Gets or sets the BlendMode for the fill
		/// </summary>
		public Mirilix.Utilities.Redline.BlendModeEnum BlendMode
		{
			get { return m_eBlendMode; }
			set { m_eBlendMode = value; }
		}

		#endregion

		#region - Public Methods -

		#region - Hatch -

		/// <summary>
		/// Sets the hatch pattern.
		/// </summary>
		/// <param name="pHatch">The hatch pattern to use for this shape.</param>
		public void SetHatchPattern(HatchPattern pHatch)
		{
			m_oHatch = pHatch;
			// pHatch must not be null, because its Name is read right away. To remove a hatch,
			// call ClearHatchPattern instead.
			m_sHatchName = pHatch.Name;
			// The flag only requests a rebuild. RebuildHatch also needs m_oHatch to be non-null,
			// and RebuildData clears both.
			m_bRebuildPattern = true;
		}

		#endregion

		#region - Line Style - 

		/// <summary>
		/// Gets the name of the line style.
		/// </summary>
		public string LineStyleName
		{
			get { return m_sLineStyleName; }
		}

		/// <summary>
		/// Sets the line style.
		/// </summary>
		/// <param name="pLineStyle">The line style.</param>
		public override void SetLineStyle(ALineStyle pLineStyle)
		{
			// A built-in style drops any custom data and name, and the base class alone handles
			// the border. Only this path calls the base, so a custom style never reaches the base
			// SetLineStyle.
			LineStyleBuiltIn oBuiltIn = pLineStyle as LineStyleBuiltIn;
			if (oBuiltIn != null)
			{
				m_oLineStyleData = null;
				m_sLineStyleName = null;
				base.SetLineStyle(pLineStyle);
				return;
			}

			// A non-built-in style first resets the border to a plain solid line with no dash or
			// effect. The custom data then defines the stroke on its own.
			BorderStyle = BorderStyleEnu.Solid;
			BorderPattern = null;
			BorderEffect = BorderEffectEnum.None;
			BorderEffectIntensity = 0;

			LineStyleCustom oCustom = pLineStyle as LineStyleCustom;
			if (oCustom != null)
			{
				m_oLineStyleData = oCustom.Data;
				m_sLineStyleName = oCustom.Name;
				return;
			}

			// A style that is neither built-in nor custom also ends up with no custom data.
			// RebuildData then removes the LineStyle and LineStyleName keys.
			m_oLineStyleData = null;
			m_sLineStyleName = null;
		}

		#endregion

		#region - Clear Patterns -

		/// <summary>
		/// This will clear the cached hatch pattern, and make sure the associated resource is removed when we build the streams.
		/// </summary>
		public void ClearHatchPattern()
		{
			// The rebuild flag is cleared and the resource pointer is dropped. The next
			// RebuildData therefore removes all four pattern keys from the dictionary.
			m_sHatchName = null;
			m_oHatch = null;
			m_bRebuildPattern = false;
			m_oResource_Pattern = null;
		}

		#endregion

		#endregion

		#region - Annotation -

		/// <summary>
		/// Gets whether to force the opacity to 1
		/// </summary>
		protected virtual bool ForceOpacityFill
		{
			get { return false; }
		}

		/// <summary>
		/// Sets the fill opacity to 1 when it is forced
		/// </summary>
		protected override void CreateDefault()
		{
			base.CreateDefault();
			if (ForceOpacityFill)
				m_pDict[KEY_FILL_OPACITY] = new PDFNumber(1.0f);
		}

		/// <summary>
		/// This tells Annotation how to construct the data for the PDF stream
		/// </summary>
		/// <param name="pDict">The PDF dictionary being constructed</param>
		/// <param name="pGetDataFlgs">The additional get data flags</param>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			if (SupportsHatchPatterns)
			{
				// The pattern resource key is set aside except when comparing. During a compare it
				// stays in the dictionary, so two annotations that point at different pattern
				// objects do not compare equal.
				if (!pGetDataFlgs.HasFlag(GetDataFlgs.ForCompare))
					RemoveOverridenKey(pDict, KEY_PATTERN);
				SetOverriddenKey(pDict, KEY_PATTERN_NAME);
				SetOverriddenKey(pDict, KEY_PATTERN_COLOR);
				SetOverriddenKey(pDict, KEY_PATTERN_SCALE);
			}
			SetOverriddenKey(pDict, KEY_LINE_STYLE);
			SetOverriddenKey(pDict, KEY_LINE_NAME);
			if (SupportsFillOpacity)
				SetOverriddenKey(pDict, KEY_FILL_OPACITY);
			SetOverriddenKey(pDict, KEY_BLENDMODE);
			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// This tells Annotation how to use the data in the PDF stream to set up the annotation
		/// </summary>
		/// <param name="pDict">The PDF dictionary containing useful data</param>
		internal override void SetData(PDFDictionary pDict)
		{
			if (SupportsHatchPatterns)
			{
				// The pattern resource is restored first. The name, color and scale are then
				// applied in the same order as GetData, so each hatch key returns to the
				// dictionary it came from.
				RestoreOverriddenKey(pDict, KEY_PATTERN);
				GetOverriddenKey(pDict, KEY_PATTERN_NAME);
				GetOverriddenKey(pDict, KEY_PATTERN_COLOR);
				GetOverriddenKey(pDict, KEY_PATTERN_SCALE);
			}
			GetOverriddenKey(pDict, KEY_LINE_STYLE);
			GetOverriddenKey(pDict, KEY_LINE_NAME);
			if (SupportsFillOpacity)
				GetOverriddenKey(pDict, KEY_FILL_OPACITY);
			GetOverriddenKey(pDict, KEY_BLENDMODE);
			// The keys of this class are handled before the base call here, just as in GetData.
			// Moving the base call ahead would change the order in which the overridden keys are
			// restored.
			base.SetData(pDict);
		}


		/// <summary>
		/// Returns true if the global resource dictionary is needed to render this annotation, which is the case when a hatch pattern is set.
		/// </summary>
		public override bool GlobalResNeededForDefault
		{
			get { return HasHatchPattern || base.GlobalResNeededForDefault; }
		}

		#endregion

		#region - ParseData -

		/// <summary>
		/// This parses the different values from the PDF stream and sets other pertinent variables.
		/// </summary>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			if (SupportsHatchPatterns)
			{
				//pattern
				m_oResource_Pattern = m_pDict[KEY_PATTERN] as PDFXRefPtr;

				PDFString oName = m_oDoc.Unpack(m_pDict[KEY_PATTERN_NAME]) as PDFString;
				if (oName != null)
					m_sHatchName = oName.Value;
				else
					m_sHatchName = null;

				PDFNumber oScale = m_oDoc.Unpack(m_pDict[KEY_PATTERN_SCALE]) as PDFNumber;
				if (oScale != null)
					m_fHatchScale = oScale.ValueFloat;
				else
					m_fHatchScale = 1;

				PDFArray oColor = m_oDoc.Unpack(m_pDict[KEY_PATTERN_COLOR]) as PDFArray;
				if (oColor != null)
				{
					m_oHatchColor = ColorFromArray(oColor);
				}
				else
				{
					m_oHatchColor = System.Drawing.Color.Red;
				}
			}

			//line style
			PDFArray oStyle = m_oDoc.Unpack(m_pDict[KEY_LINE_STYLE]) as PDFArray;
			if (oStyle != null)
				m_oLineStyleData = new LineStyleData(m_oDoc, oStyle);
			else
				m_oLineStyleData = null;

			PDFString oLineName = m_oDoc.Unpack(m_pDict[KEY_LINE_NAME]) as PDFString;
			// The line style name is decoded as a PDF text string, just as RebuildData encodes it.
			// The hatch name, by contrast, is read as a plain string.
			m_sLineStyleName = (oLineName != null) ? new PDFTextString(oLineName).Value : null;

			//fill opacity
			if (SupportsFillOpacity)
			{
				PDFNumber oOpacity = m_oDoc.Unpack(m_pDict[KEY_FILL_OPACITY]) as PDFNumber;
				if (oOpacity != null)
					m_fOpacityFill = oOpacity.ValueFloat;
				else if (ForceOpacityFill)
					m_fOpacityFill = 1;
				else
					m_fOpacityFill = m_fOpacity;
			}

			//blendmode
			PDFName oName2 = m_pDict[KEY_BLENDMODE] as PDFName;
			// Enum.Parse throws when the name does not match a BlendModeEnum member, so an unknown
			// blend mode name in the dictionary fails parsing. A missing entry reads as Normal,
			// and RebuildData in turn never writes Normal.
			m_eBlendMode = (oName2 != null) ? (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), oName2.Value) : BlendModeEnum.Normal;
		}

		#endregion

		#region - RebuildData -

		/// <summary>
		/// True if we need to rebuild the hatch
		/// </summary>
		protected bool RebuildHatch
		{
			get { return (m_bRebuildPattern && (m_oHatch != null)); }
		}

		/// <summary>
		/// Gets whether there is currently a Hatch Pattern selected
		/// </summary>
		public bool HasHatchPattern
		{
			// This is true when either a pending HatchPattern or an already-stored resource
			// exists. Because of that, GlobalResNeededForDefault also holds for a pattern that has
			// not been written yet.
			get { return ((m_oHatch != null) || (m_oResource_Pattern != null)); }
		}

		/// <summary>
		/// This rebuilds the different values of GetData
		/// </summary>
		protected override void RebuildData()
		{
			//pattern
			if (SupportsHatchPatterns)
			{
				// The pattern keys are written only when both the resource pointer and the name
				// are set. A pattern chosen through SetHatchPattern alone, with no resource yet,
				// falls to the else branch and has its keys removed.
				if ((m_oResource_Pattern != null) && (m_sHatchName != null))
				{
					m_pDict[KEY_PATTERN] = m_oResource_Pattern;
					m_pDict[KEY_PATTERN_NAME] = new PDFString(m_sHatchName);
					m_pDict[KEY_PATTERN_COLOR] = ColorToPDFArray(m_oHatchColor);
					// A scale of 1 is the default that ParseData assumes when the key is absent,
					// so it is not stored. Removing the key keeps read and write symmetric.
					if (!PDFUtil.CompareFloat(m_fHatchScale, 1f))
						m_pDict[KEY_PATTERN_SCALE] = new PDFNumber(m_fHatchScale);
					else
						m_pDict.Remove(KEY_PATTERN_SCALE);
				}
				else
				{
					m_pDict.Remove(KEY_PATTERN);
					m_pDict.Remove(KEY_PATTERN_NAME);
					m_pDict.Remove(KEY_PATTERN_COLOR);
					m_pDict.Remove(KEY_PATTERN_SCALE);
				}
			}
			// The cached HatchPattern and the rebuild flag are always reset here, even when
			// hatching is unsupported. RebuildHatch is therefore false after every rebuild until
			// SetHatchPattern is called again.
			m_oHatch = null;
			m_bRebuildPattern = false;

			//line style
			if (m_oLineStyleData != null)
			{
				m_pDict[KEY_LINE_STYLE] = m_oLineStyleData.Encode();
				if (m_sLineStyleName != null)
					m_pDict[KEY_LINE_NAME] = new PDFTextString(m_sLineStyleName).Encode();
				else
					m_pDict.Remove(KEY_LINE_NAME);
			}
			else
			{
				m_pDict.Remove(KEY_LINE_STYLE);
				m_pDict.Remove(KEY_LINE_NAME);
			}
			
			//fill opacity
			if (SupportsFillOpacity)
			{
				// Fill opacity is stored only when it differs from the stroke opacity, or when it
				// is forced. ParseData falls back to m_fOpacity when the key is missing, so an
				// opacity of 0.5 for both leaves no FillOpacity key and still reads back as 0.5.
				if (ForceOpacityFill || !PDFUtil.CompareFloat(m_fOpacity, m_fOpacityFill))
					m_pDict[KEY_FILL_OPACITY] = new PDFNumber(m_fOpacityFill);
				else
					m_pDict.Remove(KEY_FILL_OPACITY);
			}

			//blendmode
			if (m_eBlendMode != BlendModeEnum.Normal)
				m_pDict[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(BlendModeEnum), m_eBlendMode), false);
			else
				m_pDict.Remove(KEY_BLENDMODE);

			base.RebuildData();
		}

		#endregion

		#region - VARIABLES -

		/// <summary>
		/// The hatch pattern we will cache in order to create a [P]-object.
		/// </summary>
		protected HatchPattern m_oHatch;

		/// <summary>
		/// The name of the pattern
		/// </summary>
		protected string m_sHatchName;

		/// <summary>
		/// The scale for the pattern
		/// </summary>
		protected float m_fHatchScale;

		/// <summary>
		/// The reference to the [P] pattern map
		/// </summary>
		internal PDFXRefPtr m_oResource_Pattern;

		/// <summary>
		/// True if we need to rebuild hatch patterns that have been changed
		/// </summary>
		private bool m_bRebuildPattern;

		/// <summary>
		/// Pattern resource Key
		/// </summary>
		protected const string KEY_PATTERN = "Pattern";

		/// <summary>
		/// Pattern name Key
		/// </summary>
		protected const string KEY_PATTERN_NAME = "PatternName";

		/// <summary>
		/// Pattern color Key
		/// </summary>
		protected const string KEY_PATTERN_COLOR = "PatternColor";

		/// <summary>
		/// Pattern scale Key
		/// </summary>
		protected const string KEY_PATTERN_SCALE = "PatternScale";

		/// <summary>
		/// The PDF key for the LineStyle
		/// </summary>
		protected internal const string KEY_LINE_STYLE = "LineStyle";

		/// <summary>
		/// The PDF key for the LineStyle name
		/// </summary>
		protected internal const string KEY_LINE_NAME = "LineStyleName";

		/// <summary>
		/// The PDF key for the fill opacity
		/// </summary>
		protected internal const string KEY_FILL_OPACITY = "FillOpacity";

		/// <summary>
		/// The PDF resource key for this type of pattern
		/// </summary>
		protected const string KEY_PATTERN_RESOURCE = "BBP";

		/// <summary>
		/// The PDF key for the BlendMode
		/// </summary>
		protected internal const string KEY_BLENDMODE = "BM";

		/// <summary>
		/// cached copy of the LineStyle
		/// </summary>
		protected LineStyleData m_oLineStyleData;

		/// <summary>
		/// the cached name for the line style
		/// </summary>
		protected string m_sLineStyleName;

		/// <summary>
		/// cached copy of the fill opacity
		/// </summary>
		protected float m_fOpacityFill;

		/// <summary>
		/// cached copy of the hatch color
		/// </summary>
		protected Color m_oHatchColor;

		/// <summary>
		/// cached copy of the blendmode
		/// </summary>
		protected Mirilix.Utilities.Redline.BlendModeEnum m_eBlendMode;

		#endregion
	}

	#endregion -AnnotationShapeBase Class -
}
