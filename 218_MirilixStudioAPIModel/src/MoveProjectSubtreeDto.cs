/*
 * Target folder ID and new item name for moving a project subtree.
 */
namespace Mirilix.Studio.API.Model
{
    public class MoveProjectSubtreeDto
    {
        public int DestinationFolderID { get; set; }
        public string NewItemName { get; set; }
    }
}
