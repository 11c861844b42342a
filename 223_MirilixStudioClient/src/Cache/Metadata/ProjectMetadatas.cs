/*
 * Holds the cached forms of project data (members, one user's permissions, restricted users,
 * sessions and the set of joined projects), each converting to and from its SDK.Data type. The
 * list-backed classes share one pattern. CopyFrom clears and refills the list made in the
 * constructor, and Translate maps the items back to new SDK objects. Equals compares counts first
 * and then each item at the same index, so order matters. ProjectSetMetadata instead replaces its
 * set on copy and has no Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Mirilix.Studio.Client.Cache.Metadata
{
    [Serializable]
    public class ProjectMemberMetadata : ITranslatable<IEnumerable<SDK.Data.User>>, IEquatable<IEnumerable<SDK.Data.User>>
    {
        /// <summary>
        /// An empty list from the start lets CopyFrom and Equals run on a new instance.
        /// </summary>
        public ProjectMemberMetadata()
        {
            ProjectUsers = new List<ProjectUser>();
        }

        public List<ProjectUser> ProjectUsers { get; set; }

        //NOTE: We also need the users status, but we do not store it in cache (also don't want to store it in DB)

        public void CopyFrom(IEnumerable<SDK.Data.User> source)
        {
            this.ProjectUsers.Clear();

            foreach (SDK.Data.User item in source)
            {
                ProjectUsers.Add(new ProjectUser() { DefaultName = item.DefaultName, Email = item.Email });
            }
        }

        public IEnumerable<SDK.Data.User> Translate()
        {
            // Deferred Select: each enumeration of the result builds new User objects from the
            // current ProjectUsers, so later list changes show through.
            return this.ProjectUsers.Select(p => new SDK.Data.User
            {
                DefaultName = p.DefaultName,
                Email = p.Email
            });
        }

        /// <summary>
        /// A null source throws from Count. source is walked again by ElementAt for each index.
        /// </summary>
        public bool Equals(IEnumerable<SDK.Data.User> source)
        {
            if (this.ProjectUsers.Count == source.Count())
            {
                for (int i = 0; i < ProjectUsers.Count; i++)
                {
                    if (!(ProjectUsers[i].Equals(source.ElementAt(i))))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    public class ProjectUser : IEquatable<SDK.Data.User>
    {
        public string Email { get; set; }

        public string DefaultName { get; set; }

        /// <summary>
        /// Only DefaultName and Email are compared, which is all the cache holds for a user.
        /// </summary>
        public bool Equals(SDK.Data.User source)
        {
            bool bResult = true;
            bResult = bResult && (this.DefaultName == source.DefaultName);
            bResult = bResult && (this.Email == source.Email);
            return bResult;
        }
    }

    [Serializable]
    public class ProjectPrivilegesMetadata : ITranslatable<SDK.Data.UserPermissions>, IEquatable<SDK.Data.UserPermissions>
    {
        public ProjectPrivilegesMetadata()
        {
            Permissions = new List<ProjectPermission>();
        }

        public string Email { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// XmlElement on a list makes XmlSerializer write each item as a Permission element
        /// directly under the parent, with no wrapping element.
        /// </summary>
        [XmlElement("Permission")]
        public List<ProjectPermission> Permissions { get; set; }

        /// <summary>
        /// Name and email are copied before the permission list. A null source.Permissions
        /// therefore throws after Email and Name are already overwritten.
        /// </summary>
        public void CopyFrom(SDK.Data.UserPermissions source)
        {
            this.Email = source.Email;
            this.Name = source.Name;
            this.Permissions.Clear();

            foreach (SDK.Data.Permission item in source.Permissions)
            {
                Permissions.Add(new ProjectPermission() { Allow = item.Allow, Type = item.Type });
            }
        }

        /// <summary>
        /// ToList makes the permission list an eager snapshot, unlike the Select-based Translate
        /// methods in this file.
        /// </summary>
        public SDK.Data.UserPermissions Translate()
        {
            return new SDK.Data.UserPermissions()
            {
                Email = this.Email,
                Name = this.Name,
                Permissions = this.Permissions.Select(p => new SDK.Data.Permission
                        {
                            Allow = p.Allow,
                            Type = p.Type
                        }).ToList()
            };
        }

        /// <summary>
        /// Name and Email are checked first, so a mismatch returns without looking at permissions.
        /// Permissions must then match in count and at each index. For example, [Type 1 allowed,
        /// Type 2 denied] does not equal the same two entries reversed.
        /// </summary>
        public bool Equals(SDK.Data.UserPermissions source)
        {
            bool bResult = true;

            bResult = bResult && (this.Name == source.Name);
            bResult = bResult && (this.Email == source.Email);

            if (!bResult)
            {
                return false;
            }

            if (this.Permissions.Count == source.Permissions.Count())
            {
                for (int i = 0; i < this.Permissions.Count; i++)
                {
                    if (!(this.Permissions[i].Equals(source.Permissions[i])))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    public class ProjectPermission : IEquatable<SDK.Data.Permission>
    {
        public int Type { get; set; }

        public bool Allow { get; set; }

        /// <summary>
        /// Type and Allow must both match, so the same type allowed in one and denied in the other
        /// is unequal.
        /// </summary>
        public bool Equals(SDK.Data.Permission source)
        {
            bool bResult = true;
            bResult = bResult && (this.Type == source.Type);
            bResult = bResult && (this.Allow == source.Allow);
            return bResult;
        }
    }

    [Serializable]
    public class ProjectRestrictedUsersMetadata : ITranslatable<IEnumerable<SDK.Data.UserAccessSetting>>, IEquatable<IEnumerable<SDK.Data.UserAccessSetting>>
    {
        public ProjectRestrictedUsersMetadata()
        {
            RestrictedUsers = new List<ProjectRestrictedUser>();
        }

        public List<ProjectRestrictedUser> RestrictedUsers { get; set; }

        public void CopyFrom(IEnumerable<SDK.Data.UserAccessSetting> source)
        {
            this.RestrictedUsers.Clear();

            foreach (SDK.Data.UserAccessSetting item in source)
            {
                RestrictedUsers.Add(new ProjectRestrictedUser() { UserEmail = item.UserEmail, Status = item.Status });
            }
        }

        /// <summary>
        /// Deferred like the other Select-based Translate methods: each enumeration yields fresh
        /// UserAccessSetting objects.
        /// </summary>
        public IEnumerable<SDK.Data.UserAccessSetting> Translate()
        {
            return this.RestrictedUsers.Select(p => new SDK.Data.UserAccessSetting
            {
                Status = p.Status,
                UserEmail = p.UserEmail
            });
        }

        public bool Equals(IEnumerable<SDK.Data.UserAccessSetting> source)
        {
            if (this.RestrictedUsers.Count == source.Count())
            {
                for (int i = 0; i < RestrictedUsers.Count; i++)
                {
                    if (!(RestrictedUsers[i].Equals(source.ElementAt(i))))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    [Serializable]
    public class ProjectRestrictedUser : IEquatable<SDK.Data.UserAccessSetting>
    {
        public string UserEmail { get; set; }

        public SDK.Data.RestrictedUserStatus Status { get; set; }

        /// <summary>
        /// UserEmail compares by ordinal string equality, so a difference in letter case counts as
        /// a change. Status compares as the SDK enum value.
        /// </summary>
        public bool Equals(SDK.Data.UserAccessSetting source)
        {
            bool bResult = true;
            bResult = bResult && (this.UserEmail == source.UserEmail);
            bResult = bResult && (this.Status == source.Status);
            return bResult;
        }
    }

    [Serializable]
    public class ProjectSessionsMetadata : ITranslatable<IEnumerable<SDK.Data.Session>>, IEquatable<IEnumerable<SDK.Data.Session>>
    {
        public ProjectSessionsMetadata()
        {
            ProjectSessions = new List<ProjectSession>();
        }

        public List<ProjectSession> ProjectSessions { get; set; }

        public void CopyFrom(IEnumerable<SDK.Data.Session> source)
        {
            this.ProjectSessions.Clear();

            foreach (SDK.Data.Session item in source)
            {
                // All six session fields are copied, including LastConnected, although Equals
                // ignores that field.
                ProjectSessions.Add(new ProjectSession() { Name = item.Name, PublicID = item.PublicID, OwnerEmail = item.OwnerEmail, Created = item.Created, LastConnected = item.LastConnected, Status = item.Status });
            }
        }

        public IEnumerable<SDK.Data.Session> Translate()
        {
            return this.ProjectSessions.Select(p => new SDK.Data.Session
            {
                Name = p.Name,
                PublicID = p.PublicID,
                OwnerEmail = p.OwnerEmail,
                Created = p.Created,
                LastConnected = p.LastConnected,
                Status = p.Status
            });
        }

        /// <summary>
        /// Order-sensitive comparison against source. A null source throws from Count.
        /// </summary>
        public bool Equals(IEnumerable<SDK.Data.Session> source)
        {
            if (this.ProjectSessions.Count == source.Count())
            {
                for (int i = 0; i < this.ProjectSessions.Count(); i++)
                {
                    if (!(this.ProjectSessions[i].Equals(source.ElementAt(i))))
                    {
                        return false;
                    }
                }
                return true;
            }
            else
            {
                return false;
            }

        }
    }

    [Serializable]
    public class ProjectSession : IEquatable<SDK.Data.Session>
    {
        public string Name { get; set; }
        public string PublicID { get; set; }
        public string OwnerEmail { get; set; }
        public DateTime Created { get; set; }
        public DateTime LastConnected { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// LastConnected is not compared, so two sessions that differ only in their last connection
        /// time count as equal.
        /// </summary>
        public bool Equals(SDK.Data.Session source)
        {
            bool bResult = true;
            bResult = bResult && (this.Name == source.Name);
            bResult = bResult && (this.PublicID == source.PublicID);
            bResult = bResult && (this.OwnerEmail == source.OwnerEmail);
            bResult = bResult && (this.Created == source.Created);
            bResult = bResult && (this.Status == source.Status);
            return bResult;
        }
    }

    public class ProjectSetMetadata : ITranslatable<IEnumerable<string>>
    {
        public ProjectSetMetadata()
        {
            ProjectsJoined = new HashSet<string>();
        }

        public HashSet<string> ProjectsJoined { get; set; }

        /// <summary>
        /// Builds a new set instead of clearing the old one, so a caller still holding the previous
        /// ProjectsJoined keeps the old contents. Duplicates in source collapse under the default
        /// case-sensitive string comparison.
        /// </summary>
        public void CopyFrom(IEnumerable<string> source)
        {
            ProjectsJoined = new HashSet<string>(source);
        }

        public IEnumerable<string> Translate()
        {
            // ToList returns a snapshot. Its order follows HashSet enumeration, which is not
            // defined, so callers cannot rely on it.
            return this.ProjectsJoined.ToList();
        }
    }
}
