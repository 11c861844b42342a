// Stand-in for the LaunchDarkly client SDK (LaunchDarkly.ClientSdk 4.x), which no registry reached
// here serves. Only the members that Mirilix.FeatureFlags.Core calls. The client never connects to
// the service: it behaves as the SDK does when it cannot reach it (no flags known, each variation
// answers the caller's default).
using System;
using System.Collections.Generic;

namespace LaunchDarkly.Sdk
{
    /// <summary>An evaluation context: a key and string attributes.</summary>
    public struct Context
    {
        public string Key { get; }
        public IReadOnlyDictionary<string, string> Attributes { get; }

        internal Context(string key, IReadOnlyDictionary<string, string> attributes)
        {
            Key = key;
            Attributes = attributes;
        }

        public static ContextBuilder Builder(string key) => new ContextBuilder(key);
    }

    public sealed class ContextBuilder
    {
        private readonly string _key;
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

        internal ContextBuilder(string key) { _key = key; }

        public ContextBuilder Set(string attributeName, string value)
        {
            _attributes[attributeName] = value;
            return this;
        }

        public Context Build() => new Context(_key, new Dictionary<string, string>(_attributes));
    }

    /// <summary>A flag value as the SDK hands it out.</summary>
    public struct LdValue
    {
    }
}

namespace LaunchDarkly.Sdk.Client
{
    using LaunchDarkly.Sdk.Client.Integrations;

    public sealed class Configuration
    {
        public string MobileKey { get; }
        public ApplicationInfoBuilder ApplicationInfo { get; }
        public ServiceEndpointsBuilder ServiceEndpoints { get; }

        internal Configuration(string mobileKey, ApplicationInfoBuilder applicationInfo, ServiceEndpointsBuilder serviceEndpoints)
        {
            MobileKey = mobileKey;
            ApplicationInfo = applicationInfo;
            ServiceEndpoints = serviceEndpoints;
        }

        public static ConfigurationBuilder Builder(string mobileKey, ConfigurationBuilder.AutoEnvAttributes autoEnvAttributes)
            => new ConfigurationBuilder(mobileKey);
    }

    public sealed class ConfigurationBuilder
    {
        public enum AutoEnvAttributes { Enabled, Disabled }

        private readonly string _mobileKey;
        private ApplicationInfoBuilder _applicationInfo;
        private ServiceEndpointsBuilder _serviceEndpoints;

        internal ConfigurationBuilder(string mobileKey) { _mobileKey = mobileKey; }

        public ConfigurationBuilder ApplicationInfo(ApplicationInfoBuilder applicationInfo)
        {
            _applicationInfo = applicationInfo;
            return this;
        }

        public ConfigurationBuilder ServiceEndpoints(ServiceEndpointsBuilder serviceEndpoints)
        {
            _serviceEndpoints = serviceEndpoints;
            return this;
        }

        public Configuration Build() => new Configuration(_mobileKey, _applicationInfo, _serviceEndpoints);
    }

    public static class Components
    {
        public static ApplicationInfoBuilder ApplicationInfo() => new ApplicationInfoBuilder();
        public static ServiceEndpointsBuilder ServiceEndpoints() => new ServiceEndpointsBuilder();
    }

    /// <summary>
    /// Never reaches the flag service: it knows no flags and answers every variation with the
    /// caller's default, as the SDK does while it cannot connect.
    /// </summary>
    public sealed class LdClient : IDisposable
    {
        public Configuration Config { get; }
        public Context Context { get; }
        public bool Initialized => false;

        private LdClient(Configuration config, Context context)
        {
            Config = config;
            Context = context;
        }

        public static LdClient Init(Configuration config, Context context, TimeSpan maxWaitTime)
            => new LdClient(config, context);

        public IDictionary<string, LdValue> AllFlags() => new Dictionary<string, LdValue>();

        public bool BoolVariation(string key, bool defaultValue = false) => defaultValue;

        public void Dispose()
        {
        }
    }
}

namespace LaunchDarkly.Sdk.Client.Integrations
{
    public sealed class ApplicationInfoBuilder
    {
        public string Id { get; private set; }
        public string Name { get; private set; }
        public string Version { get; private set; }
        public string VersionName { get; private set; }

        public ApplicationInfoBuilder ApplicationId(string id) { Id = id; return this; }
        public ApplicationInfoBuilder ApplicationName(string name) { Name = name; return this; }
        public ApplicationInfoBuilder ApplicationVersion(string version) { Version = version; return this; }
        public ApplicationInfoBuilder ApplicationVersionName(string versionName) { VersionName = versionName; return this; }
    }

    public sealed class ServiceEndpointsBuilder
    {
        public string RelayProxyUri { get; private set; }

        public ServiceEndpointsBuilder RelayProxy(string uri) { RelayProxyUri = uri; return this; }
    }
}
