using System;
using System.Linq;
using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.XFA;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa;

public partial class APreferences : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier,
  Mirilix.Types.Core.Interfaces.IFlagSettings, Mirilix.Types.Core.Interfaces.IBatchSignSettings,
  Mirilix.Types.Core.Interfaces.IDimmerSettings, Mirilix.Types.Core.Interfaces.IAnnotationSettings,
  System.ComponentModel.INotifyPropertyChanged, Mirilix.Types.Core.Interfaces.ICompareReportSettings,
  Mirilix.Types.Core.Interfaces.IMeasurementSettings, Mirilix.Types.Core.Interfaces.IStudioSettings,
  Mirilix.Types.Core.Interfaces.ILastUsedScaleSettings {
  /// <summary>
  /// Every setting has the same shape: a getter that reads its key through Get with a fallback, a
  /// setter that writes through Set, and often a _Default twin. The twin and the getter usually
  /// repeat the same literal rather than sharing it. A changed default must be edited in both, or
  /// an unset key and a reset to the default will give different values.
  /// </summary>
  public int OverlayPagesBackgroundColor {
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_BACKGROUND_COLOR, APreferences.DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_BACKGROUND_COLOR, value); }
  }


  public BlendModeEnum OverlayPagesBlendMode_Default {
    // Default : BlendModeEnum.Multiply
    get { return BlendModeEnum.Multiply; }
  }
  /// <summary>
  /// Stored as an int. The cast back to BlendModeEnum does not check the number, so an unknown
  /// value comes back as an undefined enum member. Renumbering BlendModeEnum changes what saved
  /// preferences mean.
  /// </summary>
  public BlendModeEnum OverlayPagesBlendMode {
    // Default : BlendModeEnum.Multiply
    get { return (BlendModeEnum)this.Get(APreferences.KEY_OVERLAY_PAGES_BLENDMODE, (int)BlendModeEnum.Multiply); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_BLENDMODE, (int)value); }
  }


  public float OverlayPagesDefaultOpacity_Default {
    // Default : 1f
    get { return 1f; }
  }
  public float OverlayPagesDefaultOpacity {
    // Default : 1f
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_OPACITY, 1f); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OPACITY, value); }
  }


  public float OverlayPagesRotation_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float OverlayPagesRotation {
    // Default : 0f
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_ROTATION, 0f); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_ROTATION, value); }
  }


  public float OverlayPagesScale_Default {
    // Default : 1f
    get { return 1f; }
  }
  public float OverlayPagesScale {
    // Default : 1f
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_SCALE, 1f); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_SCALE, value); }
  }


  public bool OverlayPagesScaleAdjustment_Default {
    // Default : false
    get { return false; }
  }
  public bool OverlayPagesScaleAdjustment {
    // Default : false
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT, false); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_SCALE_ADJUSTMENT, value); }
  }


  public float OverlayPagesOffsetX_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float OverlayPagesOffsetX {
    // Default : 0f
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_OFFSET_X, 0f); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OFFSET_X, value); }
  }


  public float OverlayPagesOffsetY_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float OverlayPagesOffsetY {
    // Default : 0f
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_OFFSET_Y, 0f); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OFFSET_Y, value); }
  }


  public int OverlayPagesOffsetUnits_Default {
    // Default : 0
    get { return 0; }
  }
  /// <summary>
  /// Units are a bare int with 0 as the fallback. What each number selects is decided by the code
  /// that reads it.
  /// </summary>
#if REPEATED_DECLARATION // repeats P OverlayPagesOffsetUnits kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public int OverlayPagesOffsetUnits {
    // Default : 0
    get { return (int)this.Get(APreferences.KEY_OVERLAY_PAGES_OFFSET_UNITS, 0); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OFFSET_UNITS, (int)value); }
  }
#endif // REPEATED_DECLARATION


  public int OverlayPagesScaleRelative_Default {
    // Default : OverlayPageScaleData.ScaleDataMode.RelativeToScale
    get { return (int)ScaleDataMode.RelativeToScale; }
  }
  /// <summary>
  /// Saved as the ordinal of ScaleDataMode. The setter accepts any int without checking that it is
  /// a defined member.
  /// </summary>
  public int OverlayPagesScaleRelative {
    // Default : OverlayPageScaleData.ScaleDataMode.RelativeToScale
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_SCALE_RELATIVE, (int)ScaleDataMode.RelativeToScale); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_SCALE_RELATIVE, (int)value); }
  }


  public int OverlayPagesOffsetXFrom_Default {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return (int)PositionDataFrom.RelativeToCenter; }
  }
  /// <summary>
  /// Saved as a PositionDataFrom ordinal. X and Y use separate keys, so the two axes can measure
  /// from different origins.
  /// </summary>
  public int OverlayPagesOffsetXFrom {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_OFFSET_X_FROM, (int)PositionDataFrom.RelativeToCenter); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OFFSET_X_FROM, (int)value); }
  }


  public int OverlayPagesOffsetYFrom_Default {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return (int)PositionDataFrom.RelativeToCenter; }
  }
  public int OverlayPagesOffsetYFrom {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return this.Get(APreferences.KEY_OVERLAY_PAGES_OFFSET_Y_FROM, (int)PositionDataFrom.RelativeToCenter); }
    set { this.Set(APreferences.KEY_OVERLAY_PAGES_OFFSET_Y_FROM, (int)value); }
  }


