/*
 * Builds a one-input function that splits its domain into consecutive intervals and passes each
 * input to one child function. The constructor reads Domain, Range, Functions, Bounds and Encode
 * from the dictionary, checks their lengths with CheckLengths, and only then takes the output
 * count from the first child, because LoadOutputs indexes m_Functions[0]. Calculate clips the
 * input to the domain, finds its interval, hands the input, the interval ends and that interval's
 * Encode pair to Interpolate, and returns the chosen child's result.
 */
namespace DradeZa.PDFTypes.Functions
{
    internal class FuncStitching : AFunction
    {
        #region Domain
        private void LoadDomain()
        {
            PDFArray dArr = m_oDict[KEY_DOMAIN] as PDFArray;
            if (dArr == null)
            {
                // A missing Domain leaves m_Domain null, which CheckLengths then rejects.
                m_Domain = null;
                return;
            }
            int dLen = dArr.Length;
            m_Domain = new float[dLen];
            for (int i = 0; i < dLen; i++)
            {
                m_Domain[i] = (dArr[i] as PDFNumber).ValueFloat;
            }
        }
        #endregion
        #region Range
        private void LoadRange()
        {
            PDFArray rArr = m_oDict[KEY_RANGE] as PDFArray;
            if (rArr != null)
            {
                int rLen = rArr.Length;
                m_Range = new float[rLen];
                for (int i = 0; i < rLen; i++)
                {
                    m_Range[i] = (rArr[i] as PDFNumber).ValueFloat;
                }
            }
            else
            {
                // Range is optional; a null here is kept and returned as is by the Range property.
                m_Range = null;
            }
        }
        #endregion
        #region Functions
        private void LoadFunctions()
        {
            PDFArray dArr = m_oDoc.ovo(m_oDict["Functions"]) as PDFArray;
            if (dArr == null)
            {
                // With no Functions array the count becomes zero, so CheckLengths throws a
                // FormatException.
                m_FunctionCount = 0;
                m_Functions = new AFunction[0];
                return;
            }
            m_FunctionCount = dArr.Length;
            m_Functions = new AFunction[m_FunctionCount];
            for (int i = 0; i < m_FunctionCount; i++)
            {
                // An entry that FromPDFObject returns as null is kept here and rejected later by
                // the loop in CheckLengths.
                m_Functions[i] = AFunction.FromPDFObject(m_oDoc, dArr[i]);
            }
        }
        #endregion
        #region Outputs
        private void LoadOutputs()
        {
            // Only the first child's output count is used for the whole function.
            m_Outputs = m_Functions[0].Outputs;
        }
        #endregion
        #region Bounds
        private void LoadBounds()
        {
            PDFArray bArr = m_oDoc.ovo(m_oDict["Bounds"]) as PDFArray;
            // Without a Bounds array m_Bounds stays null, which CheckLengths accepts only when
            // there is exactly one function.
            if (bArr != null)
            {
                int bLen = bArr.Length;
                m_Bounds = new float[bLen];
                for (int i = 0; i < bLen; i++)
                {
                    m_Bounds[i] = (bArr[i] as PDFNumber).ValueFloat;
                }
            }
        }
        #endregion
        #region Encode
        private void LoadEncode()
        {
            PDFArray eArr = m_oDoc.ovo(m_oDict["Encode"]) as PDFArray;
            if (eArr == null)
            {
                m_Encode = null;
                return;
            }
            int eLen = eArr.Length;
            m_Encode = new float[eLen];
            for (int i = 0; i < eLen; i++)
            {
                m_Encode[i] = (eArr[i] as PDFNumber).ValueFloat;
            }
        }
        #endregion
        private void CheckLengths()
        {
            // A valid dictionary needs at least two Domain values, at least one function, two
            // Encode values per function and one bound fewer than the function count. For example,
            // three functions need six Encode values and two Bounds.
            bool valid = m_Domain != null && m_Domain.Length >= 2
                && m_FunctionCount >= 1
                && m_Encode != null && m_Encode.Length >= 2 * m_FunctionCount
                && (m_FunctionCount == 1 || (m_Bounds != null && m_Bounds.Length >= m_FunctionCount - 1));
            if (valid)
            {
                // Any null child makes the dictionary invalid, so Calculate never calls a null
                // function.
                for (int i = 0; i < m_FunctionCount; i++)
                {
                    if (m_Functions[i] == null)
                    {
                        valid = false;
                        break;
                    }
                }
            }
            if (!valid)
                throw new System.FormatException("Invalid stitching function dictionary.");
        }
        private float[] m_Domain;
        private float[] m_Range;
        private AFunction[] m_Functions;
        private int m_FunctionCount;
        private int m_Outputs;
        private float[] m_Bounds;
        private float[] m_Encode;

