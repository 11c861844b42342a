using System;
using System.Drawing.Printing;
using System.Security.Cryptography;
using System.Windows.Forms;


using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Types.Core.Interfaces;


namespace DradeZa
{
	public partial class APreferences : WeakPropertyChangedNotifier,
		IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, System.ComponentModel.INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
	{

		#region ADD PAGES preferences

#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_OFFSET_UNITS kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_OVERLAY_PAGES_OFFSET_UNITS = 0;
#endif // REPEATED_DECLARATION
		public int OverlayPagesOffsetUnits
		{
			// Also serves as the default for LayerAddPagesOffsetUnits.
			get { return Get<int>(KEY_OVERLAY_PAGES_OFFSET_UNITS, DEFAULT_OVERLAY_PAGES_OFFSET_UNITS); }
			set { Set(KEY_OVERLAY_PAGES_OFFSET_UNITS, value); }
		}

#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE = 1;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P OverlayPagesScaleRelative_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesScaleRelative_Default { get { return DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P OverlayPagesScaleRelative kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesScaleRelative
		{
			// Also serves as the default for LayerAddPagesScaleRelative.
			get { return Get<int>(KEY_OVERLAY_PAGES_SCALE_RELATIVE, DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE); }
			set { Set(KEY_OVERLAY_PAGES_SCALE_RELATIVE, value); }
		}
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM = 1;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P OverlayPagesOffsetXFrom_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesOffsetXFrom_Default { get { return DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P OverlayPagesOffsetXFrom kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesOffsetXFrom
		{
			// Also serves as the default for LayerAddPagesOffsetXFrom.
			get { return Get<int>(KEY_OVERLAY_PAGES_OFFSET_X_FROM, DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM); }
			set { Set(KEY_OVERLAY_PAGES_OFFSET_X_FROM, value); }
		}
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM = 1;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P OverlayPagesOffsetYFrom_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesOffsetYFrom_Default { get { return DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM; } }
#endif // REPEATED_DECLARATION


#if REPEATED_DECLARATION // repeats P OverlayPagesOffsetYFrom kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int OverlayPagesOffsetYFrom
		{
			// Also serves as the default for LayerAddPagesOffsetYFrom.
			get { return Get<int>(KEY_OVERLAY_PAGES_OFFSET_Y_FROM, DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM); }
			set { Set(KEY_OVERLAY_PAGES_OFFSET_Y_FROM, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS kept in 086_DradeZa/src/APreferences.cs
		public const bool DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS = false;
#endif // REPEATED_DECLARATION
		public bool OverlayPagesIncludeFlattenedMarkups_Default { get { return DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS; } }

		public bool OverlayPagesIncludeFlattenedMarkups
		{
			get { return Get<bool>(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, DEFAULT_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS); }
			set { Set(KEY_OVERLAY_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
		}

#if REPEATED_DECLARATION // repeats P DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING kept in 086_DradeZa/src/APreferences.cs
		public const bool DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING = true;
#endif // REPEATED_DECLARATION
		public bool OverlayPagesAdvancedColorShading_Default { get { return DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING; } }

		public bool OverlayPagesAdvancedColorShading
		{
			get { return Get<bool>(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, DEFAULT_OVERLAY_PAGES_ADVANCED_COLOR_SHADING); }
			set { Set(KEY_OVERLAY_PAGES_ADVANCED_COLOR_SHADING, value); }
		}


#if REPEATED_DECLARATION // repeats P DEFAULT_SHOW_MANUAL_ALIGN_POINTS kept in 086_DradeZa/src/APreferences.cs
		public const bool DEFAULT_SHOW_MANUAL_ALIGN_POINTS = true;
#endif // REPEATED_DECLARATION
		public bool ShowManualAlignPoints_Default { get { return DEFAULT_SHOW_MANUAL_ALIGN_POINTS; } }

#if REPEATED_DECLARATION // repeats P ShowManualAlignPoints kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool ShowManualAlignPoints
		{
			get { return Get<bool>(KEY_SHOW_MANUAL_ALIGN_POINTS, DEFAULT_SHOW_MANUAL_ALIGN_POINTS); }
			set { Set(KEY_SHOW_MANUAL_ALIGN_POINTS, value); }
		}
#endif // REPEATED_DECLARATION
		
#if REPEATED_DECLARATION // repeats P Offset_Preview_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool Offset_Preview_Default { get { return DEFAULT_OFFSET_PREVIEW; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P OffsetPreview kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool OffsetPreview
		{
			get { return Get<bool>(KEY_OFFSET_PREVIEW, DEFAULT_OFFSET_PREVIEW); }
			set { Set(KEY_OFFSET_PREVIEW, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P Offset_Copies_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public uint Offset_Copies_Default { get { return DEFAULT_OFFSET_COPIES; } }
#endif // REPEATED_DECLARATION

		public uint OffsetCopies
		{
			// Copies are persisted as a float and truncated on read. A stored 3.0f reads as 3, and
			// a fractional value such as 3.9f also reads as 3.
			get { return (uint)Get<float>(KEY_OFFSET_COPIES, DEFAULT_OFFSET_COPIES); }
			// The uint is widened to float before storing, so the value shares the float storage
			// format with OffsetDistance.
			set { Set(KEY_OFFSET_COPIES, (float)value); }
		}

#if REPEATED_DECLARATION // repeats P Offset_Distance_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float Offset_Distance_Default { get { return DEFAULT_OFFSET_DISTANCE; } }
#endif // REPEATED_DECLARATION

		public float OffsetDistance
		{
			get { return Get<float>(KEY_OFFSET_DISTANCE, DEFAULT_OFFSET_DISTANCE); }
			set { Set(KEY_OFFSET_DISTANCE, value); }
		}

		// Layer Add Pages colors
#if REPEATED_DECLARATION // repeats P LayerAddPagesColor1_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor1_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR1; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor1 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor1
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR1, DEFAULT_LAYER_ADD_PAGES_COLOR1); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR1, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor2_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor2_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR2; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor2 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor2
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR2, DEFAULT_LAYER_ADD_PAGES_COLOR2); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR2, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor3_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor3_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR3; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor3 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor3
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR3, DEFAULT_LAYER_ADD_PAGES_COLOR3); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR3, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor4_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor4_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR4; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor4 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor4
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR4, DEFAULT_LAYER_ADD_PAGES_COLOR4); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR4, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor5_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor5_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR5; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor5 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor5
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR5, DEFAULT_LAYER_ADD_PAGES_COLOR5); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR5, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor6_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor6_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR6; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor6 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor6
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR6, DEFAULT_LAYER_ADD_PAGES_COLOR6); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR6, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor7_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor7_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR7; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor7 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor7
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR7, DEFAULT_LAYER_ADD_PAGES_COLOR7); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR7, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor8_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor8_Default { get { return DEFAULT_LAYER_ADD_PAGES_COLOR8; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesColor8 kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesColor8
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_COLOR8, DEFAULT_LAYER_ADD_PAGES_COLOR8); }
			set { Set(KEY_LAYER_ADD_PAGES_COLOR8, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Used both as the _Default value and as the getter's fallback, so the two stay in step.
		/// </summary>
		public const int DEFAULT_LAYER_ADD_PAGES_PAGE_RANGE = 2;
#if REPEATED_DECLARATION // repeats P LayerAddPagesPageRangeType_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesPageRangeType_Default { get { return DEFAULT_LAYER_ADD_PAGES_PAGE_RANGE; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesPageRangeType kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesPageRangeType
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, DEFAULT_LAYER_ADD_PAGES_PAGE_RANGE); }
			set { Set(KEY_LAYER_ADD_PAGES_PAGE_RANGE_TYPE, value); }
		}
#endif // REPEATED_DECLARATION


		public const int DEFAULT_LAYER_ADD_PAGES_LAYER_NAME = 0;
#if REPEATED_DECLARATION // repeats P LayerAddPagesLayerNameType_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesLayerNameType_Default { get { return DEFAULT_LAYER_ADD_PAGES_LAYER_NAME; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesLayerNameType kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesLayerNameType
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, DEFAULT_LAYER_ADD_PAGES_LAYER_NAME); }
			set { Set(KEY_LAYER_ADD_PAGES_LAYER_NAME_TYPE, value); }
		}
#endif // REPEATED_DECLARATION

