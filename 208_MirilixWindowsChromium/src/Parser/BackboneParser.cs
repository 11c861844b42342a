using System.Text;

namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// Reads everything up to the first of its stop strings and consumes that stop string too; the
    /// output is the text before it. Fails, consuming nothing, where no stop string follows.
    /// </summary>
    public class BackboneParser : Parser
    {
        private readonly string[] m_stops;

        public BackboneParser(string[] stops)
        {
            m_stops = stops;
        }

        public bool CanContinue { get; set; }

        public bool Parse(ParseState toks, out object output)
        {
            int startPosition = toks.Position;
            StringBuilder text = new StringBuilder();

            while (!toks.IsComplete)
            {
                int stopPosition = toks.Position;
                if (AnyCharacterButParser.TryConsumeStop(toks, m_stops))
                {
                    CanContinue = false;
                    output = text.ToString();
                    return true;
                }
                toks.Position = stopPosition;

                text.Append(toks.Token);
                toks.IncrementPosition();
            }

            // The input ran out before a stop string: more input could still complete it.
            CanContinue = true;
            toks.Position = startPosition;
            output = null;
            return false;
        }
    }
}
