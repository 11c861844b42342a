/*
 * Holds a line style's name, description and optional style data. Equality is decided by style
 * content when the other model's data is built-in, and by name otherwise.
 */
using System;
using DradeZa.PDFGraphics.Line;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Annotations.LineStyles
{
    public class PDFLineStyleModel : ILineStyleModel
    {
        /// <summary>
        /// Creates a model with no style data, so it never equals a model whose data is built-in.
        /// </summary>
        public PDFLineStyleModel(string name, string description) 
            : this(name, description, null)
        {

        }

        public PDFLineStyleModel(string name, string description, ILineStyle data)
        {
            Name = name;
            Description = description;
            Data = data;
        }

        public string Name { get; }

        public string Description { get; }

        public ILineStyle Data { get; }

        #region IEquatable<ILineStyleModel> Members

        public bool Equals(ILineStyleModel other)
        {
            if (other is null) return false;

            // for PDF Line Styles, we need to preform a more rigorous comparison than simply the name field to determine equality
            if (other.Data is LineStyleBuiltIn lOtherData)
            {
                // Names are ignored here: two built-in styles with different names but the same
                // Pattern and IsLineEffect are equal. When the other model is built-in, this
                // model's data must be built-in as well.
                if (Data is LineStyleBuiltIn lThisData &&
                    lOtherData.Pattern == lThisData.Pattern                  &&
                    lThisData.IsLineEffect == lOtherData.IsLineEffect
                )
                {
                    return true;
                }

                return false;
            }

            // Reached only when the other model's data is not built-in. The comparison is ordinal,
            // and two null names count as equal.
            return string.Equals(other.Name, Name);
        }

        #endregion
    }
}
