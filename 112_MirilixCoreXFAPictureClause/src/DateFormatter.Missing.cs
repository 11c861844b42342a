// Written for session 6 (task h7): PictureClause.cs's DateTokenMapper calls DateFormatter.outputFormatDateToken(token,
// input), which stands nowhere in this generation (130_Mirilix's old copy takes a time zone as well). It reads the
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