		// Layer Add Pages background color
#if REPEATED_DECLARATION // repeats P LayerAddPagesBackgroundColor_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesBackgroundColor_Default { get { return DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesBackgroundColor kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesBackgroundColor
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR); }
			set { Set(KEY_LAYER_ADD_PAGES_BACKGROUND_COLOR, value); }
		}
#endif // REPEATED_DECLARATION

		// Force it as an int.
		public const Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum DEFAULT_LAYER_ADD_PAGES_BLENDMODE =
			Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal;

		/// <summary>
		/// Exposes the enum constant directly, without the int conversion used for storage.
		/// </summary>
		public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum LayerAddPagesBlendMode_Default
		{
			get { return DEFAULT_LAYER_ADD_PAGES_BLENDMODE; }
		}

		/// <summary>
		/// Persisted as an int, and any stored int is cast back without checking that it names a
		/// defined BlendModeEnum member.
		/// </summary>
		public Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum LayerAddPagesBlendMode
		{
			get
			{
				// The default is cast to int so it matches the stored type, and the result is cast
				// back to the enum.
				return
					(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)
					Get<int>(KEY_LAYER_ADD_PAGES_BLENDMODE, (int)DEFAULT_LAYER_ADD_PAGES_BLENDMODE);
			}
			// Stored as int to match the type the getter reads back.
			set { Set(KEY_LAYER_ADD_PAGES_BLENDMODE, (int)value); }
		}

		/// <summary>
		/// 1.0f is full opacity and is the fallback when nothing is stored.
		/// </summary>