#if REPEATED_DECLARATION // repeats P OverlayPagesIncludeFlattenedMarkups_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool OverlayPagesIncludeFlattenedMarkups_Default { get { return false; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P OverlayPagesIncludeFlattenedMarkups kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool OverlayPagesIncludeFlattenedMarkups {
    get { return this.Get(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, false); }
    set { this.Set(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
  }
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P OverlayPagesAdvancedColorShading_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool OverlayPagesAdvancedColorShading_Default { get { return true; } }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P OverlayPagesAdvancedColorShading kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool OverlayPagesAdvancedColorShading {
    get { return this.Get(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, true); }
    set { this.Set(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, value); }
  }
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P ShowManualAlignPoints_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool ShowManualAlignPoints_Default {
    // Default : true
    get { return true; }
  }
#endif // REPEATED_DECLARATION
  public bool ShowManualAlignPoints {
    // Default : true
    get { return this.Get(APreferences.KEY_SHOW_MANUAL_ALIGN_POINTS, true); }
    set { this.Set(APreferences.KEY_SHOW_MANUAL_ALIGN_POINTS, value); }
  }


  /// <summary>
  /// Unlike most settings here, the offset defaults come from named constants. The twin and the
  /// getter both use these constants, so a change to a constant reaches both.
  /// </summary>
  public bool Offset_Preview_Default {
    // Default : DEFAULT_OFFSET_PREVIEW
    get { return APreferences.DEFAULT_OFFSET_PREVIEW; }
  }
  public bool OffsetPreview {
    // Default : DEFAULT_OFFSET_PREVIEW
    get { return this.Get(APreferences.KEY_OFFSET_PREVIEW, APreferences.DEFAULT_OFFSET_PREVIEW); }
    set { this.Set(APreferences.KEY_OFFSET_PREVIEW, value); }
  }


  public uint Offset_Copies_Default {
    // Default : APreferences.DEFAULT_OFFSET_COPIES
    get { return APreferences.DEFAULT_OFFSET_COPIES; }
  }
  /// <summary>
  /// Copies are kept in a float slot and cast back to uint. Whole numbers up to 16,777,216 (2^24)
  /// round-trip exactly; for example 3 is written as 3f and read back as 3. Larger counts can come
  /// back as a neighbouring integer.
  /// </summary>
#if REPEATED_DECLARATION // repeats P OffsetCopies kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public uint OffsetCopies {
    // Default : APreferences.DEFAULT_OFFSET_COPIES
    get { return (uint)this.Get(APreferences.KEY_OFFSET_COPIES, (float)APreferences.DEFAULT_OFFSET_COPIES); }
    set { this.Set(APreferences.KEY_OFFSET_COPIES, (float)value); }
  }
#endif // REPEATED_DECLARATION


  public float Offset_Distance_Default {
    // Default : APreferences.DEFAULT_OFFSET_DISTANCE
    get { return APreferences.DEFAULT_OFFSET_DISTANCE; }
  }
#if REPEATED_DECLARATION // repeats P OffsetDistance kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public float OffsetDistance {
    // Default : APreferences.DEFAULT_OFFSET_DISTANCE
    get { return this.Get(APreferences.KEY_OFFSET_DISTANCE, APreferences.DEFAULT_OFFSET_DISTANCE); }
    set { this.Set(APreferences.KEY_OFFSET_DISTANCE, value); }
  }
