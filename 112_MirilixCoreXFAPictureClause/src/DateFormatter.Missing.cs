// DateFormatter.outputFormatDateToken(token, input), which PictureClause.cs's DateTokenMapper calls: it reads the
// stored date the way HelperOperations.parseDateTime does and hands it to formatDateTokenValue, which renders the token.
namespace Mirilix.Core.XFA.PictureClause
{
    public static partial class DateFormatter
    {
        public static string outputFormatDateToken(AST.dateToken dt, string input)
        {
            return formatDateTokenValue(dt, input, HelperOperations.parseDateTime(input), null);
        }
    }
}