        #region CONSTRUCTORS
        public FuncStitching(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
            LoadDomain();
            LoadRange();
            LoadFunctions();
            LoadBounds();
            LoadEncode();
            CheckLengths();
            LoadOutputs();
        }
        #endregion

        #region METHODS
        public override float[] Calculate(params float[] pInputs)
        {
            // The input is first clipped to the domain; k defaults to the first interval, so an
            // input outside every interval is handled by function 0.
            int k = 0;
            // Clamps the input to the first two Domain values. For example, with Domain [0 1], an
            // input of 1.5 becomes 1.
            float number = System.Math.Min(System.Math.Max(pInputs[0], m_Domain[0]), m_Domain[1]);
            if (m_FunctionCount > 1)
            {
                // The first interval is [Domain0, Bounds0), the middle ones are [Bounds i-1,
                // Bounds i) and the last one is closed at Domain1. For example, with Domain [0 1]
                // and Bounds [0.3 0.6], an input of 0.6 fails the half-open test at i = 1 and
                // matches the last interval, so k is 2.
                for (int i = 0; i < m_FunctionCount; i++)
                {
                    if (i == 0)
                    {
                        if (m_Domain[0] <= number && number < m_Bounds[0])
                        {
                            k = 0;
                            break;
                        }
                    }
                    else if (i == m_FunctionCount - 1)
                    {
                        if (m_Bounds[i - 1] <= number && number <= m_Domain[1])
                        {
                            k = i;
                            break;
                        }
                    }
                    else if (m_Bounds[i - 1] <= number && number < m_Bounds[i])
                    {
                        k = i;
                        break;
                    }
                }
            }

            float l;
            // The interval's left end is Domain0 for the first function and the previous bound
            // otherwise. For example, k = 1 gives l = 0.3 and r = 0.6.
            if (k == 0 || m_FunctionCount == 1)
            {
                l = m_Domain[0];
            }
            else
            {
                l = m_Bounds[k - 1];
            }

            float r;
            if (k == m_FunctionCount - 1 || m_FunctionCount == 1)
            {
                r = m_Domain[1];
            }
            else
            {
                r = m_Bounds[k];
            }

            // Each function owns two consecutive Encode entries, so k = 2 reads Encode[4] and
            // Encode[5].
            float encode0 = m_Encode[2 * k];
            float encode1 = m_Encode[2 * k + 1];
            float value = Interpolate(
                number,
                l,
                r,
                encode0,
                encode1);

            // The child gets the single mapped value, and its output array is returned directly.
            return m_Functions[k].Calculate(value);
        }
        #endregion
        #region PROPERTIES
        /// <summary>
        /// A stitching function always takes exactly one input.
        /// </summary>
        public override int Inputs { get { return 1; } }
        public override int Outputs { get { return m_Outputs; } }
        public override float[] Range { get { return m_Range; } }
        /// <summary>
        /// Returns the field's own array, so changes made by a caller affect later Calculate calls.
        /// </summary>
        public float[] Bounds { get { return m_Bounds; } }
        public float[] Domain { get { return m_Domain; } }
        #endregion
    }
}
