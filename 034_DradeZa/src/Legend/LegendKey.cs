/*
 * Builds a legend key from a markup tree node or from a stored PDF dictionary, turns it into a
 * comparable key string plus a vector of scalable numbers, and draws a small symbol of the markup
 * into a legend form. Both constructors fill the same read-only attribute fields, recurse into
 * group children as subkeys, and then call InitializeKeyString, which combines the key's own
 * values with those of its subkeys. Equals and GetHashCode use that key string, the normalized
 * scalable vector and the sequence and content strings, so keys with matching attributes fall into
 * one legend entry. AddGraphicRepresentation chooses a drawing path by annotation type, fills
 * type-specific appearance options from the stored fields, builds a group form object and scales
 * it into the target bounds with DrawGroupFormObject.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Brand;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using DradeZa.Util;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Line;
using DradeZa.PDFTypes.Extended;
using DradeZa.Sequences;
using Mirilix.Types.Core.Enums;
using MeasureCountStyleEnum = DradeZa.Annotations.MeasureCountStyleEnum;
using Mirilix.Types.Core.Interfaces;
using DradeZa.Dependencies;
using BlendModeEnum = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum;

namespace DradeZa.Legend
{
    /// <summary>
    /// These members encompass the data that defines a unique legend key (and column) entry. These data
    /// values come from attributes of the various markup types and can be scaled to match the surrounding
    /// page data for more accurate reproduction. Use "ScalableKeys" to scale members.
    /// </summary>
    public class LegendKey
    {
        /// <summary>
        /// Dictionary key names used by ToPDFDictionary to write each attribute and by the
        /// dictionary constructor to read it back; the two must stay in step, or stored legends
        /// lose values on reload. The font size is stored under "FontSize" even though the constant
        /// is named for free text.
        /// </summary>
        public const string KEY_TYPE = "Type";
        public const string KEY_DESCRIPTION = "Description";
        public const string KEY_ADDITIONAL_DATA = "AdditionalData";
        public const string KEY_COLOR = "Color";
        public const string KEY_OPACITY = "Opacity";
        public const string KEY_FILL_COLOR = "FillColor";
        public const string KEY_BORDER_WIDTH = "BorderWidth";
        public const string KEY_BORDER_STYLE = "BorderStyle";
        public const string KEY_BORDER_EFFECT = "BorderEffect";
        public const string KEY_BORDER_EFFECT_INTENSITY = "BorderEffectIntensity";
        public const string KEY_BORDER_EFFECT_INVERTED = "BorderEffectInverted";
        public const string KEY_BORDER_PATTERN = "BorderPattern";
        public const string KEY_BLEND_MODE = "BlendMode";
        public const string KEY_OPACITY_FILL = "OpacityFill";
        public const string KEY_HATCH_COLOR = "HatchColor";
        public const string KEY_HATCH_SCALE = "HatchScale";
        public const string KEY_HATCH_NAME = "HatchName";
        public const string KEY_LINE_STYLE_NAME = "LineStyleName";
        public const string KEY_LINE_TYPE = "LineType";
        public const string KEY_START_LINE = "StartLine";
        public const string KEY_END_LINE = "EndLine";
        public const string KEY_START_LINE_SCALE = "StartLineScale";
        public const string KEY_END_LINE_SCALE = "EndLineScale";
        public const string KEY_COUNT_STYLE = "CountStyle";
        public const string KEY_COUNT_SCALE = "CountScale";
        public const string KEY_COUNT_APPEARANCE = "CountAppearance";
        public const string KEY_LINE_COLOR = "LineColor";
        public const string KEY_LINE_END_COLOR = "LineEndColor";
        public const string KEY_TEXT_COLOR = "TextColor";
        public const string KEY_FREE_TEXT_TYPE = "FreeTextType";
        public const string KEY_FREE_TEXT_SHAPE = "FreeTextShape";
        public const string KEY_FREE_TEXT_FONT_SIZE = "FontSize";
        public const string KEY_CONTENTS = "Contents";
        public const string KEY_SUBKEYS = "Subkeys";

        /// <summary>
        /// Defaults shared by the writer and the reader: ToPDFDictionary leaves out a value equal
        /// to its default, and the dictionary constructor puts the same default back when the key
        /// is missing, so a round trip gives the value it started with.
        /// </summary>
        private static readonly BBColor DefaultColor = BBColor.Transparent;
        private static readonly BBColor DefaultFillColor = BBColor.Transparent;

        private const float DefaultOpacity = 1f;
        private const float DefaultBorderWidth = 0f;
        private const Annotation.BorderStyleEnu DefaultBorderStyle = Annotation.BorderStyleEnu.Solid;
        private const Annotation.BorderEffectEnum DefaultBorderEffect = Annotation.BorderEffectEnum.None;
        private const float DefaultBorderEffectIntensity = 0f;
        private const bool DefaultBorderEffectInverted = false;

        /// <summary>
        /// Child keys built from group children or from the stored "Subkeys" array; the dictionary
        /// constructor assigns a new list, which a readonly field allows inside a constructor.
        /// </summary>
        private readonly List<LegendKey> _subkeys = new List<LegendKey>();

        /// <summary>
        /// For keys built from a markup this is the dictionary produced by ToPDFDictionary; for
        /// keys read from storage it is the dictionary that was passed in, kept as is.
        /// </summary>
        private readonly PDFDictionary _dict;
        private readonly AnnotationTypeEnu _type;
        private readonly List<string> _additionalData;

        private readonly BBColor _color;
        private readonly BBColor _fillColor;
        private readonly float _opacity;
        private readonly float _borderWidth;
        private readonly Annotation.BorderStyleEnu _borderStyle;
        private readonly Annotation.BorderEffectEnum _borderEffect;
        private readonly float _borderEffectIntensity;
        private readonly bool _borderEffectInverted;
        private readonly float[] _borderPattern;
        private readonly BlendModeEnum? _blendMode;
        private readonly float? _opacityFill;
        private readonly BBColor? _hatchColor;
        private readonly float? _hatchScale;
        private readonly string _hatchName;
        private readonly string _lineStyleName;
        private readonly AnnotationLine.LineTypeEnum? _lineType;
        private readonly LineEndEnum? _startLine;
        private readonly LineEndEnum? _endLine;
        private readonly float? _startLineScale;
        private readonly float? _endLineScale;
        private readonly MeasureCountStyleEnum? _countStyle;
        private readonly float? _countScale;
        private readonly string _countAppearanceHash;
        private readonly AnnotationFreeText.FreeTextTypeEnu? _freeTextType;
        private readonly FreeTextShapeEnu? _freeTextShape;
        private readonly string _contents;
        private readonly BBColor? _lineColor;
        private readonly BBColor? _lineEndColor;
        private readonly BBColor? _textColor;
        private readonly float? _fontSize;

        /// <summary>
        /// Public totals keyed by string; nothing in this class reads or fills them.
        /// </summary>
        public readonly Dictionary<string, float> BaseTotals = new Dictionary<string, float>();

        /// <summary>
        /// Key string and normalized scalable vector of this key alone, before subkey values are
        /// appended; SingleKeyMatch compares these so a parent can be checked against each child on
        /// the child's own attributes.
        /// </summary>
        private string _myKeyString;
        private float[] _myScalableKeysNormalized;

        /// <summary>
        /// Sequence item and flag taken from the markup node; the dictionary constructor never sets
        /// them, so stored keys carry a null item and a false flag.
        /// </summary>
        private BSISequenceItem _sequenceItem;
        /// <summary>
        /// The "my" list is a copy of this key's own sequence-like strings; the other list later
        /// also gets the subkeys' strings appended, unless the group is homogeneous.
        /// </summary>
        private List<string> _myAdditionalSequenceKeyStrings = new List<string>();
        private List<string> _additionalSequenceKeyStrings = new List<string>();

        /// <summary>
        /// Holds the free-text contents, with each subkey's content string appended after a "|" for
        /// non-homogeneous groups; Equals compares it apart from KeyString.
        /// </summary>
        private string _contentKeyString;
        private bool _matchAllSequenceDataIfSequencesMatch;

        internal PDFDictionary Dict { get { return _dict; } }
        public AnnotationTypeEnu Type { get { return _type; } }
        public List<string> AdditionalData { get { return _additionalData; } }
        public string KeyString { get; private set; }
        /// <summary>
        /// One entry each for border width, border effect intensity, hatch scale and font size,
        /// followed by the subkeys' entries when they are appended; ScalableKeysNormalized is the
        /// same vector passed through NormalizeScalableKeys.
        /// </summary>
        public float[] ScalableKeys { get; private set; }
        public float[] ScalableKeysNormalized { get; private set; }
        public float? CountScale { get { return _countScale; } }
        /// <summary>
        /// Multiplier applied to the count scale only when a measure-count symbol is drawn; both
        /// constructors set it to 1 for count keys, and other keys built from a markup keep the
        /// float default of 0.
        /// </summary>
        public float CountScaleDisplayRatio { get; set; }
        public bool IsHomogeneousMeasurementGroup { get; private set; }

        /// <summary>
        /// Builds the key with units included in the additional data, by passing false for
        /// ignoreUnits.
        /// </summary>
        public LegendKey(MarkupLegend markupLegend, IMarkupTreeNode markupNode)
            : this(markupLegend, markupNode, false)
        {
        }

        /// <summary>
        /// Reads every attribute from the markup, recurses into group children, then builds the
        /// stored dictionary and the key string in that order. The order matters because children
        /// must be complete before InitializeKeyString reads their KeyString and ScalableKeys. The
        /// ignoreUnits flag is passed to the additional-data lookup and to every child.
        /// </summary>
        public LegendKey(MarkupLegend markupLegend, IMarkupTreeNode markupNode, bool ignoreUnits)
        {
            // Sequence tool chest items make Equals accept two keys when they share the same
            // sequence item, even if their sequence and content strings differ.
            _matchAllSequenceDataIfSequencesMatch = markupNode.IsSequenceToolChestItem;
            _sequenceItem = markupNode.Sequence;

            AnnotationMarkup markup = markupNode.Markup;
            //markup trees should only contain markups, which always have "type markup" and then specify the type of the individual annotation
            //we always want the type of the individual annotation
            if (Annotation.TryGetType(markup, out _type))
            {
                if (_type == AnnotationTypeEnu.Markup)
                {
                    Annotation.GetIndividualMarkupType(markup, out _type);
                }
            }
            else
            {
                // When the type cannot be read from the markup, the markup's own TYPE value is
                // used instead.
                _type = markup.TYPE;
            }
            // The additional data list lines up by index with the legend's AdditionalDataKeys,
            // which InitializeKeyString depends on when it reads both lists with the same index.
            _additionalData = markupLegend.GetAdditionalDataForSerialization(markup, ignoreUnits);
            _color = markup.Color;
            _opacity = markup.Opacity;
            // Markups that do not support a fill colour get Transparent, which equals the default
            // fill, so ToPDFDictionary leaves the key out.
            _fillColor = (markup.SupportedProperties.HasFlag(AnnotationPropertyEnu.ColorFill))
                ? markup.InteriorColor
                : BBColor.Transparent;
            _borderWidth = markup.BorderWidth;
            _borderStyle = markup.BorderStyle;
            // A missing border pattern becomes an empty array, so the later Any() checks and the
            // key-string aggregation never see null.
            _borderPattern = markup.BorderPattern ?? new float[0];
            _borderEffect = markup.BorderEffect;
            _borderEffectIntensity = markup.BorderEffectIntensity;
            _borderEffectInverted = markup.BorderEffectInverted;

            // Measure-count markups are kept out of the shape block and also skip the child
            // recursion further down; their values come only from the count block.
            var isMeasureCount = (markup is AnnotationMeasureCount);
            if (markup is AnnotationShapeBase && !isMeasureCount)
            {
                var shapeMarkup = (AnnotationShapeBase)markup;
                _hatchColor = shapeMarkup.HatchColor;
                _hatchScale = shapeMarkup.HatchScale;
                //Fix (Bug #26868): If hatch name is not in the xml or the pattern is disabled we want to use an empty string.
                _hatchName = shapeMarkup.HasHatchPattern ? shapeMarkup.HatchName : string.Empty;
                
                // Fix to Bug #21472. Respect Line Style names for Ellipse, Polygon, Rectangle sketch to scale and polylength sketch to scale
                _lineStyleName = shapeMarkup.LineStyleName;

                // Blend mode and fill opacity are read here for shapes; the polyline, line and ink
                // blocks below may set the blend mode again when a markup passes more than one
                // type check, and the last block that runs wins.
                _blendMode = shapeMarkup.BlendMode;
                _opacityFill = shapeMarkup.OpacityFill;
            }
            
            // Polyline and line markups both set the line style name, the blend mode and the line
            // ends; a later matching block replaces what an earlier one set.
            if (markup is AnnotationPolyline) 
            {
                var polyline = (AnnotationPolyline) markup;
                _lineStyleName = polyline.LineStyleName;
                _blendMode = polyline.BlendMode;
                _startLine = polyline.StartLine;
                _endLine = polyline.EndLine;
                _startLineScale = polyline.StartLineScale;
                _endLineScale = polyline.EndLineScale;
            }

            if (markup is AnnotationLine) 
            {
                var lineMarkup = (AnnotationLine) markup;
                _lineStyleName = lineMarkup.LineStyleName;
                _blendMode = lineMarkup.BlendMode;
                _lineType = lineMarkup.LineType;
                _startLine = lineMarkup.StartLine;
                _endLine = lineMarkup.EndLine;
                _startLineScale = lineMarkup.StartLineScale;
                _endLineScale = lineMarkup.EndLineScale;
            }

            var freeTextMarkup = markup as AnnotationFreeText;
            if (freeTextMarkup != null)
            {
                _freeTextType = freeTextMarkup.FreeTextType;
                _opacityFill = freeTextMarkup.OpacityFill;
                _lineColor = freeTextMarkup.LineColor;
                _textColor = freeTextMarkup.TextColor;
                _fontSize = freeTextMarkup.RichText.DefaultFontSize;
                // Callout and cloud-style free text store line-end data, while plain and
                // typewriter free text store shape and contents; any other free-text type, such as
                // flag, gets neither group.
                switch (_freeTextType)
                {
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                        _endLine = freeTextMarkup.LineEnd;
                        _endLineScale = freeTextMarkup.LineEndScale;
                        _lineEndColor = freeTextMarkup.LineEndColor;
                        break;
                    case AnnotationFreeText.FreeTextTypeEnu.None:
                    case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
                        _freeTextShape = freeTextMarkup.Shape;
                        _contents = freeTextMarkup.Contents;
                        break;
                }
            }

            if (markup is AnnotationInk)
            {
                _blendMode = ((AnnotationInk) markup).BlendMode;
            }

            // Angle measurements store both line ends and their scales, which the MeasureAngle
            // drawing case later casts to non-null values.
            var measureAngleMarkup = markup as AnnotationMeasureAngle;
            if (measureAngleMarkup != null)
            {
                _startLine = measureAngleMarkup.StartLine;
                _startLineScale = measureAngleMarkup.StartLineScale;
                _endLine = measureAngleMarkup.EndLine;
                _endLineScale = measureAngleMarkup.EndLineScale;
            }
            
            if (isMeasureCount)
            {
                var countMarkup = (AnnotationMeasureCount) markup;
                _countStyle = countMarkup.CountStyle;
                _countScale = countMarkup.Scale;
                _countAppearanceHash = countMarkup.GetAppearanceHash();
                // Count keys start with a display ratio of 1, so the drawn count scale equals the
                // stored scale until a caller changes the ratio.
                CountScaleDisplayRatio = 1;
            }
            

            var children = markupNode.GroupChildren;
            // Group children become subkeys recursively, each with the same legend and ignoreUnits
            // setting; count markups never get subkeys even if their node has children.
            if (children.Any() && !isMeasureCount)
            {
                // recursively go down the markup tree to create a legend key
                foreach (var childMarkupNode in children)
                {
                    _subkeys.Add(new LegendKey(markupLegend, childMarkupNode, ignoreUnits));
                }
            }

            // The dictionary is built before the key string, and ToPDFDictionary calls itself on
            // each subkey to rebuild its dictionary.
            _dict = ToPDFDictionary();

            InitializeKeyString(markupLegend);
        }

        /// <summary>
        /// Rebuilds a key from a stored dictionary, reading every attribute written by
        /// ToPDFDictionary. Missing optional values stay null, and missing non-nullable values get
        /// the class defaults. Subkeys are rebuilt recursively before InitializeKeyString runs, so
        /// parent key strings include complete child strings.
        /// </summary>
        public LegendKey(MarkupLegend markupLegend, PDFDictionary dict)
        {
            _dict = dict;

            // A missing type is read as -2 and cast to the enum as it is.
            _type = (AnnotationTypeEnu)(dict.GetInt(KEY_TYPE, -2));

            _additionalData = new List<string>();
            var additionalDataArray = (dict[KEY_ADDITIONAL_DATA] as PDFArray);
            if (additionalDataArray != null)
            {
                // Only PDFString entries of the array are kept, each decoded as a text string;
                // other entry kinds are dropped.
                _additionalData = additionalDataArray.OfType<PDFString>()
                .Select(
                    str => new PDFTextString(str).Value)
                .ToList();
            }
            _color = dict.GetIntColor(KEY_COLOR, DefaultColor);
            _opacity = dict.GetFloat(KEY_OPACITY, DefaultOpacity);
            _fillColor = dict.GetIntColor(KEY_FILL_COLOR, DefaultFillColor);
            _borderWidth = dict.GetFloat(KEY_BORDER_WIDTH, DefaultBorderWidth);
            _borderStyle = (Annotation.BorderStyleEnu) dict.GetInt(KEY_BORDER_STYLE, (int) DefaultBorderStyle);
            _borderEffect = (Annotation.BorderEffectEnum)dict.GetInt(KEY_BORDER_EFFECT, (int)DefaultBorderEffect);
            _borderEffectIntensity = dict.GetFloat(KEY_BORDER_EFFECT_INTENSITY, DefaultBorderEffectIntensity);
            _borderEffectInverted = dict.GetBool(KEY_BORDER_EFFECT_INVERTED, DefaultBorderEffectInverted);
            _borderPattern = new float[0];
            PDFArray borderPatternArray = dict[KEY_BORDER_PATTERN] as PDFArray;
            if (borderPatternArray != null)
            {
                // Each border pattern entry is read as a PDFNumber and turned into a float.
                _borderPattern = borderPatternArray.Select(obj => (obj as PDFNumber).ValueFloat).ToArray();
            }
            var blendMode = dict.TryGetInt(KEY_BLEND_MODE);
            if (blendMode != null)
            {
                _blendMode = (BlendModeEnum)blendMode;
            }
            _opacityFill = dict.TryGetFloat(KEY_OPACITY_FILL);
            _hatchColor = dict.TryGetIntColor(KEY_HATCH_COLOR);
            _hatchScale = dict.TryGetFloat(KEY_HATCH_SCALE);
            _hatchName = dict.TryGetString(KEY_HATCH_NAME);
            
            _lineStyleName = dict.TryGetString(KEY_LINE_STYLE_NAME);
            var lineType = dict.TryGetInt(KEY_LINE_TYPE);
            if (lineType != null)
            {
                _lineType = (AnnotationLine.LineTypeEnum)lineType;
            }
            var startLineVal = dict.TryGetInt(KEY_START_LINE);
            if (startLineVal != null)
            {
                // Stored line-end integers are cast through byte before the enum cast, so only the
                // low eight bits of the stored value are used.
                _startLine = (LineEndEnum)(byte)startLineVal;
            }
            var dictEndLineValue = dict.TryGetInt(KEY_END_LINE);
            if (dictEndLineValue != null)
            {
                _endLine = (LineEndEnum)(byte)dictEndLineValue;
            }

            _startLineScale = dict.TryGetFloat(KEY_START_LINE_SCALE);
            _endLineScale = dict.TryGetFloat(KEY_END_LINE_SCALE);
            var dictCountStyle = dict.TryGetInt(KEY_COUNT_STYLE);
            if (dictCountStyle != null)
            {
                _countStyle = (MeasureCountStyleEnum)dictCountStyle;
            }
            var dictCountScale = dict.TryGetFloat(KEY_COUNT_SCALE);
            if (dictCountScale != null)
            {
                _countScale = (float)dictCountScale;
            }
            // Keys read from storage always start with a display ratio of 1, whatever their type.
            CountScaleDisplayRatio = 1;

            // The count appearance hash is kept as a string; it becomes part of KeyString, so two
            // count keys with different appearances stay separate.
            _countAppearanceHash = dict.TryGetString(KEY_COUNT_APPEARANCE);

            var lineColor = dict.TryGetIntColor(KEY_LINE_COLOR);
            if (lineColor != null)
            {
                _lineColor = (BBColor)lineColor;
            }

            var lineEndColor = dict.TryGetIntColor(KEY_LINE_END_COLOR);
            if (lineEndColor != null)
            {
                _lineEndColor = (BBColor)lineEndColor;
            }
            
            var textColor = dict.TryGetIntColor(KEY_TEXT_COLOR);
            if (textColor != null)
            {
                _textColor = (BBColor)textColor;
            }

            var freeTextType = dict.TryGetInt(KEY_FREE_TEXT_TYPE);
            if (freeTextType != null)
            {
                _freeTextType = (AnnotationFreeText.FreeTextTypeEnu)freeTextType;
            }

            var freeTextShape = dict.TryGetInt(KEY_FREE_TEXT_SHAPE);
            if (freeTextShape != null)
            {
                _freeTextShape = (FreeTextShapeEnu)freeTextShape;
            }

            var fontSize = dict.TryGetFloat(KEY_FREE_TEXT_FONT_SIZE);
            if (fontSize != null)
            {
                _fontSize = (float)fontSize;
            }

            _contents = dict.TryGetString(KEY_CONTENTS);

            // A fresh list replaces the one from the field initializer before stored subkeys are
            // added.
            _subkeys = new List<LegendKey>();
            var dictArray = (dict[KEY_SUBKEYS] as PDFArray);
            if (dictArray != null)
            {
                // Entries of the Subkeys array that are not dictionaries are skipped.
                var subkeyDicts = dictArray.Select(obj => obj as PDFDictionary).Where(dictObj => dictObj != null);
                foreach (var subkeyDict in subkeyDicts)
                {
                    _subkeys.Add(new LegendKey(markupLegend, subkeyDict));
                }
            }

            // Unlike the markup constructor, this one does not rebuild the dictionary; the passed
            // dictionary stays as the key's Dict.
            InitializeKeyString(markupLegend);
        }

        /// <summary>
        /// Writes the type and every attribute into a new dictionary. Non-nullable values go
        /// through SetOrRemoveIfDefault against the same defaults the reader uses, and nullable
        /// values and strings are written only when set or non-empty. Subkeys are written by
        /// calling this method on each of them.
        /// </summary>
        private PDFDictionary ToPDFDictionary()
        {
            // Discard keys whose values match a default value to save space
            PDFDictionary dict = new PDFDictionary();
            dict.Add(KEY_TYPE, (int)Type);
            if ((_additionalData.Any()))
            {
                // Null entries are stored as empty strings, so the array keeps the same length and
                // index order as the list.
                dict.Add(KEY_ADDITIONAL_DATA, new PDFArray(_additionalData.Select(str => new PDFTextString(str ?? string.Empty).Encode()).ToArray()));
            }
            // Colours are stored as ARGB integers and read back with GetIntColor.
            dict.SetOrRemoveIfDefault(KEY_COLOR, _color.ToArgb(), DefaultColor.ToArgb());
            dict.SetOrRemoveIfDefault(KEY_OPACITY, _opacity, DefaultOpacity);
            dict.SetOrRemoveIfDefault(KEY_FILL_COLOR, _fillColor.ToArgb(), DefaultFillColor.ToArgb());
            dict.SetOrRemoveIfDefault(KEY_BORDER_WIDTH, _borderWidth, DefaultBorderWidth);
            dict.SetOrRemoveIfDefault(KEY_BORDER_STYLE, (int) _borderStyle, (int) DefaultBorderStyle);
            dict.SetOrRemoveIfDefault(KEY_BORDER_EFFECT, (int)_borderEffect, (int)DefaultBorderEffect);
            dict.SetOrRemoveIfDefault(KEY_BORDER_EFFECT_INTENSITY, _borderEffectIntensity, DefaultBorderEffectIntensity);
            dict.SetOrRemoveIfDefault(KEY_BORDER_EFFECT_INVERTED, _borderEffectInverted, DefaultBorderEffectInverted);
            if (_borderPattern.Any())
            {
                dict.Add(KEY_BORDER_PATTERN, new PDFArray(_borderPattern.Select(f => new PDFNumberFloat(f)).ToArray()));
            }
            if (_blendMode != null)
            {
                dict.Add(KEY_BLEND_MODE, (int) _blendMode);
            }
            if (_opacityFill != null)
            {
                dict.Add(KEY_OPACITY_FILL, (float) _opacityFill);
            }
            if (_hatchColor != null)
            {
                dict.Add(KEY_HATCH_COLOR, ((BBColor) _hatchColor).ToArgb());
            }
            if (_hatchScale != null)
            {
                dict.Add(KEY_HATCH_SCALE, (float) _hatchScale);
            }
            // Empty hatch, line style, count appearance and contents strings are left out, the
            // same as null ones.
            if (!String.IsNullOrEmpty(_hatchName))
            {
                dict.Add(KEY_HATCH_NAME, new PDFTextString(_hatchName).Encode());
            }

            if (!String.IsNullOrEmpty(_lineStyleName))
            {
                dict.Add(KEY_LINE_STYLE_NAME, new PDFTextString(_lineStyleName).Encode());
            }
            if (_lineType != null)
            {
                dict.Add(KEY_LINE_TYPE, (int)_lineType);
            }
            if (_startLine != null)
            {
                dict.Add(KEY_START_LINE, (int)_startLine);
            }
            if (_endLine != null)
            {
                dict.Add(KEY_END_LINE, (int)_endLine);
            }
            if (_startLineScale != null)
            {
                dict.Add(KEY_START_LINE_SCALE, (float)_startLineScale);
            }
            if (_endLineScale != null)
            {
                dict.Add(KEY_END_LINE_SCALE, (float)_endLineScale);
            }
            if (_countStyle != null)
            {
                dict.Add(KEY_COUNT_STYLE, (int) _countStyle);
            }
            if (_countScale != null)
            {
                dict.Add(KEY_COUNT_SCALE, (float) _countScale);
            }
            if (!string.IsNullOrEmpty(_countAppearanceHash))
            {
                dict.Add(KEY_COUNT_APPEARANCE, new PDFTextString(_countAppearanceHash).Encode());
            }
            if (_lineColor != null)
            {
                dict.Add(KEY_LINE_COLOR, ((BBColor)_lineColor).ToArgb());
            }
            if (_lineEndColor != null)
            {
                dict.Add(KEY_LINE_END_COLOR, ((BBColor)_lineEndColor).ToArgb());
            }
            if (_textColor != null)
            {
                dict.Add(KEY_TEXT_COLOR, ((BBColor)_textColor).ToArgb());
            }
            if(_freeTextType != null)
            {
                dict.Add(KEY_FREE_TEXT_TYPE, (int)_freeTextType);
            }
            if(_freeTextShape != null)
            {
                dict.Add(KEY_FREE_TEXT_SHAPE, (int)_freeTextShape);
            }
            if(_fontSize != null)
            {
                dict.Add(KEY_FREE_TEXT_FONT_SIZE, (float)_fontSize);
            }
            if (!string.IsNullOrEmpty(_contents))
            {
                dict.Add(KEY_CONTENTS, new PDFTextString(_contents).Encode());
            }

            // Each subkey's dictionary is rebuilt here rather than taken from its Dict, and the
            // Subkeys entry is written only when at least one subkey exists.
            PDFArray subkeyArray = new PDFArray();
            foreach (LegendKey subkey in _subkeys)
            {
                subkeyArray.Add(subkey.ToPDFDictionary());
            }
            if (subkeyArray.Any())
            {
                dict.Add(KEY_SUBKEYS, subkeyArray);
            }

            return dict;
        }

        /// <summary>
        /// Formats the ARGB integer as eight uppercase hex digits, so an ARGB value of 0xFFFF0000
        /// gives "FFFF0000"; the fixed width keeps colour fields the same length in the key string.
        /// </summary>
        private string FormatColorString(BBColor color)
        {
            return color.ToArgb().ToString("X8");
        }

        /// <summary>
        /// Builds KeyString from the type, the non-sequence additional data and every drawing
        /// attribute, each field after a "|", and collects the sequence-like data apart from it. It
        /// then fills the scalable vector and decides whether the group is homogeneous. Only a
        /// non-homogeneous group gets its subkeys' strings, scalable values and sequence strings
        /// appended. Subkeys must already be complete, because their KeyString and ScalableKeys are
        /// read here.
        /// </summary>
        private void InitializeKeyString(MarkupLegend legend)
        {
            // Concatenate all constituent strings to form the key string, which is used to match legend keys and column entries
            KeyString = _type.ToString();
            // Each data item takes its key name from the legend at the same index, so the legend's
            // key list must be at least as long as this key's data list.
            for(int pt = 0; pt < _additionalData.Count; pt++)
            {
                var dataKey = legend.AdditionalDataKeys[pt];
                var additionalData = _additionalData[pt];
                // The separator is added even when the value goes into the sequence list, so later
                // fields keep their positions; a key with data ["A", "7"] where the second item is
                // "Sequence" gives "Type|A|" rather than "Type|A|7".
                KeyString += "|";

                var isComments = dataKey == "Comments";
                var isSequence = dataKey == "Sequence";
                var isDescriptionSequence = dataKey == "DescriptionColumn" &&
                                            (legend.DescriptionKey == "Comments" || legend.DescriptionKey == "Sequence");
                // Comment and sequence values, and the description column when it shows one of
                // those, are left out of KeyString and compared apart in Equals, where sequence
                // tool chest items can match on the sequence item instead.
                if(isComments || isSequence || isDescriptionSequence)
                {
                    _additionalSequenceKeyStrings.Add(additionalData);
                }
                else
                {
                    KeyString += additionalData;
                }
            }
            KeyString += "|" + FormatColorString(_color);
            KeyString += "|" + _opacity.ToString();
            KeyString += "|" + FormatColorString(_fillColor);
            KeyString += "|" + _borderStyle;
            KeyString += "|" + _borderEffect;
            KeyString += "|" + _borderEffectInverted;
            // Each border pattern value adds "|" and its text, and an empty pattern adds nothing;
            // the values [3, 2] append "|3|2".
            KeyString += _borderPattern.Select(f => f.ToString()).Aggregate("", (aggregate, next) => aggregate + "|" + next);
            // Each nullable field adds its separator even when it has no value, so a missing value
            // gives "|" and never moves the fields after it.
            KeyString += FormatKeyValue(_blendMode);
            KeyString += FormatKeyValue(_opacityFill);
            KeyString += FormatKeyValue(_hatchColor, FormatColorString);
            KeyString += FormatKeyValue(_hatchName);
            KeyString += FormatKeyValue(_lineStyleName);
            KeyString += FormatKeyValue(_lineType);
            KeyString += FormatKeyValue(_startLine);
            KeyString += FormatKeyValue(_endLine);
            KeyString += FormatKeyValue(_startLineScale);
            KeyString += FormatKeyValue(_endLineScale);
            KeyString += FormatKeyValue(_countStyle);
            KeyString += FormatKeyValue(_countScale);
            KeyString += FormatKeyValue(_countAppearanceHash);
            KeyString += FormatKeyValue(_freeTextType);
            KeyString += FormatKeyValue(_lineColor, FormatColorString);
            KeyString += FormatKeyValue(_lineEndColor, FormatColorString);
            KeyString += FormatKeyValue(_textColor, FormatColorString);
            KeyString += FormatKeyValue(_freeTextShape);

            // These copies are taken before any subkey data is appended, so they describe this key
            // alone.
            _myKeyString = KeyString;
            _contentKeyString = _contents;

            // Initialize scalable keys from constituent legend key(s)
            var scalableKeysList = new List<float>();
            scalableKeysList.Add(_borderWidth);
            scalableKeysList.Add(_borderEffectIntensity);
            // The hatch scale counts only when a hatch name is set; without one the entry is 0, so
            // stale hatch scales do not split otherwise equal keys.
            if (String.IsNullOrEmpty(_hatchName))
            {
                scalableKeysList.Add(0);
            }
            else
            {
                scalableKeysList.Add(_hatchScale ?? 0);
            }

            scalableKeysList.Add(_fontSize ?? 0);
            // The per-key vector has four entries: border width, effect intensity, hatch scale and
            // font size.
            _myScalableKeysNormalized = NormalizeScalableKeys(scalableKeysList.ToArray());
            _myAdditionalSequenceKeyStrings = new List<string>(_additionalSequenceKeyStrings);

            // A group is homogeneous when this key and every subkey are measurement types and each
            // subkey matches this key on its own attributes; a measurement key with no subkeys is
            // also homogeneous, because All is true on an empty list.
            IsHomogeneousMeasurementGroup = IsMeasurementType(Type) && _subkeys.All(k => IsMeasurementType(k.Type) && SingleKeyMatch(k, this));
            if (!IsHomogeneousMeasurementGroup)
            {
                // Homogeneous groups skip this step and are keyed and drawn like a single
                // measurement, while mixed groups add every subkey's key string, content string,
                // scalable values and sequence strings, in subkey order.
                KeyString += _subkeys.Aggregate("", (aggregate, subkey) => aggregate + "|" + subkey.KeyString);
                _contentKeyString += _subkeys.Aggregate("", (aggregate, subkey) => aggregate + "|" + subkey._contentKeyString);
                
                scalableKeysList.AddRange(_subkeys.SelectMany(subkey => subkey.ScalableKeys));
                _additionalSequenceKeyStrings.AddRange(_subkeys.SelectMany(subkey => subkey._additionalSequenceKeyStrings));
            }
            // For a key with two non-homogeneous subkeys the final vector has 4 + 4 + 4 = 12
            // entries, and all of them are normalized together.
            ScalableKeys = scalableKeysList.ToArray();
            ScalableKeysNormalized = NormalizeScalableKeys(ScalableKeys);
        }

        /// <summary>
        /// Compares two keys on their own attributes only: the key string and normalized vector
        /// taken before subkeys were added, the raw contents and the copied sequence strings.
        /// </summary>
        private static bool SingleKeyMatch(LegendKey a, LegendKey b)
        {
            return a._myKeyString.Equals(b._myKeyString) &&
                   IsEqual(a._myScalableKeysNormalized, b._myScalableKeysNormalized) &&
                   String.Equals(a._contents, b._contents) &&
                   (a._myAdditionalSequenceKeyStrings.SequenceEqual(b._myAdditionalSequenceKeyStrings));
        }
        
        /// <summary>
        /// Two keys are equal when their full key strings match, their normalized vectors match
        /// entry by entry within the FloatComparer tolerance, and their content and sequence
        /// strings match. If either key is a sequence tool chest item, sharing the same sequence
        /// item (by ==) is enough for the content and sequence parts, even when those strings
        /// differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as LegendKey;
            if (other == null)
            {
                return false;
            }
            var basicKeysMatch = KeyString.Equals(other.KeyString);
            var scalableKeysMatch = IsEqual(ScalableKeysNormalized, other.ScalableKeysNormalized);
            // Without the tool chest flag the content strings must be equal, with two nulls
            // counting as equal.
            var contentString = _matchAllSequenceDataIfSequencesMatch || other._matchAllSequenceDataIfSequencesMatch
                                    ? (_sequenceItem == other._sequenceItem || string.Equals(_contentKeyString, other._contentKeyString))
                                    : Equals(_contentKeyString, other._contentKeyString);
            var additionalSequenceDataStringsMatch = _matchAllSequenceDataIfSequencesMatch || other._matchAllSequenceDataIfSequencesMatch
                                                         ? (_sequenceItem == other._sequenceItem || _additionalSequenceKeyStrings.SequenceEqual(other._additionalSequenceKeyStrings))
                                                         : _additionalSequenceKeyStrings.SequenceEqual(other._additionalSequenceKeyStrings);
            return basicKeysMatch && scalableKeysMatch && contentString && additionalSequenceDataStringsMatch;
        }

        /// <summary>
        /// Equal keys always have equal KeyStrings, so hashing the key string alone keeps the
        /// Equals and GetHashCode rules together.
        /// </summary>
        public override int GetHashCode()
        {
            return KeyString.GetHashCode();
        }

        /// <summary>
        /// Lists the measurement and sketch-to-scale types, which are the only ones that can form a
        /// homogeneous group.
        /// </summary>
        private static bool IsMeasurementType(AnnotationTypeEnu type)
        {
            switch (type)
            {
                case AnnotationTypeEnu.PolygonSketchToScale:
                case AnnotationTypeEnu.RectangleSketchToScale:
                case AnnotationTypeEnu.EllipseSketchToScale:
                case AnnotationTypeEnu.PolylineSketchToScale:
                case AnnotationTypeEnu.MeasureArea:
                case AnnotationTypeEnu.MeasureDiameter:
                case AnnotationTypeEnu.MeasureCount:
                case AnnotationTypeEnu.MeasurePerimeter:
                case AnnotationTypeEnu.MeasureAngle:
                case AnnotationTypeEnu.MeasureRadius:
                case AnnotationTypeEnu.MeasureLength:
                case AnnotationTypeEnu.MeasureVolume:
                case AnnotationTypeEnu.MeasurePolylength:
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Scales the vector to unit length when more than one entry is nonzero, so keys whose
        /// sizes differ only in overall scale compare equal. For example, [3, 4, 0, 0] becomes
        /// [0.6, 0.8, 0, 0], while [2, 0, 0, 0] has a single nonzero entry and is returned
        /// unchanged. A length below 1e-5 gives all zeros instead of dividing by it.
        /// </summary>
        private static float[] NormalizeScalableKeys(float[] scalableKeys)
        {
            if (scalableKeys.Count(k => !FloatUtil.Equals(k, 0)) > 1)
            {
                float squaredSum = scalableKeys.Aggregate(0f, (aggregate, num) => aggregate + num * num);
                double length = Math.Sqrt(squaredSum);

                // If the length of this list of scalableKeys is zero, convert to 0 and return
                var lengthIsZero = (Math.Abs(length) < 1e-5);

                // Otherwise, normalize the vector
                return scalableKeys.Select(num => lengthIsZero ? 0 : (float)(num / length)).ToArray();
            }
            return scalableKeys;
        }

        /// <summary>
        /// Returns "|" followed by the value's text, or "|" alone when the value is null; the
        /// optional formatter replaces ToString, as it does for colours.
        /// </summary>
        private static string FormatKeyValue<T>(T? value, Func<T, string> toString = null) where T : struct
        {
            string keyString = "|"; 
            if (value != null) 
            { 
                if (toString == null)
                {
                    keyString += ((T) value).ToString();
                }
                else
                {
                    keyString += toString((T)value);
                }
            }
            return keyString;
        }

        /// <summary>
        /// String version of the separator rule: null adds "|" only, and an empty string gives the
        /// same result as null.
        /// </summary>
        private static string FormatKeyValue(string value)
        {
            string keyString = "|";
            if (value != null)
            {
                keyString += value;
            }
            return keyString;
        }

        /// <summary>
        /// Adds a graphical representation of markups of the specified type and color to the given content builder within bounds.
        /// </summary>
        /// <param name="pcb">The content builder to which graphics operations are appended.</param>
        /// <param name="bounds">The bounds of the rectangular drawing area in which the representation will be drawn.</param>
        /// <param name="scale">A scale factor applied to the size of the representation.</param>
        public void AddGraphicRepresentation(FormObject formObject, PDFContentBuilder pcb, BBRectangleF bounds, float scale, int pageRotation, AnnotationMarkup first, bool isNewLegend = false)
        {
            // A cloud-style first markup whose key has exactly one subkey is drawn as a combined
            // cloud and callout. Otherwise the bounds are scaled in size by scale with the
            // location kept, so a 10×10 box at scale 2 becomes 20×20. Mixed groups and the free
            // text, stamp, image and snapshot types copy the real markup appearance, and every
            // other type is redrawn from the stored fields into a group form object. Several cases
            // cast nullable fields straight to their values, so those fields must be present for
            // the type being drawn.
            if (AnnotationFreeText.IsCloud9(first) && _subkeys.Count == 1)
            {
                DrawCloud9(this, _subkeys[0], formObject, pcb, bounds, scale, first);
            }
            else
            {
                var stretchedBounds = new BBRectangleF(bounds.Location, new BBSizeF(bounds.Width * scale, bounds.Height * scale));

                // Page rotation is kept only for types that copy the real markup, and only for an
                // existing legend; every other path draws with rotation 0.
                if (!IsMarkupNeedOppositeOfPageRotation() || isNewLegend)
                {
                    pageRotation = 0;
                }

                if(_subkeys.Any() && !IsHomogeneousMeasurementGroup)
                {
                    AddMarkupRepresentation(formObject, pcb, stretchedBounds, pageRotation, first);
                    return;
                }

                switch (_type)
                {
                    case AnnotationTypeEnu.FreeText:
                    case AnnotationTypeEnu.Typewriter:
                    case AnnotationTypeEnu.Stamp:
                    case AnnotationTypeEnu.BBImage:
                    case AnnotationTypeEnu.SnapShot:
                        AddMarkupRepresentation(formObject, pcb, stretchedBounds, pageRotation, first);
                        break;
                    case AnnotationTypeEnu.Highlight:
                    case AnnotationTypeEnu.Ink:
                    {
                        // Ink and highlight strokes are laid out in a rectangle twice the bounds
                        // size. The stroke is a four-point segment from (0, 0) through (0, H/4)
                        // and (W, H/2) to (W, H), where W and H are the doubled width and height.
                        var stretchedBounds2x = 
                            new BBRectangleF(bounds.Location.X, 
                                             bounds.Location.Y, 
                                             bounds.Width * 2, 
                                             bounds.Height * 2);

                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal, 
                                                           null,
                                                           formObject, 
                                                           bounds);
                        var options = new AnnotationInk.InkAppearanceOptions
                        {
                            BorderWidth = _borderWidth,
                            Color = _color,
                            Pressure = new List<int[]>(),
                            PressureLevels = 0,
                            Segments = new List<BBPointF[]> { new[] { new BBPointF(0, 0), new BBPointF(0, stretchedBounds2x.Height / 4), new BBPointF(stretchedBounds2x.Width, stretchedBounds2x.Height / 2), new BBPointF(stretchedBounds2x.Width, stretchedBounds2x.Height) } }
                        };

                        AnnotationInk.InitializeMainForm(gfo, options);
                        
                        // At this point gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            AlphaFill = 1,
                            AlphaStroke = 1,
                            BlendMode = (BlendModeEnum) _blendMode,
                            BackgroundColor = _fillColor,
                            BorderColor = _color,
                            BorderWidth = _borderWidth,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.Callout:
                    case AnnotationTypeEnu.Flag:
                    {
                        // The room grows with the square root of the border width, so a width of 4
                        // gives a factor of 2 + 2 = 4 and a width of 0 gives 2.
                        var scaleFactor = 2.0f + ((float) Math.Sqrt(_borderWidth)); // allows for more room for border stroke radius
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * scaleFactor,
                                             bounds.Height * scaleFactor);

                        var gfo =
                            Annotation.GetGroupFormObjects(false,
                                                           null, 
                                                           formObject, 
                                                           bounds);
                        // The single letter "a" is set in the stored text colour at 18 points,
                        // centred both ways, as a sample of the text.
                        var richText = new PDFRichText(first, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#ff0000", false, true);
                        richText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, (BBColor)_textColor);
                        richText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 18.0f);
                        richText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
                        richText.Body.VJustification = VerticalAlignmentEnum.Middle;
                        richText.Body.Margin = 0;
                        richText.Add("a");
                        // Line colour, fill opacity and free-text type are cast from nullable
                        // fields, so callout and flag keys must carry them, as free-text keys
                        // built from a markup do.
                        var options = new AnnotationFreeText.FreeTextAppearanceOptions
                            {
                                PageRotation = 0,
                                RichText = richText,
                                TextBoxRect = stretchedBounds2x,
                                Color = _color,
                                LineColor = (BBColor)_lineColor,
                                Opacity = _opacity,
                                OpacityFill = (float)_opacityFill,
                                BorderWidth = _borderWidth,
                                BorderEffect = _borderEffect,
                                BorderEffectIntensity = _borderEffectIntensity,
                                BorderEffectInverted = _borderEffectInverted,
                                BorderStyle = _borderStyle,
                                BorderPatternUnscaled = _borderPattern,
                                FreeTextType = (AnnotationFreeText.FreeTextTypeEnu)_freeTextType,
                            };

                        switch (_freeTextType)
                        {
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
                            
                                // The callout text box is three times the doubled bounds and uses
                                // the half that starts at its vertical midpoint. The leg runs down
                                // the horizontal centre from that midpoint (A) through the quarter
                                // height (B) to the rectangle's starting edge (C), and the text is
                                // enlarged to 24 points.
                                richText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 24.0f);
                                var textBoxRectCallout = new BBRectangleF(stretchedBounds2x.Location,
                                                                  new BBSizeF(stretchedBounds2x.Width * 3, 
                                                                         stretchedBounds2x.Height * 3));
                                options.TextBoxRect = new BBRectangleF(new BBPointF(textBoxRectCallout.Left,
                                                                           textBoxRectCallout.Y + textBoxRectCallout.Height / 2),
                                                                  new BBSizeF(textBoxRectCallout.Width,
                                                                         textBoxRectCallout.Height / 2));

                                var calloutA = new BBPointF(textBoxRectCallout.X + textBoxRectCallout.Width/ 2, textBoxRectCallout.Y + textBoxRectCallout.Height / 2);
                                var calloutB = new BBPointF(textBoxRectCallout.X + textBoxRectCallout.Width/ 2, textBoxRectCallout.Y + textBoxRectCallout.Height / 4);
                                var calloutC = new BBPointF(textBoxRectCallout.X + textBoxRectCallout.Width/ 2, textBoxRectCallout.Y);

                                var calloutLegs = new CalloutLegs();
                                calloutLegs.AddLeg(textBoxRectCallout, calloutA, calloutB, calloutC);
                                options.Callout = new AnnotationFreeText.CalloutAppearanceOptions { Legs = calloutLegs };

                                // Callout line-end values are cast from nullable fields, which the
                                // markup constructor fills for callout free text.
                                options.LineEnd = (LineEndEnum) _endLine;
                                options.LineEndScale = (float) _endLineScale;
                                options.LineEndColor = (BBColor) _lineEndColor;
                                break;

                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:

                                options.FlagDirection = FlagDirectionEnu.Left;
                                break;
                            case AnnotationFreeText.FreeTextTypeEnu.None:
                                // Plain free text needs its stored shape, which the markup
                                // constructor fills for the None and typewriter types.
                                options.Shape = (FreeTextShapeEnu) _freeTextShape;
                                break;
                            case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
                                break;
                        }

                        AnnotationFreeText.InitializeMainForm(gfo, options);
                        
                        // At this point gfo has a BBox based on the markup's bounds.
                        if (gfo.BBox != options.TextBoxRect)
                        {
                            gfo.BBox.Inflate(-4.5f, -4.5f);
                        }

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            AlphaFill = 1,
                            AlphaStroke = 1,
                            BlendMode = 0,
                            BackgroundColor = _fillColor,
                            BorderColor = _color,
                            BorderWidth = _borderWidth,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.MeasureCount:
                    {
                        // Custom count symbols cannot be redrawn from the stored style, so the
                        // real markup appearance is copied instead.
                        if (_countStyle == MeasureCountStyleEnum.Custom)
                        {
                            AddMarkupRepresentation(formObject, pcb, stretchedBounds, pageRotation, first);
                            break;
                        }

                        var gfo =
                        Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                       null,
                                                       formObject,
                                                       bounds);

                        // The drawn scale is the stored count scale times the display ratio, so a
                        // scale of 1.5 with a ratio of 2 draws at 3; the symbol is centred on the
                        // unscaled bounds' centre point.
                        var options = new AnnotationMeasureCount.MeasureCountGraphicsOptions
                        {
                            PageRotation = 0,
                            Opacity = _opacity,
                            BorderWidth = _borderWidth,
                            Color = _color,
                            CountScale = (float)_countScale * CountScaleDisplayRatio,
                            CountStyle = (MeasureCountStyleEnum)_countStyle,
                            CenterPoint = bounds.CenterPoint
                        };

                        AnnotationMeasureCount.InitializeMainForm(gfo, options);

                        // At this point gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        // The group uses the key colour for both background and border, the key
                        // opacity for fill and stroke alpha, and always the Normal blend mode.
                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            BorderWidth = options.BorderWidth,
                            AlphaFill = options.Opacity,
                            AlphaStroke = options.Opacity,
                            BackgroundColor = options.Color,
                            BlendMode = BlendModeEnum.Normal,
                            BorderColor = options.Color,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.MeasureRadius:
                    {
                        // Use twice the bounds because the shape is the right upper corner of the radius
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * 2,
                                             bounds.Height * 2);

                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           bounds);

                        // Fill opacity is cast from a nullable field, so radius keys must carry
                        // it, as shape keys built from a markup do.
                        var options = new AnnotationMeasureRadius.MeasureRadiusAppearanceOptions
                        {
                            Opacity = _opacity,
                            OpacityFill = (float)_opacityFill,
                            Color = _color,
                            InteriorColor = _fillColor,
                            BorderWidth = _borderWidth,
                            BorderStyle = _borderStyle,
                            BorderPatternUnscaled = _borderPattern,
                            PageRotation = 0,
                            Angle = 90,
                            Caption = false,
                            Rotation = 0,
                            CaptionRotation = 0
                        };

                        // The hatch pattern is registered in the group form, turned for the page's
                        // rotation, and its resource name is passed to the radius options; with no
                        // hatch name the key is null.
                        options.HatchPatternResourceKey = AddHatchPattern(gfo, formObject.GetPage().Rotate);

                        // A quarter circle from 0 to 90 degrees with its centre at the doubled
                        // rectangle's location and its radius equal to that rectangle's width.
                        options.RadiusInfo = new AnnotationMeasureRadius.RadiusPoints
                        {
                            Angle1 = 0,
                            Angle2 = 90,
                            Center = stretchedBounds2x.Location,
                            Radius = stretchedBounds2x.Width,
                            Point1 = new BBPointF(stretchedBounds2x.Right, stretchedBounds2x.Bottom),
                            Point2 = new BBPointF(stretchedBounds2x.Left, stretchedBounds2x.Top)
                        };
 

                        AnnotationMeasureRadius.InitializeMainForm(gfo, options);

                        // gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            BorderWidth = options.BorderWidth,
                            AlphaFill = options.Opacity,
                            AlphaStroke = options.Opacity,
                            BackgroundColor = options.Color,
                            BlendMode = BlendModeEnum.Normal,
                            BorderColor = options.Color,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.MeasureDiameter:
                    {
                        // Use twice the bounds because the shape is the full diameter
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * 2,
                                             bounds.Height * 2);

                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           bounds);

                        // The diameter shape fills the whole doubled rectangle and also carries
                        // the border effect values, which the radius options do not.
                        var options = new AnnotationMeasureDiameter.MeasureDiameterAppearanceOptions
                        {
                            Opacity = _opacity,
                            Color = _color,
                            InteriorColor = _fillColor,
                            BorderWidth = _borderWidth,
                            BorderStyle = _borderStyle,
                            BorderEffect = _borderEffect,
                            BorderEffectIntensity = _borderEffectIntensity,
                            BorderEffectInverted = _borderEffectInverted,
                            BorderPatternUnscaled = _borderPattern,
                            PageRotation = 0,
                            Rectangle = stretchedBounds2x
                        };
                        
                        options.HatchPatternResourceKey = AddHatchPattern(gfo, formObject.GetPage().Rotate);
 
                        AnnotationMeasureDiameter.InitializeMainForm(gfo, options);

                        // gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            BorderWidth = options.BorderWidth,
                            AlphaFill = options.Opacity,
                            AlphaStroke = options.Opacity,
                            BackgroundColor = options.Color,
                            BlendMode = BlendModeEnum.Normal,
                            BorderColor = options.Color,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.MeasureAngle:
                    {
                        // Angle symbols get twice the square-root term: a border width of 4 gives
                        // 2 + 4 = 6, while the line case above gives 4 for the same width.
                        var scaleFactor = 2.0f + ((float)Math.Sqrt(_borderWidth) * 2); // allows for more room for border stroke radius
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * scaleFactor,
                                             bounds.Height * scaleFactor);

                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           stretchedBounds2x);

                        // Line ends and their scales are cast from nullable fields; the markup
                        // constructor sets them for angle measurements.
                        var options = new AnnotationMeasureAngle.MeasureAngleAppearanceOptions
                        {
                            Opacity = _opacity,
                            Color = _color,
                            InteriorColor = _fillColor,
                            BorderWidth = _borderWidth,
                            BorderStyle = _borderStyle,
                            BorderPatternUnscaled = _borderPattern,
                            PageRotation = 0,
                            StartLine = (LineEndEnum) _startLine,
                            EndLine = (LineEndEnum) _endLine,
                            StartLineScale = (float) _startLineScale,
                            EndLineScale = (float) _endLineScale,
                            Points = new List<PolyPointItem>
                            {
                                new PolyPointItem(stretchedBounds2x.Right, stretchedBounds2x.Top),
                                new PolyPointItem(stretchedBounds2x.Left, (stretchedBounds2x.Bottom + stretchedBounds2x.Top)/2),
                                new PolyPointItem(stretchedBounds2x.Right, stretchedBounds2x.Bottom),
                            }
                        };

                        AnnotationMeasureAngle.InitializeMainForm(gfo, options);

                        // gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            BorderWidth = options.BorderWidth,
                            AlphaFill = options.Opacity,
                            AlphaStroke = options.Opacity,
                            BackgroundColor = options.Color,
                            BlendMode = BlendModeEnum.Normal,
                            BorderColor = options.Color,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.Line:
                    case AnnotationTypeEnu.LineDimension:
                    case AnnotationTypeEnu.LineArrow:
                    case AnnotationTypeEnu.Polyline:
                    case AnnotationTypeEnu.PolylineSketchToScale:
                    case AnnotationTypeEnu.MeasurePerimeter:
                    case AnnotationTypeEnu.MeasureLength:
                    case AnnotationTypeEnu.MeasurePolylength:
                    {
                        var scaleFactor = 2.0f + ((float) Math.Sqrt(_borderWidth)); // allows for more room for border stroke radius
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * scaleFactor,
                                             bounds.Height * scaleFactor);

                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           bounds);

                        // By default the line runs from the rectangle's location to its far
                        // corner; bounds.Y equals the rectangle's Y, because both share one
                        // location.
                        var lineStart = stretchedBounds2x.Location;
                        var lineEnd = new BBPointF(stretchedBounds2x.X + stretchedBounds2x.Width, bounds.Y + stretchedBounds2x.Height);
                        // A dimension line instead runs level along the far edge and is 1.5 times
                        // the rectangle width long, so a width of 20 gives an end point 30 units
                        // from the start.
                        if (_lineType != null && _lineType == AnnotationLine.LineTypeEnum.LineDimension)
                        {
                            //lineStart left
                            lineStart = new BBPointF(stretchedBounds2x.X, stretchedBounds2x.Y + stretchedBounds2x.Height);
                            //lineEnd right side, 1/2 width away
                            lineEnd = new BBPointF(stretchedBounds2x.X + stretchedBounds2x.Width*3/2,
                                stretchedBounds2x.Y + stretchedBounds2x.Height);
                        }
                        // One leader length is used both for the computed line points and for the
                        // dimension options, so the drawn leaders match the point layout.
                        const float leaderLength = 10.0f;
                        var options = new AnnotationLine.LineAppearanceOptions
                        {
                            LineType = _lineType.GetValueOrDefault(),
                            LinePoints = new AnnotationLine.LinePoints(lineStart, lineEnd, _lineType.GetValueOrDefault(), (LineEndEnum)_startLine, (LineEndEnum)_endLine, _borderWidth, leaderLength),
                            Color = _color,
                            Opacity = _opacity,
                            InteriorColor = _fillColor,
                            BorderWidth = _borderWidth,
                            BorderEffect = _borderEffect,
                            BorderEffectIntensity = _borderEffectIntensity,
                            BorderStyle = _borderStyle,
                            BorderPatternUnscaled = _borderPattern,
                            BlendMode = (BlendModeEnum) _blendMode,
                            StartLine = (LineEndEnum) _startLine,
                            EndLine = (LineEndEnum) _endLine,
                            StartLineScale = (float) _startLineScale,
                            EndLineScale = (float) _endLineScale,
                            PageRotation = 0
                        };

                        // Only a custom line style supplies dash data; a missing or non-custom
                        // style leaves the options unchanged.
                        if (!String.IsNullOrEmpty(_lineStyleName))
                        {            
                            var lineStyle = PDFFactory.Worker.GetLineStyle(_lineStyleName);
                            var customLineStyle = lineStyle as LineStyleCustom;
                            
                            if (customLineStyle != null)
                            {
                                options.LineStyleData = customLineStyle.Data;
                            }
                        }

                        if (_lineType != null && _lineType == AnnotationLine.LineTypeEnum.LineDimension)
                        {
                            options.LeaderLength = leaderLength;
                            options.LeaderExtention = 2;
                        }

                        AnnotationLine.InitializeMainForm(gfo, options);

                        // At this point gfo has a BBox based on the markup's bounds.
                        gfo.BBox.Inflate(-4.5f, -4.5f);

                        AnnotationMarkup.PositionGroupFormObject(gfo, 0);

                        var groupOptions = new Annotation.GroupFormObjectApperanceOptions()
                        {
                            BorderWidth = options.BorderWidth,
                            AlphaFill = options.Opacity,
                            AlphaStroke = options.Opacity,
                            BackgroundColor = options.Color,
                            BlendMode = BlendModeEnum.Normal,
                            BorderColor = options.Color,
                            BorderPattern = null
                        };
                        Annotation.FinalizeGroupFormObject(gfo, groupOptions);

                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                    break;
                    case AnnotationTypeEnu.Arc:
                    {
                        // Use twice the bounds because the shape is the right upper corner of the radius
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * 2,
                                             bounds.Height * 2);
                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           stretchedBounds2x);

                        // The arc's rectangle is centred on the doubled rectangle's location and
                        // is twice its size, so the 0 to 90 degree arc ends up inside the doubled
                        // rectangle.
                        var rect = new BBRectangleF(stretchedBounds2x.X - stretchedBounds2x.Width,
                                                    stretchedBounds2x.Y - stretchedBounds2x.Height,
                                                    stretchedBounds2x.Width * 2,
                                                    stretchedBounds2x.Height * 2);

                        var options = new AnnotationArc.ArcAppearanceOptions();
                        InitializeRectBaseAppearanceOptions(options, formObject.GetPage().Rotate, rect, gfo);
                        options.Angle1 = 0;
                        options.Angle2 = 90;

                        AnnotationArc.InitializeMainForm(gfo, options);

                        // gfo has a BBox based on the markup's bounds; keep only its upper right quarter.
                        gfo.BBox = new BBRectangleF(gfo.BBox.X + gfo.BBox.Width/2,
                                                    gfo.BBox.Y + gfo.BBox.Height/2,
                                                    gfo.BBox.Width/2,
                                                    gfo.BBox.Height/2);

                        FinalizeGroupFormObject(gfo, options);
                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                        break;
                    case AnnotationTypeEnu.Circle:
                    case AnnotationTypeEnu.EllipseSketchToScale:
                    {
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width * 2,
                                             bounds.Height * 2);
                        var gfo =
                            Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           stretchedBounds2x);
                        // Circles and ellipse sketches fill the doubled rectangle, taking their
                        // attributes through InitializeRectBaseAppearanceOptions.
                        var options = new AnnotationRectBase.RectBaseAppearanceOptions();
                        InitializeRectBaseAppearanceOptions(options, formObject.GetPage().Rotate, stretchedBounds2x, gfo);
                        AnnotationCircle.InitializeMainForm(gfo, options);

                        FinalizeGroupFormObject(gfo, options);
                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                        break;
                    default:
                    {
                        // Every other type, including clouds and polygons, is drawn as a square
                        // over the doubled rectangle.
                        var stretchedBounds2x =
                            new BBRectangleF(bounds.Location.X,
                                             bounds.Location.Y,
                                             bounds.Width*2,
                                             bounds.Height*2);

                        var gfo = Annotation.GetGroupFormObjects(_blendMode != null && _blendMode != BlendModeEnum.Normal,
                                                                 null,
                                                                 formObject,
                                                                 stretchedBounds2x);
                        var options = new AnnotationRectBase.RectBaseAppearanceOptions();
                        InitializeRectBaseAppearanceOptions(options, formObject.GetPage().Rotate, stretchedBounds2x, gfo);
                        AnnotationSquare.InitializeMainForm(gfo, options);
                        if (options.IsCloudy || options.LineStyleData != null)
                        {
                            // Cloudy Squares need different handling - see bug 1560.
                            gfo.BBox.Inflate(-4.5f, -4.5f);
                        }
                        else
                        {
                            // relevant see: Bug #79632
                            gfo.BBox.Inflate(-_borderWidth/2, -_borderWidth/2);
                        }
                        
                        FinalizeGroupFormObject(gfo, options);
                        DrawGroupFormObject(formObject, pcb, gfo, stretchedBounds);
                    }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a callout and a cloud side by side from a key pair, putting the two keys in
        /// cloud-then-callout order first. It draws nothing unless the pair is exactly one cloud
        /// key and one callout key. The callout goes into the right half of the scaled bounds, in
        /// the middle half of its height, and the cloud into the left half.
        /// </summary>
        private static void DrawCloud9(LegendKey firstKey, LegendKey secondKey, FormObject formObject, PDFContentBuilder pcb, BBRectangleF bounds, float scale, AnnotationMarkup first)
        {
            var cloudKey = firstKey;
            var calloutKey = secondKey;

            if (cloudKey.Type == AnnotationTypeEnu.Cloud9Callout)
            {
                //swap if keys are opposite of the order they're supposed to be drawn in
                var swap = calloutKey;
                calloutKey = cloudKey;
                cloudKey = swap;
            }

            if (cloudKey.Type != AnnotationTypeEnu.Cloud9Cloud || calloutKey.Type != AnnotationTypeEnu.Cloud9Callout)
            {
                //ideally, we'd draw a cloud, then a rectangle - but we cant, as a legend entry, because they'll be keyed as separate entry
                //(type is part of the key string.)
                return;
            }

            // Layout is done in a rectangle three times the bounds; the text box is its quarter
            // starting at the horizontal midpoint and half a height beyond its bottom edge.
            var stretchedBounds3x =
                new BBRectangleF(bounds.Location.X,
                                 bounds.Location.Y,
                                 bounds.Width*3,
                                 bounds.Height*3);
            var stretchedBounds = new BBRectangleF(bounds.Location,
                                        new BBSizeF(bounds.Width*scale, bounds.Height*scale));

            var gfo = Annotation.GetGroupFormObjects(false, null, formObject, bounds);
            
            var textRect = new BBRectangleF(stretchedBounds3x.X + stretchedBounds3x.Width / 2,
                                          stretchedBounds3x.Bottom + stretchedBounds3x.Height / 2,
                                          stretchedBounds3x.Width / 2,
                                          stretchedBounds3x.Height / 2);
            var richText = new PDFRichText(first, "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#ff0000", false, true);
            richText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, (BBColor)calloutKey._textColor);
            richText.SetStyle(PDFRichText.RichTextStyleSetEnu.FontSize, 16.0f);
            richText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
            richText.Body.Margin = 0;
            richText.Add("a");

            var calloutLegs = new CalloutLegs();
            // The leg drops from the centre of the text box's starting edge to the three-times
            // rectangle's mid-height, then runs across to that rectangle's left edge.
            calloutLegs.AddLeg(textRect,
                               new BBPointF(textRect.X + textRect.Width/2,
                                            textRect.Y),
                               new BBPointF(textRect.X + textRect.Width/2,
                                            stretchedBounds3x.Y + stretchedBounds3x.Height/2),
                               new BBPointF(stretchedBounds3x.X,
                                            stretchedBounds3x.Y + stretchedBounds3x.Height/2));
            
            // All callout values come from the callout key, and its line colour, fill opacity,
            // free-text type and line-end values are cast from nullable fields.
            var options = new AnnotationFreeText.FreeTextAppearanceOptions
            {
                PageRotation = 0,
                RichText = richText,
                TextBoxRect = textRect,
                Color = calloutKey._color,
                LineColor = (BBColor) calloutKey._lineColor,
                Opacity = calloutKey._opacity,
                OpacityFill = (float) calloutKey._opacityFill,
                BorderWidth = calloutKey._borderWidth,
                BorderEffect = calloutKey._borderEffect,
                BorderEffectIntensity = calloutKey._borderEffectIntensity,
                BorderEffectInverted = calloutKey._borderEffectInverted,
                BorderStyle = calloutKey._borderStyle,
                BorderPatternUnscaled = calloutKey._borderPattern,
                FreeTextType = (AnnotationFreeText.FreeTextTypeEnu) calloutKey._freeTextType,
                Callout =
                    new AnnotationFreeText.CalloutAppearanceOptions
                    {
                        Legs = calloutLegs
                    },
                LineEnd = (LineEndEnum) calloutKey._endLine,
                LineEndScale = (float) calloutKey._endLineScale,
                LineEndColor = (BBColor) calloutKey._lineEndColor
            };
            AnnotationFreeText.InitializeMainForm(gfo, options);
            
            // At this point gfo has a BBox based on the markup's bounds.
            if (gfo.BBox != options.TextBoxRect)
            {
                gfo.BBox.Inflate(-4.5f, -4.5f);
            }

            AnnotationMarkup.PositionGroupFormObject(gfo, 0);

            var acro = new Annotation.GroupFormObjectApperanceOptions
            {
                AlphaFill = 1,
                AlphaStroke = 1,
                BlendMode = 0,
                BackgroundColor = calloutKey._fillColor,
                BorderColor = calloutKey._color,
                BorderWidth = calloutKey._borderWidth,
                BorderPattern = null,
            };
            Annotation.FinalizeGroupFormObject(gfo, acro);
            DrawGroupFormObject(formObject, pcb, gfo, new BBRectangleF(stretchedBounds.X + stretchedBounds.Width / 2,
                                                                       stretchedBounds.Y + stretchedBounds.Height / 4,
                                                                       stretchedBounds.Width / 2,
                                                                       stretchedBounds.Height / 2));

            

            //now cloud
            gfo = Annotation.GetGroupFormObjects(cloudKey._blendMode != null && cloudKey._blendMode != BlendModeEnum.Normal,
                                                           null,
                                                           formObject,
                                                           stretchedBounds3x);

            var cloudOptions = new AnnotationRectBase.RectBaseAppearanceOptions();
            cloudKey.InitializeRectBaseAppearanceOptions(cloudOptions,
                                                         formObject.GetPage().Rotate,
                                                         new BBRectangleF(stretchedBounds3x.Location, new BBSizeF(stretchedBounds3x.Width/2, stretchedBounds3x.Height)),
                                                         gfo);
            AnnotationSquare.InitializeMainForm(gfo, cloudOptions);
 
            FinalizeGroupFormObject(gfo, cloudOptions);
            DrawGroupFormObject(formObject, pcb, gfo, new BBRectangleF(stretchedBounds.X, stretchedBounds.Y, stretchedBounds.Width/2, stretchedBounds.Height));

        }

        /// <summary>
        /// Registers the group's form stream as a new XObject resource, using the wrapper stream
        /// when there is one, and paints it scaled to fit the symbol bounds with the aspect ratio
        /// kept. A wide box fits the width and is centred in height; a box taller than it is wide
        /// fits the height and is centred in width. For a 20×10 symbol and a 40×10 box the scale is
        /// 0.5 with a vertical offset of (10 − 5) / 2 = 2.5; for a 10×40 box it is 0.25 with a
        /// horizontal offset of (20 − 2.5) / 2 = 8.75.
        /// </summary>
        private static void DrawGroupFormObject(FormObject formObject, PDFContentBuilder pcb, Annotation.GroupFormObject gfo, BBRectangleF symbolBounds)
        {
            var formName = formObject.GenerateUniqueResourceName("XObject", "BBFO");
            var fo = (gfo.Wrapper != null) ? gfo.Wrapper.PDFStream : gfo.Main.PDFStream;
            formObject.AddResource("XObject", formName, fo);

            BBRectangleF xFormBBox = gfo.BBox;
            float scaleX = symbolBounds.Width/xFormBBox.Width;
            float scaleY = symbolBounds.Height/xFormBBox.Height;
            float scale = scaleX;
            float tX = 0;
            // Math.Max keeps the centring offset at zero or above when the scaled box overflows
            // the other axis.
            float tY = Math.Max(0, (symbolBounds.Height - (xFormBBox.Height*scale))/2f);
            if (xFormBBox.Height > xFormBBox.Width)
            {
                scale = scaleY;
                tX = Math.Max(0, (symbolBounds.Width - (xFormBBox.Width * scale))/2f);
                tY = 0;
            }
            // Push and Pop keep the translation and scaling local to this one XObject.
            pcb.Push();
            pcb.TransformMatrix(BBMatrix.Translation(symbolBounds.X + tX, symbolBounds.Y + tY));
            pcb.TransformMatrix(BBMatrix.Scaling(scale, scale));
            pcb.Do(formName);
            pcb.Pop();
        }

        /// <summary>
        /// Positions the group at offset 0 and finishes it with the rectangle options' border, fill
        /// and stroke alpha, interior colour, blend mode, stroke colour and border pattern.
        /// </summary>
        private static void FinalizeGroupFormObject(Annotation.GroupFormObject gfo, AnnotationRectBase.RectBaseAppearanceOptions appearanceOptions)
        {
            AnnotationMarkup.PositionGroupFormObject(gfo, 0);
            var groupFormObjectApperanceOptions = new Annotation.GroupFormObjectApperanceOptions
            {
                BorderWidth = appearanceOptions.BorderWidth,
                AlphaFill = appearanceOptions.OpacityFill,
                AlphaStroke = appearanceOptions.Opacity,
                BackgroundColor = appearanceOptions.InteriorColor,
                BlendMode = appearanceOptions.BlendMode,
                BorderColor = appearanceOptions.Color,
                BorderPattern = appearanceOptions.BorderPattern
            };
            Annotation.FinalizeGroupFormObject(gfo, groupFormObjectApperanceOptions);
        }

        /// <summary>
        /// Copies this key's attributes and the given rectangle into rectangle-based options. Blend
        /// mode and fill opacity are set only when stored, so otherwise the options keep their own
        /// values. The hatch pattern is added to the group form, and custom line style data is
        /// attached when the named style is a custom one.
        /// </summary>
        private void InitializeRectBaseAppearanceOptions(AnnotationRectBase.RectBaseAppearanceOptions options,
                                                         int pageRotation,
                                                         BBRectangleF stretchedBounds,
                                                         Annotation.GroupFormObject gfo)
        {
            options.PageRotation = pageRotation;
            options.Opacity = _opacity;
            options.Color = _color;
            options.InteriorColor = _fillColor;
            options.BorderWidth = _borderWidth;
            options.BorderEffect = _borderEffect;
            options.BorderEffectIntensity = _borderEffectIntensity;
            options.IsBorderEffectInverted = _borderEffectInverted;
            options.BorderStyle = _borderStyle;
            options.BorderPattern = _borderPattern;
            options.Rectangle = stretchedBounds;

            if (_blendMode != null)
            {
                options.BlendMode = (BlendModeEnum) _blendMode;
            }

            if (_opacityFill != null)
            {
                options.OpacityFill = (float) _opacityFill;
            }

            options.HatchPatternResourceKey = AddHatchPattern(gfo, pageRotation);

            if (!String.IsNullOrEmpty(_lineStyleName))
            {            
                var lineStyle = PDFFactory.Worker.GetLineStyle(_lineStyleName);
                var customLineStyle = lineStyle as LineStyleCustom;
                
                if (customLineStyle != null)
                {
                    options.LineStyleData = customLineStyle.Data;
                }
            }
            // Free text keys drawn as rectangles are filled fully opaque in their stroke colour.
            if (_type == AnnotationTypeEnu.FreeText)
            {
                options.OpacityFill = 1;
                options.InteriorColor = options.Color;
            }

        }

        /// <summary>
        /// Builds the named hatch pattern as a tiling pattern resource in the group's main form and
        /// returns its new resource name. It returns null when the key has no hatch name or no
        /// pattern has that name. The hatch colour and hatch scale are cast from nullable fields,
        /// so a key with a hatch name must carry both, as shape keys built from a markup do.
        /// </summary>
        private string AddHatchPattern(Annotation.GroupFormObject gfo, int pageRotation)
        {
            if(!string.IsNullOrEmpty(_hatchName))
            {        
                var hatchPattern = PDFFactory.Worker.GetHatchPattern(_hatchName);
                if (hatchPattern != null)
                {
                    string patternName = gfo.Main.GenerateUniqueResourceName("Pattern", "BBHP");
                    PDFStream patternStream = new PDFStream();
                    gfo.Main.AddResource("Pattern", patternName, patternStream);
                    TilingCellBuilder hatchCB = new TilingCellBuilder(gfo.Main, patternStream);
                    hatchPattern.BuildPattern(hatchCB, (BBColor)_hatchColor, _fillColor, pageRotation, (float) _hatchScale);
                    return patternName;
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the real markup group's appearance streams into the legend form and scales them
        /// so the group's larger side fills the bounds width. A group of 200×100 in a 40×40 box
        /// gives a ratio of 0.2 and offsets of (40 − 40) / 2 = 0 and (40 − 20) / 2 = 10. A nonzero
        /// page rotation turns the group the opposite way about its centre.
        /// </summary>
        private static void AddMarkupRepresentation(FormObject formObject, PDFContentBuilder pcb, BBRectangleF bounds, int pageRotation, AnnotationMarkup markup)
        {
            var group = markup.GetGroup();
            var measureCount = markup as AnnotationMeasureCount;
            // When the legend form lives in another, temporary document, the group is first copied
            // onto that document's first page so the appearance streams can be referenced from it.
            if(formObject.Document != markup.Document && formObject.Document.IsTemp) {
                group = markup.CopyTo(formObject.Document.DocCatalog.Pages[0], BBPointF.Empty);
            }
            // order Annotations in group
            group.Sort((ann1, ann2) =>
            {
                // Annotations are ordered by index; if either item is null the comparer returns
                // -1.
                if (ann1 != null && ann2 != null)
                    return ann1.GetIndex().CompareTo(ann2.GetIndex());
                return -1;
            });

            if (measureCount != null)
            {
                // Count markups keep only the first annotation of the sorted group, and their
                // bounds come from the count points instead of the control points.
                group.RemoveRange(1, group.Count - 1);
            }

            BBRectangleF groupRect = Annotation.FindBoundingBoxControlPoints(group);

            if (measureCount != null)
            {
                groupRect = GraphicUtil.FindBoundingBoxPoints(measureCount.Points);
            }
            float maxDimension = (groupRect.Width > groupRect.Height) ? groupRect.Width : groupRect.Height;
            float scaleRatio = bounds.Width/maxDimension;
            float tX = (bounds.Width - (groupRect.Width*scaleRatio))/2;
            float tY = (bounds.Height - (groupRect.Height*scaleRatio))/2;
            pcb.Push();
            pcb.TransformMatrix(BBMatrix.Translation(bounds.X + tX, bounds.Y + tY));
            pcb.TransformMatrix(BBMatrix.Scaling(scaleRatio, scaleRatio));
            if (pageRotation != 0)
            {
                pcb.TransformMatrix(BBMatrix.Translation(groupRect.Width/2, groupRect.Height/2));
                pcb.TransformMatrix(BBMatrix.Rotation(-pageRotation));
                pcb.TransformMatrix(BBMatrix.Translation(-groupRect.Width/2, -groupRect.Height/2));
            }
            foreach (var annotation in group)
            {
                bool isInheriting;
                AppearanceStream aps = annotation.GetAppearanceStream(out isInheriting);
                FormObject subForm = aps.FormObject;
                // An appearance form already registered in the legend form reuses its existing
                // resource name; otherwise a new "BBLI" name is added, which for count markups
                // points to the form's "StampRes" XObject.
                string xObjectName = formObject.FindResourceName("XObject", subForm.PDFXRefPtr);
                if (xObjectName == null)
                {
                    xObjectName = formObject.GenerateUniqueResourceName("XObject", "BBLI");

                    PDFXRefPtr xRefPtr = subForm.PDFXRefPtr;
                    if (measureCount != null)
                    {
                        xRefPtr = subForm.GetResourcePtr("XObject", "StampRes");
                    }

                    formObject.AddResource("XObject", xObjectName, xRefPtr);
                }
                
                // Find the AA matrix translation and account for it
                var displace = PDFRectangle.TransformRectangle(aps.AAMatrix, subForm.BBox);

                var displaceLocation = displace.Location;
                var boundingBoxPointsLocation = groupRect.Location;

                var location = new BBPointF(displaceLocation.X - boundingBoxPointsLocation.X, displaceLocation.Y - boundingBoxPointsLocation.Y);

                if( measureCount != null)
                {
                    location = BBPointF.Empty;
                }

                pcb.Push();
                pcb.TransformMatrix(BBMatrix.Translation(location.X, location.Y));
                pcb.Do(xObjectName);
                pcb.Pop();
            }
            pcb.Pop();
        }

        public override string ToString()
        {
            return KeyString;
        }

        /// <summary>
        /// Arrays of different lengths are unequal, and arrays of the same length match only when
        /// every pair of entries matches under FloatComparer with the 1000f argument.
        /// </summary>
        private static bool IsEqual(float[] x, float[] y)
        {
            if (x.Length != y.Length)
            {
                return false;
            }

            for (var i = 0; i < x.Length; i++)
            {
                var a = x[i];
                var b = y[i];
                if (!FloatComparer.Equals(a, b, 1000f))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lists the types whose legend symbols are copies of the real markup, and only these keep
        /// the page rotation, turned the opposite way when drawn.
        /// </summary>
        private bool IsMarkupNeedOppositeOfPageRotation()
        {
            switch (_type)
            {
                case AnnotationTypeEnu.FreeText:
                case AnnotationTypeEnu.Typewriter:
                case AnnotationTypeEnu.Stamp:
                case AnnotationTypeEnu.BBImage:
                case AnnotationTypeEnu.SnapShot:
                    return true;

            }
            return false;
        }
    }
}
