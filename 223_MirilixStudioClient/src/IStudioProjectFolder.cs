/*
 * Declares a project folder whose child folder and file IDs are hash sets, so an ID appears at
 * most once, plus rename and parent checks.
 */
using System;
using System.Collections.Generic;

using Mirilix.Studio.Client.SDK.Data;

namespace Mirilix.Studio.Client
{
    public interface IStudioProjectFolder : IStudioProjectItem
    {
        void SetName(String pNewName);
        HashSet<Int32> FolderIds { get; }
        HashSet<Int32> FileIds { get; }
        void UpdatePropertiesFrom(ProjectFolder source);

        Boolean IsParentOf(Int32 pFileOrFolderID);
        Boolean IsEmpty();
    }
}
