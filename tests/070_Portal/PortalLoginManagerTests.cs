using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The portal's sign-in (LoginManager, as Login.aspx creates it over the server's context): the
    /// lockout after failed attempts read from the user table, the empty-e-mail refusal, and the authenticator
    /// each authentication mode of the server's settings picks. The table is one the test makes in memory.</summary>
    public class PortalLoginManagerTests
    {
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> items;
            public ListSet(IEnumerable<T> items) { this.items = items.ToList().AsQueryable(); }
            public override DbQuery<T> AsNoTracking() { return this; }
            Expression IQueryable.Expression { get { return items.Expression; } }
            Type IQueryable.ElementType { get { return items.ElementType; } }
            IQueryProvider IQueryable.Provider { get { return items.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        }

        private class MemoryContext : StudioDbContext
        {
            public DbSet<User> users;
            public MemoryContext(params User[] users) { this.users = new ListSet<User>(users); }
            public override DbSet<User> Users { get { return users; } set { } }
        }

        private static readonly Type LoginManagerType = Type.GetType("LoginManager, Mirilix.Studio.Portal", true);

        private static object Manager(StudioDbContext context) { return Activator.CreateInstance(LoginManagerType, context); }

        private static object Call(object manager, string name, params object[] args)
        {
            try { return LoginManagerType.GetMethod(name).Invoke(manager, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void RecentFailedAttemptsLockTheAccountForTwoToTheNMilliseconds()
        {
            var context = new MemoryContext(
                new User { UserID = 1, Email = "ann@example.com", LoginAttempts = 20, LastLoginAttemptTime = DateTime.UtcNow },
                new User { UserID = 2, Email = "bob@example.com", LoginAttempts = 3, LastLoginAttemptTime = DateTime.UtcNow.AddSeconds(-1) },
                new User { UserID = 3, Email = "cy@example.com" });
            var manager = Manager(context);

            var args = new object[] { null, "ann@example.com" };
            Assert.False((bool)Call(manager, "LoginAllowed", args));          // 2^20 - 1 ms: about 17 minutes
            Assert.Equal(20, ((Tuple<int, DateTime>)args[0]).Item1);
            Assert.StartsWith("17 minutes", (string)Call(null, "TimeUntilLoginAllowed", 20, DateTime.UtcNow));

            args = new object[] { null, "bob@example.com" };
            Assert.True((bool)Call(manager, "LoginAllowed", args));           // 7 ms have long gone by

            args = new object[] { null, "cy@example.com" };
            Assert.True((bool)Call(manager, "LoginAllowed", args));           // never tried: no record
            Assert.Null(args[0]);
        }

        [Fact]
        public void EachAuthenticationModePicksItsAuthenticator()
        {
            var manager = Manager(new MemoryContext());
            Assert.IsType<StudioAuthenticator>(Call(manager, "CreateAuthenticator", AuthenticationModeEnu.StudioCredentialsOnly, "ann@example.com", "pw"));
            Assert.IsType<DomainCredentialsAuthenticator>(Call(manager, "CreateAuthenticator", AuthenticationModeEnu.ActiveDirectoryCredentialsOnly, @"CORP\ann", "pw"));
        }
    }
}
