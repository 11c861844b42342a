using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    /// <summary>
    /// The view model that controls the create checkmark panel
    /// </summary>
    public class CreateCustomColumnCheckmarkViewModel : ViewModel, ICustomColumnViewModel
    {
        #region Private Fields

        /// <summary>
        /// Shared across instances; the order here is the order shown in the dropdown.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<CustomColumnCheckmark.CheckmarkValue>> _defaultValueOptions =
            new[]
            {
                new DropDownItem<CustomColumnCheckmark.CheckmarkValue>(CustomColumnCheckmark.CheckmarkValue.Unchecked, CustomColumnCheckmark.CheckmarkValue.Unchecked.ToUIString()),
                new DropDownItem<CustomColumnCheckmark.CheckmarkValue>(CustomColumnCheckmark.CheckmarkValue.Checked, CustomColumnCheckmark.CheckmarkValue.Checked.ToUIString())
            };

        #endregion

        /// <inheritdoc />
        public CustomColumnCheckmark.CheckmarkValue DefaultValue { get; set; }

        /// <inheritdoc />
        public IEnumerable<DropDownItem<CustomColumnCheckmark.CheckmarkValue>> DefaultValueOptions => _defaultValueOptions;

        /// <inheritdoc />
        public IEnumerable<CustomColumnCheckmark.CheckmarkValue> DefaultValueOptionsEnumerable
        {
            // Lists every enum member, unlike DefaultValueOptions, which holds only the two
            // listed.
            get { return Enum.GetValues(typeof(CustomColumnCheckmark.CheckmarkValue)).Cast<CustomColumnCheckmark.CheckmarkValue>(); }
        }

        #region Class Methods

        /// <summary>
        /// Initializes the object
        /// </summary>
        public CreateCustomColumnCheckmarkViewModel()
        {
            // New checkmark columns default to checked.
            DefaultValue = CustomColumnCheckmark.CheckmarkValue.Checked;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="CreateCustomColumnCheckmarkViewModel"/> class.
        /// </summary>
        /// <param name="pColumn">The p column.</param>
        public CreateCustomColumnCheckmarkViewModel(CustomColumnCheckmark pColumn)
        {
            DefaultValue = pColumn.DefaultValue;
        }

        /// <summary>
        /// Constructs a checkmark
        /// </summary>
        /// <param name="pName">The name of the custom column</param>
        /// <param name="pDisplayOrder">The display order of the custom column</param>
        /// <param name="pLoadStatus">An Enum that contains information on the loading state of the checkmark.</param>
        /// <param name="pOriginalIndex">The original index of the checkmark. -1 value means that the checkmark is either new or modified.</param>
        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = ColumnLoadStatus.Unmodified, int pOriginalIndex = -1)
        {
            // The chosen default value is stored in the column; the load status and original index
            // are passed through unchanged.
            return new CustomColumnCheckmark(pName, pDisplayOrder, pLoadStatus, pOriginalIndex, DefaultValue);
        }

        /// <summary>
        /// Whether or not the given information is valid
        /// </summary>
        public bool IsValidData()
        {
            //This method always return true, because there isn't any error condition that will make this invalid similar to text and numerics.
            return true;
        }
        /// <inheritdoc/>
        public override string ToString()
        {
            return CoreLoc.Translated.StrCheckmark;
        }
        #endregion
    }
}