#if REPEATED_DECLARATION // repeats P DEFAULT_LAYER_ADD_PAGES_OPACITY kept in 086_DradeZa/src/APreferences.cs
		public const float DEFAULT_LAYER_ADD_PAGES_OPACITY = 1.0f;
#endif // REPEATED_DECLARATION
		public float LayerAddPagesDefaultOpacity_Default { get { return DEFAULT_LAYER_ADD_PAGES_OPACITY; } }

#if REPEATED_DECLARATION // repeats P LayerAddPagesDefaultOpacity kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesDefaultOpacity
		{
			get { return Get<float>(KEY_LAYER_ADD_PAGES_OPACITY, DEFAULT_LAYER_ADD_PAGES_OPACITY); }
			set { Set(KEY_LAYER_ADD_PAGES_OPACITY, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS kept in 086_DradeZa/src/APreferences.cs
		public const bool DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS = false;
#endif // REPEATED_DECLARATION
		public bool LayerAddPagesIncludeFlattenedMarkups_Default { get { return DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS; } }

		public bool LayerAddPagesIncludeFlattenedMarkups
		{
			get
			{
				return
					Get<bool>(KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, DEFAULT_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS);
			}
			set { Set(KEY_LAYER_ADD_PAGES_INCLUDE_FLATTENED_MARKUPS, value); }
		}

		/// <summary>
		/// The default is a literal rather than a named constant, so it must be kept in step with
		/// the fallback in the getter below.
		/// </summary>
#if REPEATED_DECLARATION // repeats P LayerAddPagesRotation_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesRotation_Default { get { return 0.0f; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesRotation kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesRotation
		{
			get { return Get<float>(KEY_LAYER_ADD_PAGES_ROTATION, 0f); }
			set { Set(KEY_LAYER_ADD_PAGES_ROTATION, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Must stay equal to the 1.0f fallback used in LayerAddPagesScale.
		/// </summary>
#if REPEATED_DECLARATION // repeats P LayerAddPagesScale_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesScale_Default { get { return 1.0f; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesScale kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesScale
		{
			get { return Get<float>(KEY_LAYER_ADD_PAGES_SCALE, 1.0f); }
			set { Set(KEY_LAYER_ADD_PAGES_SCALE, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Must stay equal to the false fallback used in LayerAddPagesScaleAdjustment.
		/// </summary>
#if REPEATED_DECLARATION // repeats P LayerAddPagesScaleAdjustment_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool LayerAddPagesScaleAdjustment_Default { get { return false; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesScaleAdjustment kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool LayerAddPagesScaleAdjustment
		{
			get { return Get<bool>(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, false); }
			set { Set(KEY_LAYER_ADD_PAGES_SCALE_ADJUSTMENT, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Must stay equal to the 0.0f fallbacks used for both offset getters.
		/// </summary>
#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetX_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesOffsetX_Default { get { return 0.0f; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetX kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesOffsetX
		{
			get { return Get<float>(KEY_LAYER_ADD_PAGES_OFFSET_X, 0.0f); }
			set { Set(KEY_LAYER_ADD_PAGES_OFFSET_X, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetY_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesOffsetY_Default { get { return 0.0f; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetY kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float LayerAddPagesOffsetY
		{
			get { return Get<float>(KEY_LAYER_ADD_PAGES_OFFSET_Y, 0.0f); }
			set { Set(KEY_LAYER_ADD_PAGES_OFFSET_Y, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// The Layer Add Pages offset and scale settings reuse the overlay defaults but keep their
		/// own keys. Changing an overlay default constant therefore changes both, while stored
		/// values stay independent.
		/// </summary>
		public int LayerAddPagesOffsetUnits_Default { get { return DEFAULT_OVERLAY_PAGES_OFFSET_UNITS; } }

		public int LayerAddPagesOffsetUnits
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, DEFAULT_OVERLAY_PAGES_OFFSET_UNITS); }
			set { Set(KEY_LAYER_ADD_PAGES_OFFSET_UNITS, value); }
		}

#if REPEATED_DECLARATION // repeats P LayerAddPagesScaleRelative_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesScaleRelative_Default { get { return DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesScaleRelative kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesScaleRelative
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, DEFAULT_OVERLAY_PAGES_SCALE_RELATIVE); }
			set { Set(KEY_LAYER_ADD_PAGES_SCALE_RELATIVE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetXFrom_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesOffsetXFrom_Default { get { return DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetXFrom kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesOffsetXFrom
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, DEFAULT_OVERLAY_PAGES_OFFSET_X_FROM); }
			set { Set(KEY_LAYER_ADD_PAGES_OFFSET_X_FROM, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetYFrom_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesOffsetYFrom_Default { get { return DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P LayerAddPagesOffsetYFrom kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int LayerAddPagesOffsetYFrom
		{
			get { return Get<int>(KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, DEFAULT_OVERLAY_PAGES_OFFSET_Y_FROM); }
			set { Set(KEY_LAYER_ADD_PAGES_OFFSET_Y_FROM, value); }
		}
#endif // REPEATED_DECLARATION

		#endregion
		#region Studio Configuration

#if REPEATED_DECLARATION // repeats P DEFAULT_SHOW_STUDIO_AGREEMENT kept in 086_DradeZa/src/APreferences.cs
		public const bool DEFAULT_SHOW_STUDIO_AGREEMENT = true;
#endif // REPEATED_DECLARATION
		public bool ShowStudioAgreement_Default { get { return DEFAULT_SHOW_STUDIO_AGREEMENT; } }

#if REPEATED_DECLARATION // repeats P ShowStudioAgreement kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool ShowStudioAgreement
		{
			get { return Get<bool>(KEY_SHOW_STUDIO_AGREEMENT, DEFAULT_SHOW_STUDIO_AGREEMENT); }
			set { Set(KEY_SHOW_STUDIO_AGREEMENT, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Holds the current Studio/Meeting/Session server.
		/// </summary>
		public string StudioServerCache
		{
			// An empty string means no server is held yet.
			get { return Get<string>(KEY_STUDIO_CACHE, ""); }
			set { Set(KEY_STUDIO_CACHE, value); }
		}

		/// <summary>
		/// Holds the current Studio SDK server.
		/// </summary>
		public string StudioSDKServerCache
		{
			// An empty string means no SDK server is held yet.
			get { return Get<string>(KEY_STUDIOSDK_CACHE, ""); }
			set { Set(KEY_STUDIOSDK_CACHE, value); }
		}

		/// <summary>
		/// Holds a delimited list of specific Studio servers.
		/// </summary>
#if REPEATED_DECLARATION // repeats P StudioIgnoredServersList_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioIgnoredServersList_Default { get { return String.Empty; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioIgnoredServersList kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioIgnoredServersList
		{
			// An empty list is the default, so callers must handle an empty string meaning no
			// ignored servers.
			get { return Get<string>(KEY_STUDIO_IGNORED_SERVER_LIST, String.Empty); }
			set { Set(KEY_STUDIO_IGNORED_SERVER_LIST, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Checks the environment flags in a fixed order: dev wins over QA, and QA is checked
		/// before stage. If no flag is set, the production host is returned.
		/// </summary>
#if REPEATED_DECLARATION // repeats P DefaultStudioUrl kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string DefaultStudioUrl
		{
			get
			{
				if (UseDevGDS)
				{
					return STUDIO_URL_DEV;
				}

				if (UseQaGDS)
				{
					return STUDIO_URL_QA;
				}

				if (UseStageGDS)
				{
					return STUDIO_URL_QA;
				}

				return "studio.mirilix.com";
			}
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P UseDevGDS kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool UseDevGDS
		{
			get { return Get(KEY_STUDIO_DEV_GDS, false); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P UseQaGDS kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool UseQaGDS
		{
			get { return Get(KEY_STUDIO_QA_GDS, false); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P UseStageGDS kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool UseStageGDS
		{
			get { return Get(KEY_STUDIO_STAGE_GDS, false); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Looks only at the raw stored value, not at the StudioURL fallback. It is true when
		/// nothing or an empty string was saved, even though StudioURL would then return the
		/// production host.
		/// </summary>
#if REPEATED_DECLARATION // repeats P StudioHasNoUrl kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioHasNoUrl
		{
			get { return string.IsNullOrEmpty(Get(KEY_STUDIO_URL, String.Empty)); }
		}
#endif // REPEATED_DECLARATION

		public string StudioURL_Default { get { return StudioProductionUrl_Default; } }

		public string StudioURL
		{
			// An unset key falls back to the production host, so callers never see an empty URL
			// unless an empty string was stored explicitly.
			get { return Get(KEY_STUDIO_URL, StudioProductionUrl_Default); }
			set { Set(KEY_STUDIO_URL, value); }
		}

#if REPEATED_DECLARATION // repeats P StudioUkUrl_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioUkUrl_Default { get { return "mirilixstudio.co.uk"; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioUkUrl kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioUkUrl
		{
			get { return Get("mirilixstudio.co.uk", "mirilixstudio.co.uk"); }
			set { Set("mirilixstudio.co.uk", value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioProductionUrl_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioProductionUrl_Default { get { return "studio.mirilix.com"; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioToolbarIntegrationOnly_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioToolbarIntegrationOnly_Default { get { return true; } }
#endif // REPEATED_DECLARATION

		public bool StudioToolbarIntegrationOnly
		{
			get
			{
				// Uses the _Default property as the fallback, so the two cannot drift apart.
				return Get<bool>(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, StudioToolbarIntegrationOnly_Default);
			}
			set { Set(KEY_STUDIO_TOOLBAR_INTEGRATION_ONLY, value); }
		}

#if REPEATED_DECLARATION // repeats P StudioForceProxyUse_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioForceProxyUse_Default { get { return false; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioForceProxyUse kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioForceProxyUse
		{
			get { return Get<bool>(KEY_STUDIO_FORCE_PROXY_USE, false); }
			set { Set(KEY_STUDIO_FORCE_PROXY_USE, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Create or Join Session sort order
		/// </summary>
		public string SessionListSortOrder
		{
			// An empty string means no sort order has been saved.
			get { return Get<string>(KEY_SESSIONLIST_SORTORDER, ""); }
			set { Set(KEY_SESSIONLIST_SORTORDER, value); }
		}
		/// <summary>
		/// Create or Join Project sort order
		/// </summary>
		public string ProjectListSortOrder
		{
			// An empty string means no sort order has been saved.
			get { return Get<string>(KEY_PROJECTLIST_SORTORDER, ""); }
			set { Set(KEY_PROJECTLIST_SORTORDER, value); }
		}

		public string StudioCurrentTabViewMode
		{
			// The dashboard view, filter and sort strings below all default to an empty string
			// when unset.
			get { return Get(KEY_STUDIO_CURRENT_TAB_VIEW, ""); }
			set { Set(KEY_STUDIO_CURRENT_TAB_VIEW, value); }
		}

#if REPEATED_DECLARATION // repeats P StudioProjectsFilterMode kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioProjectsFilterMode
		{
			get { return Get(KEY_STUDIO_PROJECTS_FILTERMODE, ""); }
			set { Set(KEY_STUDIO_PROJECTS_FILTERMODE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioProjectsSortMode kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioProjectsSortMode
		{
			get { return Get(KEY_STUDIO_PROJECTS_SORTMODE, ""); }
			set { Set(KEY_STUDIO_PROJECTS_SORTMODE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioProjectsSortOrder kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioProjectsSortOrder
		{
			get { return Get(KEY_STUDIO_PROJECTS_SORTORDER, ""); }
			set { Set(KEY_STUDIO_PROJECTS_SORTORDER, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioSessionsFilterMode kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioSessionsFilterMode
		{
			get { return Get(KEY_STUDIO_SESSIONS_FILTERMODE, ""); }
			set { Set(KEY_STUDIO_SESSIONS_FILTERMODE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioSessionsSortMode kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioSessionsSortMode
		{
			get { return Get(KEY_STUDIO_SESSIONS_SORTMODE, ""); }
			set { Set(KEY_STUDIO_SESSIONS_SORTMODE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioSessionsSortOrder kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string StudioSessionsSortOrder
		{
			get { return Get(KEY_STUDIO_SESSIONS_SORTORDER, ""); }
			set { Set(KEY_STUDIO_SESSIONS_SORTORDER, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P StudioCloseRelatedDocsWithProjectDashboard kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioCloseRelatedDocsWithProjectDashboard
		{
			get { return Get(KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, false); }
			set { Set(KEY_STUDIO_CLOSE_DOCS_WITH_DASHBOARD, value); }
		}
#endif // REPEATED_DECLARATION

		public bool StudioOpenProjectDocsSplitView
		{
			// Documents open in split view unless this was stored as false.
			get { return Get(KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, true); }
			set { Set(KEY_STUDIO_OPEN_DOCS_SPLIT_VIEW, value); }
		}

#if REPEATED_DECLARATION // repeats P StudioRequireOfflinePIN kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioRequireOfflinePIN
		{
			get { return Get(KEY_STUDIO_REQUIRE_OFFLINE_PIN, false); }
			set { Set(KEY_STUDIO_REQUIRE_OFFLINE_PIN, value); }
		}
#endif // REPEATED_DECLARATION

		public bool StudioUseMyRevuLoginCredentials
		{
			// Defaults to reusing the existing login credentials unless this was stored as false.
			get { return Get(KEY_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS, true); }
			set { Set(KEY_STUDIO_USE_MY_REVU_LOGIN_CREDENTIALS, value); }
		}

		public bool StudioPromptChooseServer
		{
			// The server-choice prompt is shown unless this was stored as false.
			get { return Get(KEY_STUDIO_PROMPT_CHOOSE_SERVER, true); }
			set { Set(KEY_STUDIO_PROMPT_CHOOSE_SERVER, value); }
		}

		public float StudioDashboardSplitRatio
		{
			// Despite its KEY_ prefix, the second argument is the fallback value returned when no
			// ratio is stored.
			get { return Get(KEY_STUDIO_DASHBOARD_SPLIT_RATIO, KEY_STUDIO_DASHBOARD_SPLIT_RATIO_DEFAULT); }
			set { Set(KEY_STUDIO_DASHBOARD_SPLIT_RATIO, value); }
		}

#if REPEATED_DECLARATION // repeats P StudioDocumentsExplorerShowDetails kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool StudioDocumentsExplorerShowDetails
		{
			get { return Get(KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, false); }
			set { Set(KEY_STUDIO_DOCUMENTS_EXPLORER_SHOW_DETAILS, value); }
		}
#endif // REPEATED_DECLARATION

		#endregion

		#region Session Configuration

#if REPEATED_DECLARATION // repeats P SessionUserEmail_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionUserEmail_Default { get { return ""; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionUserEmail kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionUserEmail
		{
			get { return Get<string>(KEY_SESSION_USER_EMAIL, ""); }
			set { Set(KEY_SESSION_USER_EMAIL, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Evaluated on every read, so an unset session name follows the current value of UserName.
		/// </summary>
#if REPEATED_DECLARATION // repeats P SessionUserName_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionUserName_Default { get { return UserName; } }
#endif // REPEATED_DECLARATION

		public string SessionUserName
		{
			// The fallback is read again each time, so it is not frozen when first used.
			get { return Get<string>(KEY_SESSION_USER_NAME, SessionUserName_Default); }
			set { Set(KEY_SESSION_USER_NAME, value); }
		}

#if REPEATED_DECLARATION // repeats P SessionUserPassword_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionUserPassword_Default { get { return ""; } }
#endif // REPEATED_DECLARATION

		/// <summary>
		/// The password is read from and written to DMS storage, never through Get/Set, and only
		/// while Keg.SessionRememberPassword is true. With that flag off the getter returns an
		/// empty string and the setter discards the value.
		/// </summary>
		public string SessionUserPassword
		{
			get
			{
				try
				{
					// Any exception from the storage calls is swallowed below, so a failed read
					// shows up as an empty password rather than an error.
					if (Keg.SessionRememberPassword)
					{

						string pwd = DMSSessionUserPasswordGet();
						// When the stored value's storage-mode version differs from the desired
						// mode, it is written back immediately. Later reads then find it in the
						// desired mode, and the same password is still returned on this call.
						if (DMSStorageModeVersionGet() != DMSDesiredStorageModeGet())
						{
							//	Resave for the new storage type
							DMSSessionUserPasswordSet(pwd);
						}
						return pwd;
					}
				}
				catch
				{
					// Just in case.
				}

				// Reached when remembering is off or when reading or resaving failed.
				return String.Empty;
			}
			set
			{
				// The value is ignored, not cleared, when remembering is off. Any previously
				// stored password stays in DMS storage.
				if (Keg.SessionRememberPassword)
				{
					DMSSessionUserPasswordSet(value);
				}
			}
		}

#if REPEATED_DECLARATION // repeats P SessionAttendeeSave_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeSave_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeSave kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeSave
		{
			get { return Get<bool>(KEY_SESSION_ATTENDEE_SAVE, true); }
			set { Set(KEY_SESSION_ATTENDEE_SAVE, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeePrint_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeePrint_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeePrint kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeePrint
		{
			get { return Get<bool>(KEY_SESSION_ATTENDEE_PRINT, true); }
			set { Set(KEY_SESSION_ATTENDEE_PRINT, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeMarkup_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeMarkup_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeMarkup kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeMarkup
		{
			get { return Get<bool>(KEY_SESSION_ATTENDEE_MARKUP, true); }
			set { Set(KEY_SESSION_ATTENDEE_MARKUP, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeMarkupAlert_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeMarkupAlert_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeMarkupAlert kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeMarkupAlert
		{
			get { return Get<bool>(KEY_SESSION_ATTENDEE_MARKUP_ALERT, true); }
			set { Set(KEY_SESSION_ATTENDEE_MARKUP_ALERT, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionAttendeeAddDocuments_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeAddDocuments_Default
		{
			get { return false; }
		}
#endif // REPEATED_DECLARATION

		public bool SessionAttendeeAddDocuments
		{
			// Falls back to the _Default property, so attendees cannot add documents unless this
			// was saved as true.
			get { return Get<bool>(KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, SessionAttendeeAddDocuments_Default); }
			set { Set(KEY_SESSION_ATTENDEE_ADD_DOCUMENTS, value); }
		}

#if REPEATED_DECLARATION // repeats P SessionAttendeeLoginPasswordRequired_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionAttendeeLoginPasswordRequired_Default { get { return true; } }
#endif // REPEATED_DECLARATION

		public bool SessionAttendeeLoginPasswordRequired
		{
			// Attendees must supply a password unless this was explicitly stored as false.
			get { return Get<bool>(KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, true); }
			set { Set(KEY_SESSION_ATTENDEE_LOGIN_PASSWORD_REQUIRED, value); }
		}

#if REPEATED_DECLARATION // repeats P SessionEmailNotification_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEmailNotification_Default { get { return false; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionEmailNotification kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEmailNotification
		{
			get { return Get<bool>(KEY_SESSION_EMAIL_NOTIFICATION, false); }
			set { Set(KEY_SESSION_EMAIL_NOTIFICATION, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionRememberPassword_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionRememberPassword_Default { get { return true; } }
#endif // REPEATED_DECLARATION

		public bool SessionRememberPassword
		{
			// Defaults to true, and SessionUserPassword reads through Keg.SessionRememberPassword
			// rather than this property directly.
			get { return Get<bool>(KEY_SESSION_REMEMBER_PASSWORD, true); }
			set { Set(KEY_SESSION_REMEMBER_PASSWORD, value); }
		}

#if REPEATED_DECLARATION // repeats P SessionEnableSounds_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEnableSounds_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionEnableSounds kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEnableSounds
		{
			get { return Get<bool>(KEY_SESSION_ENABLE_SOUNDS, true); }
			set { Set(KEY_SESSION_ENABLE_SOUNDS, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionEnableFlash_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEnableFlash_Default { get { return true; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionEnableFlash kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public bool SessionEnableFlash
		{
			get { return Get<bool>(KEY_SESSION_ENABLE_FLASH, true); }
			set { Set(KEY_SESSION_ENABLE_FLASH, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionStatuses_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionStatuses_Default { get { return ""; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionStatuses kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string SessionStatuses
		{
			get { return Get<string>(KEY_SESSION_STATUSES, ""); }
			set { Set(KEY_SESSION_STATUSES, value); }
		}
#endif // REPEATED_DECLARATION

		public const int SESSION_FILE_SORTORDER_DEFAULT = 4;
#if REPEATED_DECLARATION // repeats P SessionFileSortOrder_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int SessionFileSortOrder_Default { get { return SESSION_FILE_SORTORDER_DEFAULT; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P SessionFileSortOrder kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int SessionFileSortOrder
		{
			// The fallback is the shared constant, which also backs SessionFileSortOrder_Default.
			get { return Get<int>(KEY_SESSION_FILE_SORTORDER, SESSION_FILE_SORTORDER_DEFAULT); }
			set { Set(KEY_SESSION_FILE_SORTORDER, value); }
		}
#endif // REPEATED_DECLARATION

		#endregion


		#region DEFAULT preferences

        /// <summary>
        /// A new instance on every call, so callers may modify it freely without affecting later
        /// reads.
        /// </summary>
        public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions_Default
        {
            get { return new MigrateTypewrittenTextOptions(); }
        }



        /// <summary>
        /// Builds a new options object on every read, so changing a property on the returned
        /// instance is not persisted. Assign the object back to this property to save it.
        /// </summary>
        public MigrateTypewrittenTextOptions MigrateTypewrittenTextOptions
        {
            get 
            {
                // Each field falls back to whatever a freshly constructed
                // MigrateTypewrittenTextOptions holds, so the defaults live in that type and match
                // MigrateTypewrittenTextOptions_Default.
                MigrateTypewrittenTextOptions widgetOptions = new MigrateTypewrittenTextOptions();

                widgetOptions.MigrateTextField = Get<bool>(
                    KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD,
                    widgetOptions.MigrateTextField);

                widgetOptions.MigrateComboBox = Get<bool>(
                    KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX,
                    widgetOptions.MigrateComboBox);

                widgetOptions.MigrateCheckBox = Get<bool>(
                    KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX,
                    widgetOptions.MigrateCheckBox);

                widgetOptions.MigrateRadioButton = Get<bool>(
                    KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON,
                    widgetOptions.MigrateRadioButton);

				// Fields without a stored value keep the constructor's defaults.
				return widgetOptions;
            }
            // All four flags are written individually under separate keys. A null value throws on
            // the first member access, before any key is written.
            set
            {
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_TEXT_FIELD, value.MigrateTextField);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_COMBO_BOX, value.MigrateComboBox);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_CHECK_BOX, value.MigrateCheckBox);
                Set(KEY_MIGRATE_TYPEWRITTEN_TEXT_RADIO_BUTTON, value.MigrateRadioButton);
            }
        }


#if REPEATED_DECLARATION // repeats P DefaultTemplateName_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string DefaultTemplateName_Default { get { return DEFAULT_DEFAULT_TEMPLATE_NAME; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DefaultTemplateName kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public string DefaultTemplateName
		{
			get { return Get<string>(KEY_DEFAULT_TEMPLATE_NAME, DEFAULT_DEFAULT_TEMPLATE_NAME); }
			set { Set(KEY_DEFAULT_TEMPLATE_NAME, value); }
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DefaultPageWidth_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float DefaultPageWidth_Default { get { return DEFAULT_DEFAULT_PAGE_WIDTH; } }
#endif // REPEATED_DECLARATION

		public float DefaultPageWidth
		{
			get { return Get<float>(KEY_DEFAULT_PAGE_WIDTH, DEFAULT_DEFAULT_PAGE_WIDTH); }
			// Width and height are stored as independent floats with no check that either is
			// positive.
			set { Set(KEY_DEFAULT_PAGE_WIDTH, value); }
		}

#if REPEATED_DECLARATION // repeats P DefaultPageHeight_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float DefaultPageHeight_Default { get { return DEFAULT_DEFAULT_PAGE_HEIGHT; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DefaultPageHeight kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public float DefaultPageHeight
		{
			get { return Get<float>(KEY_DEFAULT_PAGE_HEIGHT, DEFAULT_DEFAULT_PAGE_HEIGHT); }
			set { Set(KEY_DEFAULT_PAGE_HEIGHT, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// The default style is 0, shared by the _Default property and the getter fallback.
		/// </summary>
#if REPEATED_DECLARATION // repeats P DEFAULT_DEFAULT_PAGE_STYLE kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_DEFAULT_PAGE_STYLE = 0;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P DefaultPageStyle_Default kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int DefaultPageStyle_Default { get { return DEFAULT_DEFAULT_PAGE_STYLE; } }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P DefaultPageStyle kept in 086_DradeZa/src/APreferences.OverlayPagesToDefaultPage.cs
		public int DefaultPageStyle
		{
			get { return Get<int>(KEY_DEFAULT_PAGE_STYLE, DEFAULT_DEFAULT_PAGE_STYLE); }
			set { Set(KEY_DEFAULT_PAGE_STYLE, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// A new document has one page unless a count was saved.
		/// </summary>
#if REPEATED_DECLARATION // repeats P DEFAULT_DEFAULT_PAGE_COUNT kept in 086_DradeZa/src/APreferences.cs
		public const int DEFAULT_DEFAULT_PAGE_COUNT = 1;
#endif // REPEATED_DECLARATION
		public int DefaultPageCount_Default { get { return DEFAULT_DEFAULT_PAGE_COUNT; } }

		public int DefaultPageCount
		{
			// Any stored int is returned unchecked, including zero or negative values.
			get { return Get<int>(KEY_DEFAULT_PAGE_COUNT, DEFAULT_DEFAULT_PAGE_COUNT); }
			set { Set(KEY_DEFAULT_PAGE_COUNT, value); }
		}

		public bool TabletPenInputCAPS_Default { get { return false; } }

#if REPEATED_DECLARATION // repeats P TabletPenInputCAPS kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public bool TabletPenInputCAPS
		{
			get { return Get<bool>(KEY_TABLET_PEN_INPUT_CAPS, false); }
			set { Set(KEY_TABLET_PEN_INPUT_CAPS, value); }
		}
#endif // REPEATED_DECLARATION

		public bool ShowRulers_Default { get { return false; } }

#if REPEATED_DECLARATION // repeats P ShowRulers kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public bool ShowRulers
		{
			get { return Get<bool>(KEY_SHOW_RULERS, false); }
			set { Set(KEY_SHOW_RULERS, value); }
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// A null default means no folder has been chosen yet, so callers must handle null rather
		/// than an empty string.
		/// </summary>
		public string InitialOpenDirectory_Default { get { return null; } }

#if REPEATED_DECLARATION // repeats P InitialOpenDirectory kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public string InitialOpenDirectory
		{
			// Returns null until a directory has been saved.
			get { return Get<string>(KEY_INITIAL_OPEN_DIRECTORY, null); }
			set { Set(KEY_INITIAL_OPEN_DIRECTORY, value); }
		}
#endif // REPEATED_DECLARATION

		public string InitialOpenDirectoryBEX_Default { get { return null; } }

		public string InitialOpenDirectoryBEX
		{
			// Kept separately from InitialOpenDirectory, and likewise null when unset.
			get { return Get<string>(KEY_INITIAL_OPEN_DIRECTORY_BEX, null); }
			set { Set(KEY_INITIAL_OPEN_DIRECTORY_BEX, value); }
		}

		public string InitialCreateDirectory_Default { get { return null; } }

		public string InitialCreateDirectory
		{
			// Null until set, independent of the open-directory settings.
			get { return Get<string>(KEY_INITIAL_CREATE_DIRRECTORY, null); }
			set { Set(KEY_INITIAL_CREATE_DIRRECTORY, value); }
		}

		public int LastPageRotation_Default { get { return DEFAULT_LAST_PAGE_ROTATION; } }

#if REPEATED_DECLARATION // repeats P LastPageRotation kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public int LastPageRotation
		{
			get { return Get<int>(KEY_LAST_PAGE_ROTATION, DEFAULT_LAST_PAGE_ROTATION); }
			// The stored value is written back as given, without normalising the rotation.
			set { Set(KEY_LAST_PAGE_ROTATION, value); }
		}
#endif // REPEATED_DECLARATION


		public bool AutoMarkOCRFavorNumbers_Default { get { return false; } }

#if REPEATED_DECLARATION // repeats P AutoMarkOCRFavorNumbers kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public bool AutoMarkOCRFavorNumbers
		{
			get { return Get<bool>(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, false); }
			set { Set(KEY_AUTOMARK_OCR_FAVOR_NUMBERS, value); }
		}
#endif // REPEATED_DECLARATION

		public bool AutoMarkOCRFixDollarSigns_Default { get { return false; } }

#if REPEATED_DECLARATION // repeats P AutoMarkOCRFixDollarSigns kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
		public bool AutoMarkOCRFixDollarSigns
		{
			get { return Get<bool>(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, false); }
			set { Set(KEY_AUTOMARK_OCR_FIX_DOLLAR_SIGNS, value); }
		}
#endif // REPEATED_DECLARATION

		public bool AutoMarkOCRKeepTempFiles_Default { get { return false; } }

		#endregion
	}
}
