using System;
using Mirilix.DIContainer;
using Xunit;

namespace Mirilix.Tests.DIContainer
{
    public interface IGreeter { string Greet(); }
    public class Greeter : IGreeter { public string Greet() { return "hello"; } }
    public class LoudGreeter : IGreeter { internal LoudGreeter() { } public string Greet() { return "HELLO"; } }
    public class Hidden { private Hidden() { } }

    public class DIContainerTests
    {
        [Fact]
        public void ResolvesDefaultAndNamedMappingsAndRebuildsAfterLateRegistration()
        {
            IDIContainer c = new DIContainerAutofac();
            c.RegisterType<IGreeter, Greeter>();
            Assert.Equal("hello", c.Resolve<IGreeter>().Greet());
            // Registering after the first build: the container is rebuilt with every registration.
            c.RegisterType<IGreeter, LoudGreeter>("loud");
            Assert.True(c.IsRegistered<IGreeter>("loud"));
            Assert.Equal("HELLO", c.Resolve<IGreeter>("loud").Greet());
            Assert.Equal("hello", c.Resolve<IGreeter>().Greet());
        }

        [Fact]
        public void UnknownGivesDefaultAndInstancesAreKept()
        {
            IDIContainer c = new DIContainerAutofac();
            Assert.Null(c.Resolve<IGreeter>());
            Assert.False(c.IsRegistered<IGreeter>());
            var g = new Greeter();
            c.RegisterInstance<IGreeter>(g, "mine");
            Assert.False(c.IsRegistered<IGreeter>());
            Assert.Same(g, c.Resolve<IGreeter>("mine"));
            Assert.Throws<NotSupportedException>(() => c.RegisterType<Hidden>());
            // A type registered without a name is not registered under any name.
            c.RegisterType<Greeter>();
            Assert.True(c.IsRegistered<Greeter>());
            Assert.False(c.IsRegistered<Greeter>("x"));
        }
    }
}
