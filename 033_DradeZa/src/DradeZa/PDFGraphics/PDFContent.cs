/*
 * Turns a PDF content stream into vector measurement geometry or into a list of graphics commands.
 * The vector parse reads tokens and buffers operand tokens until an operator token arrives. It
 * then dispatches on the operator's packed byte value and builds paths in a PDFPathBuilder, whose
 * finished paths go to PDFVectorData together with the current transformation matrix. Form
 * XObjects are walked by a child PDFContent that shares the set of forms in progress and inherits
 * the active optional-content groups. The command-list overloads reset m_oCommandList, wrap the
 * parse in q, cm, clip and Q commands as each caller needs, and hand off to a common
 * integer-returning parse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.Annotations;

namespace DradeZa.PDFGraphics
{
    /// <summary>
    /// Class that represents a page's content on a PDF
    /// </summary>
    internal partial class PDFContent : APDFContent, IDisposable
    {
        /// <summary>
        /// Commands produced by the command-list parses. Each entry point replaces it with a fresh
        /// list, and the page overload sets it to null after a cancel or a negative result, so its
        /// caller then gets false.
        /// </summary>
        protected List<GCommand> m_oCommandList;
        private bool mModifiedByRotate;
        private bool mbContainsText;
        private bool m_bIsInSmallCache;
        private Boolean mbRasterizeComplete;
        private PointF[] mptcRasterizeComplete;
        private LargeImageDraw madDrawLargeImage;
        /// <summary>
        /// Form XObject streams currently being walked. The same set is handed to every child
        /// PDFContent, so a form that reaches itself again, directly or through other forms, is
        /// skipped instead of being entered again. It is created on the first form met.
        /// </summary>
        private HashSet<PDFStream> m_oFormsInProgress;
        /// <summary>
        /// Optional-content groups active in the enclosing content when this instance parses a
        /// form. The vector parse copies them into its own list, so changes made while parsing the
        /// form never alter the parent's list.
        /// </summary>
        private List<IOCGroup> m_oParentOCGs;

        /// <summary>
        /// Parse PDFContent by using custom measurement classes to calculate measurement data from the content stream.
        /// Vector Measurements should be in a PDFVectorData object
        /// </summary>
        /// <param name="a_pdfVectorData"></param>
        /// <returns>True if Content Stream has been parsed</returns>
        internal bool ParsePDFContent(PDFVectorData a_pdfVectorData)
        {
            // Starts from the identity matrix, so coordinates are used as they stand in the
            // content until a cm operator or a form Matrix changes them.
            float[] f_matrix = new float[6] { 1, 0, 0, 1, 0, 0 };
            return ParsePDFContent(a_pdfVectorData, f_matrix);
        }

        /// <summary>
        /// Parse PDFContent by using custom measurement classes to calculate measurement data from the content stream.
        /// Vector Measurements should be in a PDFVectorData object
        /// </summary>
        /// <param name="a_pdfVectorData"></param>
        /// <param name="a_matrix"></param>
        /// <returns></returns>
        private bool ParsePDFContent(PDFVectorData a_pdfVectorData, float[] a_matrix)
        {
            // The completion flag and CancelAll are cleared before the check below, so only a user
            // cancel that is already set can stop the parse at this point.
            m_bParseComplete = false;
            CancelAll = false;
            if (m_bParseComplete || m_bCancelParseUser)
                return false;
            // Content without a data stream counts as parsed, while a stream that fails to load
            // counts as a failure.
            if (!HasDataStream())
                return true;
            if (!DataStreamLoad())
                return false;

            // Counts each operator that reached the dispatcher. It decides the return value only
            // when an exception leaves the token loop, because the loop's own exits return
            // directly.
            int v_oCntParsedCmds = 0; // Counts the graphics commands that were parsed.

            // Initialize variables.
            GCommand v_oCurrCmd = new GCommand(GCommandEnum.q, new object[] { GSCloneEnum.None });
            // v_oCmdStack and v_oRestoreArrays are pushed together by q and popped together by Q,
            // so each Q restores the matrix saved by its own q.
            Stack<GCommand> v_oCmdStack = new Stack<GCommand>(32);

            // v_stkOCGs records what each BDC or BMC pushed, so the matching EMC knows whether it
            // has a group to remove from v_arrOCGs.
            List<IOCGroup> v_arrOCGs = (m_oParentOCGs != null) ? new List<IOCGroup>(m_oParentOCGs) : new List<IOCGroup>();
            Stack<IOCGroup> v_stkOCGs = new Stack<IOCGroup>();

            // Providing some memory of the end points the content of the current PDF page
            PDFPathBuilder v_oPathBuilder = new PDFPathBuilder();

            // Matrix save for restores.
            var v_oRestoreArrays = new Stack<float[]>(64);

            // Buffers.
            int v_arrBuffCnt = 0;
            // Operand buffer. Tokens that are not recognised operators collect here, and each
            // operator reads its operands from the end. For "10 20 m" the last entry is y = 20 and
            // the one before it is x = 10. The buffer starts with 64 slots and doubles whenever it
            // is full.
            PDFBlock[] v_oArrOpsBuff = BuildBlockDataArray(64);

            // Cancel check and initialize progress bar.
            if (m_bParseComplete || m_bCancelParseUser)
                return false;
            try
            {
                m_bParseComplete = false;
                ProgressInitalize(-1);
                // Loop thru the token ops for the content stream.
                while (true)
                {
                    // The loop has no other exit. It ends when the completion flag is raised, when
                    // the user cancels, or when an exception escapes to the outer catch.
                    if (m_bParseComplete) return true;
                    if (m_bCancelParseUser) return false;
                    PDFBlock v_tknOps = GetToken();
                    // A null or empty token is passed over and the next one is read.
                    if (v_tknOps != null)
                    {
                        int v_intBlockLen = v_tknOps.Count;
                        if (v_intBlockLen != 0)
                        {
                            // Only tokens of at most three bytes can be operators, because the
                            // case keys pack up to three characters: "re" is 0x7265 and "BDC" is
                            // 0x424443. Longer tokens go straight to the operand buffer.
                            if (v_intBlockLen <= 3)
                            {
                                try
                                {
                                    int bn = v_tknOps.ToIntBin4();
                                    switch (bn)
                                    {
                                        #region Dispatcher
                                        case 0x71: //q
                                            {
                                                // Save Graphics State
                                                v_oCmdStack.Push(v_oCurrCmd);
                                                // The saved matrix is a clone, so it stays
                                                // independent of whatever a_matrix is set to later.
                                                v_oRestoreArrays.Push((float[])a_matrix.Clone());
                                                // The new state starts marked GSCloneEnum.None, and
                                                // the first cm inside it changes that marker to
                                                // Matrix.
                                                v_oCurrCmd = new GCommand(GCommandEnum.q, new object[] { GSCloneEnum.None });
                                            }
                                            break;
                                        case 0x51: //Q
                                            {
                                                // Restore Graphics State
                                                if (v_oCmdStack.Count > 0)
                                                {
                                                    v_oCurrCmd = v_oCmdStack.Pop();
                                                    a_matrix = v_oRestoreArrays.Pop();
                                                }
                                            }
                                            break;
                                        case 0x636D: //cm
                                            {
                                                if ((GSCloneEnum)v_oCurrCmd.CommandData[0] == GSCloneEnum.None)
                                                    v_oCurrCmd.CommandData[0] = GSCloneEnum.Matrix;
                                                float[] d_arrMatrix = new float[6];
                                                // The operands a b c d e f are the last six buffered
                                                // tokens, oldest first. They are combined through
                                                // GraphicUtil.MatrixMultiply, with the current
                                                // matrix as the first argument.
                                                d_arrMatrix[0] = v_oArrOpsBuff[v_arrBuffCnt - 6].ToFloat();
                                                d_arrMatrix[1] = v_oArrOpsBuff[v_arrBuffCnt - 5].ToFloat();
                                                d_arrMatrix[2] = v_oArrOpsBuff[v_arrBuffCnt - 4].ToFloat();
                                                d_arrMatrix[3] = v_oArrOpsBuff[v_arrBuffCnt - 3].ToFloat();
                                                d_arrMatrix[4] = v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                d_arrMatrix[5] = v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                a_matrix = GraphicUtil.MatrixMultiply(a_matrix, d_arrMatrix);
                                            }
                                            break;
                                        case 0x6D: //m
                                            {
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                v_oPathBuilder.MoveTo(v_fX, v_fY);
                                            }
                                            break;
                                        case 0x6C: //l
                                            {
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                v_oPathBuilder.LineTo(v_fX, v_fY);
                                            }
                                            break;
                                        case 0x63: //c
                                            {
                                                // Operands are read from the end, so the last pair
                                                // is the end point and the first pair is the first
                                                // control point. The call therefore receives them in
                                                // stream order: x1 y1 x2 y2 x3 y3.
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                float v_fY2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 3].ToFloat();
                                                float v_fX2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 4].ToFloat();
                                                float v_fY3 = (float)v_oArrOpsBuff[v_arrBuffCnt - 5].ToFloat();
                                                float v_fX3 = (float)v_oArrOpsBuff[v_arrBuffCnt - 6].ToFloat();
                                                v_oPathBuilder.CurveTo(v_fX3, v_fY3, v_fX2, v_fY2, v_fX, v_fY);
                                            }
                                            break;
                                        case 0x76: //v
                                            {
                                                // v and y take four operands, and they are passed to
                                                // the builder in stream order.
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                float v_fY2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 3].ToFloat();
                                                float v_fX2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 4].ToFloat();
                                                v_oPathBuilder.CurveToV(v_fX2, v_fY2, v_fX, v_fY);
                                            }
                                            break;
                                        case 0x79: //y
                                            {
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                float v_fY2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 3].ToFloat();
                                                float v_fX2 = (float)v_oArrOpsBuff[v_arrBuffCnt - 4].ToFloat();
                                                v_oPathBuilder.CurveToY(v_fX2, v_fY2, v_fX, v_fY);
                                            }
                                            break;
                                        case 0x68: //h
                                            {
                                                v_oPathBuilder.ClosePath();
                                            }
                                            break;
                                        case 0x7265: //re
                                            {
                                                // Expands a rectangle into a closed outline. For "10
                                                // 20 30 40 re" the corners are (10,20), (40,20),
                                                // (40,60) and (10,60), and the last line returns to
                                                // (10,20).
                                                float v_fHeight = (float)v_oArrOpsBuff[v_arrBuffCnt - 1].ToFloat();
                                                float v_fWidth = (float)v_oArrOpsBuff[v_arrBuffCnt - 2].ToFloat();
                                                float v_fY = (float)v_oArrOpsBuff[v_arrBuffCnt - 3].ToFloat();
                                                float v_fX = (float)v_oArrOpsBuff[v_arrBuffCnt - 4].ToFloat();
                                                v_oPathBuilder.MoveTo(v_fX, v_fY);
                                                v_oPathBuilder.LineTo(v_fX + v_fWidth, v_fY);
                                                v_oPathBuilder.LineTo(v_fX + v_fWidth, v_fY + v_fHeight);
                                                v_oPathBuilder.LineTo(v_fX, v_fY + v_fHeight);
                                                v_oPathBuilder.LineTo(v_fX, v_fY);
                                            }
                                            break;
                                        case 0x53: //S
                                            // Each painting operator hands the path finished by
                                            // the builder to the vector data, together with the
                                            // matrix in force at that point in the stream.
                                            a_pdfVectorData.AddPath(v_oPathBuilder.StrokePath(null), a_matrix);
                                            break;
                                        case 0x73: //s
                                            a_pdfVectorData.AddPath(v_oPathBuilder.CloseStrokePath(null), a_matrix);
                                            break;
                                        case 0x46: //F
                                        case 0x66: //f
                                            // F and f share a case, so both produce the same fill.
                                            a_pdfVectorData.AddPath(v_oPathBuilder.FillPath(null), a_matrix);
                                            break;
                                        case 0x662A: //f*
                                            a_pdfVectorData.AddPath(v_oPathBuilder.FillPathEvenOdd(null), a_matrix);
                                            break;
                                        case 0x42: //B
                                            a_pdfVectorData.AddPath(v_oPathBuilder.FillStrokePath(null), a_matrix);
                                            break;
                                        case 0x422A: //B*
                                            a_pdfVectorData.AddPath(v_oPathBuilder.FillStrokePathEvenOdd(null), a_matrix);
                                            break;
                                        case 0x62: //b
                                            a_pdfVectorData.AddPath(v_oPathBuilder.CloseFillStrokePath(null), a_matrix);
                                            break;
                                        case 0x622A: //b*
                                            a_pdfVectorData.AddPath(v_oPathBuilder.CloseFillStrokePathEvenOdd(null), a_matrix);
                                            break;
                                        case 0x6E: //n
                                            // n ends the current path without adding anything to
                                            // the vector data.
                                            v_oPathBuilder.NewPath();
                                            break;
                                        case 0x4249: //BI
                                            // Inline images are consumed through GetInlineImage,
                                            // and no geometry is added for them here.
                                            GetInlineImage();
                                            break;
                                        case 0x446F: //Do
                                            {
                                                // Convert PDF Object to PDF Name & then lookup in PDF Dictionary
                                                PDFName v_objNameKey = new PDFName(v_oArrOpsBuff[v_arrBuffCnt - 1].ToString(), true);
                                                // The operand before Do names the XObject, which is
                                                // looked up in the XObject resources of
                                                // m_oDocObject.
                                                PDFObject v_objXObj = m_oDocObject.ToObject("XObject", v_objNameKey.Value);
                                                if (v_objXObj is PDFStream)
                                                {
                                                    PDFStream v_objXObjStm = v_objXObj as PDFStream;
                                                    String v_strSubType = (v_objXObjStm[CMD_DO_SUBTYPE] as PDFName).Value;
                                                    PDFXRefPtr v_objOCRef = v_objXObjStm[CMD_DO_OC] as PDFXRefPtr;
                                                    // An XObject with its own optional-content reference
                                                    // adds that group only while the XObject is handled.
                                                    // Each change to the list is set on the vector data,
                                                    // so paths get the groups active at the point where
                                                    // they are added.
                                                    IOCGroup v_objOCProps = (v_objOCRef != null) ? m_oDoc.DocCatalog.GetOCGByRef(v_objOCRef) : null;
                                                    if (v_objOCProps != null)
                                                    {
                                                        v_arrOCGs.Add(v_objOCProps);
                                                        a_pdfVectorData.SetOptionalContentGroups(v_arrOCGs);
                                                    }
                                                    switch (v_strSubType)
                                                    {
                                                        case "Form":
                                                            {
                                                                // HashSet.Add returns false when the stream is
                                                                // already in the set, which is how a form already
                                                                // open further up is detected.
                                                                if (m_oFormsInProgress == null)
                                                                    m_oFormsInProgress = new HashSet<PDFStream>();
                                                                // A form that is already being drawn further up is not entered again.
                                                                if (!m_oFormsInProgress.Add(v_objXObjStm))
                                                                    break;
                                                                try
                                                                {
                                                                    // The command stack is pushed here and popped after
                                                                    // the child parse, which keeps q/Q pairing in this
                                                                    // content unchanged. The matrix comes back from
                                                                    // v_matOld, not from v_oRestoreArrays.
                                                                    v_oCmdStack.Push(v_oCurrCmd);
                                                                    float[] v_matOld = (float[])a_matrix.Clone();
                                                                    v_objXObjStm.TrimToLength(m_oDoc, false);
                                                                    FormObject v_objForm = new FormObject(m_oDoc, m_oDocObject, v_objXObjStm);
                                                                    // The form's Matrix, when present, is combined like
                                                                    // a cm. With an identity current matrix and a form
                                                                    // Matrix of [1 0 0 1 50 100], the form's paths use
                                                                    // [1 0 0 1 50 100].
                                                                    PDFArray v_arrMatrix = m_oDoc.ToObject(v_objForm.Dict["Matrix"]) as PDFArray;
                                                                    if (v_arrMatrix != null)
                                                                    {
                                                                        float v_num1 = ((v_arrMatrix[0] as PDFNumber)).ValueFloat;
                                                                        float v_num2 = ((v_arrMatrix[1] as PDFNumber)).ValueFloat;
                                                                        float v_num3 = ((v_arrMatrix[2] as PDFNumber)).ValueFloat;
                                                                        float v_num4 = ((v_arrMatrix[3] as PDFNumber)).ValueFloat;
                                                                        float v_num5 = ((v_arrMatrix[4] as PDFNumber)).ValueFloat;
                                                                        float v_num6 = ((v_arrMatrix[5] as PDFNumber)).ValueFloat;
                                                                        float[] v_arrNewMatrix = new[] { v_num1, v_num2, v_num3, v_num4, v_num5, v_num6 };
                                                                        a_matrix = GraphicUtil.MatrixMultiply(a_matrix, v_arrNewMatrix);
                                                                    }

                                                                    // The child parses the form's stream from a fresh
                                                                    // graphics state but with the combined matrix. It
                                                                    // receives the shared forms-in-progress set and this
                                                                    // content's current groups as its inherited list.
                                                                    PDFContent v_cnt = new PDFContent(m_oDoc, v_objForm, v_objForm.Dict, RectangleF.Empty, m_bCancelable, true, m_bReleaseStream);
                                                                    v_cnt.m_oFormsInProgress = m_oFormsInProgress;
                                                                    v_cnt.m_oParentOCGs = v_arrOCGs;
                                                                    v_cnt.ParsePDFContent(a_pdfVectorData, a_matrix);
                                                                    // The child sets its own group lists on the vector
                                                                    // data while it runs, so this content's list is set
                                                                    // again once the child returns.
                                                                    a_pdfVectorData.SetOptionalContentGroups(v_arrOCGs);

                                                                    // The matrix in force before the form is restored,
                                                                    // so the form's Matrix does not carry over to later
                                                                    // operators.
                                                                    a_matrix = v_matOld;
                                                                    if (v_oCmdStack.Count > 0)
                                                                    {
                                                                        v_oCurrCmd = v_oCmdStack.Pop();
                                                                    }
                                                                }
                                                                finally
                                                                {
                                                                    // The form is removed in finally, so it can still be
                                                                    // drawn again later on the page, for example a form
                                                                    // used twice side by side. An exception also does
                                                                    // not leave it marked.
                                                                    m_oFormsInProgress.Remove(v_objXObjStm);
                                                                }

                                                            }
                                                            break;
                                                        // Image and other XObject subtypes add no geometry.
                                                        default:
                                                            break;
                                                    }
                                                    if (v_objOCProps != null)
                                                    {
                                                        // List.Remove takes out the first equal entry, which
                                                        // drops the group this XObject added.
                                                        v_arrOCGs.Remove(v_objOCProps);
                                                        a_pdfVectorData.SetOptionalContentGroups(v_arrOCGs);
                                                    }
                                                }
                                                else
                                                    PDFUtil.Report.Msg("XObject//Found", "Found : Nonstream!");
                                            }
                                            break;
                                        case 0x424D43: //BMC
                                            {
                                                // BMC carries no group, but a null is pushed so that
                                                // its EMC pops a matching entry.
                                                v_stkOCGs.Push(null);
                                            }
                                            break;
                                        case 0x424443: //BDC
                                            {
                                                // Only a BDC whose tag is /OC selects a group, and
                                                // its last operand names an entry in the Properties
                                                // resources. When the reference resolves to no
                                                // group, null is pushed so that the EMC still pairs
                                                // up.
                                                if (v_oArrOpsBuff[v_arrBuffCnt - 2].ToString() == "/OC")
                                                {
                                                    PDFName v_objNRKey = new PDFName(v_oArrOpsBuff[v_arrBuffCnt - 1].ToString(), true);
                                                    PDFXRefPtr v_objOCRef = m_oDocObject.GetXRef("Properties", v_objNRKey.Value);
                                                    IOCGroup v_objOCG = m_oDoc.DocCatalog.GetOCGByRef(v_objOCRef);
                                                    v_stkOCGs.Push(v_objOCG);
                                                    if (v_objOCG != null)
                                                    {
                                                        v_arrOCGs.Add(v_objOCG);
                                                        a_pdfVectorData.SetOptionalContentGroups(v_arrOCGs);
                                                    }
                                                }
                                                else
                                                    v_stkOCGs.Push(null);
                                            }
                                            break;
                                        case 0x454D43: //EMC
                                            {
                                                // EMC undoes only what its opening marker pushed. A
                                                // null entry leaves the group list alone, while a
                                                // group removes the last entry in the list. An EMC
                                                // with nothing open makes Stack.Pop throw, and the
                                                // per-operator catch reports it.
                                                IOCGroup v_objOCG = v_stkOCGs.Pop();
                                                if (v_objOCG != null)
                                                {
                                                    if (v_arrOCGs.Count > 0)
                                                        v_arrOCGs.RemoveAt(v_arrOCGs.Count - 1);
                                                    a_pdfVectorData.SetOptionalContentGroups(v_arrOCGs);
                                                }
                                            }
                                            break;
                                        // Operators without geometry; their operands are dropped.
                                        case 0x22: //"
                                        case 0x27: //'
                                        case 0x47: //G
                                        case 0x4A: //J
                                        case 0x4B: //K
                                        case 0x4D: //M
                                        case 0x57: //W
                                        case 0x64: //d
                                        case 0x67: //g
                                        case 0x69: //i
                                        case 0x6A: //j
                                        case 0x6B: //k
                                        case 0x77: //w
                                        case 0x4254: //BT
                                        case 0x4258: //BX
                                        case 0x4353: //CS
                                        case 0x4450: //DP
                                        case 0x4554: //ET
                                        case 0x4558: //EX
                                        case 0x4D50: //MP
                                        case 0x5247: //RG
                                        case 0x5343: //SC
                                        case 0x542A: //T*
                                        case 0x5444: //TD
                                        case 0x544A: //TJ
                                        case 0x544C: //TL
                                        case 0x5463: //Tc
                                        case 0x5464: //Td
                                        case 0x5466: //Tf
                                        case 0x546A: //Tj
                                        case 0x546D: //Tm
                                        case 0x5472: //Tr
                                        case 0x5473: //Ts
                                        case 0x5477: //Tw
                                        case 0x547A: //Tz
                                        case 0x572A: //W*
                                        case 0x6373: //cs
                                        case 0x6430: //d0
                                        case 0x6431: //d1
                                        case 0x6773: //gs
                                        case 0x7267: //rg
                                        case 0x7269: //ri
                                        case 0x7363: //sc
                                        case 0x7368: //sh
                                        case 0x53434E: //SCN
                                        case 0x73636E: //scn
                                            break;
                                        #endregion
                                        default:
                                            // Any unlisted short token, such as the number "12" or
                                            // a short name, is kept as an operand. The continue
                                            // skips both the buffer reset and the command count.
                                            if (v_arrBuffCnt == v_oArrOpsBuff.Length)
                                                Array.Resize(ref v_oArrOpsBuff, v_oArrOpsBuff.Length * 2);
                                            v_oArrOpsBuff[v_arrBuffCnt++] = v_tknOps;
                                            continue;
                                    }
                                    // The operands are discarded after each dispatched operator,
                                    // so the next operator sees only its own operands.
                                    v_arrBuffCnt = 0;
                                }
                                catch (Exception e)
                                {
                                    // A failing operator is reported and parsing goes on with the
                                    // next token.
                                    PDFUtil.Report.Err(e);
                                }
                            }
                            else
                            {
                                // Tokens longer than three bytes are always operands: numbers,
                                // names, strings or arrays.
                                if (v_arrBuffCnt == v_oArrOpsBuff.Length)
                                    Array.Resize(ref v_oArrOpsBuff, v_oArrOpsBuff.Length * 2);
                                v_oArrOpsBuff[v_arrBuffCnt++] = v_tknOps;
                                continue;
                            }
                            // Reached for each token that went through the dispatcher, including
                            // one whose handling threw.
                            v_oCntParsedCmds++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception outside a single operator ends the parse, and the method then
                // returns whether any command was dispatched.
                PDFUtil.Report.Err(e);
            }
            finally
            {
                // The data stream and the progress state are released on every exit, including the
                // early returns inside the loop.
                DataStreamRelease();
                ProgressReset();
                // Free up resources.
                v_oArrOpsBuff = null;
                v_oCurrCmd = null;
                v_oCmdStack = null;
            }
            return (v_oCntParsedCmds > 0);
        }

        /// <summary>
        /// Main process that org the content commands.
        /// </summary>
        /// <param name="a_intPageNo">The page number to be parsed.</param>
        /// <returns>Success of parsing the commands.</returns>
        internal bool ParsePDFContent(int a_intPageNo)
        {
            // A cancel left over from an earlier run is cleared. A document that still waits for a
            // password is not parsed, and the method returns false.
            m_bCancelParseUser = false;
            if (m_oDoc.PromptForPassword) return false;
            PDFUtil.Report.TimerStart(TIMER_PARSE_PAGE);

            // Main cmd list of tokenized data.
            m_oCommandList = new List<GCommand>(1024);
            // Obtain any references strictly for CSPattern
            AColorSpace v_csFill = null;
            // The fill and stroke colour spaces start as null, and InitializeFromGroup may set
            // them from the page object before the parse uses them.
            AColorSpace v_csStroke = null;
            InitializeFromGroup(m_oDocObject, ref v_csFill, ref v_csStroke);

            int v_intRet = ParsePDFContent(a_intPageNo, v_csFill, v_csStroke);
            // A negative result or a user cancel drops the partial list. The method returns
            // whether a list survived, and the timer records the raw result.
            if (m_bCancelParseUser || v_intRet < 0)
                m_oCommandList = null;
            PDFUtil.Report.TimerEnd(TIMER_PARSE_PAGE, v_intRet.ToString());
            return (m_oCommandList != null);
        }

        /// <summary>
        /// Will parse the form for the contents.
        /// </summary>
        /// <param name="a_oApObject">The form to parse.</param>
        internal void ParsePDFContent(FormObject a_oApObject)
        {
            // Parses the form with the identity as the outer matrix.
            ParsePDFContent(a_oApObject, new float[] { 1, 0, 0, 1, 0, 0 });
        }

        /// <summary>
        /// Will parse the form for the contents.
        /// </summary>
        /// <param name="a_oApObject">The form to parse.</param>
        /// <param name="a_oMatrix">The current transformation matrix.</param>
        internal void ParsePDFContent(FormObject a_oApObject, float[] a_oMatrix)
        {
            // Main cmd list of tokenized data.
            m_oCommandList = new List<GCommand>(32);
            // Building up our stream "program" here.
            m_oCommandList.Add(new GCommand(GCommandEnum.q, new object[] { GSCloneEnum.Full }));
            // The program is built as q, then cm with the form Matrix, then an optional clip, then
            // the parsed content, and finally the Q that closes the q.
            System.Drawing.Drawing2D.Matrix cm = a_oApObject.Matrix;
            m_oCommandList.Add(new GCommand(GCommandEnum.cm, new object[] { cm, true }));
            // Apply our matrix.
            float[] new_matrix = GraphicUtil.MatrixMultiply(a_oMatrix, cm.Elements);
            // Test if we have a clipping rect
            PDFArray v_objBBox = m_oDoc.ToObject(a_oApObject.Dict["BBox"]) as PDFArray;
            // The BBox corners are mapped through the form Matrix, and their bounding box becomes
            // m_rClippy. A BBox of [0 0 100 50] under a Matrix of [2 0 0 2 0 0] gives a box from
            // (0,0) to (200,100).
            if (v_objBBox != null)
            {
                // Time to clip the appearance stream!
                RectangleF v_oRect = PDFRectangle.ArrayToRectangleF(v_objBBox);
                PointF[] v_arrTPoints = PDFRectangle.RectangleFToPointFArray(v_oRect);
                GraphicUtil.TransformPoints(cm, v_arrTPoints);
                m_rClippy = GraphicUtil.FindBoundingBoxPoints(v_arrTPoints);
                // W receives the BBox in the form's own space, not the transformed box kept in
                // m_rClippy.
                m_oCommandList.Add(new GCommand(GCommandEnum.h));
                m_oCommandList.Add(new GCommand(GCommandEnum.W, new object[] { v_oRect }));
            }

            AColorSpace v_csFill = null;
            AColorSpace v_csStroke = null;
            // The colour spaces come from the form itself, not from the page.
            InitializeFromGroup(a_oApObject, ref v_csFill, ref v_csStroke);

            // Parse our AP stream.
            ParsePDFContent(-1, v_csFill, v_csStroke, new_matrix, false);

            // Closes the q added at the start. The -1 page number above matches how the other form
            // and pattern callers invoke the parse.
            m_oCommandList.Add(new GCommand(GCommandEnum.Q));
        }
        /// <summary>
        /// Builds the command list for an annotation's appearance form. DrawList runs first with
        /// the annotation, the BBox becomes m_rClippy as given, and the content is parsed with the
        /// identity matrix and no q/Q wrapper around it. The timer records the result.
        /// </summary>
        internal void ParseMeasureContent(Annotation a_oNote, FormObject a_oApObject)
        {
            PDFUtil.Report.TimerStart(TIMER_PARSE_FORM);
            // Main cmd list of tokenized data.
            m_oCommandList = new List<GCommand>(32);

            a_oApObject.DrawList(a_oNote);

            // Get our clipping rectangle.
            PDFArray v_objBBox = m_oDoc.ToObject(a_oApObject.Dict["BBox"]) as PDFArray;
            if (v_objBBox != null)
            {
                m_rClippy = PDFRectangle.ArrayToRectangleF(v_objBBox);
            }

            AColorSpace v_csFill = null;
            AColorSpace v_csStroke = null;
            InitializeFromGroup(a_oApObject, ref v_csFill, ref v_csStroke);
            int v_intRet = ParsePDFContent(-1, v_csFill, v_csStroke);

            PDFUtil.Report.TimerEnd(TIMER_PARSE_FORM, v_intRet.ToString());
        }

        internal void ParsePDFContentLiveCapture(Matrix a_oMatrix)
        {
            // Main cmd list of tokenized data.
            m_oCommandList = new List<GCommand>(32);
            // Whether the content holds text decides both the clone mode of the opening q and the
            // marker appended at the end.
            bool v_blnContainsText = m_oDocObject.ContainsText;
            if (v_blnContainsText)
            {
                m_oCommandList.Add(new GCommand(GCommandEnum.q, new object[] { GSCloneEnum.FullwText }));
            }
            else
            {
                m_oCommandList.Add(new GCommand(GCommandEnum.q, new object[] { GSCloneEnum.Full }));
            }
            // The caller's matrix goes into the list as a cm command, so the parse below runs with
            // the identity matrix and true as its last argument. The other command-list callers
            // pass false there.
            m_oCommandList.Add(new GCommand(GCommandEnum.cm, new object[] { a_oMatrix, true }));
            ParsePDFContent(-1, null, null, new float[] { 1, 0, 0, 1, 0, 0 }, true);
            m_oCommandList.Add(new GCommand(GCommandEnum.Q));
            if (v_blnContainsText)
            {
                // For content with text, an UnableToModify command is placed after the closing Q.
                m_oCommandList.Add(new GCommand(GCommandEnum.UnableToModify));
            }
        }

        /// <summary>
        /// Process the command list for a Pattern colorspace.
        /// </summary>
        /// <param name="a_oCspattern"></param>
        internal void ParsePDFContent(CSPattern a_oCspattern)
        {
            // Main cmd list of tokenized data.
            m_oCommandList = new List<GCommand>(32);
            // Obtain the parent space for the current rendering.
            switch (a_oCspattern.BaseColorType)
            {
                // Each listed base colour type opens with a full q. Fill and Stroke both set the
                // base colour for filling (rg) and for stroking (RG) alike.
                case CSPattern.BaseColorTypeEnu.None:
                    m_oCommandList.Add(new GCommand(GCommandEnum.q , new object[] { GSCloneEnum.Full }));
                    break;
                case CSPattern.BaseColorTypeEnu.Fill:
                    m_oCommandList.Add(new GCommand(GCommandEnum.q , new object[] { GSCloneEnum.Full }));
                    m_oCommandList.Add(new GCommand(GCommandEnum.rg, new object[] { a_oCspattern.BaseColor }));
                    m_oCommandList.Add(new GCommand(GCommandEnum.RG, new object[] { a_oCspattern.BaseColor }));
                    break;
                case CSPattern.BaseColorTypeEnu.Stroke:
                    m_oCommandList.Add(new GCommand(GCommandEnum.q , new object[] { GSCloneEnum.Full }));
                    m_oCommandList.Add(new GCommand(GCommandEnum.rg, new object[] { a_oCspattern.BaseColor }));
                    m_oCommandList.Add(new GCommand(GCommandEnum.RG, new object[] { a_oCspattern.BaseColor }));
                    break;
            }
            // The pattern's own fill and stroke spaces are used, and the Q closes the q opened
            // above.
            ParsePDFContent(-1, a_oCspattern.FillSpace, a_oCspattern.StrokeSpace);
            m_oCommandList.Add(new GCommand (GCommandEnum.Q));
        }

        /// <summary>
        /// Parses the content stream with the identity matrix.
        /// </summary>
        /// <param name="a_intPageNo">The page number to be parsed, or -1.</param>
        /// <param name="a_csFill">The fill colorspace.</param>
        /// <param name="a_csStroke">The stroke colorspace.</param>
        /// <returns>The result of the parse.</returns>
        private int ParsePDFContent(int a_intPageNo, AColorSpace a_csFill, AColorSpace a_csStroke)
        {
            // Parses with the identity matrix and false as the last argument, the same values that
            // the page and annotation entry points use.
            float[] v_arrMatrix = new float[] { 1, 0, 0, 1, 0, 0 };
            return ParsePDFContent(a_intPageNo, a_csFill, a_csStroke, v_arrMatrix, false);
        }
    }
}
