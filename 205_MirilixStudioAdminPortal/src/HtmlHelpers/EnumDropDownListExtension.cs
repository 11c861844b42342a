using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Linq.Expressions;
using System.Text.RegularExpressions;

namespace Mirilix.Studio.AdminPortal.HtmlHelpers
{
    public static class EnumDropDownListExtension
    {
        /// <summary>
        /// Matches an uppercase letter preceded by a lowercase one, or an uppercase letter followed
        /// by a lowercase one. A space goes before each match.
        /// </summary>
        private static string _splitCapitals = @"((?<=\p{Ll})\p{Lu}|\p{Lu}(?=\p{Ll}))";
        private static Regex _splitCapitalsRegex = new Regex(_splitCapitals);

        /// <summary>
        /// Lists every value of TEnum, using each value's ToString() as both text and value. The
        /// option equal to selectedValue is marked as selected.
        /// </summary>
        public static MvcHtmlString EnumDropDownListFor<TModel, TProperty, TEnum>(this HtmlHelper<TModel> htmlHelper,
            Expression<Func<TModel, TProperty>> expression,
            TEnum selectedValue)
        {
            IEnumerable<TEnum> values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();

            IEnumerable<SelectListItem> items = from value in values
                                                select new SelectListItem
                                                {
                                                    Text = value.ToString(),
                                                    Value = value.ToString(),
                                                    Selected = value.Equals(selectedValue)
                                                };

            return htmlHelper.DropDownListFor(expression, items);
        }

        /// <summary>
        /// When you want to use a certain enum to generate a dropdown list and need to restrict some of them.
        /// </summary>
        /// <typeparam name="TModel">Model</typeparam>
        /// <typeparam name="TProperty">Property</typeparam>
        /// <typeparam name="TEnum">Enum</typeparam>
        /// <returns>A drop down list expression.</returns>
        public static MvcHtmlString EnumDropDownListFor<TModel, TProperty, TEnum>(this HtmlHelper<TModel> htmlHelper,
            Expression<Func<TModel, TProperty>> expression,
            TEnum selectedValue, IEnumerable<TEnum> restrictedValues)
        {
// ReSharper disable RedundantCast
            var values = Enum.GetValues(typeof(TEnum)).Cast<TEnum>();
// ReSharper restore RedundantCast

            var items = from value in values
                        where !restrictedValues.Contains(value)
                        select new SelectListItem
                        {
                            // Display text is split into words, but the posted value keeps the
                            // enum name so it still binds back to TEnum.
                            Text = SplitCapitalWords(value.ToString()),
                            Value = value.ToString(),
                            Selected = value.Equals(selectedValue)
                        };

            return htmlHelper.DropDownListFor(expression, items);
        }

        /// <summary>
        /// Method splits all the separate words in a constant with spaces.
        /// 
        /// *** This is very specific to this project! ***
        /// </summary>
        private static string SplitCapitalWords(string word)
        {
            // For example, "MixedModeCredentials" becomes "Mixed Mode Credentials" and "ABCWord"
            // becomes "ABC Word". When the first letter matches, it gets a leading space, which
            // Trim removes.
            string splitWord = _splitCapitalsRegex.Replace(word, " $1");

            return splitWord.Trim();
        }
    }
}
