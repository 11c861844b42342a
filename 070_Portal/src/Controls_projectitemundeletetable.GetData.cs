using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

public partial class Controls_projectitemundeletetable
{
    /// <summary>
    /// The deleted project items that can be undeleted (the tops of deleted subtrees), with their
    /// project's public ID and their uploader's e-mail, searched, sorted and cut to the page.
    /// </summary>
    protected IEnumerable<ProjItemListItem> GetData(ref int from, ref int to, out int itemCount)
    {
        using (var context = StudioUtilities.CreateStudioDbContext())
        {
            IQueryable<ProjItemListItem> itemQuery =
                from item in context.ProjectItemDeleteds
                join project in context.Projects on item.ProjectID equals project.ProjectID
                join uploader in context.Users on item.UploaderID equals uploader.UserID into uploaders
                from uploader in uploaders.DefaultIfEmpty()
                where item.DeletedStatus == (int)ProjectItemDeletedStatus.Deleted
                select new ProjItemListItem
                {
                    Name = item.Name,
                    ProjectItemDeletedID = item.ProjectItemDeletedID,
                    ProjectID = project.PublicID,
                    IsFolder = item.IsFolder,
                    Uploader = uploader.Email,
                    Size = (int)(item.Size ?? 0),
                    OriginalLocation = item.OriginalLocation,
                    DateCreated = item.Created,
                    DateDeleted = item.Deleted
                };

            itemQuery = AddSearchOrderCriteria(itemQuery);

            var items = GridViewUtilities.GetPageGeneric(
                                            ref from, ref to, m_ItemsPerPage,
                                            out itemCount, itemQuery,
                                            "projectItemUnDeleteTablePageCount",
                                            "projectItemUnDeleteTablePage", Session);
            return items;
        }
    }
}
