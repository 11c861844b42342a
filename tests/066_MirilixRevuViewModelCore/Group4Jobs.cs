using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;
using Mirilix.Types.Core.Enums;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // Compare documents clouds a one-row strip of differences with its whole outline; the formula box completes the
    // term typed after an operator inside an open parenthesis.
    public class Group4Jobs
    {
        [Fact]
        public void A_one_row_strip_of_differences_is_clouded_with_its_outline()
        {
            // 30 x 10 pixels at 100 dpi and a 0.1 inch grid: one row of three cells, all different.
            var white = new InputImageContainer(new RawImage(Enumerable.Repeat((byte)255, 30 * 10 * 4).ToArray(), 30, 10, PixelFormat.Format32));
            var black = new InputImageContainer(new RawImage(new byte[30 * 10 * 4], 30, 10, PixelFormat.Format32));
            var settings = Stub<IComparisonSettingsModel>(("get_Dpi", 100), ("get_GridSize", 0.1f), ("get_Sensitivity", 10),
                ("get_ProxDetect", 0), ("get_MarginIgnore", 0f), ("get_DensityThreshold", 1));
            var units = Stub<IAppUnitConverter>(("ConvertPointsToUnits", 0f));
            var histogram = new Histogram(white, black, settings, units);

            var clouds = new HistogramClouder(new RightHug(), new IslandChecker()).Run(histogram, settings, _ => { });

            var cloud = Assert.Single(clouds);
            Assert.Equal(new[] { "0,0", "10,0", "20,0", "30,0", "30,10", "20,10", "10,10", "0,10", "0,0" },
                cloud.Perimeter.Select(p => p.X + "," + p.Y).ToArray());
        }

        [Fact]
        public void The_formula_box_completes_the_term_after_an_operator_inside_a_parenthesis()
        {
            var box = new AutoCompleteDropdownViewModel<object>
            {
                AllowMultipleTerms = true,
                AllowParenthesisAndBrackets = true,
                AllowSubstringMatch = true,
                IsMatchDisabledOnDeletion = true,
                ShouldShowNonMatchingItems = true,
            };
            box.AddDropdownItem("Width");
            box.AddDropdownItem("Height");

            box.StringValue = "(Width+He";

            Assert.Equal("Height", box.SelectedItem?.DisplayValue);
        }

        private static T Stub<T>(params (string Method, object Value)[] pAnswers)
        {
            return (T)new Answers(typeof(T), pAnswers.ToDictionary(a => a.Method, a => a.Value)).GetTransparentProxy();
        }

        private class Answers : RealProxy
        {
            private readonly Dictionary<string, object> _answers;

            public Answers(Type pType, Dictionary<string, object> pAnswers) : base(pType) { _answers = pAnswers; }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                if (!_answers.TryGetValue(call.MethodName, out object value))
                    throw new NotSupportedException(call.MethodName);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
