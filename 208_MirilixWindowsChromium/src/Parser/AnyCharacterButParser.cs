using System.Text;

namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// Reads characters up to (not including) the first of its stop strings, or to the end of the
    /// input; the output is the text read, which may be empty.
    /// </summary>
    public class AnyCharacterButParser : Parser
    {
        private readonly string[] m_stops;

        public AnyCharacterButParser(string[] stops)
        {
            m_stops = stops;
        }

        public bool CanContinue { get; set; }

        public bool Parse(ParseState toks, out object output)
        {
            StringBuilder text = new StringBuilder();

            while (!toks.IsComplete)
            {
                int position = toks.Position;
                bool atStop = TryConsumeStop(toks, m_stops);
                toks.Position = position;
                if (atStop)
                {
                    break;
                }

                text.Append(toks.Token);
                toks.IncrementPosition();
            }

            CanContinue = toks.IsComplete;
            output = text.ToString();
            return true;
        }

        /// <summary>
        /// True, with the position moved past it, where one of the stop strings stands at the
        /// position; else false, the position anywhere (the caller puts it back).
        /// </summary>
        internal static bool TryConsumeStop(ParseState toks, string[] stops)
        {
            int position = toks.Position;
            foreach (string stop in stops)
            {
                toks.Position = position;
                if (new StringParser(stop).Parse(toks, out object _))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
