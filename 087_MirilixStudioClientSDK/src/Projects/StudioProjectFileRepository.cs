/*
 * Keeps an in-memory index of project files keyed by lower-cased relative path, so lookups and
 * removals by path ignore case. Adding a file whose path is already present replaces that entry.
 * Passing the previous path when a file's path has changed drops the stale key first. Lookups by
 * id or name scan every entry, while lookup by path goes straight to the key.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

namespace Mirilix.Studio.Client.SDK.Projects
{
  public class StudioProjectFileRepository : IStudioProjectFileRepository
  {
    /// <summary>
    /// Keys are always lower-cased paths, and every method lower-cases its input the same way so
    /// that it matches.
    /// </summary>
    private readonly Dictionary<string, IStudioProjectFile> _filesByPath = new Dictionary<string, IStudioProjectFile>();

    public void AddOrUpdate( IStudioProjectFile file, string relativePath = null )
    {
      if( file == null )
        throw new ArgumentNullException( "file" );

      // Handles a changed path. For example, when "A/x.txt" becomes "A/y.txt", the key "a/x.txt"
      // is removed and only "a/y.txt" remains.
      if( relativePath != null && relativePath.ToLower() != file.Info.Path.ToLower() )
        _filesByPath.Remove( relativePath.ToLower() );

      if( _filesByPath.ContainsKey( file.Info.Path.ToLower() ) )
      {
        _filesByPath[file.Info.Path.ToLower()] = file;
      }
      else
      {
        _filesByPath.Add( file.Info.Path.ToLower(), file );
      }
    }

    public void AddOrUpdate( IEnumerable<IStudioProjectFile> projectFiles )
    {
      foreach( var projectFile in projectFiles )
      {
        AddOrUpdate( projectFile );
      }
    }

    public void Remove( IStudioProjectFile file )
    {
      if( file == null )
        throw new ArgumentNullException( "file" );
      if( _filesByPath.ContainsKey( file.Info.Path.ToLower() ) )
        _filesByPath.Remove( file.Info.Path.ToLower() );
    }

    public void Remove( string oldFilePath, int fileId, int parentFolderId )
    {
      //Making absolute certain empty folder path doesn't set the root folder as a file
      if( String.IsNullOrEmpty( oldFilePath ) )
        throw new ArgumentNullException( "oldFilePath" );

      // Lower-cased so it matches the stored keys.
      oldFilePath = oldFilePath.ToLower();

      // Remove from file directory
      if( _filesByPath.ContainsKey( oldFilePath ) )
        _filesByPath.Remove( oldFilePath );
    }

    public IStudioProjectFile GetById( StudioProjectItemId itemId )
    {
      if( itemId == null )
        throw new ArgumentNullException( "itemId" );

      // Linear scan over all entries. It returns the first match in enumeration order, or null
      // when nothing matches, because the default pair's Value is null.
      return _filesByPath.FirstOrDefault( fd => fd.Value.Info.Id.Equals( itemId ) ).Value;
    }

    public IStudioProjectFile GetByPath( String path )
    {
      if( path == null )
        throw new ArgumentNullException( "path" );
      // A missing path returns null rather than throwing.
      if( !_filesByPath.ContainsKey( path.ToLower() ) )
        return null;
      return _filesByPath[path.ToLower()];
    }

    public IStudioProjectFile GetByName( String name )
    {
      if( name == null )
        throw new ArgumentNullException( "name" );

      // The name comparison is ordinal and case-sensitive, unlike lookup by path, and the first
      // match in enumeration order wins.
      return _filesByPath.FirstOrDefault( fd => fd.Value.Info.Name.Equals( name ) ).Value;
    }

    public List<StudioProjectFileInfo> GetMetadata()
    {
      var filesMetaData = new List<StudioProjectFileInfo>();

      foreach( var path in _filesByPath.Keys )
      {
        filesMetaData.Add( _filesByPath[path].Info );
      }

      return filesMetaData;
    }

    /// <summary>
    /// Setting a property on each stored file does not change the dictionary itself, so iterating
    /// Keys while assigning is allowed.
    /// </summary>
    public void UpdateConnection( IStudioProjectConnection pConnection )
    {
      foreach( var path in _filesByPath.Keys )
      {
        _filesByPath[path].Connection = pConnection;
      }
    }
  }
}
