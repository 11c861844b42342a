using System.Reflection;

[assembly: AssemblyVersion("21.2.0.1883")]
[assembly: AssemblyFileVersion("21.2.0.1883")]