#endif // REPEATED_DECLARATION


  /// <summary>
  /// The eight layer colours are independent keys, each with its own default constant. There is no
  /// indexed storage, so adding a colour needs a new key, a default constant and a property pair.
  /// </summary>
  public int LayerAddPagesColor1_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR1; }
  }
  public int LayerAddPagesColor1 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR1, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR1); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR1, value); }
  }


  public int LayerAddPagesColor2_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR2; }
  }
  public int LayerAddPagesColor2 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR2, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR2); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR2, value); }
  }


  public int LayerAddPagesColor3_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR3; }
  }
  public int LayerAddPagesColor3 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR3, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR3); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR3, value); }
  }


  public int LayerAddPagesColor4_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR4; }
  }
  public int LayerAddPagesColor4 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR4, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR4); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR4, value); }
  }


  public int LayerAddPagesColor5_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR5; }
  }
  public int LayerAddPagesColor5 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR5, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR5); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR5, value); }
  }


  public int LayerAddPagesColor6_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR6; }
  }
  public int LayerAddPagesColor6 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR6, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR6); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR6, value); }
  }


  public int LayerAddPagesColor7_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR7; }
  }
  public int LayerAddPagesColor7 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR7, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR7); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR7, value); }
  }


  public int LayerAddPagesColor8_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR8; }
  }
  public int LayerAddPagesColor8 {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_COLOR8, APreferences.DEFAULT_LAYER_ADD_PAGES_COLOR8); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_COLOR8, value); }
  }



  public int LayerAddPagesPageRangeType_Default {
    // Default : (int)AddLocalLayerDialog.PageRangeType.All
    get { return (int)AddLocalLayerDialog.PageRangeType.All; }
  }
  /// <summary>
  /// Saved as the ordinal of AddLocalLayerDialog.PageRangeType. Reordering that enum shifts what
  /// stored values select. The same holds for LayerNameType below.
  /// </summary>
  public int LayerAddPagesPageRangeType {
    // Default : (int)AddLocalLayerDialog.PageRangeType.All
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, (int)AddLocalLayerDialog.PageRangeType.All); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, (int)value); }
  }


  public int LayerAddPagesLayerNameType_Default {
    // Default : (int)AddLocalLayerDialog.LayerNameType.DocumentName
    get { return (int)AddLocalLayerDialog.LayerNameType.DocumentName; }
  }
  public int LayerAddPagesLayerNameType {
    // Default : (int)AddLocalLayerDialog.LayerNameType.DocumentName
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, (int)AddLocalLayerDialog.LayerNameType.DocumentName); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, (int)value); }
  }


  public int LayerAddPagesBackgroundColor_Default {
    get { return APreferences.DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR; }
  }
  public int LayerAddPagesBackgroundColor {
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, APreferences.DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, value); }
  }



#if REPEATED_DECLARATION // repeats P LayerAddPagesBlendMode_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public BlendModeEnum LayerAddPagesBlendMode_Default {
    // Default : BlendModeEnum.Normal
    get { return BlendModeEnum.Normal; }
  }
#endif // REPEATED_DECLARATION
  /// <summary>
  /// Same int storage as the overlay blend mode, but with Normal as the fallback instead of
  /// Multiply.
  /// </summary>
#if REPEATED_DECLARATION // repeats P LayerAddPagesBlendMode kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public BlendModeEnum LayerAddPagesBlendMode {
    // Default : BlendModeEnum.Normal
    get { return (BlendModeEnum)this.Get(APreferences.KEY_LAYER_ADD_PAGES_BLENDMODE, (int)BlendModeEnum.Normal); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_BLENDMODE, (int)value); }
  }
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P LayerAddPagesDefaultOpacity_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public float LayerAddPagesDefaultOpacity_Default {
    // Default : 1f
    get { return 1f; }
  }
#endif // REPEATED_DECLARATION
  public float LayerAddPagesDefaultOpacity {
    // Default : 1f
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_OPACITY, 1f); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_OPACITY, value); }
  }


#if REPEATED_DECLARATION // repeats P LayerAddPagesIncludeFlattenedMarkups_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool LayerAddPagesIncludeFlattenedMarkups_Default {
    // Default : false
    get { return false; }
  }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P LayerAddPagesIncludeFlattenedMarkups kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool LayerAddPagesIncludeFlattenedMarkups {
    // Default : false
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, false); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
  }
#endif // REPEATED_DECLARATION


  public float LayerAddPagesRotation_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float LayerAddPagesRotation {
    // Default : 0f
    get { return this.Get(KEY_LAYER_ADD_PAGES_ROTATION, 0f); }
    set { this.Set(KEY_LAYER_ADD_PAGES_ROTATION, value); }
  }


  public float LayerAddPagesScale_Default {
    // Default : 1f
    get { return 1f; }
  }
  public float LayerAddPagesScale {
    // Default : 1f
    get { return this.Get(KEY_LAYER_ADD_PAGES_SCALE, 1f); }
    set { this.Set(KEY_LAYER_ADD_PAGES_SCALE, value); }
  }


  public bool LayerAddPagesScaleAdjustment_Default {
    // Default : false
    get { return false; }
  }
  public bool LayerAddPagesScaleAdjustment {
    // Default : false
    get { return this.Get(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, false); }
    set { this.Set(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, value); }
  }


  public float LayerAddPagesOffsetX_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float LayerAddPagesOffsetX {
    // Default : 0f
    get { return this.Get(KEY_LAYER_ADD_PAGES_OFFSET_X, 0f); }
    set { this.Set(KEY_LAYER_ADD_PAGES_OFFSET_X, value); }
  }


  public float LayerAddPagesOffsetY_Default {
    // Default : 0f
    get { return 0f; }
  }
  public float LayerAddPagesOffsetY {
    // Default : 0f
    get { return this.Get(KEY_LAYER_ADD_PAGES_OFFSET_Y, 0f); }
    set { this.Set(KEY_LAYER_ADD_PAGES_OFFSET_Y, value); }
  }


#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetUnits_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public int LayerAddPagesOffsetUnits_Default {
    // Default : 0
    get { return 0; }
  }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetUnits kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public int LayerAddPagesOffsetUnits {
    // Default : 0
    get { return this.Get(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, 0); }
    set { this.Set(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, value); }
  }
