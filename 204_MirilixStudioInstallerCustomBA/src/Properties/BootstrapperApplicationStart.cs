using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Mirilix.Studio.Installer.CustomBA;

// The burn engine's managed host (BootstrapperCore) reads this attribute to find the class it
// creates and runs: CustomBootstrapperApplication.Run is the installer's start.
[assembly: BootstrapperApplication(typeof(CustomBootstrapperApplication))]
