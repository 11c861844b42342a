/*
 * Stores a unit as a from-CAD-file flag and a double value, and moves them through the PRC stream.
 * Read takes the flag and then the double, and Write emits them in the same order, so each method
 * depends on the other's layout.
 */
using Mirilix.Utilities;

namespace Mirilix.PRC.Types
{
    public class PRCUnit
    {
        /* XML
        <prcUnit FromCADFile="" Value="" />
        */
        #region fields
        /// <summary>
        /// From CAD file.
        /// </summary>
        protected bool m_bFromCADFile;

        /// <summary>
        /// The unit value.
        /// </summary>
        private double m_dValue;
        #endregion

        #region properties
        /// <summary>
        /// From CAD file.
        /// </summary>
        public bool FromCADFile
        {
            get
            {
                return this.m_bFromCADFile;
            }
            set
            {
                this.m_bFromCADFile = value;
            }
        }

        /// <summary>
        /// The unit value.
        /// </summary>
        public double Value
        {
            get
            {
                return this.m_dValue;
            }
            set
            {
                this.m_dValue = value;
            }
        }
        #endregion

        #region constructors
        /// <summary>
        /// The parameterless form leaves FromCADFile false and Value at 0.0. Read then fills in
        /// both fields.
        /// </summary>
        public PRCUnit()
        {
        }

        public PRCUnit(bool pFromCADFile,double pValue)
        {
            this.FromCADFile = pFromCADFile;
            this.Value = pValue;
        }
        #endregion

        #region operations

        #region static operations
        public static PRCUnit Read(PRCReader prcReader)
        {
            prcReader.Indent("Unit");

            PRCUnit oRCUnit = new PRCUnit();

            // The boolean must be read before the double, which matches the order in Write.
            oRCUnit.FromCADFile = prcReader.ReadBoolean("FromCADFile");
            oRCUnit.Value = prcReader.ReadDouble("Value");

            prcReader.Dedent("Unit");
            return oRCUnit;
        }
        #endregion

        #region non-satic operations
        internal void Write(PRCWriter prcWriter)
        {
            prcWriter.WriteBoolean(this.FromCADFile);
            prcWriter.WriteDouble(this.Value);
        }
        #endregion

        #endregion
    }
}
