/*
 * Pairs a from-CAD-file flag with a double value and serializes them as a boolean followed by a
 * double, the order Read expects. Both properties have public setters, so callers can change them
 * after construction or reading.
 */
namespace Mirilix.NORTEVEX.PRC.Types
{
    public class PRCUnit
    {
        protected bool m_bFromCADFile;
        public bool FromCADFile { get { return m_bFromCADFile; }
            set { m_bFromCADFile = value; } }
        public double Value { get; set; }


        /// <summary>
        /// Leaves FromCADFile false and Value 0 until they are set.
        /// </summary>
        public PRCUnit()
        {
        }

        public PRCUnit(bool pFromCADFile, double pValue)
        {
            FromCADFile = pFromCADFile;
            Value = pValue;
        }

        public static PRCUnit Read(PRCReader prcReader)
        {
            prcReader.Indent("Unit");

            var result = new PRCUnit();

            result.FromCADFile = prcReader.ReadBoolean("FromCADFile");
            result.Value = prcReader.ReadDouble("Value");

            prcReader.Dedent("Unit");
            return result;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(FromCADFile);
            pWriter.WriteDouble(Value);
        }
    }
}
