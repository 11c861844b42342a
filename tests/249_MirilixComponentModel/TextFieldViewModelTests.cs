using Mirilix.ComponentModel;
using Xunit;

namespace Mirilix.Tests.ComponentModel
{
    public class TextFieldViewModelTests
    {
        [Fact]
        public void TypedTextIsParsedValidatedAndRejectedTextKeepsTheLastGoodValue()
        {
            var field = new TextFieldViewModel<int>(Int32Formatter.Default, new Int32Validator(0, 10), 3);
            Assert.Equal("3", field.Text);

            field.Text = "7";
            Assert.True(field.IsValid);
            Assert.Equal(7, field.Value);

            field.Text = "seven";
            Assert.False(field.IsValid);
            Assert.Equal("seven is not a valid numeric value.", field.Error);
            Assert.Equal(7, field.Value);

            field.Text = "12";
            Assert.False(field.IsValid);
            Assert.Equal("A value between 0 and 10 is required.", field.Error);
            Assert.Equal(7, field.Value);

            field.Value = 4;
            Assert.Equal("4", field.Text);
            Assert.True(field.IsValid);
            Assert.Null(field.Error);
        }
    }
}
