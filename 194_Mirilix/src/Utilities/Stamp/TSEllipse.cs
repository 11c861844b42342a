/*
 * Builds an ellipse as a closed path of cubic Bézier segments and stores it as a list of
 * text-encoded drawing commands. The geometric constructor samples pN anchor points and adds
 * tangent control points. It rotates and translates them, then stores a start command plus one
 * curve command per segment. Six fixed commands at indices 0–5 hold the start point, pen width,
 * pen colours, fill colour and gradient. Properties read and write those commands' Data strings,
 * IncX/IncY shift every stored coordinate, and XmlWrite/XmlRead persist the whole set.
 * TSChannelWrite emits the fixed commands, then the curves, then a final fill or stroke command,
 * in that order.
 */
using System;
using Mirilix.Brewery.V1;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;

using TSCommands = System.Collections.ArrayList;

namespace Mirilix.Utilities.Stamp
{
  /// <summary>
  /// Ellipse stamp object whose geometry lives as strings in TSCommand Data, so every numeric
  /// access parses and reformats with TSAnnotation.NFI and the "0.0000" pattern.
  /// </summary>
  public class TSEllipse : TSObject
  {
    /// <summary>
    /// Index 0 is the start point; Data[0] and Data[1] are its x and y, as the X/Y properties and
    /// IncX/IncY use them.
    /// </summary>
    TSCommand m_EllipseData;
    TSCommand m_PenWidth;
    TSCommand m_PenColor;
    TSCommand m_PenBackColor;
    TSCommand m_FillColor;
    /// <summary>
    /// Index 5 is the gradient: Data[0..3] hold two points, Data[4..9] hold two RGB colours scaled
    /// to 0–1, and Data[10] holds the outline flag text.
    /// </summary>
    TSCommand m_Gradient;
    /// <summary>
    /// Curve commands with index 6 and up, each holding two control points and an end point in
    /// Data[0..5], with x at even and y at odd positions.
    /// </summary>
    ArrayList m_Commands = new ArrayList();
    bool m_bFill = false;
    bool m_bIsGradient = false;
    bool m_bOutline = false;
    /// <summary>
    /// Center and the two semi-axes are set only by the geometric constructor, and the center is
    /// also moved by IncX/IncY. XmlRead leaves them unchanged, so Description after loading shows
    /// constructor values.
    /// </summary>
    PointF m_pntCenter = new PointF(0.0f, 0.0f);
    float m_fA = 0.0f;
    float m_fB = 0.0f;
    /// <summary>
    /// Next free command index; 0 to 5 are reserved for the fixed commands, and TSChannelWrite
    /// advances it on every call.
    /// </summary>
    int m_iNextCommandIndex = 0;
    /// <summary>
    /// Bounding size of the curve end points, computed only by UpdateDimensions, so both stay 0
    /// until XmlRead succeeds.
    /// </summary>
    double m_dWidth;
    double m_dHeight;

    /// <summary>
    /// Creates the fixed commands with indices only, for an object whose content comes from XmlRead
    /// afterwards.
    /// </summary>
    public TSEllipse (int pIndex) : base (pIndex)
    {
      m_EllipseData = new TSCommand(0);
      m_PenWidth = new TSCommand(1);
      m_PenColor = new TSCommand(2);
      m_PenBackColor = new TSCommand(3);
      m_FillColor = new TSCommand(4);
      m_Gradient = new TSCommand(5);
      m_iNextCommandIndex = 6;
      
      m_Commands  = new ArrayList();
      m_bFill = false;
      
      m_pntCenter = new PointF(0.0f ,0.0f);
      m_fA = 0.0f;
      m_fB = 0.0f;
    }

