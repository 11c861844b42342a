using Microsoft.FSharp.Collections;
using Mirilix.XFA.PictureClause;
using Xunit;

namespace Mirilix.Tests.Part130
{
    public class SyntaxTreeTests
    {
        static AST.pictureClause Numeric(params AST.numToken[] tokens)
        {
            return AST.pictureClause.NewSimplePictureClause(AST.simplePictureClause.NewNumericPictureClause(ListModule.OfArray(tokens)));
        }

        [Fact]
        public void Picture_clauses_compare_by_case_then_by_their_symbols()
        {
            var zz9 = Numeric(AST.numToken.NUM_z, AST.numToken.NUM_z, AST.numToken.NUM_9);
            Assert.Equal(zz9, Numeric(AST.numToken.NUM_z, AST.numToken.NUM_z, AST.numToken.NUM_9));
            Assert.Equal(zz9.GetHashCode(), Numeric(AST.numToken.NUM_z, AST.numToken.NUM_z, AST.numToken.NUM_9).GetHashCode());
            Assert.NotEqual(zz9, Numeric(AST.numToken.NUM_z, AST.numToken.NUM_9));

            // 8 comes before 9 among the numeric symbols; a simple clause before a predefined one
            Assert.True(Numeric(AST.numToken.NUM_8).CompareTo(Numeric(AST.numToken.NUM_9)) < 0);
            Assert.True(zz9.CompareTo(AST.pictureClause.NewPredefinedPictureClause(AST.predefinedPictureClause.NumInteger)) < 0);

            var literal = AST.numToken.NewNUM_COMMON_TOKEN(AST.commonToken.NewLITERAL("kg"));
            Assert.Equal(AST.numToken.Tags.NUM_COMMON_TOKEN, literal.Tag);
            Assert.Equal(literal, AST.numToken.NewNUM_COMMON_TOKEN(AST.commonToken.NewLITERAL("kg")));
            Assert.NotEqual(literal, AST.numToken.NewNUM_COMMON_TOKEN(AST.commonToken.NewLITERAL("lb")));
        }
    }
}
