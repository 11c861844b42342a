/*
 * Registers the service with the .NET installer framework. A process installer runs it under the
 * LocalSystem account, and a service installer gives it a name, a description and automatic start
 * at boot. Both are added to Installers, which installation tools run because of the RunInstaller
 * attribute.
 */
namespace Mirilix.Collaboration.Service
{
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.ServiceProcess;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;

    [RunInstaller(true)]
    public partial class MirilixInstaller : Installer
    {
        public MirilixInstaller()
        {
            InitializeComponent();
            ServiceProcessInstaller serviceProcessInstaller = new ServiceProcessInstaller();
            ServiceInstaller serviceInstaller = new ServiceInstaller();

            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            // Username and Password stay null because the LocalSystem account needs no
            // credentials.
            serviceProcessInstaller.Username = null;
            serviceProcessInstaller.Password = null;

            serviceInstaller.ServiceName = Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒼᓎᓛᓟᓎᓛ");
            serviceInstaller.Description = Demeanor.StringEncryptor.Decrypt("ᒽᓑᓎᒉᒽᒬᒹᒘᒲᒹᒉᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓝᓞᓍᓒᓘᒉᒼᓎᓛᓟᓒᓌᓎ");
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(serviceProcessInstaller);
            Installers.Add(serviceInstaller);
        }
    }
}
