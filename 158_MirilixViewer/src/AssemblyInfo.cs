using System.Reflection;
using System.Runtime.CompilerServices;
using Mirilix.Revu.Model.Core;
// Allow access to internals from other assemblies for testing
[assembly: InternalsVisibleTo( "RevuIntegrationTests" )]

#if USE_SECURELY_SIGNED_ASSEMBLIES
// Real assemblies are digitally signed to prevent tampering
[assembly: AssemblyKeyFileAttribute(@".\MirilixPrivate.ExcludedFromSource.snk")]
#else
// Signature not required if not built for this configuration
[assembly: AssemblyKeyFileAttribute("")]
#endif

[assembly: AssemblyConfiguration("Configuration: Branch-Dev, ProductName: ProductMirilixRevu")]
[assembly: RevisionNumber(24668)]