#endif // REPEATED_DECLARATION


  public int LayerAddPagesScaleRelative_Default {
    // Default : OverlayPageScaleData.ScaleDataMode.RelativeToScale
    get { return (int)ScaleDataMode.RelativeToScale; }
  }
  public int LayerAddPagesScaleRelative {
    // Default : OverlayPageScaleData.ScaleDataMode.RelativeToScale
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, (int)ScaleDataMode.RelativeToScale); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, (int)value); }
  }


  public int LayerAddPagesOffsetXFrom_Default {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return (int)PositionDataFrom.RelativeToCenter; }
  }
  public int LayerAddPagesOffsetXFrom {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, (int)PositionDataFrom.RelativeToCenter); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, (int)value); }
  }


  public int LayerAddPagesOffsetYFrom_Default {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return (int)PositionDataFrom.RelativeToCenter; }
  }
  public int LayerAddPagesOffsetYFrom {
    // Default : OverlayPageScaleData.PositionDataFrom.RelativeToCenter
    get { return this.Get(APreferences.KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, (int)PositionDataFrom.RelativeToCenter); }
    set { this.Set(APreferences.KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, (int)value); }
  }

#if REPEATED_DECLARATION // repeats P ShowStudioAgreement_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool ShowStudioAgreement_Default {
    get { return true; }
  }
#endif // REPEATED_DECLARATION
  public bool ShowStudioAgreement {
    get { return this.Get(APreferences.KEY_SHOW_STUDIO_AGREEMENT, true); }
    set { this.Set(APreferences.KEY_SHOW_STUDIO_AGREEMENT, value); }
  }

  /// <summary>
  /// Both cache strings fall back to empty and have no _Default twin. An empty result means nothing
  /// has been cached under the key.
  /// </summary>
#if REPEATED_DECLARATION // repeats P StudioServerCache kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string StudioServerCache {
    get { return this.Get(APreferences.KEY_STUDIO_CACHE, ""); }
    set { this.Set(APreferences.KEY_STUDIO_CACHE, value); }
  }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioSDKServerCache kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string StudioSDKServerCache {
    get { return this.Get(APreferences.KEY_STUDIOSDK_CACHE, ""); }
    set { this.Set(APreferences.KEY_STUDIOSDK_CACHE, value); }
  }
#endif // REPEATED_DECLARATION

  public string StudioIgnoredServersList_Default {
    get { return string.Empty; }
  }

  public string StudioIgnoredServersList {
    // The fallback comes from the _Default property itself, so here the two cannot drift apart.
    get { return this.Get(APreferences.KEY_STUDIO_IGNORED_SERVER_LIST, this.StudioIgnoredServersList_Default); }
    set { this.Set(APreferences.KEY_STUDIO_IGNORED_SERVER_LIST, value); }
  }

  /// <summary>
  /// Checks run in the order dev, QA, stage, so when more than one flag is set the earliest wins.
  /// StudioURL plays no part here. The final fallback is a literal rather than StudioURL_Default,
  /// so both must be edited together.
  /// </summary>
  public string DefaultStudioUrl {
    get {
      if (this.UseDevGDS) return APreferences.STUDIO_URL_DEV;
      if (this.UseQaGDS) return APreferences.STUDIO_URL_QA;
      if (this.UseStageGDS) return APreferences.STUDIO_URL_QA;
      return "collab-prod.example";
    }
  }

  /// <summary>
  /// No setter is defined for these three switches here; they are only read from the key store.
  /// </summary>
  public bool UseDevGDS {
    get {
      return this.Get(APreferences.KEY_STUDIO_DEV_GDS, false);
    }
  }
  public bool UseQaGDS
  {
    get
    {
      return this.Get(APreferences.KEY_STUDIO_QA_GDS, false);
    }
  }
  public bool UseStageGDS
  {
    get
    {
      return this.Get(APreferences.KEY_STUDIO_STAGE_GDS, false);
    }
  }

  /// <summary>
  /// Reads with an empty fallback instead of StudioURL's production address. It is true when the
  /// key is unset or saved empty, which StudioURL alone cannot show because it never returns empty
  /// for an unset key.
  /// </summary>
  public bool StudioHasNoUrl {
    get { return string.IsNullOrEmpty(this.Get(APreferences.KEY_STUDIO_URL, string.Empty)); }
  }
#if REPEATED_DECLARATION // repeats P StudioURL_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string StudioURL_Default {
    get { return "collab-prod.example"; }
  }
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P StudioURL kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string StudioURL {
    get { return this.Get(APreferences.KEY_STUDIO_URL, "collab-prod.example"); }
    set { this.Set(APreferences.KEY_STUDIO_URL, value); }
  }
