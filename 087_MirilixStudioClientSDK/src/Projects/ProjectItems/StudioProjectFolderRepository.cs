/*
 * Keeps an in-memory index of project folders keyed by relative path. AddOrUpdate handles renames
 * by dropping the old path key before storing under the new one, lookups by ID scan every entry,
 * and UpdateConnection points every stored folder at a new connection. LoadContents does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.SDK.Projects.ProjectItems
{
    public class StudioProjectFolderRepository : IStudioProjectFolderRepository
    {
        /// <summary>
        /// Path is the only key; two folders with the same Info.Path cannot coexist, and the later
        /// one replaces the earlier.
        /// </summary>
        private readonly Dictionary<string, IStudioProjectFolder> _foldersByPath = new Dictionary<string, IStudioProjectFolder>();

        /// <summary>
        /// Rename example: with oldRelativePath "A/B" and a new path "A/C", the "A/B" entry is
        /// removed and the folder is stored at "A/C", overwriting any folder already there.
        /// </summary>
        public void AddOrUpdate(IStudioProjectFolder folder, string oldRelativePath)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            if (folder.Info.Path == null)
            {
                throw new ArgumentException("folder.Info.Path");
            }

            if (oldRelativePath != null && oldRelativePath != folder.Info.Path)
            {
                _foldersByPath.Remove(oldRelativePath);
            }

            if (_foldersByPath.ContainsKey(folder.Info.Path))
            {
                _foldersByPath[folder.Info.Path] = folder;
            }
            else
            {
                _foldersByPath.Add(folder.Info.Path, folder);
            }            
        }

        /// <summary>
        /// Removes whatever entry sits at the folder's current Info.Path; the match is by path, not
        /// by object reference.
        /// </summary>
        public void Remove(IStudioProjectFolder folder)
        {
            if (_foldersByPath.ContainsKey(folder.Info.Path))
                _foldersByPath.Remove(folder.Info.Path);
        }
       
        public IStudioProjectFolder GetById(StudioProjectItemId itemId)
        {
            if (itemId == null) 
                throw new ArgumentNullException("itemId");

            // Linear scan returning the first folder whose Id matches; with no match, the default
            // pair's Value is null.
            var result = this._foldersByPath.FirstOrDefault(fd => fd.Value.Info.Id.Equals(itemId));

            return result.Value;
        }

        public IStudioProjectFolder GetByPath(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");

            return this._foldersByPath.ContainsKey(path)
                ? this._foldersByPath[path]
                : null;
        }
       
        /// <summary>
        /// Returns the Info of each stored folder in dictionary enumeration order, which is not
        /// tied to path order.
        /// </summary>
        public List<StudioProjectFolderInfo> GetMetadata()
        {
            var result = new List<StudioProjectFolderInfo>();
            var allFolderPaths = this._foldersByPath.Keys;

            foreach (var path in allFolderPaths)
                result.Add(this._foldersByPath[path].Info);

            return result;
        }
        
        public void UpdateConnection(IStudioProjectConnection pConnection)
        {
            var allFolderPaths = this._foldersByPath.Keys;

            // Only the folder object's property is assigned, so the dictionary itself is unchanged
            // and enumerating its Keys stays valid.
            foreach (var path in allFolderPaths)
                this._foldersByPath[path].Connection = pConnection;
        }

        /// <summary>
        /// StudioProjectFolderRepository doesn't yet support lower level loading.
        /// </summary>
        /// <param name="folder"></param>
        public void LoadContents(IStudioProjectFolder folder)
        {

        }
    }
}
