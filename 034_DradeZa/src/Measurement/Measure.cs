/*
 * Wraps a PDF measure dictionary, the scale of a measurement, inside a Document. Parse reads the
 * dictionary's keyed entries into number-format chains for X, Y, distance, area, angle, line slope
 * and volume, plus an origin, a Y-to-X factor and a target-unit conversion. Rebuild writes those
 * fields back. The Set methods and the static PopulateMeasure change only the fields, so the
 * dictionary matches them only after Rebuild runs. Conversion methods multiply or divide raw
 * coordinates by the first X or Y conversion. Format methods pass values through the X chain and
 * then the distance, area or volume chain. Static helpers parse typed lengths with foot and inch
 * marks and fractions, and build the ratio text that GetUnit later reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Dependencies;

namespace DradeZa.Measurement
{
    // Neither this class nor Scale is thread safe
    // Be careful about sharing it across threads

    public class Measure : IMeasurementFormatter
    {
        public static bool USE_EMBEDDED_SCALE = true;

        #region Constants

        /// <summary>
        /// Kind of scale taken from the dictionary's Subtype: Parse maps RL to Rectlinear and GEO
        /// to GEO, but Rebuild always writes RL.
        /// </summary>
        public enum MeasureTypeEnu
        {
            Rectlinear = 0,
            GEO = 1,
            None = 2, // compared only (a viewport with no real measure); never read from or written to the file
        }

        private const String KEY_TYPE = "Type";
        private const String KEY_SUBTYPE = "Subtype";

        /// <summary>
        /// Single-letter keys of the measure dictionary; Parse and Rebuild pair each with one
        /// field: R the ratio text, X and Y the axis chains, D distance, A area, T angle, S line
        /// slope, V volume, O the origin.
        /// </summary>
        private const String KEY_R = "R";
        private const String KEY_X = "X";
        private const String KEY_Y = "Y";
        private const String KEY_D = "D";
        private const String KEY_A = "A";
        private const String KEY_T = "T";
        private const String KEY_S = "S";
        private const String KEY_V = "V";
        private const String KEY_O = "O";

        /// <summary>
        /// Holds the Y-to-X factor; Rebuild writes it only when a Y chain exists and the factor is
        /// not 1.
        /// </summary>
        private const String KEY_CYX = "CYX";

        /// <summary>
        /// Written on every Rebuild and read back by Parse with a default of 1 when the entry is
        /// absent.
        /// </summary>
        private const String KEY_TARGETUNITCONV = "TargetUnitConversion";

        private const String MEASURE = "Measure";
        private const String RECTILINEAR = "RL";
        private const String GEO = "GEO";

        public const String COUNT = "Count";

        #endregion Constants

        #region Private Members

        /// <summary>
        /// Document that owns m_oDict; CopyData and EqualsExceptForUnits refuse a measure from a
        /// different Document instance.
        /// </summary>
        private Document m_oDoc;
        /// <summary>
        /// Backing dictionary: Parse reads from it and Rebuild writes into it, so the two must stay
        /// in step over key names.
        /// </summary>
        private PDFDictionary m_oDict;

        /// <summary>
        /// Ratio text such as "1 in = 10 ft" from BuildDisplayRatio, or "in X ..., in Y ..." when
        /// there is a separate vertical scale; GetUnit parses the target unit out of it.
        /// </summary>
        private String m_sDisplayRatio;

        /// <summary>
        /// The first format of the X chain carries the scale factor that ConvertPointToScale
        /// applies; the X chain is also what FormatDistance and FormatArea use to convert raw
        /// values.
        /// </summary>
        private NumberFormatChain m_oXFormat;
        /// <summary>
        /// Null means there is no separate vertical scale, and Y is converted with the X
        /// conversion.
        /// </summary>
        private NumberFormatChain m_oYFormat;
        private NumberFormatChain m_oDistanceFormat;
        private NumberFormatChain m_oAreaFormat;
        private NumberFormatChain m_oAngleFormat;
        private NumberFormatChain m_oLineSlopeFormat;
        private NumberFormatChain m_oVolumeFormat;

        /// <summary>
        /// BBPointF.Empty stands for no origin: Parse sets it when O is absent or malformed, and
        /// Rebuild then removes O.
        /// </summary>
        private BBPointF m_oOrigin;
        /// <summary>
        /// Multiplies the Y conversion in the conversion methods, but only while a Y chain exists;
        /// otherwise it is ignored.
        /// </summary>
        private float m_fYXFactor;
        private float m_fTargetUnitConversion;

        private MeasureTypeEnu m_eMeasureType;

        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Defaults are set before Parse because Parse returns early for a GEO subtype before it
        /// reads CYX and TargetUnitConversion, so those two keep 1 in that case and every format
        /// chain stays null.
        /// </summary>
        internal Measure(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            m_fYXFactor = 1.0f;
            m_fTargetUnitConversion = 1.0f;
            Parse();
        }

        /// <summary>
        /// Starts with an empty dictionary that is registered in the document; every chain is null,
        /// so formats must be filled (e.g. by PopulateMeasure) before Rebuild, which reads the X, D
        /// and A chains without null checks.
        /// </summary>
        public Measure(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            m_oDoc.Add(m_oDict);
            m_eMeasureType = MeasureTypeEnu.Rectlinear;
            m_fYXFactor = 1.0f;
            m_fTargetUnitConversion = 1.0f;
        }

        /// <summary>
        /// Deep-clones the source dictionary into pDoc, which may differ from the source's
        /// document, and parses the copy so that later edits never touch the source's dictionary.
        /// </summary>
        public Measure(Document pDoc, Measure pSourceMeasure)
        {
            m_oDoc = pDoc;
            m_oDict = pSourceMeasure.Dict.CloneFull() as PDFDictionary;
            m_oDoc.Add(m_oDict);
            m_eMeasureType = MeasureTypeEnu.Rectlinear;
            m_fYXFactor = 1.0f;
            m_fTargetUnitConversion = 1.0f;
            Parse();
        }

        /// <summary>
        /// Overwrites this measure's dictionary with a deep copy of the source's and re-parses it;
        /// returns false when the documents differ or when the two dictionaries share a key, so a
        /// dictionary is never cleared before it has been cloned from itself.
        /// </summary>
        public bool CopyData(Document pDoc, Measure pSourceMeasure)
        {
            if  (m_oDoc != pDoc || pSourceMeasure.Dict.Key == this.m_oDict.Key)
                return false;

            // Edit is called on the dictionary before it is cleared and merged, so the document is
            // told of the change before the content is replaced.
            m_oDoc.Edit(m_oDict);
            m_oDict.Clear();
            m_oDict.Merge(pSourceMeasure.Dict.CloneFull() as PDFDictionary, true);

            // Reset to defaults before Parse so that values absent from the new dictionary, or
            // skipped for a GEO subtype, do not carry over from the old content.
            m_eMeasureType = MeasureTypeEnu.Rectlinear;
            m_fYXFactor = 1.0f;
            m_fTargetUnitConversion = 1.0f;
            Parse();

            return true;
        }
        #endregion

        #region Public Properties

        public Document Document
        {
            get { return m_oDoc; }
        }

        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        public MeasureTypeEnu MeasureType
        {
            get { return m_eMeasureType; }
        }

        /// <summary>
        /// Setting this does not touch the dictionary; the text is written as R on the next
        /// Rebuild.
        /// </summary>
        public String DisplayRatio
        {
            get { return m_sDisplayRatio; }
            set { m_sDisplayRatio = value; }
        }

        public NumberFormatChain XFormat
        {
            get { return m_oXFormat; }
        }

        public NumberFormatChain YFormat
        {
            get { return m_oYFormat; }
        }

        public NumberFormatChain DistanceFormat
        {
            get { return m_oDistanceFormat; }
        }

        public NumberFormatChain AreaFormat
        {
            get { return m_oAreaFormat; }
        }

        public NumberFormatChain AngleFormat
        {
            get { return m_oAngleFormat; }
        }

        public NumberFormatChain LineSlopeFormat
        {
            get { return m_oLineSlopeFormat; }
        }
        public NumberFormatChain VolumeFormat
        {
            get { return m_oVolumeFormat; }
        }

        public BBPointF Origin
        {
            get { return m_oOrigin; }
        }

        /// <summary>
        /// Read-only; it changes only through SetYFormat, Parse or LoadFromExisting.
        /// </summary>
        public float YXFactor
        {
            get { return m_fYXFactor; }
        }

        /// <summary>
        /// PopulateMeasure sets this to the first conversion of the target unit; it is always
        /// written on Rebuild.
        /// </summary>
        public float TargetUnitConversion
        {
            get { return m_fTargetUnitConversion; }
            set { m_fTargetUnitConversion = value; }
        }
        
        /// <summary>
        /// True only when a Y chain exists and its first conversion differs from the X chain's
        /// first conversion; m_fYXFactor plays no part here.
        /// </summary>
        public bool IsAsymmetricScale
        {
            get
            {
                // Any exception, for instance from an empty chain or a null X chain, is swallowed,
                // and the property reports false.
                try
                {
                    if (this.YFormat != null &&
                        this.YFormat[0].Conversion != this.XFormat[0].Conversion )
                        return true;
                }
                catch
                {
                }

                return false;
            }
        }
        #endregion

        #region Set Format

        /// <summary>
        /// Leaves the X chain holding exactly one format: a one-format chain is reused in place, a
        /// longer or empty chain is cleared and refilled, and a null chain is created.
        /// </summary>
        public void SetXFormat(float pConversion, String pUnit, bool pFraction, int pPrecision)
        {
            NumberFormat format = null;
            if (this.m_oXFormat != null)
            {
                if (this.m_oXFormat.Count == 1)
                {
                    format = this.m_oXFormat[0];
                }
                else
                {
                    this.m_oXFormat.Clear();
                    format = new NumberFormat(this.m_oDoc);
                    this.m_oXFormat.Add(format);
                }
            }
            else
            {
                this.m_oXFormat = new NumberFormatChain(this.m_oDoc);
                format = new NumberFormat(this.m_oDoc);
                this.m_oXFormat.Add(format);
            }

            // SetDefault runs first so that settings left on a reused format cannot leak into the
            // new one.
            format.SetDefault();
            format.Conversion = pConversion;
            format.Units = pUnit;
            format.DecimalMode = (pFraction ? NumberFormatDecimalModeEnu.Fraction : NumberFormatDecimalModeEnu.Decimal);
            // Fraction mode also turns on TruncateOrReduce; in decimal mode both are off.
            format.TruncateOrReduce = pFraction;
            // Separators come from PDFUtil.NFI rather than from the current culture.
            format.Thousands = PDFUtil.NFI.NumberGroupSeparator;
            format.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
            format.Precision = pPrecision;
        }

        /// <summary>
        /// Same reuse rule as SetXFormat, applied to the Y chain, plus it stores the Y-to-X factor.
        /// </summary>
        public void SetYFormat(float pConversion, float pYXConversion, String pUnit, bool pFraction, int pPrecision)
        {
            NumberFormat format = null;
            if (this.m_oYFormat != null)
            {
                if (this.m_oYFormat.Count == 1)
                {
                    format = this.m_oYFormat[0];
                }
                else
                {
                    this.m_oYFormat.Clear();
                    format = new NumberFormat(this.m_oDoc);
                    this.m_oYFormat.Add(format);
                }
            }
            else
            {
                this.m_oYFormat = new NumberFormatChain(this.m_oDoc);
                format = new NumberFormat(this.m_oDoc);
                this.m_oYFormat.Add(format);
            }

            format.SetDefault();
            format.Conversion = pConversion;
            format.Units = pUnit;
            format.DecimalMode = (pFraction ? NumberFormatDecimalModeEnu.Fraction : NumberFormatDecimalModeEnu.Decimal);
            format.TruncateOrReduce = pFraction;
            format.Thousands = PDFUtil.NFI.NumberGroupSeparator;
            format.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
            format.Precision = pPrecision;

            // Stored here so that the conversion methods multiply it into every Y conversion;
            // Rebuild writes it as CYX only when it is not 1.
            this.m_fYXFactor = pYXConversion;
        }

        /// <summary>
        /// With a null Y chain, Y converts with the X conversion, and Rebuild removes both Y and
        /// CYX; m_fYXFactor itself keeps its value.
        /// </summary>
        public void ClearYFormat()
        {
            m_oYFormat = null;
        }

        /// <summary>
        /// Builds one format per unit part, e.g. feet then inches, into the distance chain. The
        /// chain is cleared only when its length differs from the new count, otherwise each format
        /// is reused in place. Throws ArgumentException when the arrays differ in length or are
        /// empty.
        /// </summary>
        private void SetDistanceFormat(float[] pConversion, String[] pUnit, bool pFraction, int pPrecision)
        {
            int count = pConversion.Length;
            if (count != pUnit.Length || count == 0)
                throw new ArgumentException("Arrays must match and contain at least one value");

            if (this.m_oDistanceFormat != null)
            {
                if (this.m_oDistanceFormat.Count != count)
                    this.m_oDistanceFormat.Clear();
            }
            else
            {
                this.m_oDistanceFormat = new NumberFormatChain(this.m_oDoc);
            }

            for (int i = 0; i < count; i++)
            {
                NumberFormat format = null;
                if (i < this.m_oDistanceFormat.Count)
                {
                    format = this.m_oDistanceFormat[i];
                }
                else
                {
                    format = new NumberFormat(this.m_oDoc);
                    this.m_oDistanceFormat.Add(format);
                }

                format.SetDefault();
                bool noSpacePrefix = false;
                String unit = pUnit[i];
                // Foot and inch marks sit directly against the number, so the units prefix is
                // emptied for them.
                if (unit == "\"" || unit == "'")
                {
                    noSpacePrefix = true;
                    format.UnitsPrefix = "";
                }

                // Every part but the last gets a suffix before the next part: "-" after a foot or
                // inch mark and a space otherwise; for units ' then " the first part ends with
                // "-".
                if (i < count - 1)
                    format.UnitsSuffix = noSpacePrefix ? "-" : " ";

                // As PopulateMeasure fills them, the first conversion is relative to the target
                // unit and each later one is relative to the part before it.
                format.Conversion = pConversion[i];
                format.Units = pUnit[i];

                format.DecimalMode = (pFraction ? NumberFormatDecimalModeEnu.Fraction : NumberFormatDecimalModeEnu.Decimal);
                format.TruncateOrReduce = pFraction;
                format.Thousands = PDFUtil.NFI.NumberGroupSeparator;
                format.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
                format.Precision = pPrecision;
            }
        }

        /// <summary>
        /// Area is always decimal, and unlike the X, Y and distance formats no separators are set,
        /// so they keep their SetDefault values.
        /// </summary>
        public void SetAreaFormat(float pConversion, String pUnit, int pPrecision)
        {
            NumberFormat format = SetSingleNumberFormat(ref m_oAreaFormat);
            format.SetDefault();
            format.Conversion = pConversion;
            format.Units = pUnit;
            format.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
            format.Precision = pPrecision;
        }

        /// <summary>
        /// The unit is the degree sign with an empty prefix, so it is joined to the number.
        /// </summary>
        public void SetAngleFormat(float pConversion, int pPrecision)
        {
            NumberFormat format = SetSingleNumberFormat(ref m_oAngleFormat);
            format.SetDefault();
            format.UnitsPrefix = String.Empty;
            format.Conversion = pConversion;
            format.Units = '°'.ToString();
            format.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
            format.Precision = pPrecision;
        }

        /// <summary>
        /// Same pattern as SetAreaFormat for the volume chain.
        /// </summary>
        public void SetVolumeFormat(float pConversion, String pUnit, int pPrecision)
        {
            NumberFormat format = SetSingleNumberFormat(ref m_oVolumeFormat);
            format.SetDefault();
            format.Conversion = pConversion;
            format.Units = pUnit;
            format.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
            format.Precision = pPrecision;
        }

        /// <summary>
        /// Passed by ref so that a null field in the caller is replaced by the new chain; returns
        /// the chain's only format for the caller to reset and fill.
        /// </summary>
        private NumberFormat SetSingleNumberFormat(ref NumberFormatChain pChain)
        {
            NumberFormat format = null;
            if (pChain != null)
            {
                if (pChain.Count == 1)
                {
                    format = pChain[0];
                }
                else
                {
                    pChain.Clear();
                    format = new NumberFormat(this.m_oDoc);
                    pChain.Add(format);
                }
            }
            else
            {
                pChain = new NumberFormatChain(m_oDoc);
                format = new NumberFormat(this.m_oDoc);
                pChain.Add(format);
            }
            return format;
        }

        /// <summary>
        /// Builds a standalone one-format decimal chain that is not stored in any field, so Rebuild
        /// never writes it.
        /// </summary>
        public NumberFormatChain CreateNumberFormatChain(float pConversion, String pUnit, int pPrecision)
        {
            NumberFormatChain pChain = new NumberFormatChain(this.m_oDoc);
            NumberFormat format = new NumberFormat(this.m_oDoc);
            format.SetDefault();
            format.Conversion = pConversion;
            format.Units = pUnit;
            format.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
            format.Precision = pPrecision;
            pChain.Add(format);
            return pChain;
        }
        #endregion

        #region Convert Points & Units

        /// <summary>
        /// Converts both coordinates through the float overload and replaces the caller's point
        /// with a new BBPointF.
        /// </summary>
        public void ConvertPointToScale(ref BBPointF pPoint)
        {
            Single x = pPoint.X;
            Single y = pPoint.Y;
            this.ConvertPointToScale(ref x, ref y);
            pPoint = new BBPointF(x, y);
        }

        public BBPointF ConvertPointToScale(BBPointF pPoint)
        {
            Single x = pPoint.X;
            Single y = pPoint.Y;
            this.ConvertPointToScale(ref x, ref y);

            return new BBPointF(x, y);
        }

        /// <summary>
        /// X is multiplied by the first X conversion. Y is multiplied by the first Y conversion
        /// times m_fYXFactor when a Y chain exists, else by the X conversion. Example: X conversion
        /// 0.5, Y conversion 2 and factor 1.5 turn (10, 10) into (5, 30). The X chain must hold at
        /// least one format.
        /// </summary>
        public void ConvertPointToScale(ref float pX, ref float pY)
        {
            pX = pX * this.m_oXFormat[0].Conversion;
            if (this.m_oYFormat != null)
            {
                pY = pY * (this.m_oYFormat[0].Conversion * this.m_fYXFactor);
            }
            else
            {
                pY = pY * this.m_oXFormat[0].Conversion;
            }
        }

        /// <summary>
        /// Inverse of ConvertPointToScale, dividing by the same factors; with the numbers above,
        /// (5, 30) goes back to (10, 10). A zero conversion gives infinity or NaN under float
        /// rules.
        /// </summary>
        public void ConvertFromScaled(ref float pX, ref float pY)
        {
            ConvertXFromScaled(ref pX);
            ConvertYFromScaled(ref pY);
        }

        public void ConvertXFromScaled(ref float pX)
        {
            pX = pX / this.m_oXFormat[0].Conversion;
        }

        public void ConvertYFromScaled(ref float pY)
        {
            if (this.m_oYFormat != null)
            {
                pY = pY / (this.m_oYFormat[0].Conversion * this.m_fYXFactor);
            }
            else
            {
                pY = pY / this.m_oXFormat[0].Conversion;
            }
        }

        #endregion

        #region Value Formatting

        /// <summary>
        /// Takes a raw length, converts it through the X chain, then formats it with the distance
        /// chain; FormatDistanceScaled skips the X step for a value already in target units.
        /// </summary>
        public string FormatDistance(float pValue)
        {
            float unscaled = m_oXFormat.Convert(pValue);
            return this.m_oDistanceFormat.Format(unscaled);
        }

        public string FormatDistanceScaled(float pValue)
        {
            return this.m_oDistanceFormat.Format(pValue);
        }

        /// <summary>
        /// PopulateMeasure sets the area conversion to 1 when no area unit is given, so a value
        /// other than 1 marks an area unit of its own.
        /// </summary>
        public bool HasIndependentAreaUnit
        {
            get { return AreaFormat != null && AreaFormat.Count > 0 && AreaFormat[0].Conversion != 1.0f; }
        }

        /// <summary>
        /// The raw area goes through the X chain's squared conversion before the area format.
        /// </summary>
        public string FormatArea(float pValue)
        {
            float unscaled = m_oXFormat.ConvertSquare(pValue);
            return this.m_oAreaFormat.Format(unscaled);
        }

        /// <summary>
        /// The raw length is converted linearly and multiplied by a depth already in target units,
        /// which gives an area.
        /// </summary>
        public string FormatArea(float pValue, float pScaledDepth)
        {
            float unscaled = m_oXFormat.Convert(pValue) * pScaledDepth;
            return this.m_oAreaFormat.Format(unscaled);
        }

        public string FormatAreaScaled(float pValue)
        {
            return this.m_oAreaFormat.Format(pValue);
        }

        public string FormatAreaScaled(float pValue, float pScaledDepth)
        {
            float scaledArea = pValue * pScaledDepth;
            return this.m_oAreaFormat.Format(scaledArea);
        }

        public bool HasAngleFormat
        {
            get { return m_oAngleFormat != null; }
        }

        /// <summary>
        /// Creates the angle format on first use, with conversion 1 and precision 10 raised to
        /// RawDistancePrecision; e.g. 2 gives 100. After that, HasAngleFormat is true and Rebuild
        /// writes T.
        /// </summary>
        public string FormatAngleScaled(float pValue)
        {
            if (m_oAngleFormat == null)
            {
                SetAngleFormat(1, (int)Math.Pow(10, RawDistancePrecision));
            }
            return this.m_oAngleFormat.Format(pValue);
        }

        /// <summary>
        /// Unlike HasIndependentAreaUnit, this reads VolumeFormat[0] without checking Count.
        /// </summary>
        public bool HasIndependentVolumeUnit
        {
            get { return VolumeFormat != null && VolumeFormat[0].Conversion != 1.0f; }
        }

        /// <summary>
        /// The raw area is squared-converted and then multiplied by the scaled depth. Without a
        /// volume format, the X chain formats the result.
        /// </summary>
        public string FormatVolume(float pValue, float pScaledDepth)
        {
            float unscaledVolume = m_oXFormat.ConvertSquare(pValue) * pScaledDepth;
            if (m_oVolumeFormat != null)
                return this.m_oVolumeFormat.Format(unscaledVolume);
            return this.m_oXFormat.Format(unscaledVolume);
        }

        public string FormatVolumeScaled(float pValueScaled, float pScaledDepth)
        {
            float scaledVolume = pValueScaled * pScaledDepth;
            if (m_oVolumeFormat != null)
                return this.m_oVolumeFormat.Format(scaledVolume);
            return this.m_oXFormat.Format(scaledVolume);
        }

        public string FormatVolumeScaled(float pValue)
        { 
            if (m_oVolumeFormat != null)
                return this.m_oVolumeFormat.Format(pValue);
            return this.m_oXFormat.Format(pValue);

        }

        /// <summary>
        /// Plain integer text in the current culture, with no unit.
        /// </summary>
        public string FormatCount(int pValue)
        {
            return pValue.ToString();
        }
        #endregion

        /// <summary>
        /// Copies every field of another measure into fresh chains owned by this document, then
        /// Rebuild writes them into this measure's dictionary. The measure type is not copied. The
        /// source's X, distance and area chains are read without null checks.
        /// </summary>
        public void LoadFromExisting(Measure pMeasure)
        {
            this.m_sDisplayRatio = pMeasure.DisplayRatio;

            this.m_oXFormat = new NumberFormatChain(this.m_oDoc);
            this.m_oXFormat.LoadFromExisting(pMeasure.XFormat);

            if (pMeasure.YFormat != null)
            {
                this.m_oYFormat = new NumberFormatChain(this.m_oDoc);
                this.m_oYFormat.LoadFromExisting(pMeasure.YFormat);
            }
            else
            {
                this.m_oYFormat = null;
            }
            this.m_oDistanceFormat = new NumberFormatChain(this.m_oDoc);
            this.m_oDistanceFormat.LoadFromExisting(pMeasure.DistanceFormat);

            this.m_oAreaFormat = new NumberFormatChain(this.m_oDoc);
            this.m_oAreaFormat.LoadFromExisting(pMeasure.AreaFormat);

            if (pMeasure.AngleFormat != null)
            {
                this.m_oAngleFormat = new NumberFormatChain(this.m_oDoc);
                this.m_oAngleFormat.LoadFromExisting(pMeasure.AngleFormat);
            }
            else
            {
                this.m_oAngleFormat = null;
            }

            if (pMeasure.LineSlopeFormat != null)
            {
                this.m_oLineSlopeFormat = new NumberFormatChain(this.m_oDoc);
                this.m_oLineSlopeFormat.LoadFromExisting(pMeasure.LineSlopeFormat);
            }
            else
            {
                this.m_oLineSlopeFormat = null;
            }
            if (pMeasure.VolumeFormat != null)
            {
                this.m_oVolumeFormat = new NumberFormatChain(this.m_oDoc);
                this.m_oVolumeFormat.LoadFromExisting(pMeasure.VolumeFormat);
            }
            else
            {
                this.m_oVolumeFormat = null;
            }

            this.m_oOrigin = pMeasure.Origin;
            this.m_fYXFactor = pMeasure.YXFactor;
            this.m_fTargetUnitConversion = pMeasure.TargetUnitConversion;
            Rebuild();
        }

        /// <summary>
        /// Reads the dictionary into the fields. A missing Subtype means Rectlinear. An
        /// unrecognised Subtype keeps the current type and is still parsed as rectilinear.
        /// </summary>
        private void Parse()
        {
            PDFName subtype = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_SUBTYPE]) as PDFName;
            if (subtype != null)
            {
                switch (subtype.Value)
                {
                    case RECTILINEAR:
                        this.m_eMeasureType = MeasureTypeEnu.Rectlinear;
                        break;
                    case GEO:
                        this.m_eMeasureType = MeasureTypeEnu.GEO;
                        // GEO returns here, leaving the chains, ratio, origin and factors with
                        // whatever values they held before.
                        return;
                    default:
                        break;
                }
            }
            else
            {
                this.m_eMeasureType = MeasureTypeEnu.Rectlinear;
            }


            // X, D and A always get a chain built from their node; Y, T, S and V get null when
            // their key is absent, which the rest of the class treats as no such format.
            PDFString ratioNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_R]) as PDFString;

            this.m_sDisplayRatio = new PDFTextString(ratioNode).Value;

            PDFArray xNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_X]) as PDFArray;

            m_oXFormat = new NumberFormatChain(m_oDoc, xNode);

            PDFArray yNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_Y]) as PDFArray;
            if (yNode != null)
                m_oYFormat = new NumberFormatChain(m_oDoc, yNode);
            else
                m_oYFormat = null;

            PDFArray dNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_D]) as PDFArray;
            m_oDistanceFormat = new NumberFormatChain(m_oDoc, dNode);

            PDFArray aNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_A]) as PDFArray;
            m_oAreaFormat = new NumberFormatChain(m_oDoc, aNode);

            PDFArray tNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_T]) as PDFArray;
            if (tNode != null)
                m_oAngleFormat = new NumberFormatChain(m_oDoc, tNode);
            else
                m_oAngleFormat = null;

            PDFArray sNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_S]) as PDFArray;
            if (sNode != null)
                m_oLineSlopeFormat = new NumberFormatChain(m_oDoc, sNode);
            else
                m_oLineSlopeFormat = null;

            PDFArray vNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_V]) as PDFArray;
            if (vNode != null)
                m_oVolumeFormat = new NumberFormatChain(m_oDoc, vNode);
            else
                m_oVolumeFormat = null;

            PDFArray oNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_O]) as PDFArray;
            // The origin is read only from an array of exactly two entries, and each entry must
            // resolve to a PDFNumber.
            if (oNode != null && oNode.Length == 2)
            {
                Single x = (this.m_oDoc.GetXRefItem(oNode[0]) as PDFNumber).ValueFloat;
                Single y = (this.m_oDoc.GetXRefItem(oNode[1]) as PDFNumber).ValueFloat;
                this.m_oOrigin = new BBPointF(x, y);
            }
            else
            {
                this.m_oOrigin = BBPointF.Empty;
            }

            PDFNumber yxFactorNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_CYX]) as PDFNumber;
            // A missing CYX means a factor of 1, the same value Rebuild leaves out.
            this.m_fYXFactor = (yxFactorNode != null ? yxFactorNode.ValueFloat : 1f);

            PDFNumber targetUnitConversionNode = this.m_oDoc.GetXRefItem(this.m_oDict[KEY_TARGETUNITCONV]) as PDFNumber;
            this.m_fTargetUnitConversion = (targetUnitConversionNode != null ? targetUnitConversionNode.ValueFloat : 1f);
        }

        /// <summary>
        /// Writes every field back into the dictionary. For an indirect dictionary the document is
        /// told through Edit first. Optional formats that are null have their keys removed, so the
        /// dictionary never keeps stale entries.
        /// </summary>
        public void Rebuild()
        {
            if (this.m_oDict.PDFXRefPtr != null)
                this.m_oDoc.Edit(this.m_oDict.PDFXRefPtr);

            this.m_oDict[KEY_TYPE] = new PDFName(MEASURE, false);
            // Always RL, even for a measure parsed as GEO.
            this.m_oDict[KEY_SUBTYPE] = new PDFName(RECTILINEAR, false);
            this.m_oDict[KEY_R] = new PDFTextString(this.m_sDisplayRatio).Encode();
            this.m_oDict[KEY_X] = this.m_oXFormat.Rebuild();
            if (this.m_oYFormat != null)
                this.m_oDict[KEY_Y] = this.m_oYFormat.Rebuild();
            else
                this.m_oDict.Remove(KEY_Y);

            this.m_oDict[KEY_D] = this.m_oDistanceFormat.Rebuild();
            this.m_oDict[KEY_A] = this.m_oAreaFormat.Rebuild();

            if (this.m_oAngleFormat != null)
                this.m_oDict[KEY_T] = this.m_oAngleFormat.Rebuild();
            else
                this.m_oDict.Remove(KEY_T);

            if (this.m_oLineSlopeFormat != null)
                this.m_oDict[KEY_S] = this.m_oLineSlopeFormat.Rebuild();
            else
                this.m_oDict.Remove(KEY_S);

            if (this.m_oVolumeFormat != null)
                this.m_oDict[KEY_V] = this.m_oVolumeFormat.Rebuild();
            else
                this.m_oDict.Remove(KEY_V);

            // An origin equal to BBPointF.Empty cannot be stored; it removes O instead.
            if (this.m_oOrigin != BBPointF.Empty)
            {
                PDFArray oNode = new PDFArray();
                oNode.Add(this.m_oOrigin.X);
                oNode.Add(this.m_oOrigin.Y);

                this.m_oDict[KEY_O] = oNode;
            }
            else
            {
                this.m_oDict.Remove(KEY_O);
            }

            // CYX is kept only when it has an effect: a Y chain exists and BBMath.Compare finds
            // the factor different from 1.
            if (this.m_oYFormat != null && BBMath.Compare(1f, this.m_fYXFactor) != 0)
                this.m_oDict[KEY_CYX] = new PDFNumberFloat(this.m_fYXFactor);
            else
                this.m_oDict.Remove(KEY_CYX);

            this.m_oDict[KEY_TARGETUNITCONV] = PDFNumber.Create(this.m_fTargetUnitConversion);
        }

        /// <summary>
        /// Parses a typed length into a number, adding up whitespace-separated parts. A part may be
        /// a fraction, and a trailing inch mark divides by 12 when scaleValue is true. A foot mark
        /// is only stripped. Example: "5' 6\"" gives 5 + 6/12 = 5.5, "3/4" gives 0.75, and "1/2\""
        /// gives 0.5/12. An empty string returns false.
        /// </summary>
        public static bool TryParseNumber(string value, out float pResult, bool scaleValue = true)
        {
            pResult = 0;
            if (value == "")
                return false;

            try
            {
                value = NumberUtil.TrimNumericString(value);

                // Remove whitespace, but AFTER we've localized
                string[] splits = NumberUtil.LocalizeNumericString(value).Split(new char[] { ' ', '\t' });

                // Feet to inches conversion is 12.0
                float precisionConv = scaleValue ? 12.0f : 1.0f;

                foreach (string split in splits)
                {
                    string[] subSplits = split.Split('/');
                    // The number of slash-separated pieces picks the case: one is a whole number,
                    // two is a numerator over a denominator.
                    switch (subSplits.Length)
                    {
                        case 1:
                            // The foot mark is trimmed before the inch check, so a plain or
                            // foot-marked value counts in the base unit.
                            subSplits[0] = subSplits[0].TrimEnd('\'');
                            if (subSplits[0].EndsWith("\""))
                            {
                                subSplits[0] = subSplits[0].TrimEnd('\"');
                                pResult += float.Parse(subSplits[0]) / precisionConv;
                            }
                            else
                            {
                                pResult += float.Parse(subSplits[0]);
                            }
                            break;
                        case 2:
                            subSplits[1] = subSplits[1].TrimEnd('\'');
                            if (subSplits[1].EndsWith("\""))
                            {
                                subSplits[1] = subSplits[1].TrimEnd('\"');
                                pResult += float.Parse(subSplits[0]) / float.Parse(subSplits[1]) / precisionConv;
                            }
                            else
                            {
                                pResult += float.Parse(subSplits[0]) / float.Parse(subSplits[1]);
                            }
                            break;
                        default:
                            // A part with two or more slashes returns false, and pResult keeps the
                            // sum of the parts read before it.
                            return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                // Any parse failure is reported with the input text and turns into false instead
                // of an exception.
                PDFUtil.Report.Err(e, "Tried to Parse: " + (value ?? ""));
                return false;
            }
        }

        /// <summary>
        /// Returns a scale for the annotation in a dictionary newly added to the annotation's
        /// document. That scale is a copy of the markup's own measure, else the one from the
        /// OnMeasurementMigration handler. With neither, it is a 1:1 scale in the default base
        /// unit, populated and rebuilt here.
        /// </summary>
        public static Measure MigrateMeasurement(Annotation pAnnot)
        {
            UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Measurement, "MigrateMeasurement");

            Measure measure = (pAnnot as AnnotationMarkup)?.GetAnnotationMeasure();

            if (measure == null)
            {
                measure = OnMeasurementMigration?.Invoke(pAnnot);
            }

            if (measure == null)
            {
                measure = new Measure(pAnnot.Document);
                PopulateMeasure(measure, new MeasureDefinition(MeasureUnitHelper.DefaultBaseUnit, MeasureUnitHelper.DefaultBaseUnit, "1", "1", MeasureUnitHelper.DefaultPrecisionDecimal));
                measure.Rebuild();
            }
            else
            {
                measure = new Measure(pAnnot.Document, measure);
            }

            return measure;
        }

        internal static float RemeasureLengthMeasurement(Measure pMeasure, string pNewMeasurement)
        {
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave a null delegate to invoke.
            LengthRemeasureHandler handler = OnLengthRemeasure;
            if (handler != null)
            {
                return handler(pMeasure, pNewMeasurement);
            }
            return MeasureParser.RemeasureLength(pMeasure, pNewMeasurement);
        }

        #region Object identification

        /// <summary>
        /// Compares if the current instances pointer is the same as the incoming file.  This is a UNIQUE pointer per object
        /// NOTE: This does not mean it is semantically the same as it can be copied around.
        /// </summary>
        /// <param name="pMeasure"></param>
        /// <returns></returns>
        public bool ComparePointer(Measure pMeasure)
        {
            // Only an indirect dictionary has a pointer to compare; a direct dictionary gives
            // false, even against itself.
            if (this.m_oDict.PDFXRefPtr != null)
            {
                return this.m_oDict.PDFXRefPtr.Equals(pMeasure.Dict.PDFXRefPtr);
            }
            return false;
        }

        /// <summary>
        /// Two null target units are not counted as equal.
        /// </summary>
        public bool CompareTargetUnits(Measure pMeasure)
        {
            String t = this.TargetDisplayUnit;
            String tp = pMeasure.TargetDisplayUnit;
            if (t == tp && t != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both dictionaries must have a root cross-reference pointer before their keys are
        /// compared; otherwise the result is false.
        /// </summary>
        public bool ComparePDFObject(Measure pOtherMeasure)
        {
            if (pOtherMeasure?.Dict?.PDFXRefPtrRoot == null)
                return false;

            if (this.Dict?.PDFXRefPtrRoot == null)
                return false;

            return this.Dict.Key == pOtherMeasure.Dict.Key;
        }

        public bool HasSeparateVerticalScale
        {
            get { return this.m_oYFormat != null; }
        }


        #endregion

        #region Ratio Handling

        /// <summary>
        /// With a separate vertical scale the ratio reads "in X a, in Y b", so it is split on
        /// commas and part 0 or 1 is parsed. Example: "in X 1 in = 10 ft, in Y 1 in = 5 m" gives
        /// "ft" for horizontal and "m" for vertical.
        /// </summary>
        public String GetTargetDisplayUnit(bool horz)
        {
            if (!HasSeparateVerticalScale)
                return TargetDisplayUnit;

            String[] sSplit = m_sDisplayRatio.Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (horz)
                return GetUnit(sSplit[0]);
            
            return GetUnit(sSplit[1]);
        }

        /// <summary>
        /// Pulls the target unit out of ratio text. With one "=", it returns what follows the first
        /// space of the right-hand side, so "1 in = 10 ft" gives "ft"; a right side with no space
        /// gives null.
        /// </summary>
        private String GetUnit(String strRatio)
        {
            if (strRatio == null)
                return null;
            String[] split = strRatio.Split(new Char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
            if (split.Length == 2)
            {
                String targetUnit = split[1];
                targetUnit = targetUnit.Trim();
                int spaceIndex = targetUnit.IndexOf(' ', 0);
                if (spaceIndex > 0)
                {
                    return targetUnit.Substring(spaceIndex + 1);
                }

            }
            else if (split.Length > 2)
            {
                String targetUnit = split[1].Trim();
                // With no space, second is -1, so the search starts at 0 and the unit runs from
                // the start of the piece to the first delimiter.
                int second = targetUnit.IndexOf(' ');
                int end = targetUnit.Length;
                int end2 = targetUnit.IndexOf(' ', second + 1);
                if (end2 > second)
                    end = end2;

                end2 = targetUnit.IndexOf(',', second + 1);
                if (end2 > second)
                    end = Math.Min(end, end2);

                end2 = targetUnit.IndexOf(':', second + 1);
                if (end2 > second)
                    end = Math.Min(end, end2);

                return targetUnit.Substring(second + 1, end - second - 1);
            }
            return null;
        }

        /// <summary>
        /// Only the first distance part's unit is used; foot and inch marks are turned into text
        /// labels, and any other unit is returned as stored.
        /// </summary>
        public string GetCulturallyInvariantDistanceUnit()
        {
            if (DistanceFormat == null || DistanceFormat.Count == 0)
                return string.Empty;

            string distanceUnit = DistanceFormat[0].Units;

            if (distanceUnit.Equals("'"))
                return "ft' in\"";
            if (distanceUnit.Equals("\""))
                return "in\"";
            return distanceUnit;
        }


        /// <summary>
        /// For a combined X/Y ratio, GetUnit's several-"=" branch makes this the X unit.
        /// </summary>
        public String TargetDisplayUnit
        {
            get { return GetUnit(m_sDisplayRatio); }
        }

        /// <summary>
        /// Reads the area chain without a null check; the volume counterpart below tolerates a null
        /// chain and returns an empty string.
        /// </summary>
        public String AreaMeasureUnit
        {
            get
            {
                if (this.m_oAreaFormat.Count > 0)
                {
                    return m_oAreaFormat[0].Units;
                }
                return String.Empty;
            }
        }

        public String VolumeMeasureUnit
        {
            get
            {
                if (this.m_oVolumeFormat?.Count > 0)
                {
                    return m_oVolumeFormat[0].Units;
                }
                return String.Empty;
            }
        }

        #endregion

        #region Precision

        public int RawDistancePrecision
        {
            get { return GetRawPrecision(m_oDistanceFormat); }
        }

        public int RawAreaPrecision
        {
            get { return GetRawPrecision(m_oAreaFormat); }
        }

        public int RawVolumePrecision
        {
            get { return m_oVolumeFormat == null ? 0 : GetRawPrecision(m_oVolumeFormat); }
        }

        public int RawAnglePrecision
        {
            get { return m_oAngleFormat == null ? 0 : GetRawPrecision(m_oAngleFormat); }
        }

        public int RawScalePrecision
        {
            get { return XFormat == null ? 0 : GetRawPrecision(XFormat); }
        }

        /// <summary>
        /// Turns a stored precision into a digit count, using the chain's last format. A multiple
        /// of 10 counts its powers of ten, so 100 gives 2, and 0 gives 0. Otherwise it is read as a
        /// fraction denominator, giving the power of two, so 16 gives 4. A chain of more than one
        /// part adds 2 to that fraction count, so 16 in a feet-inch chain gives 6. Unlisted
        /// denominators count as 2 plus the adjustment.
        /// </summary>
        private int GetRawPrecision(NumberFormatChain pFormat)
        {
            int precisionAdjust = (pFormat.Count > 1) ? 2 : 0; // fractional precision uses an extra 2 digits
            int precision = pFormat[pFormat.Count - 1].Precision;
            if ((precision % 10) == 0)
            {
                int rank = 0;
                while (precision > 1)
                {
                    precision /= 10;
                    rank++;
                }
                return rank;
            }
            else 
            {
                switch (precision)
                {
                    case 1:
                        return 0 + precisionAdjust;
                    case 2:
                        return 1 + precisionAdjust;
                    case 4:
                        return 2 + precisionAdjust;
                    case 8:
                        return 3 + precisionAdjust;
                    case 16:
                        return 4 + precisionAdjust;
                    case 32:
                        return 5 + precisionAdjust;
                    default:
                        return 2 + precisionAdjust;
                }
            }
        }
        #endregion

        #region CSV & DXF Support

        /// <summary>
        /// Fills a measure from scale definitions without calling Rebuild, so callers must rebuild
        /// to store the result. A lone Y definition is used as X. Returns false when no definition
        /// is given or a scale string does not parse.
        /// </summary>
        public static bool PopulateMeasure(Measure pMeasure, MeasureDefinition pMeasureDefX, MeasureDefinition pMeasureDefY = null, MeasureUnit pDistanceUnit = null, MeasureUnit pAreaUnit = null, MeasureUnit pVolumeUnit = null)
        {
            if (pMeasureDefX == null && pMeasureDefY != null)
            {
                pMeasureDefX = pMeasureDefY;
                pMeasureDefY = null;
            }

            if (pMeasureDefX == null)
                return false;

            float baseScale;
            if (!TryParseNumber(pMeasureDefX.BaseScale, out baseScale))
                return false;
            float targetScale;
            if (!TryParseNumber(pMeasureDefX.TargetScale, out targetScale))
                return false;

            // The scale factor is the base unit's first conversion times target scale over base
            // scale; e.g. a conversion of 2 with base "1" and target "10" gives 20.
            float conversion = pMeasureDefX.BaseUnit.FirstMeasureUnit.Conversion * (targetScale / baseScale);

            pMeasure.TargetUnitConversion = pMeasureDefX.TargetUnit.FirstMeasureUnit.Conversion;

            pMeasure.SetXFormat(conversion, pMeasureDefX.TargetUnit.FirstMeasureUnit.Unit, pMeasureDefX.TargetUnit.LastMeasureUnit.Fraction, pMeasureDefX.Precision.Precision);

            // An explicit distance unit overrides the target unit for the distance chain only; the
            // X format always uses the target unit.
            MeasureUnit distanceUnitToUse = pDistanceUnit ?? pMeasureDefX.TargetUnit;

            var distanceConv = new float[distanceUnitToUse.Count];
            var distanceUnits = new string[distanceUnitToUse.Count];

            for (int i = 0; i < distanceUnitToUse.Count; i++)
            {
                // The first item in the chain has the conversion to the raw pts unit value, so we convert it so the conversion
                // is specific to the target unit
                if (i == 0)
                {
                    // Example: with a target first conversion of 2 and distance units of
                    // conversion 4 and 8, the chain conversions become 2 and 2.
                    distanceConv[i] = distanceUnitToUse[i].Conversion / pMeasureDefX.TargetUnit.FirstMeasureUnit.Conversion;
                }
                else
                {
                    // The rest of the chain should simply have their conversions based on the previous measure unit item's conversion
                    var prevItem = distanceUnitToUse[i - 1];
                    var currItem = distanceUnitToUse[i];

                    distanceConv[i] = currItem.Conversion / prevItem.Conversion;
                }

                distanceUnits[i] = distanceUnitToUse[i].Unit;
            }

            if (pMeasureDefY != null)
            {
                // A failing Y scale returns false after the X format and target conversion have
                // already been applied to the measure.
                if (!TryParseNumber(pMeasureDefY.BaseScale, out baseScale))
                    return false;
                if (!TryParseNumber(pMeasureDefY.TargetScale, out targetScale))
                    return false;

                float l = pMeasureDefY.BaseUnit.FirstMeasureUnit.Conversion * (targetScale / baseScale);
                // The Y-to-X factor is the X target conversion over the Y target conversion; e.g.
                // 12 and 1 give 12.
                float yxConversion = (1.0f / pMeasureDefY.TargetUnit.FirstMeasureUnit.Conversion) * pMeasureDefX.TargetUnit.FirstMeasureUnit.Conversion;
                pMeasure.SetYFormat(l, yxConversion, pMeasureDefY.TargetUnit.FirstMeasureUnit.Unit, pMeasureDefY.TargetUnit.LastMeasureUnit.Fraction, pMeasureDefY.Precision.Precision);
            }
            else
            {
                pMeasure.ClearYFormat();
            }

            // When the distance unit and the target unit differ in fraction mode, the precision is
            // converted to match the distance chain's mode.
            int precision = pMeasureDefX.Precision.Precision;

            // Can handle either fraction or decimal unit being present
            if (distanceUnitToUse.LastMeasureUnit.Fraction && !pMeasureDefX.TargetUnit.LastMeasureUnit.Fraction)
            {
                precision = MeasureUnitHelper.ConvertPrecisionToFractional(precision);
            }
            else if (!distanceUnitToUse.LastMeasureUnit.Fraction && pMeasureDefX.TargetUnit.LastMeasureUnit.Fraction)
            {
                precision = MeasureUnitHelper.ConvertPrecisionToDecimal(precision, false);
            }

            pMeasure.SetDistanceFormat(distanceConv, distanceUnits, distanceUnitToUse.LastMeasureUnit.Fraction, precision);

            // Without an area unit, areas use the target unit's square unit at conversion 1.
            // Otherwise the ratio of the area unit to the target unit is squared, so a ratio of 3
            // gives 9.
            if (pAreaUnit == null)
                pMeasure.SetAreaFormat(1.0f, pMeasureDefX.TargetUnit.FirstMeasureUnit.UnitArea, pMeasureDefX.Precision.PrecisionDecimalAlternate);
            else
                pMeasure.SetAreaFormat(
                    (float)Math.Pow(((pAreaUnit.FirstMeasureUnit.Conversion) / (pMeasureDefX.TargetUnit.FirstMeasureUnit.Conversion)), 2),
                    pAreaUnit.FirstMeasureUnit.Unit, pMeasureDefX.Precision.PrecisionDecimalAlternate);

            // The angle format is always replaced, with conversion 1 and the alternate decimal
            // precision.
            pMeasure.SetAngleFormat(1.0f, pMeasureDefX.Precision.PrecisionDecimalAlternate);

            // The same rule for volume, but cubed, so a ratio of 3 gives 27.
            if (pVolumeUnit == null)
                pMeasure.SetVolumeFormat(1.0f, pMeasureDefX.TargetUnit.FirstMeasureUnit.UnitVolume, pMeasureDefX.Precision.PrecisionDecimalAlternate);
            else
                pMeasure.SetVolumeFormat(
                    (float)Math.Pow(((pVolumeUnit.FirstMeasureUnit.Conversion) / (pMeasureDefX.TargetUnit.FirstMeasureUnit.Conversion)), 3),
                    pVolumeUnit.FirstMeasureUnit.Unit, pMeasureDefX.Precision.PrecisionDecimalAlternate);

            // Determine the ratio (used by exports lists and other things identifying the scale)
            pMeasure.DisplayRatio = BuildDisplayRatio(pMeasureDefX.BaseUnit, pMeasureDefX.TargetUnit, pMeasureDefX.BaseScale, pMeasureDefX.TargetScale);

            if (pMeasureDefY != null)
            {
                // This combined form is the one GetTargetDisplayUnit splits on the comma and
                // GetUnit parses in its several-"=" branch.
                pMeasure.DisplayRatio = $"in X {pMeasure.DisplayRatio}, in Y {BuildDisplayRatio(pMeasureDefY.BaseUnit, pMeasureDefY.TargetUnit, pMeasureDefY.BaseScale, pMeasureDefY.TargetScale)}";
            }

            return true;
        }

        /// <summary>
        /// Produces "&lt;base scale&gt; &lt;base unit&gt; = &lt;target scale&gt; &lt;target
        /// unit&gt;", with unit text from MeasureUnit.ToString; GetUnit relies on the single spaces
        /// around "=" and after the target scale.
        /// </summary>
        public static string BuildDisplayRatio(MeasureUnit pBaseUnit, MeasureUnit pTargetUnit, string pBaseScale, string pTargetScale)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(pBaseScale);
            builder.Append(' ');
            builder.Append(pBaseUnit.ToString());
            builder.Append(" = ");
            builder.Append(pTargetScale);
            builder.Append(' ');
            builder.Append(pTargetUnit.ToString());

            return builder.ToString();
        }

        /// <summary>
        /// NaN and infinity return 0, because casting them to decimal throws OverflowException.
        /// Math.Round on decimal rounds midpoints to even by default, so 2.5 at precision 0 gives
        /// 2.
        /// </summary>
        public static decimal Round(float scaledValue, int precision)
        {
            if (Single.IsNaN(scaledValue) || Single.IsInfinity(scaledValue))
                return 0;
            return Math.Round((decimal)scaledValue, precision);
        }

        /// <summary>
        /// Compares document, ratio text, the X, Y, distance, angle and line-slope chains format by
        /// format, origin, factors and type. Area and volume chains are not compared. The X chains
        /// of both measures are read without null checks.
        /// </summary>
        public bool EqualsExceptForUnits(Measure otherMeasure)
        {
            if (otherMeasure == null)
                return false;

            if (m_oDoc != otherMeasure.m_oDoc)
                return false;

            if (!String.Equals(m_sDisplayRatio, otherMeasure.m_sDisplayRatio))
                return false;

            if (this.m_oXFormat.Count != otherMeasure.m_oXFormat.Count)
                return false;

            for (int i = 0; i < this.m_oXFormat.Count; i++)
            {
                if (!this.m_oXFormat[i].Dict.CompareData(otherMeasure.m_oXFormat[i].Dict))
                    return false;
            }

            // Nullable counts make two null chains equal and a null chain unequal to any existing
            // one, so the loop below runs only when both exist with the same length.
            if (this.m_oYFormat?.Count != otherMeasure.m_oYFormat?.Count)
                return false;

            if (this.m_oYFormat != null)
            {
                for (int i = 0; i < this.m_oYFormat.Count; i++)
                {
                    if (!this.m_oYFormat[i].Dict.CompareData(otherMeasure.m_oYFormat[i].Dict))
                        return false;
                }
            }

            if (this.m_oDistanceFormat?.Count != otherMeasure.m_oDistanceFormat?.Count)
                return false;

            if (this.m_oDistanceFormat != null)
            {
                for (int i = 0; i < this.m_oDistanceFormat.Count; i++)
                {
                    if (!this.m_oDistanceFormat[i].Dict.CompareData(otherMeasure.m_oDistanceFormat[i].Dict))
                        return false;
                }
            }

            if (this.m_oAngleFormat?.Count != otherMeasure.m_oAngleFormat?.Count)
                return false;

            if (this.m_oAngleFormat != null)
            {
                for (int i = 0; i < this.m_oAngleFormat.Count; i++)
                {
                    if (!this.m_oAngleFormat[i].Dict.CompareData(otherMeasure.m_oAngleFormat[i].Dict))
                        return false;
                }
            }

            if (this.m_oLineSlopeFormat?.Count != otherMeasure.m_oLineSlopeFormat?.Count)
                return false;

            if (this.m_oLineSlopeFormat != null)
            {
                for (int i = 0; i < this.m_oLineSlopeFormat.Count; i++)
                {
                    if (!this.m_oLineSlopeFormat[i].Dict.CompareData(otherMeasure.m_oLineSlopeFormat[i].Dict))
                        return false;
                }
            }

            if (this.m_oOrigin != otherMeasure.m_oOrigin)
                return false;

            if (!BBMath.Equals(this.m_fYXFactor, otherMeasure.m_fYXFactor))
                return false;

            if (!BBMath.Equals(this.m_fTargetUnitConversion, otherMeasure.m_fTargetUnitConversion))
                return false;

            if (this.m_eMeasureType != otherMeasure.m_eMeasureType)
                return false;

            return true;
        }

        #endregion

        public delegate Measure MeasurementMigrationHandler(Annotation pAnnot);

        /// <summary>
        /// Builds the scale of an annotation that carries none of its own when MigrateMeasurement
        /// is asked for it; without a handler (or when it returns null) the 1:1 scale in the
        /// default unit is used.
        /// </summary>
        public static event MeasurementMigrationHandler OnMeasurementMigration;

        public delegate float LengthRemeasureHandler(Measure pMeasure, string pNewMeasurement);

        /// <summary>
        /// Reads a length typed over a measurement's label in place of MeasureParser.RemeasureLength
        /// when a handler is set.
        /// </summary>
        public static event LengthRemeasureHandler OnLengthRemeasure;

        /// <summary>
        /// Drops the area unit of its own: areas are shown in the target unit squared with
        /// conversion 1, as PopulateMeasure sets them for a scale without an area unit. The
        /// precision is kept; a target unit that is not one of the known target units leaves the
        /// format as it is.
        /// </summary>
        public void ClearAreaFormat()
        {
            // The matching is done on the unit parsed from the display ratio, so a combined X/Y
            // ratio matches the X unit.
            MeasureUnit targetUnit = MeasureUnitHelper.FindMatchingUnit(TargetDisplayUnit, MeasureUnitHelper.TargetMeasureUnits);
            if (targetUnit == null || m_oAreaFormat == null || m_oAreaFormat.Count == 0)
                return;

            SetAreaFormat(1.0f, targetUnit.FirstMeasureUnit.UnitArea, m_oAreaFormat[m_oAreaFormat.Count - 1].Precision);
            // Unlike SetAreaFormat, this stores the change in the dictionary at once through
            // Rebuild.
            Rebuild();
        }

        /// <summary>
        /// Drops the volume unit of its own: volumes are shown in the target unit cubed with
        /// conversion 1, as PopulateMeasure sets them for a scale without a volume unit. The
        /// precision is kept; a target unit that is not one of the known target units leaves the
        /// format as it is.
        /// </summary>
        public void ClearVolumeFormat()
        {
            MeasureUnit targetUnit = MeasureUnitHelper.FindMatchingUnit(TargetDisplayUnit, MeasureUnitHelper.TargetMeasureUnits);
            if (targetUnit == null || m_oVolumeFormat == null || m_oVolumeFormat.Count == 0)
                return;

            // The precision is read from the last volume format before SetVolumeFormat resets the
            // chain to a single format.
            SetVolumeFormat(1.0f, targetUnit.FirstMeasureUnit.UnitVolume, m_oVolumeFormat[m_oVolumeFormat.Count - 1].Precision);
            Rebuild();
        }
    }
}
