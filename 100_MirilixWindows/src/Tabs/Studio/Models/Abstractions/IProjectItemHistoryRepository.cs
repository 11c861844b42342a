/*
 * Read-only history source: takes an integer project item ID and returns that item's
 * ProjectItemHistoryDTO records in descending order.
 */
using System.Linq.Expressions;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    public interface IProjectItemHistoryRepository
    {       
        System.Collections.Generic.IEnumerable<ProjectItemHistoryDTO> GetHistoryInDescendingOrder(int pProjectItemID);
    }
}
