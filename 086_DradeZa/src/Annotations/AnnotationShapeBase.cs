/*
 * Holds the hatch pattern, line style, fill opacity and blend mode shared by filled shape
 * annotations, and moves these values between fields and the annotation's PDF dictionary.
 * ParseData reads the keys into fields and fills in defaults for absent ones. The setters,
 * SetHatchPattern and ClearHatchPattern change the fields and set the pending hatch-rebuild flag.
 * RebuildData writes the fields back and drops keys that hold defaults, so a later parse yields
 * the same values. GetData and SetData copy the same key set, gated by the SupportsHatchPatterns
 * and SupportsFillOpacity overrides.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System;
using Mirilix.Core.XFA;
using Mirilix.Types.Core.Interfaces;
using System.Collections.Generic;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa.Annotations
{
   /// <summary>
   ///    Contains functionality common to annotations types that draw interior with optional hatch patterns.
   /// </summary>
   public abstract class AnnotationShapeBase : AnnotationMarkup
   {
      #region Constructors
      internal AnnotationShapeBase(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
      {
         // A new or parsed annotation starts with no pending hatch rebuild; only the hatch and
         // color setters raise this flag.
         m_bRebuildHatch = false;
      }

      internal AnnotationShapeBase(Page pParent) : base(pParent)
      {
         m_bRebuildHatch = false;
      }
      #endregion

      #region Dictionary Keys
      /// <summary>
      /// Except KEY_PATTERN_RESOURCE, each of these keys is handled in GetData, SetData, ParseData
      /// and RebuildData, so a key added here needs matching handling in all four.
      /// </summary>
      protected const string KEY_PATTERN = "Pattern";
      protected const string KEY_PATTERN_NAME = "PatternName";
      protected const string KEY_PATTERN_COLOR = "PatternColor";
      protected const string KEY_PATTERN_SCALE = "PatternScale";
      protected internal const string KEY_LINE_STYLE = "LineStyle";
      protected internal const string KEY_LINE_NAME = "LineStyleName";
      protected internal const string KEY_FILL_OPACITY = "FillOpacity";
      /// <summary>
      /// Resource key to use for hatch pattern when drawing annotations. Only used for "drawing" purposes.
      /// AKA: Pattern name.
      /// </summary>
      protected const string KEY_PATTERN_RESOURCE = "BBP";
      /// <summary>
      /// BlendMode key.  Only Normal and Multiply modes are supported.
      /// </summary>
      protected internal const string KEY_BLENDMODE = "BM";
      #endregion

      #region Fields
      /// <summary>
      ///    Hatch information to fill annotations
      /// </summary>
      protected HatchPattern m_oHatch;
      /// <summary>
      ///    Hatch name
      /// </summary>
      protected string m_sHatchName;
      /// <summary>
      /// The scale for the hatch pattern
      /// </summary>
      protected float m_fHatchScale;
      /// <summary>
      ///    Hatch pattern pdf ref
      /// </summary>
      internal PDFXRefPtr m_oHatchPtr;
      /// <summary>
      /// Rebuild the hatch pattern if it has been modified.
      /// </summary>
      private bool m_bRebuildHatch;
      /// <summary>
      ///    Line style of the annotation
      /// </summary>
      protected LineStyleData m_oLineStyleData;
      /// <summary>
      /// The line style name for custom styles
      /// </summary>
      protected string m_sLineStyleName;
      /// <summary>
      ///    Fill color
      /// </summary>
      protected BBColor m_oHatchColor;
      /// <summary>
      /// The opacity of the fill
      /// </summary>
      protected float m_fOpacityFill;
      /// <summary>The blend mode for the annotation.  Normal and Multiply are supported.</summary>
      protected Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum m_eBlendMode;
      #endregion

      #region Public Properties

      /// <summary>True if this shape supports a fill opactiy other than 1.0</summary>
      public virtual bool SupportsFillOpacity => true;

      /// <summary>True if this shape supports a hatch pattern</summary>
      public virtual bool SupportsHatchPatterns => true;

      /// <summary>
      ///    Name of the hatch pattern
      /// </summary>
      public string HatchName => m_sHatchName;

      /// <summary>
      ///    Color of the hatch pattern
      /// </summary>
      public BBColor HatchColor
      {
         get { return m_oHatchColor; }
         set
         {
            // The color is kept only when a hatch exists, as an object or as a pointer; otherwise
            // the assignment is dropped and the getter keeps returning the previous color.
            if (HasHatchPattern)
            {
               m_oHatchColor = value;
               // After ParseData only the pointer and name are known, so the pattern object is
               // fetched by name here; without it RebuildHatch would stay false despite the flag.
               if (m_oHatch == null)
               {
                  m_oHatch = PDFFactory.Worker.GetHatchPattern(m_sHatchName);
               }
               m_bRebuildHatch = true;
            }
         }
      }

      /// <summary>
      /// The opacity to render the interior of the shape.  If not set, assumes it's the same as the border it.
      /// </summary>
      public float OpacityFill
      {
         get { return m_fOpacityFill; }
         set { m_fOpacityFill = value; }
      }

      /// <summary>
      /// The scale to use for the hatch pattern.
      /// </summary>
      public float HatchScale
      {
         get { return m_fHatchScale; }
         set { m_fHatchScale = value; }
      }

      public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode
      {
         get { return m_eBlendMode; }
         set { m_eBlendMode = value; }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Stores the pattern object and its name together and flags a rebuild; m_oHatchPtr is left
      /// untouched here.
      /// </summary>
      public void SetHatchPattern(HatchPattern pHatch)
      {
         m_oHatch = pHatch;
         m_sHatchName = pHatch.Name;
         m_bRebuildHatch = true;
      }
      #endregion
      #region Methods

      /// <summary>
      /// Unlike HatchColor, the interior color is always passed to the base; only the hatch reload
      /// and rebuild flag depend on a hatch being present.
      /// </summary>
      public override BBColor InteriorColor
      {
         get { return base.InteriorColor; }
         set
         {
            base.InteriorColor = value;
            if (HasHatchPattern)
            {
               if (m_oHatch == null)
               {
                  m_oHatch = PDFFactory.Worker.GetHatchPattern(m_sHatchName);
               }
               m_bRebuildHatch = true;
            }
         }
      }

      public string LineStyleName { get { return m_sLineStyleName; } }


      /// <summary>
      /// A built-in style clears any custom data and defers to the base. A custom style is applied
      /// only when the annotation supports LineStyleCustom; otherwise nothing changes.
      /// </summary>
      public override void SetLineStyle(ILineStyle pLineStyle)
      {
         if (pLineStyle is LineStyleBuiltIn)
         {
            m_oLineStyleData = null;
            m_sLineStyleName = null;
            base.SetLineStyle(pLineStyle);
         }
         else if (SupportedProperties.HasFlag(AnnotationPropertyEnu.LineStyleCustom))
         {
            // A custom line style replaces border styling, so the border is reset to solid,
            // unpatterned and without effect before the custom data is stored.
            BorderStyle = Annotation.BorderStyleEnu.Solid;
            BorderPattern = null;
            BorderEffect = Annotation.BorderEffectEnum.None;
            BorderEffectIntensity = 0;

            // Only a LineStyleCustom carries data and a name; any other non-built-in style clears
            // both, so RebuildData then removes the line style keys.
            LineStyleCustom lOtherSC = pLineStyle as LineStyleCustom;
            if (lOtherSC != null)
            {
               m_oLineStyleData = lOtherSC.Data;
               m_sLineStyleName = lOtherSC.Name;
            }
            else
            {
               m_oLineStyleData = null;
               m_sLineStyleName = null;
            }
         }
      }


      /// <summary>
      /// Clearing the pointer as well makes HasHatchPattern false, which leads RebuildData to
      /// remove all four pattern keys.
      /// </summary>
      public void ClearHatchPattern()
      {
         m_sHatchName = null;
         m_oHatch = null;
         m_bRebuildHatch = false;
         m_oHatchPtr = null;
      }

      /// <summary>
      /// Derived shapes override this to keep KEY_FILL_OPACITY written even when it equals the
      /// border opacity.
      /// </summary>
      protected virtual bool ForceOpacityFill => false;

      protected override void CreateDefault()
      {
         base.CreateDefault();

         // Runs after the base defaults so the forced fill opacity of 1 is added to the dictionary
         // the base just created.
         if (ForceOpacityFill)
         {
            m_oDict[KEY_FILL_OPACITY] = new PDFNumberFloat(1f);
         }
      }

      /// <summary>
      ///    Draws the centroid at the centroid posistion
      /// </summary>
      /// <param name="pPcb"> </param>
      /// <param name="pCentroid"> </param>
      /// <param name="pCentroidRad"> </param>
      protected static void DrawCentroid(PDFContentBuilder pPcb, BBPointF pCentroid, float pCentroidRad)
      {
         // Draws an X of two diagonals in a single stroke. Example: centroid (10,10) with radius 2
         // gives segments (8,8)-(12,12) and (8,12)-(12,8).
         pPcb.MoveTo(pCentroid.X - pCentroidRad, pCentroid.Y - pCentroidRad);
         pPcb.LineTo(pCentroid.X + pCentroidRad, pCentroid.Y + pCentroidRad);
         pPcb.MoveTo(pCentroid.X - pCentroidRad, pCentroid.Y + pCentroidRad);
         pPcb.LineTo(pCentroid.X + pCentroidRad, pCentroid.Y - pCentroidRad);
         pPcb.Stroke();
      }
      #endregion

      /// <summary>
      /// The keys are collected before the base's, and the base result is returned.
      /// </summary>
      internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
      {
         if (SupportsHatchPatterns)
         {
            // The pattern resource is a global item and is left out when the data is gathered for
            // comparison; the name, color and scale are still included.
            if (!pGetDataFlgs.HasFlag(GetDataFlgs.ForCompare))
            {
               GetGlobalDataItem(pDict, KEY_PATTERN, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
            }
            GetDataItem(pDict, KEY_PATTERN_NAME);
            GetDataItem(pDict, KEY_PATTERN_COLOR);
            GetDataItem(pDict, KEY_PATTERN_SCALE);
         }
         GetDataItem(pDict, KEY_LINE_STYLE);
         GetDataItem(pDict, KEY_LINE_NAME);
         if (SupportsFillOpacity)
         {
            GetDataItem(pDict, KEY_FILL_OPACITY);
         }
         GetDataItem(pDict, KEY_BLENDMODE);
         return base.GetData(pDict, pGetDataFlgs);
      }

      /// <summary>
      /// Mirrors GetData key for key, but always sets the global pattern item because there is no
      /// comparison mode here.
      /// </summary>
      internal override void SetData(PDFDictionary pDict)
      {
         if (SupportsHatchPatterns)
         {
            SetGlobalDataItem(pDict, KEY_PATTERN);
            SetDataItem(pDict, KEY_PATTERN_NAME);
            SetDataItem(pDict, KEY_PATTERN_COLOR);
            SetDataItem(pDict, KEY_PATTERN_SCALE);
         }
         SetDataItem(pDict, KEY_LINE_STYLE);
         SetDataItem(pDict, KEY_LINE_NAME);
         if (SupportsFillOpacity)
         {
            SetDataItem(pDict, KEY_FILL_OPACITY);
         }
         SetDataItem(pDict, KEY_BLENDMODE);
         base.SetData(pDict);
      }

      /// <summary>
      /// A hatch needs a global resource even when the base would not.
      /// </summary>
      public override bool GlobalResNeededForDefault => HasHatchPattern || base.GlobalResNeededForDefault;

      protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
      {
         // Base parsing runs first; the fill-opacity fallback below reads m_fOpacity.
         base.ParseData(pBuildStreams, pApplyUserUnitScale);

         if (SupportsHatchPatterns)
         {
            m_oHatchPtr = m_oDict[KEY_PATTERN] as PDFXRefPtr;

            PDFString lHatchName = m_oDoc.GetXRefItem(m_oDict[KEY_PATTERN_NAME]) as PDFString;
            m_sHatchName = lHatchName != null ? lHatchName.Value : null;

            PDFNumber lHatchScale = m_oDoc.GetXRefItem(m_oDict[KEY_PATTERN_SCALE]) as PDFNumber;
            // A missing scale means 1, which matches RebuildData removing the key when the scale
            // equals 1.
            m_fHatchScale = lHatchScale != null ? lHatchScale.ValueFloat : 1f;

            PDFArray lHatchColor = m_oDoc.GetXRefItem(m_oDict[KEY_PATTERN_COLOR]) as PDFArray;
            if (lHatchColor != null)
            {
               m_oHatchColor = PDFArrayToColor(lHatchColor);
            }
            else
            {
               // A hatch with no stored color defaults to red; RebuildData always writes the color
               // while a hatch is saved, so after a rebuild the key is present.
               m_oHatchColor = BBColor.Red;
            }
         }

         PDFArray lLineStyle = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_STYLE]) as PDFArray;
         if (lLineStyle != null)
         {
            m_oLineStyleData = new LineStyleData(m_oDoc, lLineStyle);
         }
         else
         {
            m_oLineStyleData = null;
         }

         PDFString lLineName = m_oDoc.GetXRefItem(m_oDict[KEY_LINE_NAME]) as PDFString;
         // The name is decoded through PDFTextString, matching the PDFTextString encoding
         // RebuildData uses when writing it.
         m_sLineStyleName = lLineName != null ? new PDFTextString(lLineName).Value : null;

         if (SupportsFillOpacity)
         {
            // If fill opacity is absent, it is 1 when forced; otherwise it equals the border
            // opacity. This matches RebuildData omitting the key when the two are equal.
            PDFNumber lOpFill = m_oDoc.GetXRefItem(m_oDict[KEY_FILL_OPACITY]) as PDFNumber;
            if (lOpFill != null)
            {
               m_fOpacityFill = lOpFill.ValueFloat;
            }
            else if (ForceOpacityFill)
            {
               m_fOpacityFill = 1;
            }
            else
            {
               m_fOpacityFill = m_fOpacity;
            }
         }

         PDFName bm = m_oDict[KEY_BLENDMODE] as PDFName;
         // A missing blend mode means Normal, which RebuildData never writes. A present name is
         // parsed by Enum.Parse against the enum's member names.
         m_eBlendMode = bm != null ? (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)Enum.Parse(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), bm.Value) : Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

      }
      /// <summary>
      /// True only when a change was flagged and the pattern object is loaded; a pointer alone is
      /// not enough.
      /// </summary>
      protected bool RebuildHatch => m_bRebuildHatch && m_oHatch != null;

      /// <summary>
      /// A hatch counts as present if either the loaded object or the stored dictionary pointer
      /// exists.
      /// </summary>
      public bool HasHatchPattern => m_oHatch != null || m_oHatchPtr != null;

      public override void ApplyScaleFactor(float pScaleFactor)
      {
         // The new scale is the old scale times the factor, clamped to 0.5–2. Example: 1.5 × 2 = 3
         // becomes 2, and 1 × 0.25 = 0.25 becomes 0.5.
         if (HasHatchPattern)
         {
            // clamp this to a reasonable value
            m_fHatchScale = Math.Max(0.5f, Math.Min(2f, m_fHatchScale * pScaleFactor));
         }
         base.ApplyScaleFactor(pScaleFactor);
      }

      /// <summary>
      /// Writes each field back to m_oDict and removes keys that hold defaults, then calls the base
      /// rebuild last.
      /// </summary>
      protected override void RebuildData()
      {
         if (SupportsHatchPatterns)
         {
            // The pattern is saved only when both the pointer and the name are set; with either
            // missing, all pattern keys are removed.
            if (m_oHatchPtr != null && m_sHatchName != null)
            {
               m_oDict[KEY_PATTERN] = m_oHatchPtr;

               m_oDict[KEY_PATTERN_NAME] = new PDFString(m_sHatchName);
               m_oDict[KEY_PATTERN_COLOR] = ColorToPDFArray(m_oHatchColor);

               // BBMath.Equals compares the scale with 1; a scale of 1 is left out and restored by
               // ParseData's default.
               if (!BBMath.Equals(m_fHatchScale, 1f))
               {
                  m_oDict[KEY_PATTERN_SCALE] = new PDFNumberFloat(m_fHatchScale);
               }
               else
               {
                  // don't save the default value to the file
                  m_oDict.Remove(KEY_PATTERN_SCALE);
               }
            }
            else
            {
               m_oDict.Remove(KEY_PATTERN);
               m_oDict.Remove(KEY_PATTERN_NAME);
               m_oDict.Remove(KEY_PATTERN_COLOR);
               m_oDict.Remove(KEY_PATTERN_SCALE);
            }
         }
         // The loaded pattern object is dropped and the flag reset after every rebuild, so
         // RebuildHatch is false afterwards and HasHatchPattern then depends on m_oHatchPtr alone.
         m_oHatch = null;
         m_bRebuildHatch = false;

         // A line style name is written only alongside line style data; without data both keys go,
         // even if a name is set.
         if (m_oLineStyleData != null)
         {
            m_oDict[KEY_LINE_STYLE] = m_oLineStyleData.Encode();
            if (m_sLineStyleName != null)
            {
               m_oDict[KEY_LINE_NAME] = new PDFTextString(m_sLineStyleName).Encode();
            }
            else
            {
               m_oDict.Remove(KEY_LINE_NAME);
            }
         }
         else
         {
            m_oDict.Remove(KEY_LINE_STYLE);
            m_oDict.Remove(KEY_LINE_NAME);
         }

         if (SupportsFillOpacity)
         {
            // Example: with a border opacity of 0.5 and a fill opacity of 0.5, the key is removed
            // and a later parse falls back to 0.5; a fill opacity of 0.3 is written.
            if (ForceOpacityFill || !BBMath.Equals(m_fOpacity, m_fOpacityFill))
            {
               m_oDict[KEY_FILL_OPACITY] = new PDFNumberFloat(m_fOpacityFill);
            }
            else
            {
               m_oDict.Remove(KEY_FILL_OPACITY);
            }
         }

         // The enum member name is written as the PDF name, and ParseData parses it back through
         // Enum.Parse.
         if (m_eBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal)
         {
            m_oDict[KEY_BLENDMODE] = new PDFName(Enum.GetName(typeof(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum), m_eBlendMode), false);
         }
         else
         {
            m_oDict.Remove(KEY_BLENDMODE);
         }

         base.RebuildData();
      }

      /// <summary>
      /// Retrieves the area scaled by the <see cref="Measure.AreaScalarFactor"/>.
      /// Only valid for closed shapes (and rectangle / ellipse)
      /// </summary>
      public virtual float GetAreaScaled()
      {
         // Returns 0 here; shapes with an area override this, and GetVolumeScaled otherwise yields
         // 0.
         return 0;
      }


      /// <summary>
      /// Uses <see cref="GetAreaScaled"/> and the <see cref="DepthUnit"/> to get the <see cref="Measure.VolumeScalarFactor"/>.
      /// </summary>
      public float GetVolumeScaled()
      {
         // With a depth unit, depth is converted by the ratio of the measure's target conversion
         // to the first depth unit's conversion. Example: depth 2, target conversion 12 and unit
         // conversion 1 give 24, so an area of 3 yields 72.
         if (Measure == null) { return 0; }
         float lArea = GetAreaScaled();
         float lDepth;
         if (m_oDepthUnit != null)
         {
            lDepth = m_fDepth * (m_oMeasure.TargetUnitConversion / m_oDepthUnit[0].Conversion);
         }
         else
         {
            lDepth = m_fDepth;
         }
         return lArea * lDepth;
      }

      /// <summary>
      /// Returns a plain AnnotationDrawInfo built from this annotation, the page info and the
      /// renderer.
      /// </summary>
      public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
      {
         return new AnnotationDrawInfo(this, pageInfo, pRenderer);
      }

      /// <summary>
      /// A field-only bundle of the values used to build a shape's appearance, with one entry for
      /// each styling property of the annotation.
      /// </summary>
      internal class ShapeBaseAppearanceOptions
      {
         public float Opacity;
         public float OpacityFill;
         public BBColor Color;
         public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum BlendMode;
         public float BorderWidth;
         public Annotation.BorderStyleEnu BorderStyle;
         public Annotation.BorderEffectEnum BorderEffect;
         public float[] BorderPattern;
         public BBColor InteriorColor;
         public string HatchPatternResourceKey;
         public float BorderEffectIntensity;
         public bool IsBorderEffectInverted;
         public LineStyleData LineStyleData;
         public int PageRotation;

         /// <summary>
         /// Derived from the border effect and intensity through Annotation.GetIsCloudy rather than
         /// stored.
         /// </summary>
         public bool IsCloudy => Annotation.GetIsCloudy(BorderEffect, BorderEffectIntensity);
      }
   }
}
