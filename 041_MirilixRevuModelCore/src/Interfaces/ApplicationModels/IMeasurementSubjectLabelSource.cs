namespace Mirilix.Revu.Model.Core.Interfaces.ApplicationModels
{
    /// <summary>
    /// Determines whether to use subject/label values and what they should be. 
    /// </summary>
    public interface IMeasurementSubjectLabelSource
    {
        /// <summary>
        /// Determines whether or not to add the subject
        /// </summary>
        bool UseSubject { get; }

        /// <summary>
        /// Determines whether or not to add the label
        /// </summary>
        bool UseLabel { get; }

        /// <summary>
        /// Determines subject value when active
        /// </summary>
        string Subject { get; set; }

        /// <summary>
        /// Determines label value when active
        /// </summary>
        string Label { get; set; }
    }
}
