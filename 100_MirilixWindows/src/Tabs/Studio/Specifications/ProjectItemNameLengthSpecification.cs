namespace Mirilix.Windows.Tabs.Studio.Specifications
{
    /// <summary>
    /// The limit is inclusive, so a 160-character name passes and 161 fails. A null target throws.
    /// </summary>
    public class ProjectItemNameLengthSpecification : ISpecification<string>
    {
        /// <summary>
        /// Project item paths can't reach higher then 256 characters. 
        /// In order to give the user a reasonably sized file/folder path, we'll cap it at 160 characters
        /// </summary>
        public bool IsSpecifiedBy(string target)
        {
            return target.Length <= 160;
        }
    }
}