#endif // REPEATED_DECLARATION

  public string StudioUkUrl_Default
  {
    get { return "collab-uk.example"; }
  }
  /// <summary>
  /// The key here is a literal string rather than a KEY_ constant. Renaming it orphans values
  /// already saved under it.
  /// </summary>
  public string StudioUkUrl
  {
    get { return this.Get("mirilixstudio.co.uk", "collab-uk.example"); }
    set { this.Set("mirilixstudio.co.uk", value); }
  }

  public string StudioProductionUrl_Default
  {
    get { return "collab-prod.example"; }
  }
  public bool StudioToolbarIntegrationOnly_Default {
    // Default : true
    get { return true; }
  }
#if REPEATED_DECLARATION // repeats P StudioToolbarIntegrationOnly kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool StudioToolbarIntegrationOnly {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, true); }
    set { this.Set(APreferences.KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, value); }
  }
#endif // REPEATED_DECLARATION


  public bool StudioForceProxyUse_Default {
    // Default : false
    get { return false; }
  }
  public bool StudioForceProxyUse {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_FORCE_PROXY_USE, false); }
    set { this.Set(APreferences.KEY_STUDIO_FORCE_PROXY_USE, value); }
  }


  /// <summary>
  /// An empty string means no sort order has been saved. The meaning of any non-empty text is left
  /// to the code that reads it.
  /// </summary>
#if REPEATED_DECLARATION // repeats P SessionListSortOrder kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string SessionListSortOrder {
    // Default : empty string
    get { return this.Get(APreferences.KEY_SESSIONLIST_SORTORDER, ""); }
    set { this.Set(APreferences.KEY_SESSIONLIST_SORTORDER, value); }
  }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P ProjectListSortOrder kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string ProjectListSortOrder {
    // Default : empty string
    get { return this.Get(APreferences.KEY_PROJECTLIST_SORTORDER, ""); }
    set { this.Set(APreferences.KEY_PROJECTLIST_SORTORDER, value); }
  }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioCurrentTabViewMode kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string StudioCurrentTabViewMode {
    // Default : empty string
    get { return this.Get(APreferences.KEY_STUDIO_CURRENT_TAB_VIEW, ""); }
    set { this.Set(APreferences.KEY_STUDIO_CURRENT_TAB_VIEW, value); }
  }
#endif // REPEATED_DECLARATION

  /// <summary>
  /// The project and session list settings default to empty, meaning no filter, sort mode or order
  /// has been chosen yet. Each is stored as free text, and the text is not checked here.
  /// </summary>
  public string StudioProjectsFilterMode {
    // Default : empty filter name ("")
    get { return this.Get(APreferences.KEY_STUDIO_PROJECTS_FILTERMODE, ""); }
    set { this.Set(APreferences.KEY_STUDIO_PROJECTS_FILTERMODE, value); }
  }

  public string StudioProjectsSortMode {
    // Default : empty sort name ("")
    get { return this.Get(APreferences.KEY_STUDIO_PROJECTS_SORTMODE, ""); }
    set { this.Set(APreferences.KEY_STUDIO_PROJECTS_SORTMODE, value); }
  }

  public string StudioProjectsSortOrder {
    // Default : empty sort name ("")
    get { return this.Get(APreferences.KEY_STUDIO_PROJECTS_SORTORDER, ""); }
    set { this.Set(APreferences.KEY_STUDIO_PROJECTS_SORTORDER, value); }
  }

  public string StudioSessionsFilterMode {
    // Default : empty filter name ("")
    get { return this.Get(APreferences.KEY_STUDIO_SESSIONS_FILTERMODE, ""); }
    set { this.Set(APreferences.KEY_STUDIO_SESSIONS_FILTERMODE, value); }
  }

  public string StudioSessionsSortMode {
    // Default : empty sort name ("")
    get { return this.Get(APreferences.KEY_STUDIO_SESSIONS_SORTMODE, ""); }
    set { this.Set(APreferences.KEY_STUDIO_SESSIONS_SORTMODE, value); }
  }

  public string StudioSessionsSortOrder {
    // Default : empty sort name ("")
    get { return this.Get(APreferences.KEY_STUDIO_SESSIONS_SORTORDER, ""); }
    set { this.Set(APreferences.KEY_STUDIO_SESSIONS_SORTORDER, value); }
  }

  public bool StudioCloseRelatedDocsWithProjectDashboard {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, false); }
    set { this.Set(APreferences.KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, value); }
  }

#if REPEATED_DECLARATION // repeats P StudioOpenProjectDocsSplitView kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool StudioOpenProjectDocsSplitView {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, true); }
    set { this.Set(APreferences.KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, value); }
  }
#endif // REPEATED_DECLARATION

  public bool StudioRequireOfflinePIN {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_REQUIRE_OFFLINE_PIN, false); }
    set { this.Set(APreferences.KEY_STUDIO_REQUIRE_OFFLINE_PIN, value); }
  }