    /// <summary>
    /// pA scales the cosine (x) axis and pB the sine (y) axis before rotation by pAngle radians. pN
    /// is the number of Bézier segments and must be positive, since a negative value makes the
    /// array sizes negative.
    /// </summary>
    public TSEllipse (int pIndex, System.Drawing.PointF pCenter, float pA, float pB, float pAngle, int pN, bool pFill) : base (pIndex)
    {
      m_pntCenter = pCenter;
      m_fA = pA;
      m_fB = pB;

      m_iNextCommandIndex = 0;

      m_Commands  = new ArrayList();

      m_PenWidth = new TSCommand(SR.STR_PEN_WIDTH, SR.STR_TSELLIPSE_PENWIDTH, 1);
      m_PenColor = new TSCommand(SR.STR_PEN_COLOR, SR.STR_TSELLIPSE_PENCOLOR, 2);
      m_PenBackColor = new TSCommand(SR.STR_PEN_BACK_COLOR, SR.STR_TSELLIPSE_PENBACKCOLOR, 3);
      m_FillColor = new TSCommand(SR.STR_FILL_COLOR, SR.STR_TSELLIPSE_FILLCOLOR,4);
      m_Gradient = new TSCommand(SR.STR_GRADIENT,  SR.STR_TSELLIPSE_GRADIENT, 5);

      m_iNextCommandIndex = 6; // Start for other commands.

      // Each segment spans 2π/pN, and the handle factor 4/3·tan(span/4) is the usual cubic
      // approximation of an arc; for example, pN = 4 gives a span of π/2 and kappa ≈ 0.5523.
      double dAngle = Math.PI / pN;
      double dKappa = 4.0 / 3.0 * Math.Tan(dAngle / 2.0);
      // Anchor k sits at 3k, its incoming handle at 3k−1 and its outgoing handle at 3k+1. The
      // extra last slot repeats the first anchor to close the path, so pN = 4 gives 13 points.
      PointF[] apntTemp = new PointF[pN * 3 + 1];
      PointF[] apntCoords = new PointF[pN * 3 + 1];

      double dTempAngle;
      double dTempX;
      double dTempY;

      for(int i=0; i<pN; ++i)
      {
        dTempAngle = i * (2.0 * dAngle);
        dTempX = System.Math.Cos(dTempAngle);
        dTempY = System.Math.Sin(dTempAngle);
        int index, prevIndex;
        index = i * 3;

        // The first anchor's incoming handle belongs at the end of the array (slot 3·pN−1), just
        // before the closing copy.
        if (index == 0)
        {
          prevIndex = (pN * 3) - 1;
        }
        else
        {
          prevIndex = index - 1;
        }
        apntTemp[index] = new System.Drawing.PointF(pA * (float)dTempX, pB * (float)dTempY);

        // Handles lie along the ellipse tangent (−a·sin t, b·cos t) scaled by kappa: it is added
        // for the outgoing handle and subtracted for the incoming one.
        dTempY = dKappa * (pA) * dTempY;
        dTempX = dKappa * (pB) * dTempX;
        apntTemp[prevIndex] = new PointF(apntTemp[index].X + (float)dTempY, apntTemp[index].Y - (float)dTempX);

        apntTemp[index+1] = new PointF(apntTemp[index].X - (float)dTempY, apntTemp[index].Y + (float)dTempX);
      }
      apntTemp[pN*3] = apntTemp[0];

      // simple rotation transformation!
      dTempX = System.Math.Cos(pAngle);
      dTempY = System.Math.Sin(pAngle);

      // Rotates each point counter-clockwise about the origin, then translates it by the center;
      // with pAngle 0 the start point is (center.X + pA, center.Y).
      for(int i=0; i < apntCoords.Length; ++i)
      {
        apntCoords[i] = new PointF(apntTemp[i].X * (float)dTempX - apntTemp[i].Y * (float)dTempY + pCenter.X, apntTemp[i].X * (float)dTempY + apntTemp[i].Y * (float)dTempX + pCenter.Y);
      }

      // Start the command data.
      m_EllipseData = new  TSCommand(SR.STR_START, apntCoords[0].X.ToString("0.0000", TSAnnotation.NFI) + "," + apntCoords[0].Y.ToString("0.0000", TSAnnotation.NFI), 0); 
      
      // Now the rest.
      for(int i=1; i<apntCoords.Length; i+=3)
      {
        // Points i, i+1 and i+2 form one segment: two controls, then the end anchor. Stepping i =
        // 1, 4, 7, … yields exactly pN commands numbered from 6.
        string sCommand = SR.STR_CURVE_TO;
        string sInputs = apntCoords[i].X.ToString("0.0000", TSAnnotation.NFI)+","+apntCoords[i].Y.ToString("0.0000", TSAnnotation.NFI)+","+apntCoords[i+1].X.ToString("0.0000", TSAnnotation.NFI)+","+apntCoords[i+1].Y.ToString("0.0000", TSAnnotation.NFI)+","+apntCoords[i+2].X.ToString("0.0000", TSAnnotation.NFI)+","+apntCoords[i+2].Y.ToString("0.0000", TSAnnotation.NFI);
        TSCommand l_NewCommand = new  TSCommand(sCommand, sInputs, m_iNextCommandIndex++);
        m_Commands.Add(l_NewCommand);
      }

      // Outline starts false and gradient starts off; only the fill choice comes from the caller.
      m_bFill = pFill;

      m_bIsGradient = false;
      m_bOutline = false;
    }

