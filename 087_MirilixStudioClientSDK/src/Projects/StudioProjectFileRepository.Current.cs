/*
 * Keeps an in-memory index of project files keyed by their path in lower case, so lookups by path
 * ignore letter case. AddOrUpdate inserts or replaces the entry for a file's current Info.Path.
 * When it is also given the file's former relative path, it first drops the entry under that old
 * key, so a renamed or moved file is not listed twice. Lookups by id or by name scan every entry
 * and return the first match, or null when none matches, while UpdateConnection assigns one
 * connection to every stored file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectFileRepository : IStudioProjectFileRepository
    {
        /// <summary>
        /// Keys are always Info.Path after ToLower, and every read and write here lowers its path
        /// first, so two paths that differ only in case share one entry.
        /// </summary>
        private readonly Dictionary<string, IStudioProjectFile> _filesByPath = new Dictionary<string, IStudioProjectFile>();

        public void AddOrUpdate(IStudioProjectFile file, string relativePath = null)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // The old key is removed only when it differs from the new path ignoring case. For
            // example, old "Docs/A.txt" with new path "docs/b.txt" drops "docs/a.txt", while a
            // pure case change keeps the key and the entry is simply replaced below.
            if (relativePath != null && relativePath.ToLower() != file.Info.Path.ToLower())
            {
                _filesByPath.Remove(relativePath.ToLower());
            }

            // An existing key is overwritten rather than added, because Dictionary.Add throws
            // ArgumentException on a duplicate key.
            if (_filesByPath.ContainsKey(file.Info.Path.ToLower()))
            {
                _filesByPath[file.Info.Path.ToLower()] = file;
            }
            else
            {
                _filesByPath.Add(file.Info.Path.ToLower(), file);
            }
        }

        /// <summary>
        /// Each file is added without an old path, so no stale keys are removed. A null element
        /// throws partway through, leaving the earlier files already stored.
        /// </summary>
        public void AddOrUpdate(IEnumerable<IStudioProjectFile> projectFiles)
        {
            foreach (var pf in projectFiles)
                AddOrUpdate(pf);
        }

        public void Remove(IStudioProjectFile file)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            if (_filesByPath.ContainsKey(file.Info.Path.ToLower()))
            {
                _filesByPath.Remove(file.Info.Path.ToLower());
            }
        }

        /// <summary>
        /// Removes by the lowered path only. A path that is not stored is ignored, while a null or
        /// empty path throws.
        /// </summary>
        public void Remove(string oldFilePath, int fileId, int parentFolderId)
        {
            if (string.IsNullOrEmpty(oldFilePath))
            {
                throw new ArgumentNullException(nameof(oldFilePath));
            }

            oldFilePath = oldFilePath.ToLower();
            if (_filesByPath.ContainsKey(oldFilePath))
            {
                _filesByPath.Remove(oldFilePath);
            }
        }

        public IStudioProjectFile GetById(StudioProjectItemId itemId)
        {
            if (itemId == null)
            {
                throw new ArgumentNullException(nameof(itemId));
            }

            // Linear scan comparing Info.Id with Equals. When nothing matches, FirstOrDefault
            // yields a default KeyValuePair whose Value is null.
            return _filesByPath.FirstOrDefault(fd => fd.Value.Info.Id.Equals(itemId)).Value;
        }

        public IStudioProjectFile GetByPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException(nameof(path));
            }

            return _filesByPath.ContainsKey(path.ToLower()) ? _filesByPath[path.ToLower()] : null;
        }

        public IStudioProjectFile GetByName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The name comparison is ordinal and case-sensitive, unlike path lookups. When several
            // files share a name, the one returned depends on the dictionary's enumeration order.
            return _filesByPath.FirstOrDefault(fd => fd.Value.Info.Name.Equals(name)).Value;
        }

        /// <summary>
        /// Builds a fresh list on each call, so callers who add to it or remove from it do not
        /// change the repository.
        /// </summary>
        public List<StudioProjectFileInfo> GetMetadata()
        {
            var returnValue = new List<StudioProjectFileInfo>();
            foreach (var fileData in _filesByPath.Keys)
            {
                returnValue.Add(_filesByPath[fileData].Info);
            }
            return returnValue;
        }

        /// <summary>
        /// Only a property on each stored file is set and the dictionary itself is not changed, so
        /// assigning while enumerating its keys is allowed.
        /// </summary>
        public void UpdateConnection(IStudioProjectConnection pConnection)
        {
            foreach (var fileRep in _filesByPath.Keys)
            {
                _filesByPath[fileRep].Connection = pConnection;
            }
        }
    }
}
