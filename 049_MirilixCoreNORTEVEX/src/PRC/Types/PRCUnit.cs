/*
 * Holds a unit value and a flag saying whether it came from the CAD file. Both Read and Write
 * handle them as a boolean followed by a double, in that order.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types
{
    public class PRCUnit
    {

        #region Properties

        protected bool m_bFromCADFile;
        private double m_dValue;

        public bool FromCADFile
        {
            get { return m_bFromCADFile; }
            set { m_bFromCADFile = value; }
        }
        public double Value
        {
            get { return m_dValue; }
            set { m_dValue = value; }
        }

        #endregion

        /// <summary>
        /// Leaves FromCADFile false and Value 0.0 until they are set.
        /// </summary>
        public PRCUnit() { }
        public PRCUnit(bool pFromCADFile, double pValue)
        {
            FromCADFile = pFromCADFile;
            Value = pValue;
        }

        public static PRCUnit Read(PRCReader prcReader)
        {
            prcReader.Indent("Unit");
            PRCUnit currentType = new PRCUnit();
            currentType.FromCADFile = prcReader.ReadBoolean("FromCADFile");
            currentType.Value = prcReader.ReadDouble("Value");
            prcReader.Dedent("Unit");
            return currentType;
        }
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(FromCADFile);
            pWriter.WriteDouble(Value);
        }
    }
}