    private TSCommand GetCommand(PointF pCenter, double dAngle, PointF JustLeft, PointF MiddleLeft, PointF pPoint)
    {
        // simple rotation transformation!
        float fCosTemp = (float)System.Math.Cos(dAngle);
        float fSinTemp = (float)System.Math.Sin(dAngle);

        PointF pntTempMiddle = new PointF((float)(MiddleLeft.X * fCosTemp - MiddleLeft.Y * fSinTemp + pCenter.X), (float)(MiddleLeft.X * fSinTemp + MiddleLeft.Y * fCosTemp + pCenter.Y));
        PointF pntTempJust = new PointF((float)(JustLeft.X * fCosTemp - JustLeft.Y * fSinTemp + pCenter.X), (float)(JustLeft.X * fSinTemp + JustLeft.Y * fCosTemp + pCenter.Y));
        PointF pntTempPoint = new PointF((float)(pPoint.X * fCosTemp - pPoint.Y * fSinTemp + pCenter.X), (float)(pPoint.X * fSinTemp + pPoint.Y * fCosTemp + pCenter.Y));

          TSCommand l_NewCommand = new  TSCommand(SR.STR_CURVE_TO, pntTempJust.X + "," + pntTempJust.Y + "," + pntTempMiddle.X + "," + pntTempMiddle.Y + "," + pntTempPoint.X + "," + pntTempPoint.Y, m_iNextCommandIndex++);

        return l_NewCommand;
    }

    private PointF GetPoint(PointF pPoint, PointF pCenter, double dAngle)
    {
        // simple rotation transformation!
        float fCosTemp = (float)System.Math.Cos(dAngle);
        float fSinTemp = (float)System.Math.Sin(dAngle);

        PointF pntTempPoint = new PointF((float)(pPoint.X * fCosTemp - pPoint.Y * fSinTemp + pCenter.X), (float)(pPoint.X * fSinTemp + pPoint.Y * fCosTemp + pCenter.Y));

        return pntTempPoint;
    }

    /// <summary>
    /// Turns gradient output on with whatever gradient data is already stored.
    /// </summary>
    public void SetGradient()
    {
      m_bIsGradient = true;
    }

    /// <summary>
    /// Stores the two gradient points and both colours as 0–1 fractions with four decimals, so red
    /// 128 becomes "0.5020"; alpha is not stored.
    /// </summary>
    public void SetGradient(PointF p1, PointF p2, Color c1, Color c2)
    {
      m_Gradient.Data[0] = p1.X.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[1] = p1.Y.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[2] = p2.X.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[3] = p2.Y.ToString("0.0000", TSAnnotation.NFI);

      double C1R = c1.R / 255.0;
      double C1G = c1.G / 255.0;
      double C1B = c1.B / 255.0;
      double C2R = c2.R / 255.0;
      double C2G = c2.G / 255.0;
      double C2B = c2.B / 255.0;

      m_Gradient.Data[4] = C1R.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[5] = C1G.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[6] = C1B.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[7] = C2R.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[8] = C2G.ToString("0.0000", TSAnnotation.NFI);
      m_Gradient.Data[9] = C2B.ToString("0.0000", TSAnnotation.NFI);

      m_bIsGradient = true;
    }

