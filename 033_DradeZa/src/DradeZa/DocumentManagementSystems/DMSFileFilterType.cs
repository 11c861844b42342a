/*
 * Three file filter choices: PDF, Image and All, valued 0 to 2.
 */
namespace DradeZa.DocumentManagementSystems
{
    public enum DMSFileFilterType 
    { 
        PDF, 
        Image,
        All
    }
}
