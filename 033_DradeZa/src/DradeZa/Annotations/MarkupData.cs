using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DradeZa.Annotations
{
  /// <summary>
  /// Contains string constants used as markup metadata keys.
  /// </summary>
  public static class MarkupData
  {
    /// <summary>
    /// The name of the subject metadata property.
    /// </summary>
    public const string KEY_SUBJECT = "Subject";
    /// <summary>
    /// The name of the page metadata property.
    /// </summary>
    public const string KEY_PAGE = "Page";
    /// <summary>
    /// The name of the page index metadata property.
    /// </summary>
    public const string KEY_PAGE_INDEX = "Page Index";
    /// <summary>
    /// The name of the lock metadata property.
    /// </summary>
    public const string KEY_LOCK = "Lock";
    /// <summary>
    /// The name of the status metadata property.
    /// </summary>
    public const string KEY_STATUS = "Status";
    /// <summary>
    /// The name of the checkmark metadata property.
    /// </summary>
    public const string KEY_CHECMARK = "Checkmark";
    /// <summary>
    /// The name of the author metadata property.
    /// </summary>
    public const string KEY_AUTHOR = "Author";
    /// <summary>
    /// The name of the date metadata property.
    /// </summary>
    public const string KEY_DATE = "Date";
    /// <summary>
    /// The name of the creation date metadata property.
    /// </summary>
    public const string KEY_CREATION_DATE = "Creation Date";
    /// <summary>
    /// The name of the color metadata property.
    /// </summary>
    public const string KEY_COLOR = "Color";
    /// <summary>
    /// The name of the x metadata property.
    /// </summary>
    public const string KEY_X = "X";
    /// <summary>
    /// The name of the y metadata property.
    /// </summary>
    public const string KEY_Y = "Y";
    /// <summary>
    /// The name of the width metadata property.
    /// </summary>
    public const string KEY_WIDTH = "Width";
    /// <summary>
    /// The name of the height metadata property.
    /// </summary>
    public const string KEY_HEIGHT = "Height";
    /// <summary>
    /// The name of the comments metadata property.
    /// </summary>
    public const string KEY_COMMENTS = "Comments";
    /// <summary>
    /// The name of the length metadata property.
    /// </summary>
    public const string KEY_LENGTH = "Length";
    /// <summary>
    /// The name of the area metadata property.
    /// </summary>
    public const string KEY_AREA = "Area";
    /// <summary>
    /// The name of the volume metadata property.
    /// </summary>
    public const string KEY_VOLUME = "Volume";
    /// <summary>
    /// The name of the count metadata property.
    /// </summary>
    public const string KEY_COUNT = "Count";
    /// <summary>
    /// The name of the measurement metadata property.
    /// </summary>
    public const string KEY_MEASUREMENT = "Measurement";
    /// <summary>
    /// The name of the wall area metadata property.
    /// </summary>
    public const string KEY_WALL_AREA = "Wall Area";
    /// <summary>
    /// The name of the label metadata property.
    /// </summary>
    public const string KEY_LABEL = "Label";
    /// <summary>
    /// The name of the sequence metadata property.
    /// </summary>
    public const string KEY_SEQUENCE = "Sequence";
    /// <summary>
    /// The name of the view3D metadata property.
    /// </summary>
    public const string KEY_VIEW_3D = "View3D";
    /// <summary>
    /// The name of the layer metadata property.
    /// </summary>
    public const string KEY_LAYER = "Layer";
    /// <summary>
    /// The name of the space metadata property.
    /// </summary>
    public const string KEY_SPACE = "Space";

    /// <summary>
    /// Gets markup measure data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure data from.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetMeasure(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      // Every out value is reset first, so a non-markup annotation, or a markup type matched by no
      // branch below, comes back as null units, zero value and zero precision.
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnotation as AnnotationMarkup;
      if (ann != null)
      {
        DradeZa.Measurement.Measure meas = ann.Measure;

        if (meas != null)
        {
          // Branch order matters when a type derives from another. The first matching "is" test
          // wins, so a subclass placed after its base type would never reach its own branch.
          if (ann is AnnotationLine)
          {
            AnnotationLine lineAnn = ann as AnnotationLine;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = DradeZa.Util.GraphicUtil.LineLengthScaled(lineAnn.StartPoint, lineAnn.EndPoint, meas);
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasurePerimeter)
          {
            AnnotationMeasurePerimeter periAnn = ann as AnnotationMeasurePerimeter;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = periAnn.GetPerimeterScaled();
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationCircle)
          {
            AnnotationCircle circAnn = ann as AnnotationCircle;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = circAnn.GetDiameterScaled();
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasureArea)
          {
            AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;
            // An area markup with an intent other than area or volume matches neither case, and
            // the outputs stay at null, zero and zero even though a measure is present.
            switch (areaAnn.MeasureIntent)
            {
              case PolygonMeasureIntentEnum.MeasureArea:
                pTargetUnits = areaAnn.Measure.TargetDisplayUnit;
                pScaledValue = areaAnn.GetAreaScaled();
                pPrecision = meas.RawAreaPrecision;
                // Area is scaled in the distance display units first. Only when the measure
                // carries its own area unit is the value passed through AreaFormat, and
                // pTargetUnits still holds TargetDisplayUnit rather than the area unit.
                if (meas.HasIndependentAreaUnit)
                  pScaledValue = meas.AreaFormat.Convert(pScaledValue); 
                break;
              case PolygonMeasureIntentEnum.MeasureVolume:
                pTargetUnits = areaAnn.Measure.TargetDisplayUnit;
                pScaledValue = areaAnn.GetVolumeScaled();
                pPrecision = meas.RawVolumePrecision;
                if (meas.HasIndependentVolumeUnit)
                  pScaledValue = meas.VolumeFormat.Convert(pScaledValue);
                break;
            }
          }
          else if (ann is AnnotationMeasureRadius)
          {
            AnnotationMeasureRadius radAnn = ann as AnnotationMeasureRadius;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = radAnn.RadiusScaled;
            pPrecision = meas.RawDistancePrecision;
          }
        }
        else
        {
          // A markup without a measure is treated as a count. A count markup reports itself plus
          // its group children, so three children give 4. Any other markup reports 1.
          AnnotationMeasureCount counter = ann as AnnotationMeasureCount;
          if (counter != null)
          {
            var children = counter.GroupChildren;
            int count = 1;
            if (children != null)
              count += children.Count;

            pTargetUnits = string.Empty;
            pScaledValue = count;
            pPrecision = 0;
          }
          else
          {
            pTargetUnits = string.Empty;
            pScaledValue = 1;
            pPrecision = 0;
          }
        }
      }
    }
    private enum GroupMeasurementMeasureType
    {
      None,
      Length,
      Area,
      Volume
    }

    /// <summary>
    /// Gets probably accurate markup measure data for a group of markups.
    /// </summary>
    /// <param name="pAnnGroupParent">The group annotation, which may or may not have measure data.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetGroupMeasure(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnGroupParent as AnnotationMarkup;
      if (ann != null)
      {
        List<AnnotationMarkup> flatMarkupList = new List<AnnotationMarkup>();
        // Children come from the nesting node, not from the annotation. The node must belong to
        // the group parent, and a null node throws here.
        flatMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep()); 
        DradeZa.Measurement.Measure parentMeas = ann.Measure;
        // Units and precision come from this measure, so the first child with a measure decides
        // the group's units whenever the parent has none.
        if (parentMeas == null)
        {
          // If parent has no measure data, use the measure data from the first child that has it.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.Measure != null)
            {
              parentMeas = childMu.Measure;
              break;
            }
          }
        }

        GroupMeasurementMeasureType parentMeasureType;
        if (parentMeas != null)
        {
          pTargetUnits = parentMeas.TargetDisplayUnit;
          // Precision is always the distance precision here, even when the group ends up summing
          // areas or volumes.
          pPrecision = parentMeas.RawDistancePrecision;
          parentMeasureType = GroupMeasurementMeasureType.None;
          // Fetch the measurement type of the parent.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.IsMeasure && !(childMu is AnnotationMeasureCount) && !(childMu is AnnotationMeasureAngle))
            {
              if (childMu is AnnotationMeasureArea)
              {
                if (((AnnotationMeasureArea)childMu).MeasureIntent == PolygonMeasureIntentEnum.MeasureArea)
                  parentMeasureType = GroupMeasurementMeasureType.Area;
                else
                  parentMeasureType = GroupMeasurementMeasureType.Volume;
              }
              else
                parentMeasureType = GroupMeasurementMeasureType.Length;
            }
            // The loop stops at the first typed child. Later children of a different kind make the
            // summing loop return zero rather than change the type.
            if (parentMeasureType != GroupMeasurementMeasureType.None)
              break;
          }

          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.IsMeasure && !(childMu is AnnotationMeasureCount) && !(childMu is AnnotationMeasureAngle))
            {
              DradeZa.Measurement.Measure childMeas = childMu.Measure;
              float childValue = 0;
              if (childMeas != null)
              {
                if (childMu is AnnotationMeasureArea)
                {
                  AnnotationMeasureArea areaAnn = childMu as AnnotationMeasureArea;
                  switch (areaAnn.MeasureIntent)
                  {
                    case PolygonMeasureIntentEnum.MeasureArea:
                      // Mixing kinds makes the sum meaningless, so any child whose kind differs
                      // from the group type makes the whole result zero. Units and precision are
                      // left set.
                      if (parentMeasureType != GroupMeasurementMeasureType.Area)
                      {
                        pScaledValue = 0;
                        return;
                      }
                      childValue = areaAnn.GetAreaScaled();
                      break;
                    case PolygonMeasureIntentEnum.MeasureVolume:
                      if (parentMeasureType != GroupMeasurementMeasureType.Volume)
                      {
                        pScaledValue = 0;
                        return;
                      }
                      childValue = areaAnn.GetVolumeScaled();
                      break;
                  }
                }
                else
                {
                  // Without a parent measure type (None), this check fails for the first length
                  // child as well, so the result is zero.
                  if (parentMeasureType != GroupMeasurementMeasureType.Length)
                  {
                    pScaledValue = 0;
                    return;
                  }
                  // Get child length in the parent's target unit
                  if (childMu is AnnotationLine)
                  {
                    AnnotationLine lineAnn = childMu as AnnotationLine;
                    childValue = DradeZa.Util.GraphicUtil.LineLengthScaled(lineAnn.StartPoint, lineAnn.EndPoint, childMeas);
                  }
                  else if (childMu is AnnotationMeasurePerimeter)
                  {
                    AnnotationMeasurePerimeter perAnn = childMu as AnnotationMeasurePerimeter;
                    childValue = perAnn.GetPerimeterScaled();
                  }
                  else if (childMu is AnnotationMeasureDiameter)
                  {
                    AnnotationMeasureDiameter diamAnn = childMu as AnnotationMeasureDiameter;
                    childValue = diamAnn.GetDiameterScaled();
                  }
                  else if (childMu is AnnotationMeasureRadius)
                  {
                    AnnotationMeasureRadius radAnn = childMu as AnnotationMeasureRadius;
                    childValue = radAnn.RadiusScaled;
                  }
                }

                // Convert to the same units as the parent measurement
                if (childMeas.TargetUnitConversion != parentMeas.TargetUnitConversion)
                {
                  childValue *= (float)Math.Pow(parentMeas.TargetUnitConversion / childMeas.TargetUnitConversion,
                    parentMeasureType == GroupMeasurementMeasureType.Area ? 2 : (parentMeasureType == GroupMeasurementMeasureType.Volume ? 3 : 1));
                }

                pScaledValue += childValue;
              }
            }
          }
          // Area and volume totals get the independent-unit conversion here, and pTargetUnits is
          // not updated.
          if (parentMeasureType == GroupMeasurementMeasureType.Area && parentMeas.HasIndependentAreaUnit)
            pScaledValue = parentMeas.AreaFormat.Convert(pScaledValue);
          else if (parentMeasureType == GroupMeasurementMeasureType.Volume && parentMeas.HasIndependentVolumeUnit)
            pScaledValue = parentMeas.VolumeFormat.Convert(pScaledValue);
        }
      }
    }

    /// <summary>
    /// Gets measure length data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure length from.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetMeasureLength(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnotation as AnnotationMarkup;
      if (ann != null)
      {
        DradeZa.Measurement.Measure meas = ann.Measure;
        if (meas != null)
        {
          // A circle type is not tested here, only the diameter type. Area markups report their
          // perimeter, so this gives a length for every supported shape.
          if (ann is AnnotationLine)
          {
            AnnotationLine lineAnn = ann as AnnotationLine;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = DradeZa.Util.GraphicUtil.LineLengthScaled(lineAnn.StartPoint, lineAnn.EndPoint, meas);
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasurePerimeter)
          {
            AnnotationMeasurePerimeter periAnn = ann as AnnotationMeasurePerimeter;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = periAnn.GetPerimeterScaled();
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasureDiameter)
          {
            AnnotationMeasureDiameter circAnn = ann as AnnotationMeasureDiameter;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = circAnn.GetDiameterScaled();
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasureArea)
          {
            AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = areaAnn.GetPerimeterScaled();
            pPrecision = meas.RawDistancePrecision;
          }
          else if (ann is AnnotationMeasureRadius)
          {
            AnnotationMeasureRadius radAnn = ann as AnnotationMeasureRadius;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = radAnn.RadiusScaled;
            pPrecision = meas.RawDistancePrecision;
          }
        }
      }
    }

    /// <summary>
    /// Gets probably accurate markup length data for a group of markups.
    /// </summary>
    /// <param name="pAnnGroupParent">The group annotation, which may or may not have measure data.</param>
    /// <param name="pNestingNode">The nesting node of the group markup.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetGroupMeasureLength(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnGroupParent as AnnotationMarkup;
      if (ann != null)
      {
        List<AnnotationMarkup> flatMarkupList = new List<AnnotationMarkup>();
        flatMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep()); 
        DradeZa.Measurement.Measure parentMeas = ann.Measure;
        if (parentMeas == null)
        {
          // If parent has no measure data, use the measure data from the first child that has it.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.Measure != null)
            {
              parentMeas = childMu.Measure;
              break;
            }
          }
        }

        // No child filtering is applied here. Any child that has a measure but is not one of the
        // listed length types aborts the whole sum with zero.
        if (parentMeas != null)
        {
          pTargetUnits = parentMeas.TargetDisplayUnit;
          pPrecision = parentMeas.RawDistancePrecision;

          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            DradeZa.Measurement.Measure childMeas = childMu.Measure;
            float childValue = 0;
            // Children without a measure are skipped and do not abort the sum.
            if (childMeas != null)
            {
              if (childMu is AnnotationLine)
              {
                AnnotationLine lineAnn = childMu as AnnotationLine;
                childValue = DradeZa.Util.GraphicUtil.LineLengthScaled(lineAnn.StartPoint, lineAnn.EndPoint, childMeas);
              }
              else if (childMu is AnnotationMeasurePerimeter)
              {
                AnnotationMeasurePerimeter perAnn = childMu as AnnotationMeasurePerimeter;
                childValue = perAnn.GetPerimeterScaled();
              }
              else if (childMu is AnnotationMeasureDiameter)
              {
                AnnotationMeasureDiameter diamAnn = childMu as AnnotationMeasureDiameter;
                childValue = diamAnn.GetDiameterScaled();
              }
              else if (childMu is AnnotationMeasureArea)
              {
                AnnotationMeasureArea areaAnn = childMu as AnnotationMeasureArea;
                childValue = areaAnn.GetPerimeterScaled();
              }
              else if (childMu is AnnotationMeasureRadius)
              {
                AnnotationMeasureRadius radAnn = childMu as AnnotationMeasureRadius;
                childValue = radAnn.RadiusScaled;
              }
              else
              {
                // Child is not measure data, so the parent does not have measure data.
                pScaledValue = 0;
                return;
              }

              // Convert to the same units as the parent measurement
              if (childMeas.TargetUnitConversion != parentMeas.TargetUnitConversion)
              {
                childValue *= parentMeas.TargetUnitConversion / childMeas.TargetUnitConversion;
              }

              pScaledValue += childValue;
            }
          }
        }
      }
    }

    /// <summary>
    /// Gets measure area data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure area from.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetMeasureArea(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnotation as AnnotationMarkup;
      if (ann != null)
      {
        DradeZa.Measurement.Measure meas = ann.Measure;
        if (meas != null)
        {
          if (ann is AnnotationMeasureArea)
          {
            AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = areaAnn.GetAreaScaled();
            pPrecision = meas.RawAreaPrecision;
          }
          else if (ann is AnnotationMeasureDiameter)
          {
            AnnotationMeasureDiameter circAnn = ann as AnnotationMeasureDiameter;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = circAnn.GetAreaScaled();
            pPrecision = meas.RawAreaPrecision;
          }

          // This runs even when no branch matched, so an unsupported type with an independent area
          // unit gets Convert applied to 0. Its units still change to the area unit.
          if (meas.HasIndependentAreaUnit)
          {
            pScaledValue = meas.AreaFormat.Convert(pScaledValue);
            // The unit label is taken from the first AreaFormat entry, which must exist whenever
            // HasIndependentAreaUnit is true.
            pTargetUnits = meas.AreaFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets probably accurate markup area data for a group of markups.
    /// </summary>
    /// <param name="pAnnGroupParent">The group annotation, which may or may not have measure data.</param>
    /// <param name="pNestingNode">The nesting node of the group markup.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetGroupMeasureArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnGroupParent as AnnotationMarkup;
      if (ann != null)
      {
        List<AnnotationMarkup> flatMarkupList = new List<AnnotationMarkup>();
        flatMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep()); 
        DradeZa.Measurement.Measure parentMeas = ann.Measure;
        if (parentMeas == null)
        {
          // If parent has no measure data, use the measure data from the first child that has it.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.Measure != null)
            {
              parentMeas = childMu.Measure;
              break;
            }
          }
        }

        if (parentMeas != null)
        {
          pTargetUnits = parentMeas.TargetDisplayUnit;
          // Precision is the area precision, as in the single-markup area getter.
          pPrecision = parentMeas.RawAreaPrecision;

          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            DradeZa.Measurement.Measure childMeas = childMu.Measure;
            float childValue = 0;
            if (childMeas != null)
            {
              if (childMu is AnnotationMeasureArea)
              {
                AnnotationMeasureArea areaAnn = childMu as AnnotationMeasureArea;
                childValue = areaAnn.GetAreaScaled();
              }
              else if (childMu is AnnotationMeasureDiameter)
              {
                AnnotationMeasureDiameter diamAnn = childMu as AnnotationMeasureDiameter;
                childValue = diamAnn.GetAreaScaled();
              }
              else
              {
                // Child is not measure data, so the parent does not have measure data.
                pScaledValue = 0;
                return;
              }

              // Convert to the same units as the parent measurement
              if (childMeas.TargetUnitConversion != parentMeas.TargetUnitConversion)
              {
                childValue *= (float)Math.Pow(parentMeas.TargetUnitConversion / childMeas.TargetUnitConversion, 2);
              }

              pScaledValue += childValue;
            }
          }
          // Conversion runs once on the summed total, after every child has been rescaled to the
          // parent factor.
          if (parentMeas.HasIndependentAreaUnit)
          {
            pScaledValue = parentMeas.AreaFormat.Convert(pScaledValue);
            pTargetUnits = parentMeas.AreaFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets measure wall area data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure wall area from.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetMeasureWallArea(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnotation as AnnotationMarkup;
      if (ann != null)
      {
        DradeZa.Measurement.Measure meas = ann.Measure;
        // Wall area needs a positive depth on a markup that supports depth. A depth of zero or
        // less returns null, zero and zero.
        if (meas != null && ann.SupportsDepth && ann.Depth > 0)
        {
          if (ann is AnnotationMeasureArea)
          {
            AnnotationMeasureArea areaAnn = ann as AnnotationMeasureArea;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = areaAnn.GetWallAreaScaled();
            pPrecision = meas.RawAreaPrecision;
          }
          else if (ann is AnnotationMeasurePerimeter)
          {
            AnnotationMeasurePerimeter areaAnn = ann as AnnotationMeasurePerimeter;
            pTargetUnits = meas.TargetDisplayUnit;
            pScaledValue = areaAnn.GetWallAreaScaled();
            pPrecision = meas.RawAreaPrecision;
          }

          if (meas.HasIndependentAreaUnit)
          {
            pScaledValue = meas.AreaFormat.Convert(pScaledValue);
            pTargetUnits = meas.AreaFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets probably accurate markup wall area data for a group of markups.
    /// </summary>
    /// <param name="pAnnGroupParent">The group annotation, which may or may not have measure data.</param>
    /// <param name="pNestingNode">The nesting node of the group markup.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetGroupMeasureWallArea(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnGroupParent as AnnotationMarkup;
      if (ann != null)
      {
        List<AnnotationMarkup> flatMarkupList = new List<AnnotationMarkup>();
        flatMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep()); 
        DradeZa.Measurement.Measure parentMeas = ann.Measure;
        if (parentMeas == null)
        {
          // If parent has no measure data, use the measure data from the first child that has it.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.Measure != null)
            {
              parentMeas = childMu.Measure;
              break;
            }
          }
        }

        if (parentMeas != null)
        {
          pTargetUnits = parentMeas.TargetDisplayUnit;
          pPrecision = parentMeas.RawAreaPrecision;

          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            DradeZa.Measurement.Measure childMeas = childMu.Measure;
            float childValue = 0;
            // A child's own depth is not checked here. The child's GetWallAreaScaled decides what
            // a zero depth gives.
            if (childMeas != null)
            {
              if (childMu is AnnotationMeasureArea)
              {
                AnnotationMeasureArea areaAnn = childMu as AnnotationMeasureArea;
                childValue = areaAnn.GetWallAreaScaled();
              }
              else if (childMu is AnnotationMeasurePerimeter)
              {
                AnnotationMeasurePerimeter areaAnn = childMu as AnnotationMeasurePerimeter;
                childValue = areaAnn.GetWallAreaScaled();
              }
              else
              {
                // Child is not measure data, so the parent does not have measure data.
                pScaledValue = 0;
                return;
              }

              // Convert to the same units as the parent measurement
              if (childMeas.TargetUnitConversion != parentMeas.TargetUnitConversion)
              {
                childValue *= (float)Math.Pow(parentMeas.TargetUnitConversion / childMeas.TargetUnitConversion, 2);
              }

              pScaledValue += childValue;
            }
          }
          if (parentMeas.HasIndependentAreaUnit)
          {
            pScaledValue = parentMeas.AreaFormat.Convert(pScaledValue);
            pTargetUnits = parentMeas.AreaFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets measure volume data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure volume from.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetMeasureVolume(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMeasureArea ann = pAnnotation as AnnotationMeasureArea;
      if (ann != null)
      {
        DradeZa.Measurement.Measure meas = ann.Measure;
        // The VolumeFormat null check guards the VolumeFormat use below. Volume is only reported
        // for area markups with a positive depth.
        if (meas != null && ann.Depth > 0 && ann.Measure.VolumeFormat != null)
        {
          pTargetUnits = ann.Measure.TargetDisplayUnit;
          pScaledValue = ann.GetVolumeScaled();
          pPrecision = meas.RawVolumePrecision;

          if (meas.HasIndependentVolumeUnit)
          {
            pScaledValue = meas.VolumeFormat.Convert(pScaledValue);
            pTargetUnits = meas.VolumeFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets probably accurate markup volume data for a group of markups.
    /// </summary>
    /// <param name="pAnnGroupParent">The group annotation, which may or may not have measure data.</param>
    /// <param name="pNestingNode">The nesting node of the group markup.</param>
    /// <param name="pTargetUnits">The target measurement unit. For higher accuracy use Measure.TargetUnitConversion and Measure.TargetDisplayUnit.</param>
    /// <param name="pScaledValue">The scaled measurement value. For higher accuracy use the depth value and the scaling methods provided by the measurement instance.</param>
    /// <param name="pPrecision">The measurement precision, aka the amount of significant figures.</param>
    public static void GetGroupMeasureVolume(Annotation pAnnGroupParent, GroupNestingNode pNestingNode, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMarkup ann = pAnnGroupParent as AnnotationMarkup;
      if (ann != null)
      {
        List<AnnotationMarkup> flatMarkupList = new List<AnnotationMarkup>();
        flatMarkupList.AddRange(pNestingNode.GetChildMarkupsDeep()); 
        DradeZa.Measurement.Measure parentMeas = ann.Measure;
        if (parentMeas == null)
        {
          // If parent has no measure data, use the measure data from the first child that has it.
          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            if (childMu.Measure != null)
            {
              parentMeas = childMu.Measure;
              break;
            }
          }
        }

        if (parentMeas != null)
        {
          pTargetUnits = parentMeas.TargetDisplayUnit;
          pPrecision = parentMeas.RawVolumePrecision;

          foreach (AnnotationMarkup childMu in flatMarkupList)
          {
            DradeZa.Measurement.Measure childMeas = childMu.Measure;
            float childValue = 0;
            if (childMeas != null)
            {
              AnnotationMeasureArea areaAnn = childMu as AnnotationMeasureArea;
              // An area child with a depth of zero or less, or a non-area child, aborts the whole
              // group with zero. An area child whose measure has no VolumeFormat adds 0 instead.
              if (areaAnn != null && areaAnn.Depth > 0)
              {
                if (childMeas.VolumeFormat != null)
                  childValue = areaAnn.GetVolumeScaled();
              }
              else
              {
                // Child is not measure data, so the parent does not have measure data.
                pScaledValue = 0;
                return;
              }

              // Convert to the same units as the parent measurement
              if (childMeas.TargetUnitConversion != parentMeas.TargetUnitConversion)
              {
                childValue *= (float)Math.Pow(parentMeas.TargetUnitConversion / childMeas.TargetUnitConversion, 3);
              }

              pScaledValue += childValue;
            }
          }
          // The parent's VolumeFormat is used without a null check. The parent measure here may
          // have been borrowed from the first child that has one.
          if (parentMeas.HasIndependentVolumeUnit)
          {
            pScaledValue = parentMeas.VolumeFormat.Convert(pScaledValue);
            pTargetUnits = parentMeas.VolumeFormat[0].Units;
          }
        }
      }
    }

    /// <summary>
    /// Gets measure count data given an annotation.
    /// </summary>
    /// <param name="pAnnotation">The annotation to get measure count from.</param>
    /// <param name="pTargetUnits">Not used.</param>
    /// <param name="pScaledValue">The measurement count value.</param>
    /// <param name="pPrecision">Not used.</param>
    public static void GetMeasureCount(Annotation pAnnotation, out string pTargetUnits, out float pScaledValue, out int pPrecision)
    {
      pTargetUnits = null;
      pScaledValue = 0;
      pPrecision = 0;

      AnnotationMeasureCount ann = pAnnotation as AnnotationMeasureCount;
      if (ann != null)
      {
        pTargetUnits = string.Empty;
        // Count is the markup itself plus its direct GroupChildren. A null child list counts as 1.
        int childCount = 1;
        if (ann.GroupChildren != null)
          childCount += ann.GroupChildren.Count;

        pScaledValue = childCount;
      }
    }
  }
}
