/*
 * Pairs a hatch pattern's name with its pattern data in a read-only model, and treats two models
 * as equal when their names match by ordinal string comparison.
 */
using System;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.HatchPatterns
{
    public class PDFHatchPatternModel : IHatchPatternModel
    {
        public PDFHatchPatternModel(string name, IHatchPattern data)
        {
            Name = name;
            Data = data;
        }

        #region IHatchPatternModel Members


        /// <summary>
        /// A null other is compared as a null name, so it matches only when Name is null too.
        /// </summary>
        public bool Equals(IHatchPatternModel other)
        {
            return string.Equals(Name, other?.Name);
        }

        public string Name { get; }

        public IHatchPattern Data { get; }

        #endregion

    }
}
