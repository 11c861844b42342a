using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using Mirilix.Studio.AdminPortal.Core;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioAdminPortal
{
    /// <summary>The admin portal's default permissions for new users (SettingsManager.CreateDefaultPermissions,
    /// which the settings page runs when the authentication mode changes), over a permissions table the test
    /// makes in memory: which of directory and local users may reach the server and create projects and sessions
    /// under each mode.</summary>
    public class AdminPortalDefaultPermissionsTests
    {
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            public readonly List<T> Items = new List<T>();
            public override T Add(T entity) { Items.Add(entity); return entity; }
            Expression IQueryable.Expression { get { return Items.AsQueryable().Expression; } }
            Type IQueryable.ElementType { get { return typeof(T); } }
            IQueryProvider IQueryable.Provider { get { return Items.AsQueryable().Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return Items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return Items.GetEnumerator(); }
        }

        private class MemoryContext : StudioDbContext
        {
            public readonly ListSet<DefaultUserPermissions> permissions = new ListSet<DefaultUserPermissions>();
            public int Saves;
            public override DbSet<DefaultUserPermissions> DefaultUserPermissions { get { return permissions; } set { } }
            public override int SaveChanges() { Saves++; return 0; }
        }

        // The settings manager working on the given context (its constructor opens the server's database,
        // whose connection comes from the server's settings file and a hidden string).
        private static SettingsManager Manager(MemoryContext context)
        {
            var manager = (SettingsManager)FormatterServices.GetUninitializedObject(typeof(SettingsManager));
            typeof(SettingsManager).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, context);
            return manager;
        }

        private static DefaultUserPermissions Row(MemoryContext context, UserType type)
        {
            return context.permissions.Items.Single(p => p.Domain == "*" && p.UserType == type.ToString());
        }

        [Fact]
        public void DirectoryOnlyModeShutsLocalUsersOut()
        {
            var context = new MemoryContext();
            Manager(context).CreateDefaultPermissions(AuthenticationModeEnu.ActiveDirectoryCredentialsOnly);

            var ad = Row(context, UserType.ActiveDirectory);
            var local = Row(context, UserType.Studio);
            Assert.True(ad.ServerAccess && ad.CreateProject && ad.CreateSession);
            Assert.False(local.ServerAccess || local.CreateProject || local.CreateSession);
            Assert.Equal(1, context.Saves);
        }

        [Fact]
        public void MixedModeResetsLocalRightsOnlyWhenTheDirectoryRowIsNew()
        {
            var context = new MemoryContext();
            context.permissions.Items.Add(new DefaultUserPermissions { Domain = "*", UserType = UserType.ActiveDirectory.ToString(), ServerAccess = true });
            context.permissions.Items.Add(new DefaultUserPermissions { Domain = "*", UserType = UserType.Studio.ToString(), ServerAccess = true, CreateProject = true });
            Manager(context).CreateDefaultPermissions(AuthenticationModeEnu.MixedModeCredentials);
            Assert.True(Row(context, UserType.Studio).CreateProject);       // an administrator's edit is kept
            Assert.Equal(2, context.permissions.Items.Count);

            context = new MemoryContext();
            Manager(context).CreateDefaultPermissions(AuthenticationModeEnu.MixedModeCredentials);
            var local = Row(context, UserType.Studio);
            Assert.True(local.ServerAccess);
            Assert.False(local.CreateProject || local.CreateSession);
        }

        [Fact]
        public void StudioModeShutsDirectoryUsersOut()
        {
            var context = new MemoryContext();
            Manager(context).CreateDefaultPermissions(AuthenticationModeEnu.StudioCredentialsOnly);
            var ad = Row(context, UserType.ActiveDirectory);
            Assert.False(ad.ServerAccess || ad.CreateProject || ad.CreateSession);
            Assert.True(Row(context, UserType.Studio).ServerAccess);
        }
    }
}
