/*
 * Represents a measurement scale stored in a PDF dictionary. When built from an existing
 * dictionary, ReadFromDictionary loads its entries into number-format chains, an origin and two
 * scale factors. ᐂ writes those fields back into the same dictionary. Between the two, the setters
 * rebuild individual chains, the conversion methods scale raw coordinates through the first X
 * format, and the formatting methods turn lengths, areas, angles and volumes into text. Two static
 * events let outside code supply a replacement Measure for an annotation and recompute a length
 * from typed text; the static ᐁ overloads invoke them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;

using DradeZa;
using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Annotations;

namespace DradeZa.Measurement {
  public class Measure {

    #region Static Declarations
    public static bool
      USE_EMBEDDED_SCALE = true,
      HIGHLIGHT_VIEWPORTS = true;

    public enum MeasureTypeEnu {Rectlinear, GEO}

    public delegate Measure MeasurementMigrationHandler(Annotation pAnnot);
    private static MeasurementMigrationHandler sMigrationHandler;
    #endregion

    #region Class Events
    /// <summary>
    /// Custom accessors combine or remove the handler without a lock. Each pass reads the current
    /// delegate, builds the new one, and swaps it in only if the field still holds what was read.
    /// If another thread changed it in between, the loop retries with the newer value.
    /// </summary>
    public static event MeasurementMigrationHandler OnMeasurementMigration {
      add {
        MeasurementMigrationHandler lEventHandler;
        MeasurementMigrationHandler lOldValue = sMigrationHandler;
        do {
          lEventHandler = lOldValue;
          MeasurementMigrationHandler lNewValue = (MeasurementMigrationHandler)Delegate.Combine(lEventHandler, value);
          lOldValue = System.Threading.Interlocked.CompareExchange(ref sMigrationHandler, lNewValue, lEventHandler);
        } while (lOldValue != lEventHandler);
      }
      remove {
        MeasurementMigrationHandler lEventHandler;
        MeasurementMigrationHandler lOldValue = sMigrationHandler;
        do {
          lEventHandler = lOldValue;
          MeasurementMigrationHandler lNewValue = (MeasurementMigrationHandler)Delegate.Remove(lEventHandler, value);
          lOldValue = System.Threading.Interlocked.CompareExchange(ref sMigrationHandler, lNewValue, lEventHandler);
        } while (lOldValue != lEventHandler);
      }
    }

    public delegate float LengthRemeasureHandler(Measure pMeasure, string pNewMeasurement);
    private static LengthRemeasureHandler sLengthRemeasureHandler;

    /// <summary>
    /// Uses the same compare-and-swap retry loop as OnMeasurementMigration, applied to the length
    /// handler field.
    /// </summary>
    public static event LengthRemeasureHandler OnLengthRemeasure {
      add {
        LengthRemeasureHandler eventHandler;
        LengthRemeasureHandler oldValue = sLengthRemeasureHandler;
        do {
          eventHandler = oldValue;
          LengthRemeasureHandler newValue = (LengthRemeasureHandler)Delegate.Combine(eventHandler, value);
          oldValue = System.Threading.Interlocked.CompareExchange(ref sLengthRemeasureHandler, newValue, eventHandler);
        } while (oldValue != eventHandler);
      }
      remove {
        LengthRemeasureHandler eventHandler;
        LengthRemeasureHandler oldValue = sLengthRemeasureHandler;
        do {
          eventHandler = oldValue;
          LengthRemeasureHandler newValue = (LengthRemeasureHandler)Delegate.Remove(eventHandler, value);
          oldValue = System.Threading.Interlocked.CompareExchange(ref sLengthRemeasureHandler, newValue, eventHandler);
        } while(oldValue != eventHandler);
      }
    }
    #endregion

    #region Private Variables
    private Document
      mDocument;
    private string
      mDisplayRatio;
    private NumberFormatChain
      mXFormat, mYFormat, mDistanceFormat, mAreaFormat, mAngleFormat, mLineSlopeFormat, mVolumeFormat;
    private PointF
      mOrigin;
    private DradeZa.PDFTypes.PDFDictionary mDict;
    private float mYXFactor, mTargetUnitConversion;
    private MeasureTypeEnu
      mMeasureType;
    #endregion


    /// <summary>
    /// Both factors are set to 1 before reading. ReadFromDictionary returns early for a GEO
    /// subtype, so these defaults are what a GEO measure keeps.
    /// </summary>
    internal Measure(Document pDoc, PDFDictionary pDict) {
      mDocument = pDoc; mDict = pDict; mYXFactor = mTargetUnitConversion = 1f;
      ReadFromDictionary();
    }

    /// <summary>
    /// Starts with a new dictionary and every format chain null. The X, distance and area chains
    /// must be set before ᐂ runs, because ᐂ calls osk on them without a null check.
    /// </summary>
    internal Measure(Document pDoc) {
      mDocument = pDoc; mDict = new PDFDictionary(); mDocument.ᐂ(mDict);
      mMeasureType = MeasureTypeEnu.Rectlinear;
      mYXFactor = 1f; mTargetUnitConversion = 1f;
    }

    #region Properties
    public Document Document {
      get {return mDocument;}
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal PDFDictionary ᐁ() {return mDict;}

    public MeasureTypeEnu MeasureType {
      get {return mMeasureType;}
    }

    public string DisplayRatio {
      get {return mDisplayRatio;}
      set {mDisplayRatio = value;}
    }

    public NumberFormatChain XFormat {
      get {return mXFormat;}
    }

    public NumberFormatChain YFormat {
      get {return mYFormat;}
    }

    public NumberFormatChain DistanceFormat {
      get {return mDistanceFormat;}
    }

    public NumberFormatChain AreaFormat {
      get {return mAreaFormat;}
    }

    public NumberFormatChain AngleFormat {
      get {return mAngleFormat;}
    }

    public NumberFormatChain LineSlopeFormat {
      get {return mLineSlopeFormat;}
    }

    public NumberFormatChain VolumeFormat {
      get {return mVolumeFormat;}
    }

    public PointF Origin {
      get {return mOrigin;}
    }

    public float YXFactor {
      get {return mYXFactor;}
    }

    public float TargetUnitConversion {
      get {return mTargetUnitConversion;}
      set {mTargetUnitConversion = value;}
    }

    /// <summary>
    /// Compares only the first conversion of the Y and X chains. Any exception, for example from a
    /// null X chain or an empty chain, is swallowed and reported as false.
    /// </summary>
    public bool IsAsymmetricScale {
      get {
        try {
          if(YFormat != null && YFormat[0].Conversion != XFormat[0].Conversion) return true;
        } catch {}

        return false;
      }
    }
    #endregion

    #region Measurement Format Setters

    /// <summary>
    /// A chain with exactly one entry has that entry rewritten in place. For any other count, ᐁ()
    /// is called on the chain and a fresh NumberFormat is passed to ᐁ. A null chain is created with
    /// a fresh format.
    /// </summary>
    public void SetXFormat(float pConversion, string pUnit, bool pFraction, int pPrecision) {
      NumberFormat lFormat = null;
      if(mXFormat != null) {
        if(mXFormat.Count == 1)
          lFormat = mXFormat[0];
        else {
          mXFormat.ᐁ();
          lFormat = new NumberFormat(mDocument);
          mXFormat.ᐁ(lFormat);
        }
      } else {
        mXFormat = new NumberFormatChain(mDocument);
        lFormat = new NumberFormat(mDocument);
        mXFormat.ᐁ(lFormat);
      }

      lFormat.osi();
      lFormat.Conversion = pConversion;
      lFormat.Units = pUnit;
      // Fraction mode sets both Mixed decimal mode and TruncateOrReduce; decimal mode clears
      // TruncateOrReduce.
      lFormat.DecimalMode = pFraction ? NumberFormatDecimalModeEnu.Mixed : NumberFormatDecimalModeEnu.Decimal;
      lFormat.TruncateOrReduce = pFraction;
      lFormat.Thousands = PDFUtil.NFI.NumberGroupSeparator;
      lFormat.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
      lFormat.Precision = pPrecision;
    }

    /// <summary>
    /// Follows the same reuse-or-rebuild logic as SetXFormat, and also stores pYXConversion.
    /// ConvertPointToScale multiplies by that factor, and ᐂ writes it as CYX.
    /// </summary>
    public void SetYFormat(float pConversion, float pYXConversion, string pUnit, bool pFraction, int pPrecision) {
      NumberFormat lFormat = null;
      if(mYFormat != null) {
        if(mYFormat.Count == 1)
          lFormat = mYFormat[0];
        else {
          mYFormat.ᐁ();
          lFormat = new NumberFormat(mDocument);
          mYFormat.ᐁ(lFormat);
        }
      } else {
        mYFormat = new NumberFormatChain(mDocument);
        lFormat = new NumberFormat(mDocument);
        mYFormat.ᐁ(lFormat);
      }

      lFormat.osi();
      lFormat.Conversion = pConversion;
      lFormat.Units = pUnit;
      lFormat.DecimalMode = pFraction ? NumberFormatDecimalModeEnu.Mixed : NumberFormatDecimalModeEnu.Decimal;
      lFormat.TruncateOrReduce = pFraction;
      lFormat.Thousands = PDFUtil.NFI.NumberGroupSeparator;
      lFormat.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
      lFormat.Precision = pPrecision;

      mYXFactor = pYXConversion;
    }

    /// <summary>
    /// With the Y chain null, Y coordinates scale by the X conversion, and ᐂ removes both the Y and
    /// CYX entries.
    /// </summary>
    public void ClearYFormat() {
      mYFormat = null;
    }


    /// <summary>
    /// The two arrays give one format per unit, for example conversions {1, 12} with units {"'",
    /// "\""} for feet and inches. An existing chain is kept only when its count already matches;
    /// otherwise ᐁ() is called on it first.
    /// </summary>
    public void SetDistanceFormat(float[] pConversion, string[] pUnit, bool pFraction, int pPrecision) {
      int lNumFormats = pConversion.Length;
      if(lNumFormats != pUnit.Length || lNumFormats == 0) throw new ArgumentException("Arrays must match and contain at least one value");
      if(mDistanceFormat != null) {
        if(mDistanceFormat.Count != lNumFormats)
          mDistanceFormat.ᐁ();
      } else
        mDistanceFormat = new NumberFormatChain(mDocument);

      for(int i = 0; i < lNumFormats; i++) {
        NumberFormat lFormat = null;
        // Indices already in the chain reuse their format; later ones are created and passed to ᐁ.
        if(i < mDistanceFormat.Count) {
          lFormat = mDistanceFormat[i];
        } else {
          lFormat = new NumberFormat(mDocument);
          mDistanceFormat.ᐁ(lFormat);
        }

        lFormat.osi();
        bool lFeet = false;
        // Foot and inch tick marks get an empty UnitsPrefix, so the mark sits directly against the
        // number.
        switch(pUnit[i]) {
        case "\"":
        case "'":
          lFeet = true;
          lFormat.UnitsPrefix = "";
          break;
        }

        // Every entry except the last gets a separator suffix: "-" after a foot or inch part, a
        // space otherwise. With {"'", "\""} only the feet entry gets "-".
        if(i < lNumFormats - 1) {
          if(lFeet)
            lFormat.UnitsSuffix = "-";
          else
            lFormat.UnitsSuffix = " ";
        }

        lFormat.Conversion = pConversion[i];
        lFormat.Units = pUnit[i];
        lFormat.DecimalMode = pFraction ? NumberFormatDecimalModeEnu.Mixed : NumberFormatDecimalModeEnu.Decimal;
        lFormat.TruncateOrReduce = pFraction;
        lFormat.Thousands = PDFUtil.NFI.NumberGroupSeparator;
        lFormat.Decimal = PDFUtil.NFI.NumberDecimalSeparator;
        lFormat.Precision = (int)pPrecision;
      }
    }

    /// <summary>
    /// Area, angle and volume formats are always decimal and single-entry, built through
    /// GetSingleFormat.
    /// </summary>
    public void SetAreaFormat(float pConversion, string pUnit, int pPrecision) {
      NumberFormat lFormat = GetSingleFormat(ref mAreaFormat);
      lFormat.osi();
      lFormat.Conversion = pConversion;
      lFormat.Units = pUnit;
      lFormat.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
      lFormat.Precision = pPrecision;
    }
    /// <summary>
    /// The unit is fixed to the degree sign, with no prefix before it.
    /// </summary>
    public void SetAngleFormat(float pConversion, int pPrecision) {
      NumberFormat lFormat = GetSingleFormat(ref mAngleFormat);
      lFormat.osi();
      lFormat.UnitsPrefix = "";
      lFormat.Conversion = pConversion;
      lFormat.Units = "°";
      lFormat.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
      lFormat.Precision = pPrecision;
    }
    public void SetVolumeFormat(float pConversion, string pUnit, int pPrecision) {
      NumberFormat lFormat = GetSingleFormat(ref mVolumeFormat);
      lFormat.osi();
      lFormat.Conversion = pConversion;
      lFormat.Units = pUnit;
      lFormat.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
      lFormat.Precision = pPrecision;
    }

    /// <summary>
    /// Takes the field by reference so a null chain can be created and assigned to it. A one-entry
    /// chain is reused; any other count gets ᐁ() and a fresh format.
    /// </summary>
    private NumberFormat GetSingleFormat(ref NumberFormatChain pChain) {
      NumberFormat lFmt = null;
      if(pChain != null) {
        if(pChain.Count == 1)
          lFmt = pChain[0];
        else {
          pChain.ᐁ();
          lFmt = new NumberFormat(mDocument);
          pChain.ᐁ(lFmt);
        }
      } else {
        pChain = new NumberFormatChain(mDocument);
        lFmt = new NumberFormat(mDocument);
        pChain.ᐁ(lFmt);
      }
      return lFmt;
    }

    /// <summary>
    /// Builds a one-entry decimal chain and returns it without storing it in this Measure.
    /// </summary>
    public NumberFormatChain CreateNumberFormatChain(float pConversion, string pUnit, int pPrecision) {
      NumberFormatChain lChain = new NumberFormatChain(mDocument);
      NumberFormat lFmt =  new NumberFormat(mDocument);

      lFmt.osi();
      lFmt.Conversion = pConversion;
      lFmt.Units = pUnit;
      lFmt.DecimalMode = NumberFormatDecimalModeEnu.Decimal;
      lFmt.Precision = pPrecision;

      lChain.ᐁ(lFmt);

      return lChain;
    }
    #endregion

    #region Conversion Methods
    public void ConvertPointToScale(ref PointF pPoint) {
      float pX = pPoint.X;
      float pY = pPoint.Y;
      ConvertPointToScale(ref pX, ref pY);
      pPoint = new PointF(pX, pY);
    }

    public PointF ConvertPointToScale(PointF pPoint) {
      float pX = pPoint.X;
      float pY = pPoint.Y;
      ConvertPointToScale(ref pX, ref pY);
      return new PointF(pX, pY);
    }

    /// <summary>
    /// Requires a non-empty X chain. Example: X conversion 0.5, Y conversion 0.25 and mYXFactor 2
    /// turn (10, 10) into (5, 5). Without a Y chain, both axes use 0.5 and give (5, 5) as well.
    /// </summary>
    public void ConvertPointToScale(ref float pX, ref float pY) {
      pX *= mXFormat[0].Conversion;
      if(mYFormat != null)
        pY *= mYFormat[0].Conversion * mYXFactor;
      else
        pY *= mXFormat[0].Conversion;
    }
    #endregion

    #region Formatting Methods
    //Distance
    public string FormatDistance(float pValue) {
      // The raw value passes through the X chain's Convert before the distance chain formats it;
      // the Scaled variant skips that step.
      float lValue = mXFormat.Convert(pValue);
      return mDistanceFormat.Format(lValue);
    }

    public string FormatDistanceScaled(float pValue) {
      return mDistanceFormat.Format(pValue);
    }


    //Area
    /// <summary>
    /// Checks to see if the current calibration has a defined explicit area measurement
    /// </summary>
    /// <value>Returns TRUE if the calibration defines an area format and it has an explicit conversion factor (ie. 1 sq. unit = x.x sq. unit)</value>
    public bool HasIndependentAreaUnit {
      get {
        if(AreaFormat != null && AreaFormat[0].Conversion != 1) return true;
        return false;
      }
    }

    public string FormatArea(float pValue) {
      // Uses ConvertSquare rather than Convert because an area scales by the square of the linear
      // factor.
      float lValue = mXFormat.ConvertSquare(pValue);
      return mAreaFormat.Format(lValue);
    }

    public string FormatArea(float pValue, float pScaledDepth) {
      // With a depth, the value is converted linearly and then multiplied by the already scaled
      // depth, so the result is a length times a depth.
      float lValue = mXFormat.Convert(pValue) * pScaledDepth;
      return mAreaFormat.Format(lValue);
    }

    public string FormatAreaScaled(float pValue) {
      return mAreaFormat.Format(pValue);
    }

    public string FormatAreaScaled(float pValue, float pScaledDepth) {
      float lValue = pValue * pScaledDepth;
      return mAreaFormat.Format(lValue);
    }

    //Angle
    public bool HasAngleFormat {
      get {return mAngleFormat != null;}
    }

    public string FormatAngleScaled(float pValue) {
      return mAngleFormat.Format(pValue);
    }

    //Volume
    /// <summary>
    /// Checks to see if the current calibration has a defined explicit volume measurement
    /// </summary>
    /// <value>Returns TRUE if the calibration defines a volume format and it has an explicit conversion factor (ie. 1 cu. unit = x.x cu. unit)</value>
    public bool HasIndependentVolumeUnit {
      get {
        if(VolumeFormat != null && VolumeFormat[0].Conversion != 1) return true;
        return false;
      }
    }

    public string FormatVolume(float pValue, float pScaledDepth) {
      // Squares the conversion for the base area, then multiplies by the scaled depth. Without a
      // volume chain, the X chain formats the result.
      float lValue = mXFormat.ConvertSquare(pValue) * pScaledDepth;
      if(mVolumeFormat != null) return mVolumeFormat.Format(lValue);
      return mXFormat.Format(lValue);
    }

    public string FormatVolumeScaled(float pValueScaled, float pScaledDepth) {
      float lValue = pValueScaled * pScaledDepth;
      if(mVolumeFormat != null) return mVolumeFormat.Format(lValue);
      return mXFormat.Format(lValue);
    }

    public string FormatVolumeScaled(float pValue) {
      if(mVolumeFormat != null) return mVolumeFormat.Format(pValue);
      return mXFormat.Format(pValue);
    }
    #endregion

    #region Misc Methods
    /// <summary>
    /// Rebuilds every chain in new NumberFormatChain objects through ᐁ, keeping the optional chains
    /// null where the source has none. It then calls ᐂ so this dictionary reflects the loaded
    /// values. The measure type is not taken from pMeasure.
    /// </summary>
    public void LoadFromExisting(Measure pMeasure) {
      mDisplayRatio = pMeasure.DisplayRatio;
      mXFormat = new NumberFormatChain(mDocument);
      mXFormat.ᐁ(pMeasure.XFormat);
      if(pMeasure.YFormat != null) {
        mYFormat = new NumberFormatChain(mDocument);
        mYFormat.ᐁ(pMeasure.YFormat);
      } else
        mYFormat = null;

      mDistanceFormat = new NumberFormatChain(mDocument);
      mDistanceFormat.ᐁ(pMeasure.DistanceFormat);

      mAreaFormat = new NumberFormatChain(mDocument);
      mAreaFormat.ᐁ(pMeasure.AreaFormat);

      if(pMeasure.AngleFormat != null) {
        mAngleFormat = new NumberFormatChain(mDocument);
        mAngleFormat.ᐁ(pMeasure.AngleFormat);
      } else
        mAngleFormat = null;

      if(pMeasure.LineSlopeFormat != null) {
        mLineSlopeFormat = new NumberFormatChain(mDocument);
        mLineSlopeFormat.ᐁ(pMeasure.LineSlopeFormat);
      } else
        mLineSlopeFormat = null;

      if(pMeasure.VolumeFormat != null) {
        mVolumeFormat = new NumberFormatChain(mDocument);
        mVolumeFormat.ᐁ(pMeasure.VolumeFormat);
      } else
        mVolumeFormat = null;

      mOrigin = pMeasure.Origin;
      mYXFactor = pMeasure.YXFactor;
      mTargetUnitConversion = pMeasure.TargetUnitConversion;

      ᐂ();
    }
    #endregion

    /// <summary>
    /// A missing Subtype means rectilinear. A GEO subtype returns at once, leaving every chain
    /// null. Any other name leaves mMeasureType as it was and reads on.
    /// </summary>
    private void ReadFromDictionary() {
      var lSub = mDocument.ovo(mDict["Subtype"]) as PDFName;
      if(lSub == null)
        mMeasureType = MeasureTypeEnu.Rectlinear;
      else {
        switch(lSub.Value) {
        case "RL":
          mMeasureType = MeasureTypeEnu.Rectlinear;
          break;
        case "GEO":
          mMeasureType = MeasureTypeEnu.GEO;
          return;
        }
      }

      // R = Ratio, the display text of the scale
      var lRatio = mDocument.ovo(mDict["R"]) as PDFString;
      mDisplayRatio = new PDFTextString(lRatio).Value;

      // X, D and A are read unconditionally, while Y, T, S and V become null when absent.
      var lX = mDocument.ovo(mDict["X"]) as PDFArray;
      mXFormat = new NumberFormatChain(mDocument, lX);

      var lY = mDocument.ovo(mDict["Y"]) as PDFArray;
      mYFormat = (lY != null) ? new NumberFormatChain(mDocument, lY) : null;

      var lD = mDocument.ovo(mDict["D"]) as PDFArray;
      mDistanceFormat = new NumberFormatChain(mDocument, lD);

      var lA = mDocument.ovo(mDict["A"]) as PDFArray;
      mAreaFormat = new NumberFormatChain(mDocument, lA);

      var lT = mDocument.ovo(mDict["T"]) as PDFArray;
      mAngleFormat = (lT != null) ? new NumberFormatChain(mDocument, lT) : null;

      var lS = mDocument.ovo(mDict["S"]) as PDFArray;
      mLineSlopeFormat = (lS != null) ? new NumberFormatChain(mDocument, lS) : null;

      var lV = mDocument.ovo(mDict["V"]) as PDFArray;
      mVolumeFormat = (lV != null) ? new NumberFormatChain(mDocument, lV) : null;

      var lO = mDocument.ovo(mDict["O"]) as PDFArray;
      // The origin is used only when O holds exactly two entries; otherwise it stays PointF.Empty,
      // which ᐂ treats as "no origin".
      if(lO != null && lO.Length == 2) {
        float lOriginX = (mDocument.ovo(lO[0]) as PDFNumber).ValueFloat;
        float lOriginY = (mDocument.ovo(lO[1]) as PDFNumber).ValueFloat;
        mOrigin = new PointF(lOriginX, lOriginY);
      } else
        mOrigin = PointF.Empty;

      // CYX and TargetUnitConversion default to 1 when absent.
      var lR = mDocument.ovo(mDict["CYX"]) as PDFNumber;
      mYXFactor = lR != null ? lR.ValueFloat : 1f;

      var lConv = mDocument.ovo(mDict["TargetUnitConversion"]) as PDFNumber;
      mTargetUnitConversion = lConv != null ? lConv.ValueFloat : 1f;
    }

    /// <summary>
    /// Always writes the subtype as RL, whatever was read. Optional entries are removed when their
    /// field is null, so a later ReadFromDictionary sees them as absent.
    /// </summary>
    internal void ᐂ() {
      if(mDict.ᐂ() != null) mDocument.ᐁ(mDict.ᐂ());
      mDict["Type"] = new PDFName("Measure", false);
      mDict["Subtype"] = new PDFName("RL", false);
      mDict["R"] = new PDFTextString(mDisplayRatio).Encode();

      mDict["X"] = mXFormat.osk();

      if(mYFormat != null) mDict["Y"] = mYFormat.osk();
      else mDict.Remove("Y");

      mDict["D"] = mDistanceFormat.osk();

      mDict["A"] = mAreaFormat.osk();

      if(mAngleFormat != null) mDict["T"] = mAngleFormat.osk();
      else mDict.Remove("T");

      if(mLineSlopeFormat != null) mDict["S"] = mLineSlopeFormat.osk();
      else mDict.Remove("S");

      if(mVolumeFormat != null) mDict["V"] = mVolumeFormat.osk();
      else mDict.Remove("V");

      // An origin at exactly (0, 0) equals PointF.Empty and is not written.
      if(mOrigin != PointF.Empty) {
        PDFArray lO = new PDFArray();
        lO.Add(mOrigin.X);
        lO.Add(mOrigin.Y);
        mDict["O"] = lO;
      } else
        mDict.Remove("O");

      // CYX is written only alongside a Y chain and when PDFNumber.ᐁ(1f, mYXFactor) is non-zero.
      // Removing it otherwise makes ReadFromDictionary fall back to 1.
      if(mYFormat != null && PDFNumber.ᐁ(1f, mYXFactor) != 0)
        mDict["CYX"] = new PDFNumber(mYXFactor);
      else
        mDict.Remove("CYX");

      mDict["TargetUnitConversion"] = new PDFNumber(mTargetUnitConversion);
    }

    /// <summary>
    /// Sums the space- or tab-separated parts, each a number or a fraction. A trailing ' is
    /// dropped, and a trailing " divides the part by 12. Example: "5' 6\"" gives 5 + 6/12 = 5.5,
    /// and "3 1/2\"" gives 3 + 0.5/12 ≈ 3.0417. Any parse failure is caught and reported, so
    /// consecutive spaces, which produce an empty part, return false.
    /// </summary>
    public static bool TryParseNumber(string value, out float pResult) {
      pResult = 0f;
      if(value == "") return false;

      try {
        string[] lSpaces = value.Split(new char[]{' ', '\t'});
        foreach(string i in lSpaces) {
          string[] lFract = i.Split(new char[]{'/'});
          // The apostrophe is trimmed before the inch check, so a part like "5'" counts as 5.
          if(lFract.Length == 1) {
            lFract[0] = lFract[0].TrimEnd(new char[]{'\''});
            if(lFract[0].EndsWith("\"")) {
              lFract[0] = lFract[0].TrimEnd(new char[]{'"'});
              pResult += float.Parse(lFract[0]) / 12f;
            } else
              pResult += float.Parse(lFract[0]);
          } else if(lFract.Length == 2) {
            lFract[1] = lFract[1].TrimEnd(new char[]{'\''});
            if(lFract[1].EndsWith("\"")) {
              lFract[1] = lFract[1].TrimEnd(new char[]{'"'});
              pResult += float.Parse(lFract[0]) / float.Parse(lFract[1]) / 12f;
            } else
              pResult += float.Parse(lFract[0]) / float.Parse(lFract[1]);
          } else
            return false;
        }

        return true;
      } catch(Exception ex) {
        PDFUtil.Report.Err(ex, "Tried to Parse: " + (value ?? ""));
      }

      return false;
    }

    /// <summary>
    /// With several handlers attached, a multicast delegate returns the last handler's result. With
    /// none, the result is null.
    /// </summary>
    internal static Measure ᐁ(Annotation pAnnot) {
      if(sMigrationHandler != null)
        return sMigrationHandler(pAnnot);

      return null;
    }

    /// <summary>
    /// Returns 0 when no handler is attached.
    /// </summary>
    internal static float ᐁ(Measure pMeasure, string pNewMeasurement) {
      if(sLengthRemeasureHandler != null)
        return sLengthRemeasureHandler(pMeasure, pNewMeasurement);

      return 0;
    }

    #region Functionality Checker
    /// <summary>
    /// Equality of the two dictionaries' ᐂ values. It is false whenever this dictionary's value is
    /// null.
    /// </summary>
    public bool ComparePointer(Measure pMeasure) {
      return mDict.ᐂ() != null && mDict.ᐂ().Equals(pMeasure.ᐁ().ᐂ());
    }

    /// <summary>
    /// Equal only when both target units are non-null and identical.
    /// </summary>
    public bool CompareTargetUnits(Measure pMeasure) {
      string t1 = this.TargetDisplayUnit;
      string t2 = pMeasure.TargetDisplayUnit;
      if(t1 == t2 && t1 != null) return true;
      return false;
    }

    /// <summary>
    /// Reads the unit after the first space on the right of the first '='. Example: "1 in = 10 ft"
    /// gives "ft". With more than one '=', the unit ends at the next space, comma or colon: "1 in =
    /// 10 ft, 1 in = 3 m" gives "ft". Returns null when there is no '=' or, in the two-part case,
    /// no inner space.
    /// </summary>
    public string TargetDisplayUnit {
      get {
        if(mDisplayRatio == null) return null;
        var arr = mDisplayRatio.Split(new char[]{'='}, StringSplitOptions.RemoveEmptyEntries);
        if(arr.Length == 2) {
          var sec = arr[1];
          sec = sec.Trim();
          int i = sec.IndexOf(' ', 0);
          if(i > 0) return sec.Substring(i + 1);
        } else if(arr.Length > 2) {
          string str = arr[1].Trim();
          int i = str.IndexOf(' ');
          int k = str.Length;
          int j = str.IndexOf(' ', i + 1);
          if(j > i) k = j;
          j = str.IndexOf(',', i + 1);
          if(j > i) k = Math.Min(k, j);
          j = str.IndexOf(':', i + 1);
          if(j > i) k = Math.Min(k, j);
          return str.Substring(i + 1, k - i - 1);
        }
        return null;
      }
    }

    public int RawDistancePrecision {
      get {return GetRawPrecision(mDistanceFormat);}
    }

    public int RawAreaPrecision {
      get {return GetRawPrecision(mAreaFormat);}
    }

    public int RawVolumePrecision {
      get {
        if(mVolumeFormat == null) return 0;
        return GetRawPrecision(mVolumeFormat);
      }
    }

    /// <summary>
    /// Precision is a power of ten in decimal mode, counted as digits: 100 gives 2. A power of two
    /// in fraction mode maps to a step count. The extra 2 for multi-entry chains applies only to
    /// the power-of-two table: precision 16 in a two-entry chain gives 6. A precision of 0 returns
    /// 0.
    /// </summary>
    private int GetRawPrecision(NumberFormatChain fmt) {
      var extra_root = fmt.Count > 1 ? 2 : 0; // for area and volume, usually count is 1
      var prec = fmt[fmt.Count - 1].Precision;
      if(prec % 10 == 0) {
        int i = 0;
        while(prec > 1) {
          i++;
          prec /= 10;
        }
        return i;
      }
      switch(prec) {
      case 1:
        return 0 + extra_root;
      case 2:
        return 1 + extra_root;
      case 4:
        return 2 + extra_root;
      case 8:
        return 3 + extra_root;
      case 16:
        return 4 + extra_root;
      case 32:
        return 5 + extra_root;
      default:
        return 2 + extra_root;
      }
    }
    #endregion
    #region Resources

    /// <summary>
    /// Unit labels read from the application's resources, so their text can differ with the
    /// resource culture.
    /// </summary>
    public static string StrIn {
      get {return Mirilix.Properties.Resources.UnitsIn;}
    }

    public static string StrFt {
      get {return Mirilix.Properties.Resources.UnitsFt;}
    }

    public static string StrInTick {
      get {return Mirilix.Properties.Resources.UnitsInFraction;}
    }

    public static string StrFtTick {
      get {return Mirilix.Properties.Resources.UnitsFtFraction;}
    }

    public static string StrYd {
      get {return Mirilix.Properties.Resources.UnitsYd;}
    }

    public static string StrMi {
      get {return Mirilix.Properties.Resources.UnitsMi;}
    }

    public static string StrMm {
      get {return Mirilix.Properties.Resources.UnitsMm;}
    }

    public static string StrCm {
      get {return Mirilix.Properties.Resources.UnitsCm;}
    }

    public static string StrM {
      get {return Mirilix.Properties.Resources.UnitsM;}
    }

    public static string StrKm {
      get {return Mirilix.Properties.Resources.UnitsKm;}
    }
    #endregion
  }
}
