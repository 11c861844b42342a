using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Splits a Studio URI into "public ID" and "project partial" paths.
    /// 
    /// Assumes that the first portion of the string is the public ID.
    /// </summary>
    /// <example>
    /// given studio://server.example/123456/Project/folder/file.pdf
    /// 
    /// ProjectPartialPath = /folder/file.pdf
    ///
    /// hint:
    /// 1. You can tack ".Substring(1)" to remove the leading "/" in the ProjectPartialPath
    /// 2. You can wrap ".Substring(ProjectID.Length + 9)" to include public ID with rest of PathString.
    /// </example>
    public interface IStudioPathString
    {
        /// <summary>
        /// The first path segment, taken to be the public ID.
        /// </summary>
        String ProjectID { get; }
        /// <summary>
        /// Starts with "/" and follows the project name, so Substring(1) removes the leading slash.
        /// </summary>
        String ProjectPartialPath { get; }
        String Server { get; }
    }
}
