/*
 * Edits the saved defaults for either adding pages as layers or overlaying pages, depending on the
 * constructor flags. The constructor copies the matching preference values from APreferences.Keg
 * into private fields. The bound properties edit only those fields and raise change notifications.
 * OnOkExecute writes the fields back to the same preference keys, and ResetCommand reloads them
 * from the matching *_Default values. Opacity is held here in percent and in preferences as a
 * fraction. In batch overlay mode only the first two layer colors are loaded, saved or reset.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
using DradeZa;
using Mirilix.Core.Utilities.GraphicsUtil;
namespace Mirilix.Windows.Dialogs.Layers;

/// <summary>
/// View model for the default settings of adding layers and overlaying pages
/// </summary>
public class LayerDefaultsViewModel : WindowViewModel
{
	/// <summary>
	/// Set once in the constructor, this chooses the preference family (overlay or add-layer) that
	/// loading, saving and resetting use.
	/// </summary>
	private bool _isOverlay;
	/// <summary>
	/// Read only inside the overlay branches. When true, it limits the layer colors that are
	/// loaded, saved and reset to colors 1 and 2.
	/// </summary>
	private bool _isBatchOverlay;

	/// <summary>
	/// Colors for up to eight layers. In batch overlay mode, _layer3Color through _layer8Color are
	/// never loaded from preferences. They keep their default BBColor value unless a setter assigns
	/// them.
	/// </summary>
	private BBColor _layer1Color;
	private BBColor _layer2Color;
	private BBColor _layer3Color;
	private BBColor _layer4Color;
	private BBColor _layer5Color;
	private BBColor _layer6Color;
	private BBColor _layer7Color;
	private BBColor _layer8Color;
	private BBColor _backgroundColor;
	/// <summary>
	/// Held as an int for binding. It is cast from the preference's BlendModeEnum on load and back
	/// to BlendModeEnum on save.
	/// </summary>
	private int _blendMode;
	/// <summary>
	/// Held in percent, not as the fraction stored in preferences. For example, a stored 0.4 is
	/// held here as 40.
	/// </summary>
	private float _opacity;
	/// <summary>
	/// Passed through unchanged between preferences and the bound property, with no range check in
	/// this class.
	/// </summary>
	private int _pageRangeType;
	private int _layerNameType;
	private bool _useAdvancedShading;
	private bool _includeFlattenMarkups;
	private bool _snapOnManualAlignment;
	private bool _showManualAlignPoints;
	private bool _useScaleAdjustment;
	private float _rotation;
	private float _scale;
	private float _xOffset;
	private float _yOffset;
	/// <summary>
	/// Int form of DocumentLayerItem.OffsetUnitsEnum. OffsetUnitsText turns it into display text.
	/// </summary>
	private int _offsetUnits;
	/// <summary>
	/// Exposed through the ScaleType property and saved to the ScaleRelative preference of the
	/// current mode.
	/// </summary>
	private int _scaleRelative;
	/// <summary>
	/// Exposed as OffsetHorizontalStart. _yOffsetFrom is exposed as OffsetVerticalStart. Each is
	/// saved to the OffsetXFrom or OffsetYFrom preference of the current mode.
	/// </summary>
	private int _xOffsetFrom;
	private int _yOffsetFrom;


	/// <summary>
	/// Constructor for the LayerDefaultsViewModel
	/// </summary>
	/// <param name="pIsOverlay">true if this is an overlay dialog</param>
	/// <param name="pIsBatchOverlay">true if this is a batch overlay dialog</param>
	public LayerDefaultsViewModel(bool pIsOverlay, bool pIsBatchOverlay)
	{
		_isBatchOverlay = pIsBatchOverlay;
		_isOverlay = pIsOverlay;

		// Each branch reads its own set of preference keys. The snap and show-points settings come
		// from the same shared keys in both branches.
		if (_isOverlay)
		{
			_layer1Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1);
			_layer2Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2);

			// A batch overlay loads only two colors, so colors 3 to 8 are skipped here and in
			// OnOkExecute and ResetExec.
			if (!_isBatchOverlay)
			{
				_layer3Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor3);
				_layer4Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor4);
				_layer5Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor5);
				_layer6Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor6);
				_layer7Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor7);
				_layer8Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor8);
			}


			// From this point on, the preference is read through an APreferences cast, which
			// reaches the members exposed on that type.
			_pageRangeType = ((APreferences)APreferences.Keg).OverlayPagesPageRangeType;
			_layerNameType = ((APreferences) APreferences.Keg).OverlayPagesLayerNameType;
			_backgroundColor = BBColor.FromArgb(((APreferences)APreferences.Keg).OverlayPagesBackgroundColor);
			_blendMode = (int)((APreferences)APreferences.Keg).OverlayPagesBlendMode;
			// Converts the stored fraction to percent; for example, 0.25 becomes 25. OnOkExecute
			// divides by 100 to reverse this, so a value that is loaded and saved unchanged comes
			// back as 0.25.
			_opacity = ((APreferences)APreferences.Keg).OverlayPagesDefaultOpacity * 100.0f;
			_useAdvancedShading = ((APreferences)APreferences.Keg).OverlayPagesAdvancedColorShading;
			_includeFlattenMarkups = ((APreferences)APreferences.Keg).OverlayPagesIncludeFlattenedMarkups;
			// These keys are not overlay-specific. The add-layer branch reads the same two keys.
			_snapOnManualAlignment = APreferences.Keg.SnapToContentAlignment;
			_showManualAlignPoints = APreferences.Keg.ShowManualAlignPoints;

			_rotation = ((APreferences)APreferences.Keg).OverlayPagesRotation;
			_useScaleAdjustment = ((APreferences)APreferences.Keg).OverlayPagesScaleAdjustment;
			_scale = ((APreferences)APreferences.Keg).OverlayPagesScale;
			_xOffset = ((APreferences)APreferences.Keg).OverlayPagesOffsetX;
			_yOffset = ((APreferences)APreferences.Keg).OverlayPagesOffsetY;
			_offsetUnits = ((APreferences)APreferences.Keg).OverlayPagesOffsetUnits;
			_scaleRelative = ((APreferences)APreferences.Keg).OverlayPagesScaleRelative;
			_xOffsetFrom = ((APreferences)APreferences.Keg).OverlayPagesOffsetXFrom;
			_yOffsetFrom = ((APreferences)APreferences.Keg).OverlayPagesOffsetYFrom;
		}
		else
		{
			// The add-layer branch always loads all eight colors and does not check the batch
			// flag.
			_layer1Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor1);
			_layer2Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor2);
			_layer3Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor3);
			_layer4Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor4);
			_layer5Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor5);
			_layer6Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor6);
			_layer7Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor7);
			_layer8Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor8);

			_pageRangeType = ((APreferences)APreferences.Keg).LayerAddPagesPageRangeType;
			_layerNameType = ((APreferences)APreferences.Keg).LayerAddPagesLayerNameType;
			_backgroundColor = BBColor.FromArgb(((APreferences)APreferences.Keg).LayerAddPagesBackgroundColor);
			_blendMode = (int)((APreferences)APreferences.Keg).LayerAddPagesBlendMode;
			// Same percent conversion as the overlay branch: a stored 1.0 shows as 100.
			_opacity = ((APreferences)APreferences.Keg).LayerAddPagesDefaultOpacity * 100.0f;
			_useAdvancedShading = ((APreferences)APreferences.Keg).OverlayPagesAdvancedColorShading;
			_includeFlattenMarkups = ((APreferences)APreferences.Keg).LayerAddPagesIncludeFlattenedMarkups;
			_snapOnManualAlignment = APreferences.Keg.SnapToContentAlignment;
			_showManualAlignPoints = APreferences.Keg.ShowManualAlignPoints;

			_rotation = ((APreferences)APreferences.Keg).LayerAddPagesRotation;
			_useScaleAdjustment = ((APreferences)APreferences.Keg).LayerAddPagesScaleAdjustment;
			_scale = ((APreferences)APreferences.Keg).LayerAddPagesScale;
			_xOffset = ((APreferences)APreferences.Keg).LayerAddPagesOffsetX;
			_yOffset = ((APreferences)APreferences.Keg).LayerAddPagesOffsetY;
			_offsetUnits = ((APreferences)APreferences.Keg).LayerAddPagesOffsetUnits;
			_scaleRelative = ((APreferences)APreferences.Keg).LayerAddPagesScaleRelative;
			_xOffsetFrom = ((APreferences)APreferences.Keg).LayerAddPagesOffsetXFrom;
			_yOffsetFrom = ((APreferences)APreferences.Keg).LayerAddPagesOffsetYFrom;
		}
		// The command parameter is passed on to ResetExec, which ignores it. CanExecute always
		// returns true, so reset is always available.
		ResetCommand = new RelayCommand<object>(param => ResetExec(param), param => true);
	}


	/// <inheritdoc/>
	public override string Title =>
		!_isOverlay ? CoreLoc.Translated.StrAddLayerDefaults : CoreLoc.Translated.StrOverlayDefaults;

	/// <summary>
	/// Command that resets all the properties back to default
	/// </summary>
	public IBBCommand ResetCommand { get; }

	/// <summary>
	/// True if these are overlay properties, false if these are add layer properties
	/// </summary>
	public bool IsOverlay => _isOverlay;

	/// <summary>
	/// True if this dialog is for batch overlays
	/// </summary>
	public bool IsBatch => _isBatchOverlay;

	/// <summary>
	/// The color of layer 1
	/// </summary>
	public BBColor Layer1Color
	{
		get => _layer1Color;
		set
		{
			// Every setter in this class follows the same pattern. It assigns and notifies only
			// when the new value differs, so writing back an equal value raises no event.
			if (_layer1Color != value)
			{
				_layer1Color = value;
				RaisePropertyChanged( nameof( Layer1Color ) );
			}
		}
	}



	/// <summary>
	/// The color of layer 2
	/// </summary>
	public BBColor Layer2Color
	{
		get => _layer2Color;
		set
		{
			if (_layer2Color != value)
			{
				_layer2Color = value;
				RaisePropertyChanged( nameof( Layer2Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 3
	/// </summary>
	public BBColor Layer3Color
	{
		get => _layer3Color;
		set
		{
			if (_layer3Color != value)
			{
				_layer3Color = value;
				RaisePropertyChanged( nameof( Layer3Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 4
	/// </summary>
	public BBColor Layer4Color
	{
		get => _layer4Color;
		set
		{
			if (_layer4Color != value)
			{
				_layer4Color = value;
				RaisePropertyChanged( nameof( Layer4Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 5
	/// </summary>
	public BBColor Layer5Color
	{
		get => _layer5Color;
		set
		{
			if (_layer5Color != value)
			{
				_layer5Color = value;
				RaisePropertyChanged( nameof( Layer5Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 6
	/// </summary>
	public BBColor Layer6Color
	{
		get => _layer6Color;
		set
		{
			if (_layer6Color != value)
			{
				_layer6Color = value;
				RaisePropertyChanged( nameof( Layer6Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 7
	/// </summary>
	public BBColor Layer7Color
	{
		get => _layer7Color;
		set
		{
			if (_layer7Color != value)
			{
				_layer7Color = value;
				RaisePropertyChanged( nameof( Layer7Color ) );
			}
		}
	}


	/// <summary>
	/// The color of layer 8
	/// </summary>
	public BBColor Layer8Color
	{
		get => _layer8Color;
		set
		{
			if (_layer8Color != value)
			{
				_layer8Color = value;
				RaisePropertyChanged( nameof( Layer8Color ) );
			}
		}
	}


	/// <summary>
	/// The default page range type
	/// </summary>
	public int PageRangeType
	{
		// Holds an int code, stored as is under the PageRangeType preference of the current mode.
		get => _pageRangeType;
		set
		{
			if (_pageRangeType != value)
			{
				_pageRangeType = value;
				RaisePropertyChanged( nameof( PageRangeType ) );
			}
		}
	}


	/// <summary>
	/// The default layer name type
	/// </summary>
	public int LayerNameType
	{
		get => _layerNameType;
		set
		{
			if (value != _layerNameType)
			{
				_layerNameType = value;
				RaisePropertyChanged( nameof( LayerNameType ) );
			}
		}
	}


	/// <summary>
	/// The default background color
	/// </summary>
	public BBColor BackgroundColor
	{
		get => _backgroundColor;
		set
		{
			if (_backgroundColor != value)
			{
				_backgroundColor = value;
				RaisePropertyChanged( nameof( BackgroundColor ) );
			}
		}
	}


	/// <summary>
	/// The default blend mode
	/// </summary>
	public int BlendMode
	{
		// Any int can be set here. It is cast to BlendModeEnum only when OnOkExecute saves it.
		get => _blendMode;
		set
		{
			if (_blendMode != value)
			{
				_blendMode = value;
				RaisePropertyChanged( nameof( BlendMode ) );
			}
		}
	}


	/// <summary>
	/// The default opacity, in percent
	/// </summary>
	public float Opacity
	{
		// The value is in percent; the bound value of 50 is saved as 0.5.
		get => _opacity;
		set
		{
			if (_opacity != value)
			{
				_opacity = value;
				RaisePropertyChanged( nameof( Opacity ) );
			}
		}
	}


	/// <summary>
	/// True if advanced color shading should be used
	/// </summary>
	public bool UseAdvancedColorShading
	{
		get => _useAdvancedShading;
		set
		{
			if (_useAdvancedShading != value)
			{
				_useAdvancedShading = value;
				RaisePropertyChanged( nameof( UseAdvancedColorShading ) );
			}
		}
	}


	/// <summary>
	/// True if the flatten markups should be included
	/// </summary>
	public bool IncludeFlattenedMarkups
	{
		get => _includeFlattenMarkups;
		set
		{
			if (_includeFlattenMarkups != value)
			{
				_includeFlattenMarkups = value;
				RaisePropertyChanged( nameof( IncludeFlattenedMarkups ) );
			}
		}
	}

	/// <summary>
	/// True if manual alignment should snap to content
	/// </summary>
	public bool SnapOnManualAlignment
	{
		// Changing this affects both dialogs, because both modes load and save the same preference
		// key.
		get => _snapOnManualAlignment;
		set
		{
			if (_snapOnManualAlignment != value)
			{
				_snapOnManualAlignment = value;
				RaisePropertyChanged( nameof( SnapOnManualAlignment ) );
			}
		}
	}

	/// <summary>
	/// True if the manual alignment points should be shown
	/// </summary>
	public bool ShowManualAlignPoints
	{
		get => _showManualAlignPoints;
		set
		{
			if (_showManualAlignPoints != value)
			{
				_showManualAlignPoints = value;
				RaisePropertyChanged( nameof( ShowManualAlignPoints ) );
			}
		}
	}

	/// <summary>
	/// The rotation to use when placing the pages
	/// </summary>
	public float Rotation
	{
		get => _rotation;
		set
		{
			if (_rotation != value)
			{
				_rotation = value;
				RaisePropertyChanged( nameof( Rotation ) );
			}
		}
	}


	/// <summary>
	/// True if scale adjustment should be used
	/// </summary>
	public bool UseScaleAdjustment
	{
		get => _useScaleAdjustment;
		set
		{
			if (_useScaleAdjustment != value)
			{
				_useScaleAdjustment = value;
				RaisePropertyChanged( nameof( UseScaleAdjustment ) );
			}
		}
	}


	/// <summary>
	/// The scalar to use when placing the pages
	/// </summary>
	public float Scale
	{
		// Saved as is to the Scale preference of the current mode; no conversion is applied.
		get => _scale;
		set
		{
			if (_scale != value)
			{
				_scale = value;
				RaisePropertyChanged( nameof( Scale ) );
			}
		}
	}


	/// <summary>
	/// The scale type to use when placing the pages
	/// </summary>
	public int ScaleType
	{
		// This property is backed by _scaleRelative. Its notification uses the property name, not
		// the field name.
		get => _scaleRelative;
		set
		{
			if (_scaleRelative != value)
			{
				_scaleRelative = value;
				RaisePropertyChanged( nameof( ScaleType ) );
			}
		}
	}


	/// <summary>
	/// The horizontal offset to use when placing the pages
	/// </summary>
	public float XOffset
	{
		// Saved unchanged to the OffsetX preference. Its unit is given by OffsetUnits, and no
		// conversion happens here when the unit changes.
		get => _xOffset;
		set
		{
			if (_xOffset != value)
			{
				_xOffset = value;
				RaisePropertyChanged( nameof( XOffset ) );
			}
		}
	}


	/// <summary>
	/// The vertical offset to use when placing the pages
	/// </summary>
	public float YOffset
	{
		get => _yOffset;
		set
		{
			if (value != _yOffset)
			{
				_yOffset = value;
				RaisePropertyChanged( nameof( YOffset ) );
			}
		}
	}


	/// <summary>
	/// The units to use for the offsets when placing the pages
	/// </summary>
	public int OffsetUnits
	{
		get => _offsetUnits;
		set
		{
			if (_offsetUnits != value)
			{
				_offsetUnits = value;
				RaisePropertyChanged( nameof( OffsetUnits ) );
				// OffsetUnitsText is derived from _offsetUnits, so it must be announced here too.
				// Otherwise a bound unit label would keep showing the previous unit.
				RaisePropertyChanged( nameof( OffsetUnitsText ) );
			}
		}
	}



	/// <summary>
	/// The display text of the offset units
	/// </summary>
	public string OffsetUnitsText
	{
		get
		{
			// Casts the stored int to the enum and picks the localized name for each listed
			// member. An int that matches none of the listed members falls to the default arm and
			// shows the inches text.
			return (DocumentLayerItem.OffsetUnitsEnum)_offsetUnits switch
			{
				DocumentLayerItem.OffsetUnitsEnum.Inches => CoreLoc.Translated.strInches,
				DocumentLayerItem.OffsetUnitsEnum.Centimeters => CoreLoc.Translated.StrCentimeters,
				DocumentLayerItem.OffsetUnitsEnum.Millimeters => CoreLoc.Translated.StrMillimeters,
				DocumentLayerItem.OffsetUnitsEnum.Picas => CoreLoc.Translated.StrPicas,
				DocumentLayerItem.OffsetUnitsEnum.Percent => CoreLoc.Translated.StrPercent,
				DocumentLayerItem.OffsetUnitsEnum.Points => CoreLoc.Translated.StrPoints,
				_ => CoreLoc.Translated.strInches,
			};
		}
	}


	/// <summary>
	/// The horizontal aboslute start or end for the placing the pages
	/// </summary>
	public int OffsetHorizontalStart
	{
		// This property is backed by _xOffsetFrom. Its int code is passed through unchanged to the
		// OffsetXFrom preference.
		get => _xOffsetFrom;
		set
		{
			if (_xOffsetFrom != value)
			{
				_xOffsetFrom = value;
				RaisePropertyChanged( nameof( OffsetHorizontalStart ) );
			}
		}
	}


	/// <summary>
	/// The vertical aboslute start or end for the placing the pages
	/// </summary>
	public int OffsetVerticalStart
	{
		// This property is backed by _yOffsetFrom and mirrors OffsetHorizontalStart for the
		// vertical axis.
		get => _yOffsetFrom;
		set
		{
			if (_yOffsetFrom != value)
			{
				_yOffsetFrom = value;
				RaisePropertyChanged( nameof( OffsetVerticalStart ) );
			}
		}
	}



	/// <inheritdoc/>
	protected override void OnOkExecute( object arg )
	{
		// Runs the base handling first, then copies every field into the preferences of the
		// current mode. Edits made through the properties reach preferences only here.
		base.OnOkExecute( arg );

		if (_isOverlay)
		{
			APreferences.Keg.OverlayPagesColor1 = _layer1Color.ToArgb();
			APreferences.Keg.OverlayPagesColor2 = _layer2Color.ToArgb();

			// Batch overlays save only colors 1 and 2. Stored overlay colors 3 to 8 keep whatever
			// values they already held.
			if (!_isBatchOverlay)
			{
				APreferences.Keg.OverlayPagesColor3 = _layer3Color.ToArgb();
				APreferences.Keg.OverlayPagesColor4 = _layer4Color.ToArgb();
				APreferences.Keg.OverlayPagesColor5 = _layer5Color.ToArgb();
				APreferences.Keg.OverlayPagesColor6 = _layer6Color.ToArgb();
				APreferences.Keg.OverlayPagesColor7 = _layer7Color.ToArgb();
				APreferences.Keg.OverlayPagesColor8 = _layer8Color.ToArgb();
			}


			APreferences.Keg.OverlayPagesPageRangeType = _pageRangeType;
			APreferences.Keg.OverlayPagesLayerNameType = _layerNameType;
			APreferences.Keg.OverlayPagesBackgroundColor = _backgroundColor.ToArgb();
			// Converts the bound int back to the enum type that the preference holds.
			APreferences.Keg.OverlayPagesBlendMode = (BlendModeEnum)_blendMode;
			// Converts percent back to the stored fraction; for example, 40 becomes 0.4.
			APreferences.Keg.OverlayPagesDefaultOpacity = _opacity / 100.0f;
			APreferences.Keg.OverlayPagesAdvancedColorShading = _useAdvancedShading;
			APreferences.Keg.OverlayPagesIncludeFlattenedMarkups = _includeFlattenMarkups;
			// These two keys are shared by both modes. Saving either dialog changes them for the
			// other one as well.
			APreferences.Keg.SnapToContentAlignment = _snapOnManualAlignment;
			APreferences.Keg.ShowManualAlignPoints = _showManualAlignPoints;

			APreferences.Keg.OverlayPagesRotation = _rotation;
			APreferences.Keg.OverlayPagesScaleAdjustment = _useScaleAdjustment;
			APreferences.Keg.OverlayPagesScale = _scale;
			APreferences.Keg.OverlayPagesOffsetX = _xOffset;
			APreferences.Keg.OverlayPagesOffsetY = _yOffset;
			APreferences.Keg.OverlayPagesOffsetUnits = _offsetUnits;
			APreferences.Keg.OverlayPagesScaleRelative = _scaleRelative;
			APreferences.Keg.OverlayPagesOffsetXFrom = _xOffsetFrom;
			APreferences.Keg.OverlayPagesOffsetYFrom = _yOffsetFrom;
		}
		else
		{
			// The add-layer branch saves all eight colors whatever the batch flag is.
			APreferences.Keg.LayerAddPagesColor1 = _layer1Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor2 = _layer2Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor3 = _layer3Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor4 = _layer4Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor5 = _layer5Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor6 = _layer6Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor7 = _layer7Color.ToArgb();
			APreferences.Keg.LayerAddPagesColor8 = _layer8Color.ToArgb();

			APreferences.Keg.LayerAddPagesPageRangeType = _pageRangeType;
			APreferences.Keg.LayerAddPagesLayerNameType = _layerNameType;
			APreferences.Keg.LayerAddPagesBackgroundColor = _backgroundColor.ToArgb();
			APreferences.Keg.LayerAddPagesBlendMode = (BlendModeEnum)_blendMode;
			APreferences.Keg.LayerAddPagesDefaultOpacity = _opacity / 100.0f;
			APreferences.Keg.OverlayPagesAdvancedColorShading = _useAdvancedShading;
			APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups = _includeFlattenMarkups;
			APreferences.Keg.SnapToContentAlignment = _snapOnManualAlignment;
			APreferences.Keg.ShowManualAlignPoints = _showManualAlignPoints;

			APreferences.Keg.LayerAddPagesRotation = _rotation;
			APreferences.Keg.LayerAddPagesScaleAdjustment = _useScaleAdjustment;
			APreferences.Keg.LayerAddPagesScale = _scale;
			APreferences.Keg.LayerAddPagesOffsetX = _xOffset;
			APreferences.Keg.LayerAddPagesOffsetY = _yOffset;
			APreferences.Keg.LayerAddPagesOffsetUnits = _offsetUnits;
			APreferences.Keg.LayerAddPagesScaleRelative = _scaleRelative;
			APreferences.Keg.LayerAddPagesOffsetXFrom = _xOffsetFrom;
			APreferences.Keg.LayerAddPagesOffsetYFrom = _yOffsetFrom;
		}
	}


	/// <summary>
	/// Command implementation that restores all default values
	/// </summary>
	/// <param name="obj">ignored</param>
	private void ResetExec( object obj )
	{
		// Loads the *_Default values straight into the fields, bypassing the setters. No
		// per-property notifications fire during the reset, and preferences stay unchanged until
		// OK.
		if (_isOverlay)
		{
			_layer1Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor1_Default);
			_layer2Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor2_Default);

			// In batch overlay mode, colors 3 to 8 keep their current field values and are not
			// reset.
			if (!_isBatchOverlay)
			{
				_layer3Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor3_Default);
				_layer4Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor4_Default);
				_layer5Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor5_Default);
				_layer6Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor6_Default);
				_layer7Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor7_Default);
				_layer8Color = BBColor.FromArgb(APreferences.Keg.OverlayPagesColor8_Default);
			}
			
			_pageRangeType = APreferences.Keg.OverlayPagesPageRangeType_Default;
			_layerNameType = APreferences.Keg.OverlayPagesLayerNameType_Default;
			_backgroundColor = BBColor.FromArgb(APreferences.Keg.OverlayPagesBackgroundColor_Default);
			_blendMode = (int)APreferences.Keg.OverlayPagesBlendMode_Default;
			// Applies the same percent conversion as the constructor, so a default fraction of 1.0
			// shows as 100.
			_opacity = APreferences.Keg.OverlayPagesDefaultOpacity_Default * 100.0f;
			_useAdvancedShading = APreferences.Keg.OverlayPagesAdvancedColorShading_Default;
			_includeFlattenMarkups = APreferences.Keg.OverlayPagesIncludeFlattenedMarkups_Default;
			// Resets the shared snap and show-points values. They reach the shared preference keys
			// only if OK follows.
			_snapOnManualAlignment = APreferences.Keg.SnapToContentAlignment_Default;
			_showManualAlignPoints = APreferences.Keg.ShowManualAlignPoints_Default;
			
			_rotation = APreferences.Keg.OverlayPagesRotation_Default;
			_useScaleAdjustment = APreferences.Keg.OverlayPagesScaleAdjustment_Default;
			_scale = APreferences.Keg.OverlayPagesScale_Default;
			_xOffset = APreferences.Keg.OverlayPagesOffsetX_Default;
			_yOffset = APreferences.Keg.OverlayPagesOffsetY_Default;
			_offsetUnits = APreferences.Keg.OverlayPagesOffsetUnits_Default;
			_scaleRelative = APreferences.Keg.OverlayPagesScaleRelative_Default;
			_xOffsetFrom = APreferences.Keg.OverlayPagesOffsetXFrom_Default;
			_yOffsetFrom = APreferences.Keg.OverlayPagesOffsetYFrom_Default;
		}
		else
		{
			// The add-layer reset covers all eight colors, matching the add-layer branches of the
			// constructor and OnOkExecute.
			_layer1Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor1_Default);
			_layer2Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor2_Default);
			_layer3Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor3_Default);
			_layer4Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor4_Default);
			_layer5Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor5_Default);
			_layer6Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor6_Default);
			_layer7Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor7_Default);
			_layer8Color = BBColor.FromArgb(APreferences.Keg.LayerAddPagesColor8_Default);

			_pageRangeType = APreferences.Keg.LayerAddPagesPageRangeType_Default;
			_layerNameType = APreferences.Keg.LayerAddPagesLayerNameType_Default;
			_backgroundColor = BBColor.FromArgb(APreferences.Keg.LayerAddPagesBackgroundColor_Default);
			_blendMode = (int)APreferences.Keg.LayerAddPagesBlendMode_Default;
			// Percent conversion, the same as in the overlay branch.
			_opacity = APreferences.Keg.LayerAddPagesDefaultOpacity_Default * 100.0f;
			_includeFlattenMarkups = APreferences.Keg.LayerAddPagesIncludeFlattenedMarkups_Default;
			_snapOnManualAlignment = APreferences.Keg.SnapToContentAlignment_Default;
			_useAdvancedShading = APreferences.Keg.OverlayPagesAdvancedColorShading_Default;
			_showManualAlignPoints = APreferences.Keg.ShowManualAlignPoints_Default;

			_rotation = APreferences.Keg.LayerAddPagesRotation_Default;
			_useScaleAdjustment = APreferences.Keg.LayerAddPagesScaleAdjustment_Default;
			_scale = APreferences.Keg.LayerAddPagesScale_Default;
			_xOffset = APreferences.Keg.LayerAddPagesOffsetX_Default;
			_yOffset = APreferences.Keg.LayerAddPagesOffsetY_Default;
			_offsetUnits = APreferences.Keg.LayerAddPagesOffsetUnits_Default;
			_scaleRelative = APreferences.Keg.LayerAddPagesScaleRelative_Default;
			_xOffsetFrom = APreferences.Keg.LayerAddPagesOffsetXFrom_Default;
			_yOffsetFrom = APreferences.Keg.LayerAddPagesOffsetYFrom_Default;
		}
		// The field writes above raise no events, so one notification must refresh the view. By
		// the usual INotifyPropertyChanged convention, a null name means every property changed;
		// without it the bindings would keep showing the values from before the reset.
		RaisePropertyChanged( null );
	}
}
