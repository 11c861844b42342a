using System;
using Microsoft.FSharp.Collections;
using Mirilix.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.Part130
{
    public class NumericFormatterTests
    {
        static FSharpList<AST.numToken> Picture(params AST.numToken[] tokens)
        {
            return ListModule.OfArray(tokens);
        }

        static readonly AST.numToken z = AST.numToken.NUM_z, Z = AST.numToken.NUM_Z, nine = AST.numToken.NUM_9,
            point = AST.numToken.NUM_Period, comma = AST.numToken.NUM_COMMA, sign = AST.numToken.NUM_S;

        [Fact]
        public void A_number_is_formatted_with_a_numeric_picture()
        {
            var zz9_99 = Picture(z, z, nine, point, nine, nine);
            Assert.Equal("12.50", NumericFormatter.outputNumber(zz9_99, "12.5", false));
            // fraction digits are filled and rounded to the picture's; z prints nothing, Z a space
            Assert.Equal("7.00", NumericFormatter.outputNumber(zz9_99, "7", false));
            Assert.Equal("1.26", NumericFormatter.outputNumber(zz9_99, "1.256", false));
            Assert.Equal("  7", NumericFormatter.outputNumber(Picture(Z, Z, nine), "7", false));
            Assert.Equal("1,234.50", NumericFormatter.outputNumber(Picture(z, comma, z, z, nine, point, nine, nine), "1234.5", false));
        }

        [Fact]
        public void The_sign_symbol_shows_a_minus_or_a_space()
        {
            var s999 = Picture(sign, nine, nine, nine);
            Assert.Equal("-012", NumericFormatter.outputNumber(s999, "-12", false));
            Assert.Equal(" 012", NumericFormatter.outputNumber(s999, "12", false));
        }

        [Fact]
        public void Digits_the_picture_has_no_room_for_are_refused_except_in_a_zero_clause()
        {
            var ZZ9 = Picture(Z, Z, nine);
            Assert.Throws<FormatException>(() => NumericFormatter.outputNumber(ZZ9, "12345", false));
            Assert.Equal("345", NumericFormatter.outputNumber(ZZ9, "12345", true));
        }
    }
}