#if REPEATED_DECLARATION // repeats P StudioUseMyRevuLoginCredentials kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool StudioUseMyRevuLoginCredentials {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS, true); }
    set { this.Set(APreferences.KEY_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS, value); }
  }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioPromptChooseServer kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool StudioPromptChooseServer {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_PROMPT_CHOOSE_SERVER, true); }
    set { this.Set(APreferences.KEY_STUDIO_PROMPT_CHOOSE_SERVER, value); }
  }
#endif // REPEATED_DECLARATION

  /// <summary>
  /// The fallback constant carries a KEY_ prefix but is passed as the default value, not as a key.
  /// </summary>
#if REPEATED_DECLARATION // repeats P StudioDashboardSplitRatio kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public float StudioDashboardSplitRatio {
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_SPLIT_RATIO, APreferences.KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_SPLIT_RATIO, value); }
  }
#endif // REPEATED_DECLARATION

  public bool StudioDocumentsExplorerShowDetails {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, false); }
    set { this.Set(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, value); }
  }

  public bool StudioDashboardNavbarAllCollapsed {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_ALL_COLLAPSED, false); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_ALL_COLLAPSED, value); }
  }

  public bool StudioDashboardAllExpanded {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_ALL_EXPANDED, false); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_ALL_EXPANDED, value); }
  }

  public bool StudioDashboardNavbarShowFilesEnabled {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_SHOW_FILES_ENABLED, true); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_SHOW_FILES_ENABLED, value); }
  }

  public bool StudioDashboardNavbarExpanded {
    // Default : true
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_EXPANDED, true); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_EXPANDED, value); }
  }

  public bool StudioDashboardNavbarSpanned {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_SPANNED, false); }
    set { this.Set(APreferences.KEY_STUDIO_DASHBOARD_NAVBAR_SPANNED, value); }
  }

  public string StudioDocumentsExplorerVisibleColumns {
    // Default : Name,DateCreated
    get { return this.Get(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_VISIBLE_COLUMNS, "Name,DateCreated"); }
    set { this.Set(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_VISIBLE_COLUMNS, value); }
  }

  public string StudioDocumentsExplorerSortedColumn {
    // Default : Name
    get { return this.Get(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SORTED_COLUMN, "Name"); }
    set { this.Set(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SORTED_COLUMN, value); }
  }

  public string StudioDocumentsExplorerSortDirection {
    // Default : Ascending
    get { return this.Get(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SORT_DIRECTION, "Ascending"); }
    set { this.Set(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_SORT_DIRECTION, value); }
  }

  public string StudioDocumentsExplorerColumnOrder {
    // Default : Name,DateCreated
    get { return this.Get(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_COLUMN_ORDER, "Name,DateCreated"); }
    set { this.Set(APreferences.KEY_STUDIO_DOCUMENTS_EXPLORER_COLUMN_ORDER, value); }
  }

  public bool StudioDrawingsExplorerShowDetails {
    // Default : false
    get { return this.Get(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_SHOW_DETAILS, false); }
    set { this.Set(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_SHOW_DETAILS, value); }
  }

  public string StudioDrawingsExplorerVisibleColumns {
    // Default : empty string
    get { return this.Get(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_VISIBLE_COLUMNS, ""); }
    set { this.Set(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_VISIBLE_COLUMNS, value); }
  }

  public string StudioDrawingsExplorerSortedColumn {
    // Default : Discipline
    get { return this.Get(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_SORTED_COLUMN, "Discipline"); }
    set { this.Set(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_SORTED_COLUMN, value); }
  }

  public string StudioDrawingsExplorerColumnOrder {
    // Default : DrawingNumber,Title
    get { return this.Get(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_COLUMN_ORDER, "DrawingNumber,Title"); }
    set { this.Set(APreferences.KEY_STUDIO_DRAWINGS_EXPLORER_COLUMN_ORDER, value); }
  }

  public int StudioDrawingsDownloadOldVersionsMode {
    // Default : 1 (the two most recent)
    get { return this.Get(APreferences.KEY_STUDIO_DRAWINGS_DOWNLOAD_OLD_VERSIONS_MODE, 1); }
    set { this.Set(APreferences.KEY_STUDIO_DRAWINGS_DOWNLOAD_OLD_VERSIONS_MODE, value); }
  }

  public string SessionUserEmail_Default {
    // Default : empty string
    get { return ""; }
  }
  public string SessionUserEmail {
    // Default : empty string
    get { return this.Get(APreferences.KEY_SESSION_USER_EMAIL, ""); }
    set { this.Set(APreferences.KEY_SESSION_USER_EMAIL, value); }
  }

  /// <summary>
  /// The fallback is fetched anew on every read of SessionUserName. Until a name is stored, the
  /// result follows APreferences.UserName.
  /// </summary>
  public string SessionUserName_Default {
    get { return this.UserName; }
  }
#if REPEATED_DECLARATION // repeats P SessionUserName kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public string SessionUserName {
    get { return this.Get(APreferences.KEY_SESSION_USER_NAME, this.SessionUserName_Default); }
    set { this.Set(APreferences.KEY_SESSION_USER_NAME, value); }
  }