    /// <summary>
    /// Reverses SetGradient. It returns false when the gradient is off or any stored value fails to
    /// parse, and the outputs may then be default or partly filled.
    /// </summary>
    public bool TryGetGradient(out PointF p1, out PointF p2, out Color c1, out Color c2)
    {
        p1 = p2 = new PointF();
        c1 = c2 = new Color();
        if (!m_bIsGradient)
            return false;

        try
        {
            p1.X = float.Parse(m_Gradient.Data[0], TSAnnotation.NFI);
            p1.Y = float.Parse(m_Gradient.Data[1], TSAnnotation.NFI);
            p2.X = float.Parse(m_Gradient.Data[2], TSAnnotation.NFI);
            p2.Y = float.Parse(m_Gradient.Data[3], TSAnnotation.NFI);

            // Scaled-back channels are truncated, not rounded: "0.5020" gives 128.01 and so 128.
            int c1r = (int)(double.Parse(m_Gradient.Data[4], TSAnnotation.NFI) * 255);
            int c1g = (int)(double.Parse(m_Gradient.Data[5], TSAnnotation.NFI) * 255);
            int c1b = (int)(double.Parse(m_Gradient.Data[6], TSAnnotation.NFI) * 255);
            c1 = Color.FromArgb(c1r, c1g, c1b);

            int c2r = (int)(double.Parse(m_Gradient.Data[7], TSAnnotation.NFI) * 255);
            int c2g = (int)(double.Parse(m_Gradient.Data[8], TSAnnotation.NFI) * 255);
            int c2b = (int)(double.Parse(m_Gradient.Data[9], TSAnnotation.NFI) * 255);
            c2 = Color.FromArgb(c2r, c2g, c2b);

        }
        catch
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only clears the flag; the stored gradient data stays and is reused by a later SetGradient().
    /// </summary>
    public void ClearGradient()
    {
      m_bIsGradient = false;
    }

    public bool Outline
    {
      get
      {
        return m_bOutline;
      }
      set
      {
        m_bOutline = value;

        // The flag is mirrored into slot 10 of the gradient command as "True" or "False", and
        // XmlWrite also writes it as an attribute.
        m_Gradient.Data[10] = m_bOutline.ToString();
      }
    }

    public bool Fill
    {
      get
      {
        return m_bFill;
      }
      set
      {
        m_bFill = value;
      }
    }

    /// <summary>
    /// Pen width is kept as an invariant-culture integer string, and the getter throws if the
    /// stored text is not an integer.
    /// </summary>
    public int PenWidth
    {
      get
      {
        return int.Parse(m_PenWidth.Data[0], TSAnnotation.NFI);
      }
      set
      {
        m_PenWidth.Data[0] = value.ToString(TSAnnotation.NFI);
      }
    }

    /// <summary>
    /// Backed by the pen back colour command, not m_PenColor. Alpha is dropped, so the getter
    /// returns an opaque colour.
    /// </summary>
    public Color StrokeColor
    {
      get
      {
        // Values are rounded when converted back to 0 to 255.
        int iRed = (int)Math.Round(double.Parse(m_PenBackColor.Data[0], TSAnnotation.NFI)*255);
        int iGreen = (int)Math.Round(double.Parse(m_PenBackColor.Data[1], TSAnnotation.NFI)*255);
        int iBlue = (int)Math.Round(double.Parse(m_PenBackColor.Data[2], TSAnnotation.NFI)*255);

        return Color.FromArgb(iRed, iGreen, iBlue);
      }
      set
      {
        Color l_StrokeColor = (Color) value;
        
        // Each channel is stored as its fraction of 255 with four decimals, precise enough for the
        // rounding getter to return the same byte: 200 → "0.7843" → 199.9965 → 200.
        double dRed = l_StrokeColor.R;
        double dGreen = l_StrokeColor.G;
        double dBlue = l_StrokeColor.B;

        dRed /= 255.0;
        dGreen /= 255.0;
        dBlue /= 255.0;

        m_PenBackColor.Data[0] = (dRed).ToString("0.0000", TSAnnotation.NFI);
        m_PenBackColor.Data[1] = (dGreen).ToString("0.0000", TSAnnotation.NFI);
        m_PenBackColor.Data[2] = (dBlue).ToString("0.0000", TSAnnotation.NFI);
      }
    }

    /// <summary>
    /// Uses the same encoding as StrokeColor but stores it in the fill colour command; rounding on
    /// read restores the original bytes.
    /// </summary>
    public Color FillColor
    {
      get
      {
        double dRed = double.Parse(m_FillColor.Data[0], TSAnnotation.NFI)*255;
        double dGreen = double.Parse(m_FillColor.Data[1], TSAnnotation.NFI)*255;
        double dBlue = double.Parse(m_FillColor.Data[2], TSAnnotation.NFI)*255;

        int iRed = (int) Math.Round(dRed);
        int iGreen = (int) Math.Round(dGreen);
        int iBlue = (int) Math.Round(dBlue);

        return Color.FromArgb(iRed, iGreen, iBlue);
      }
      set
      {
        Color l_FillColor = (Color) value;

        double dRed = l_FillColor.R;
        double dGreen = l_FillColor.G;
        double dBlue = l_FillColor.B;

        dRed /= 255.0;
        dGreen /= 255.0;
        dBlue /= 255.0;

        m_FillColor.Data[0] = (dRed).ToString("0.0000", TSAnnotation.NFI);
        m_FillColor.Data[1] = (dGreen).ToString("0.0000", TSAnnotation.NFI);
        m_FillColor.Data[2] = (dBlue).ToString("0.0000", TSAnnotation.NFI);
      }
    }

    /// <summary>
    /// Coordinates of the path's start point (the first anchor), not of the center.
    /// </summary>
    public double X
    {
      get
      {
        return float.Parse(m_EllipseData.Data[0], TSAnnotation.NFI);
      }
    }

    public double Y
    {
      get
      {
        return double.Parse(m_EllipseData.Data[1], TSAnnotation.NFI);
      }
    }

    /// <summary>
    /// Scans the start point and each curve's end anchor (Data[4], Data[5]) and ignores control
    /// points. With pN = 4 and no rotation the anchors are the axis extremes, so width is 2·pA and
    /// height is 2·pB.
    /// </summary>
    private void UpdateDimensions()
    {
        double dMinX = double.Parse(m_EllipseData.Data[0], TSAnnotation.NFI);
        double dMinY = double.Parse(m_EllipseData.Data[1], TSAnnotation.NFI);
        double dMaxX = dMinX;
        double dMaxY = dMinY;
        foreach (TSCommand tsc in m_Commands)
        {
            double dX = double.Parse(tsc.Data[4], TSAnnotation.NFI);
            double dY = double.Parse(tsc.Data[5], TSAnnotation.NFI);
            if (dX < dMinX)
                dMinX = dX;
            if (dX > dMaxX)
                dMaxX = dX;
            if (dY < dMinY)
                dMinY = dY;
            if (dY > dMaxY)
                dMaxY = dY;
        }

        m_dHeight = dMaxY - dMinY;
        m_dWidth = dMaxX - dMinX;
    }

    public double Width
    {
        get
        {
            return m_dWidth;
        }
    }

    public double Height
    {
        get
        {
            return m_dHeight;
        }
    }

    /// <summary>
    /// Shifts the start point, the center and the x of all three points of every curve by pInc,
    /// rewriting each as four-decimal text; y values, Width and Height are unaffected.
    /// </summary>
    public override void IncX(int pInc)
    {
        float fValue = float.Parse(m_EllipseData.Data[0], TSAnnotation.NFI);
        fValue += pInc;
        m_EllipseData.Data[0] = fValue.ToString("0.0000", TSAnnotation.NFI);
        m_pntCenter.X += pInc;

        foreach (TSCommand tsc in m_Commands)
        {
            float fXOne = float.Parse(tsc.Data[0], TSAnnotation.NFI);
            float fXTwo = float.Parse(tsc.Data[2], TSAnnotation.NFI);
            float fXThree = float.Parse(tsc.Data[4], TSAnnotation.NFI);

            fXOne += pInc;
            fXTwo += pInc;
            fXThree += pInc;

            tsc.Data[0] = fXOne.ToString("0.0000", TSAnnotation.NFI);
            tsc.Data[2] = fXTwo.ToString("0.0000", TSAnnotation.NFI);
            tsc.Data[4] = fXThree.ToString("0.0000", TSAnnotation.NFI);
        }
    }

    /// <summary>
    /// Y counterpart of IncX: it shifts odd Data slots 1, 3 and 5 of each curve and Data[1] of the
    /// start point.
    /// </summary>
    public override void IncY(int pInc)
    {
        float fValue = float.Parse(m_EllipseData.Data[1], TSAnnotation.NFI);
        fValue += pInc;
        m_EllipseData.Data[1] = fValue.ToString("0.0000", TSAnnotation.NFI);
        m_pntCenter.Y += pInc;

        foreach (TSCommand tsc in m_Commands)
        {
            float fYOne = float.Parse(tsc.Data[1], TSAnnotation.NFI);
            float fYTwo = float.Parse(tsc.Data[3], TSAnnotation.NFI);
            float fYThree = float.Parse(tsc.Data[5], TSAnnotation.NFI);

            fYOne += pInc;
            fYTwo += pInc;
            fYThree += pInc;

            tsc.Data[1] = fYOne.ToString("0.0000", TSAnnotation.NFI);
            tsc.Data[3] = fYTwo.ToString("0.0000", TSAnnotation.NFI);
            tsc.Data[5] = fYThree.ToString("0.0000", TSAnnotation.NFI);
        }
    }

    /// <summary>
    /// Formats with the current culture, unlike the stored data, so decimal separators can differ
    /// from the invariant form.
    /// </summary>
    public override string Description
    {
      get
      {
        return SR.STR_CENTER +"(" + m_pntCenter.X.ToString("0.00") + SR.STR_DIVIDE + m_pntCenter.Y.ToString("0.00") +")"+SR.STR_WIDTH+m_fA.ToString("0.00")+SR.STR_HEIGHT+m_fB.ToString("0.00");
      } 
    }

    public override string TSType
    {
      get
      {
        return SR.STR_TSELLIPSE_TYPE;
      }
    }


    /// <summary>
    /// Writes one element with index, fill, gradient and outline attributes, then the six fixed
    /// commands and the curves in list order. Any exception yields false, possibly after part of
    /// the element was written.
    /// </summary>
    public override bool XmlWrite (System.Xml.XmlTextWriter pXml)
    {
        bool bRet = false;

        try
        {
            pXml.WriteStartElement(SR.STR_TSELLIPSE_TYPE);
                    
            pXml.WriteAttributeString(SR.STR_TSOBJECT_INDEX, m_iIndex.ToString(TSAnnotation.NFI));
            pXml.WriteAttributeString(SR.STR_TSELLIPSE_FILL, m_bFill.ToString());
            pXml.WriteAttributeString(SR.STR_GRADIENT, m_bIsGradient.ToString());
            pXml.WriteAttributeString(SR.STR_TSELLIPSE_OUTLINE, m_bOutline.ToString());

            m_EllipseData.XmlWrite(pXml);
            m_PenWidth.XmlWrite (pXml);
            m_PenColor.XmlWrite (pXml);
            m_PenBackColor.XmlWrite (pXml);            
            m_FillColor.XmlWrite (pXml);
            m_Gradient.XmlWrite (pXml);

            foreach(TSCommand l_tsCommand in m_Commands) {
              l_tsCommand.XmlWrite (pXml);
            }


            pXml.WriteEndElement();

            bRet = true;
        }
        catch(Exception)
        {
            bRet = false;
        }
        return bRet;
    }

    /// <summary>
    /// Replaces the curve list from a node's command children and reads the fixed commands into the
    /// existing objects, so either constructor must have run. A missing attribute or bad number
    /// ends in false, with the curves already cleared and some fields possibly updated.
    /// </summary>
    public override bool XmlRead (System.Xml.XmlNode pNode)
    {
      bool bRet = false;

        try
        {
          m_Commands.Clear();
          // Counts only the fixed commands found, so after a complete read it is 6 regardless of
          // how many curves were loaded.
          m_iNextCommandIndex = 0;
            
            m_iIndex = int.Parse(pNode.Attributes.GetNamedItem(SR.STR_TSOBJECT_INDEX).Value,TSAnnotation.NFI);
            m_bFill = bool.Parse(pNode.Attributes.GetNamedItem(SR.STR_TSELLIPSE_FILL).Value);
            m_bIsGradient = bool.Parse(pNode.Attributes.GetNamedItem(SR.STR_GRADIENT).Value);
            m_bOutline = bool.Parse(pNode.Attributes.GetNamedItem(SR.STR_TSELLIPSE_OUTLINE).Value);

            XmlNodeList l_xCommandList = pNode.SelectNodes(SR.STR_TSCOMMAND);

            foreach ( XmlNode l_xCommand in l_xCommandList )
            {
                int l_iIndex = int.Parse(l_xCommand.Attributes.GetNamedItem(SR.STR_TSOBJECT_INDEX).Value, TSAnnotation.NFI);

                // Indices 0–5 go to the fixed commands; any other index becomes a new curve
                // command.
                switch (l_iIndex)
                {
                    case 0:
                        m_EllipseData.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    case 1:
                        m_PenWidth.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    case 2:
                        m_PenColor.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    case 3:
                        m_PenBackColor.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    case 4:
                        m_FillColor.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    case 5:
                        m_Gradient.XmlRead (l_xCommand);
                        ++m_iNextCommandIndex;
                        break;
                    default:
                        {
                          TSCommand l_NewCommand = new TSCommand(l_iIndex);
                          l_NewCommand.XmlRead(l_xCommand);                       
                          m_Commands.Add(l_NewCommand);
                      }
                      break;
                }
            }
            // Restores index order after reading, using TSCommand's comparison, since XML child
            // order may differ.
            m_Commands.Sort();
            // Width and Height are refreshed here only.
            UpdateDimensions();
            bRet = true;
        }
        catch(Exception)
        {
            bRet = false;
        }
        return bRet;
    }

    /// <summary>
    /// Emits the fixed commands, the gradient only when enabled, then the curves, then one closing
    /// fill or stroke command built fresh each call. It always returns true.
    /// </summary>
    public override bool TSChannelWrite(ATSChannel pChannel, CommandState pCommandState)
    {
      m_EllipseData.TSChannelWrite(pChannel, pCommandState);
      m_PenWidth.TSChannelWrite(pChannel, pCommandState);
      m_PenColor.TSChannelWrite(pChannel, pCommandState);
      m_PenBackColor.TSChannelWrite(pChannel, pCommandState);
      m_FillColor.TSChannelWrite(pChannel, pCommandState);
      if (m_bIsGradient)
        m_Gradient.TSChannelWrite(pChannel, pCommandState);

      foreach(TSCommand l_tsCommand in m_Commands)
      {
        l_tsCommand.TSChannelWrite(pChannel, pCommandState);
      }
      // Highlighting covers only the final fill or stroke command and is reset afterwards, so the
      // shared state passes on unhighlighted.
      pCommandState.HighLighted = HighLighted;
      // Fill.
      if (m_bFill)
      {
        // Fill data is the outline flag text followed by SR.STR_OUTLINE_COMMAND, and each call
        // takes a new index from m_iNextCommandIndex.
        TSCommand l_FillCommand = new TSCommand(SR.STR_FILL, m_bOutline.ToString() + SR.STR_OUTLINE_COMMAND, m_iNextCommandIndex++);
        l_FillCommand.TSChannelWrite(pChannel, pCommandState);
      }
      else
      {
        TSCommand l_StrokeCommand = new TSCommand(SR.STR_STROKE, SR.STR_STROKE_COMMAND, m_iNextCommandIndex++);
        l_StrokeCommand.TSChannelWrite(pChannel, pCommandState);
      }
      pCommandState.HighLighted = false;

      return true;
    }
  };
}
