/*
 * Polyline length measurement that adds a rise/drop distance to the inherited perimeter
 * measurement. ParseData reads RiseDrop from the annotation dictionary, RebuildData writes it
 * back, and GetData/SetData pass its key along with the base keys. Setting a positive RiseDrop
 * clears the slope flags and Depth, and a positive Depth clears RiseDrop, so at most one of the
 * two is positive. The rise/drop is added to the scaled perimeter and, when flagged, adds one line
 * to the contents text.
 */
#region

using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Mirilix.Core.Utilities;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;

#endregion

namespace DradeZa.Annotations;

public class AnnotationMeasurePolylength : AnnotationMeasurePerimeter
{
    public new const string NAME = "DradeZa.Annotations.AnnotationMeasurePolylength";

    #region private variables --------------------------------

    private                float m_fRiseDrop;

    #endregion
    #region public properties --------------------------------

    public override float RiseDrop
    {
        get => m_fRiseDrop;
        set
        {
            m_fRiseDrop = value;
            // Only a positive value changes the other flags, and a zero or negative value just
            // drops the RiseDrop flag.
            if (value > 0)
            {
                // Rise/Drop and Slope are mutually exclusive (showing both is redundant).
                MeasurementTypes &= ~MeasurementType.EachSegmentSlopeTable;
                MeasurementTypes &= ~MeasurementType.Slope;
                // The RiseDrop flag is turned on only when Distance is already shown, so a
                // slope-only or area-only display stays unchanged.
                if ((MeasurementTypes & MeasurementType.Distance) != 0)
                {
                    MeasurementTypes |= MeasurementType.RiseDrop;
                }
                // Plan Depth and Rise/Drop are mutually exclusive.
                Depth = 0;
            }
            else
            {
                MeasurementTypes &= ~MeasurementType.RiseDrop;
            }
        }
    }

    internal AnnotationMeasurePolylength(Page pParent, PDFDictionary pDict)
        : base(pParent, pDict)
    {
        // Just the base class
    }

    internal AnnotationMeasurePolylength(Page pParent, PolylineMeasureIntentEnum pIntent = PolylineMeasureIntentEnum.MeasurePerimeter)
        : base(pParent, pIntent)
    {
        // Just the base class
    }

    #endregion

    #region protected members --------------------------------

    protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
    {
        var oRiseDrop = m_oDoc.GetXRefItem(m_oDict[KEY_RISE_DROP]) as PDFNumber;
        // A missing or non-numeric entry becomes 0. Assigning through the property rather than the
        // field means the flag rules above also run while parsing.
        RiseDrop = oRiseDrop != null ? oRiseDrop.ValueFloat : 0.0f;
        base.ParseData(pBuildStreams, pApplyUserUnitScale);
    }

    protected override void RebuildData()
    {
        // The key is written even when the value is 0.
        m_oDict[KEY_RISE_DROP] = new PDFNumberFloat(RiseDrop);
        base.RebuildData();
    }

    internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
    {
        GetDataItem(pDict, KEY_RISE_DROP);
        return base.GetData(pDict, pGetDataFlgs);
    }

    internal override void SetData(PDFDictionary pDict)
    {
        SetDataItem(pDict, KEY_RISE_DROP);
        base.SetData(pDict);
    }

    protected override int ExpectedNumberOfContentsLines
    {
        get
        {
            var iExpected = base.ExpectedNumberOfContentsLines;
            // This adds one line so the count matches the extra line written by AppendRiseDrop.
            if (RiseDrop != 0 && (MeasurementTypes & MeasurementType.RiseDrop) != 0)
            {
                iExpected++;
            }
            return iExpected;
        }
    }

    protected override void AppendRiseDrop(StringBuilder pStringBuilder)
    {
        if (RiseDrop > 0 && (MeasurementTypes & MeasurementType.RiseDrop) != 0)
        {
            AppendMeasurement(pStringBuilder, Resources.StrRiseDrop, m_oMeasure.FormatDistanceScaled(RiseDrop));
        }
    }

    public override void SetSubject()
    {
        m_sSubject = Resources.MsgSubjectMeasurePolylength;
        m_oDict[KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
    }

    public override string PanelCaption => Resources.StrPolylengthMeasurementProperties;

    protected override void ParseShowSegmentValues()
    {
        var oShowSegmentValues = m_oDoc.GetXRefItem(m_oDict[KEY_SHOW_SEGMENT_VALUES]) as PDFBool;
        // A missing or non-boolean entry counts as true, which is why the rebuild below stores
        // only false.
        m_bShowSegmentValues = oShowSegmentValues == null || oShowSegmentValues.Value;
    }

    protected override void RebuildShowSegmentValues()
    {
        if (!m_bShowSegmentValues)
        {
            m_oDict[KEY_SHOW_SEGMENT_VALUES] = new PDFBool(m_bShowSegmentValues);
            return;
        }
        // Default value is true, so remove if show segment values is true.
        m_oDict.Remove(KEY_SHOW_SEGMENT_VALUES);
    }

    #endregion

    #region public methods -----------------------------------

    public override bool SupportsRiseDrop => true;

    public override float GetPerimeterScaled()
    {
        // Example: a scaled path of 12.5 with a RiseDrop of 2 gives 14.5.
        return base.GetPerimeterScaled() + m_fRiseDrop;
    }

    public override float Depth
    {
        get => m_fDepth;
        set
        {
            // Setting RiseDrop to 0 runs its else branch, which clears only the flag. Likewise,
            // RiseDrop's own `Depth = 0` does not come back here as a positive value, so the two
            // setters never call each other in a loop.
            if (value > 0)
            {
                // Plan Depth and Rise/Drop are mutually exclusive.
                RiseDrop = 0;
            }
            m_fDepth = value;
        }
    }
    #endregion
}