#endif // REPEATED_DECLARATION

	public string SessionUserPassword_Default {
		// Default : empty string
		get { return ""; }
	}

	/// <summary>
	/// Reads go through DMSSessionUserPasswordGet rather than the plain key store, and only while
	/// APreferences.Keg.SessionRememberPassword is true. That flag is read from Keg, not from this
	/// instance. With the flag off, or on any exception, the getter returns an empty string, so
	/// callers cannot tell "nothing saved" from "read failed".
	/// </summary>
#if REPEATED_DECLARATION // repeats P SessionUserPassword kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
	public string SessionUserPassword {
		// Default : empty string
		get {
			try {
				if (APreferences.Keg.SessionRememberPassword) {
					// The password is read before the storage-mode check so that the value
					// re-saved below is the one decoded under the mode it was stored with.
					string password = this.DMSSessionUserPasswordGet();
					// When the stored format differs from the desired one, reading rewrites the
					// password in the desired format, so a plain read can write to storage. If
					// that rewrite throws, the catch below discards the password already read and
					// the caller gets an empty string.
					if (APreferences.DMSStorageModeVersionGet() != APreferences.DMSDesiredStorageModeGet()) {
						this.DMSSessionUserPasswordSet(password);
					}
					return password;
				}
			} catch { }
			return string.Empty;
		}
		// With the remember flag off the new value is dropped, and this setter leaves any password
		// stored earlier as it was.
		set {
			if (APreferences.Keg.SessionRememberPassword) {
				this.DMSSessionUserPasswordSet(value);
			}
		}
	}
#endif // REPEATED_DECLARATION

  /// <summary>
  /// The attendee permission defaults are independent keys. Save, print and markup default to
  /// allowed, and adding documents defaults to not allowed.
  /// </summary>
  public bool SessionAttendeeSave_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionAttendeeSave {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_SAVE, true); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_SAVE, value); }
  }

  public bool SessionAttendeePrint_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionAttendeePrint {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_PRINT, true); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_PRINT, value); }
  }

  public bool SessionAttendeeMarkup_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionAttendeeMarkup {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_MARKUP, true); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_MARKUP, value); }
  }

  public bool SessionAttendeeMarkupAlert_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionAttendeeMarkupAlert {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_MARKUP_ALERT, true); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_MARKUP_ALERT, value); }
  }

  public bool SessionAttendeeAddDocuments_Default {
    // Default : false
    get { return false; }
  }
#if REPEATED_DECLARATION // repeats P SessionAttendeeAddDocuments kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool SessionAttendeeAddDocuments {
    // Default : false
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, false); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, value); }
  }
#endif // REPEATED_DECLARATION

  /// <summary>
  /// Defaults to true, so new sessions require an attendee login password unless a user has turned
  /// it off.
  /// </summary>
  public bool SessionAttendeeLoginPasswordRequired_Default {
    // Default : true
    get { return true; }
  }
#if REPEATED_DECLARATION // repeats P SessionAttendeeLoginPasswordRequired kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool SessionAttendeeLoginPasswordRequired {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, true); }
    set { this.Set(APreferences.KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, value); }
  }
#endif // REPEATED_DECLARATION

  public bool SessionEmailNotification_Default {
    // Default : false
    get { return false; }
  }
  public bool SessionEmailNotification {
    // Default : false
    get { return this.Get(APreferences.KEY_SESSION_EMAIL_NOTIFICATION, false); }
    set { this.Set(APreferences.KEY_SESSION_EMAIL_NOTIFICATION, value); }
  }

  public bool SessionRememberPassword_Default {
    // Default : true
    get { return true; }
  }
  /// <summary>
  /// This instance flag is separate from the Keg flag that SessionUserPassword checks. Changing it
  /// here affects the password only through Keg.
  /// </summary>
#if REPEATED_DECLARATION // repeats P SessionRememberPassword kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public bool SessionRememberPassword {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_REMEMBER_PASSWORD, true); }
    set { this.Set(APreferences.KEY_SESSION_REMEMBER_PASSWORD, value); }
  }
#endif // REPEATED_DECLARATION

  public bool SessionEnableSounds_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionEnableSounds {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ENABLE_SOUNDS, true); }
    set { this.Set(APreferences.KEY_SESSION_ENABLE_SOUNDS, value); }
  }

  public bool SessionEnableFlash_Default {
    // Default : true
    get { return true; }
  }
  public bool SessionEnableFlash {
    // Default : true
    get { return this.Get(APreferences.KEY_SESSION_ENABLE_FLASH, true); }
    set { this.Set(APreferences.KEY_SESSION_ENABLE_FLASH, value); }
  }

  public string SessionStatuses_Default {
    // Default : empty string
    get { return ""; }
  }
  public string SessionStatuses {
    // Default : empty string
    get { return this.Get(APreferences.KEY_SESSION_STATUSES, ""); }
    set { this.Set(APreferences.KEY_SESSION_STATUSES, value); }
  }

  public int SessionFileSortOrder_Default {
    // Default : (int)KeyConnectConstants.FileSortMethod.Date
    get { return (int)KeyConnectConstants.FileSortMethod.Date; }
  }
  /// <summary>
  /// Saved as the ordinal of KeyConnectConstants.FileSortMethod. The setter stores any int
  /// unchecked.
  /// </summary>
  public int SessionFileSortOrder {
    // Default : (int)KeyConnectConstants.FileSortMethod.Date
    get { return this.Get(APreferences.KEY_SESSION_FILE_SORTORDER, (int)KeyConnectConstants.FileSortMethod.Date); }
    set { this.Set(APreferences.KEY_SESSION_FILE_SORTORDER, value); }
  }

  /// <summary>
  /// Returns a new object on each call, so callers may modify it without affecting later reads or
  /// the stored options.
  /// </summary>
