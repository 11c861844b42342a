using Mirilix.Studio.Client.SDK.Projects.ProjectItems;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Order of file and folder names in the studio lists: digits compare by their value, so
    /// "file2" comes before "file10".
    /// </summary>
    public static class FileSort
    {
        public static int CompareNatural(string pFirst, string pSecond)
        {
            using (var comparer = new NaturalComparer())
            {
                return comparer.Compare(pFirst, pSecond);
            }
        }
    }
}
