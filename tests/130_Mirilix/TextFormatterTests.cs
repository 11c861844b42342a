using System;
using Microsoft.FSharp.Collections;
using Mirilix.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.Part130
{
    public class TextFormatterTests
    {
        [Fact]
        public void A_text_value_is_formatted_with_a_text_picture_and_leftovers_are_refused()
        {
            var picture = ListModule.OfArray(new[] { AST.textToken.TEXT_A, AST.textToken.TEXT_X,
                AST.textToken.NewTEXT_COMMON_TOKEN(AST.commonToken.NewLITERAL("-")), AST.textToken.TEXT_9, AST.textToken.TEXT_9 });
            Assert.Equal("a7-12", TextFormatter.outputText(picture, "a712"));

            var twoDigits = ListModule.OfArray(new[] { AST.textToken.TEXT_9, AST.textToken.TEXT_9 });
            Assert.Throws<FormatException>(() => TextFormatter.outputText(twoDigits, "123")); // a digit left over
            Assert.Throws<FormatException>(() => TextFormatter.outputText(twoDigits, "1x"));  // not a digit
        }
    }
}