#if REPEATED_DECLARATION // repeats P MigrateTypewrittenTextOptions_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions_Default
  {
    get { return new MigrateTypewrittenTextOptions(); }
  }
#endif // REPEATED_DECLARATION
  /// <summary>
  /// Each read builds a new options object from four separate keys, each falling back to the
  /// matching field of a freshly constructed default. Editing the returned object changes nothing
  /// stored; assign it back through the setter.
  /// </summary>
#if REPEATED_DECLARATION // repeats P MigrateTypewrittenTextOptions kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions {
    get {
      MigrateTypewrittenTextOptions defaultoptions = new MigrateTypewrittenTextOptions();
      var ret = new MigrateTypewrittenTextOptions();
      ret.MigrateTextField = this.Get(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD, defaultoptions.MigrateTextField);
      ret.MigrateComboBox = this.Get(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX, defaultoptions.MigrateComboBox);
      ret.MigrateCheckBox = this.Get(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX, defaultoptions.MigrateCheckBox);
      ret.MigrateRadioButton = this.Get(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON, defaultoptions.MigrateRadioButton);
      return ret;
    }
    // The four fields are written one key at a time with no rollback, so a failure part-way leaves
    // the earlier fields updated and the later ones not.
    set {
      this.Set(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD, value.MigrateTextField);
      this.Set(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX, value.MigrateComboBox);
      this.Set(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX, value.MigrateCheckBox);
      this.Set(APreferences.KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON, value.MigrateRadioButton);
    }
  }
#endif // REPEATED_DECLARATION

  public string DefaultTemplateName_Default {
    // Default : default template name
    get { return APreferences.DEFAULT_DEFAULT_TEMPLATE_NAME; }
  }
  public string DefaultTemplateName {
    // Default : default template name
    get { return this.Get(APreferences.KEY_DEFAULT_TEMPLATE_NAME, APreferences.DEFAULT_DEFAULT_TEMPLATE_NAME); }
    set { this.Set(APreferences.KEY_DEFAULT_TEMPLATE_NAME, value); }
  }

  public float DefaultPageWidth_Default {
    // Default : DEFAULT_DEFAULT_PAGE_WIDTH
    get { return APreferences.DEFAULT_DEFAULT_PAGE_WIDTH; }
  }
#if REPEATED_DECLARATION // repeats P DefaultPageWidth kept in 086_DradeZa/src/APreferences.OverlayPagesToAutoMarkOCR.cs
  public float DefaultPageWidth {
    // Default : DEFAULT_DEFAULT_PAGE_WIDTH
    get { return this.Get(APreferences.KEY_DEFAULT_PAGE_WIDTH, APreferences.DEFAULT_DEFAULT_PAGE_WIDTH); }
    set { this.Set(APreferences.KEY_DEFAULT_PAGE_WIDTH, value); }
  }
#endif // REPEATED_DECLARATION

  public float DefaultPageHeight_Default {
    // Default : DEFAULT_DEFAULT_PAGE_HEIGHT
    get { return APreferences.DEFAULT_DEFAULT_PAGE_HEIGHT; }
  }
  public float DefaultPageHeight {
    // Default : DEFAULT_DEFAULT_PAGE_HEIGHT
    get { return this.Get(APreferences.KEY_DEFAULT_PAGE_HEIGHT, APreferences.DEFAULT_DEFAULT_PAGE_HEIGHT); }
    set { this.Set(APreferences.KEY_DEFAULT_PAGE_HEIGHT, value); }
  }

  public int DefaultPageStyle_Default {
    // Default : ANewFile.PageStyle.Portrait
    get { return (int)ANewFile.PageStyle.Portrait; }
  }
  /// <summary>
  /// Convert.ToInt32 on the enum gives the same number as the (int) cast in the _Default property,
  /// so both report the same default.
  /// </summary>
  public int DefaultPageStyle {
    // Default : ANewFile.PageStyle.Portrait
    get { return this.Get(APreferences.KEY_DEFAULT_PAGE_STYLE, Convert.ToInt32(ANewFile.PageStyle.Portrait)); }
    set { this.Set(APreferences.KEY_DEFAULT_PAGE_STYLE, value); }
  }
}
