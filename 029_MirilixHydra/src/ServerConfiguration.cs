using System;
using System.Collections.Generic;
using System.Text;
using Mirilix.Configuration;

namespace Mirilix.Hydra
{
    /// <summary>
    /// The server's configuration: the module assemblies to load (modules/acquisition, interpretation,
    /// conversion, notification, joblistener, each a list of dllimport name/classname/file), the
    /// sequencer's items by kind (acquirers, interpreters, notifiers, listeners), the archive directory
    /// and the conversion timeout. Read from the "configuration" element of the program's .config file.
    /// </summary>
    public class ServerConfiguration
    {
        /// <summary>
        /// Element names of the five module kinds, in the order the server numbers them.
        /// </summary>
        private static readonly string[] ModuleKinds = { "acquisition", "interpretation", "conversion", "notification", "joblistener" };
        private static readonly string[] ItemKinds = { "acquirers", "interpreters", "converters", "notifiers", "listeners" };

        public class ModuleConfig
        {
            public string name;
            public string classname;
            public string filename;
        }

        public class ModuleItem
        {
            public string name;
            public IConfiguration self;
        }

        /// <summary>
        /// Five lists, one per module kind.
        /// </summary>
        public class ModuleBundle<T>
        {
            private readonly List<T>[] lists = { new List<T>(), new List<T>(), new List<T>(), new List<T>(), new List<T>() };

            public List<T> Modules(int typeIndex)
            {
                return lists[typeIndex];
            }
        }

        public ModuleBundle<ModuleConfig> ModuleImports = new ModuleBundle<ModuleConfig>();
        public List<ModuleBundle<ModuleItem>> Sequencers = new List<ModuleBundle<ModuleItem>>();
        public string ArchiveDirectory = "";
        public int ConversionTimeout = 0;

        /// <summary>
        /// Reads the program's own .config file.
        /// </summary>
        public void LoadDefaultConfiguration()
        {
            Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        }

        public void Load(string fileName)
        {
            IConfiguration root = XmlConfiguration.CreateFromFile(fileName).SubConfiguration("configuration");
            if (root == null)
                return;

            IConfiguration archive = root.SubConfiguration("archive");
            if (archive != null)
                ArchiveDirectory = archive.GetString("directory");

            IConfiguration timeout = root.SubConfiguration("timeout");
            int maxTime;
            if (timeout != null && int.TryParse(timeout.GetString("maxTime"), out maxTime))
                ConversionTimeout = maxTime;

            for (int i = 0; i < ModuleKinds.Length; i++)
            {
                foreach (IConfiguration dll in root.SubConfigurations("modules/" + ModuleKinds[i] + "/dllimport"))
                {
                    ModuleConfig module = new ModuleConfig();
                    module.name = dll.GetString("name");
                    module.classname = dll.GetString("classname");
                    module.filename = dll.GetString("file");
                    ModuleImports.Modules(i).Add(module);
                }
            }

            foreach (IConfiguration sequencer in root.SubConfigurations("sequencer"))
            {
                ModuleBundle<ModuleItem> bundle = new ModuleBundle<ModuleItem>();
                for (int i = 0; i < ItemKinds.Length; i++)
                {
                    foreach (IConfiguration item in sequencer.SubConfigurations(ItemKinds[i] + "/item"))
                    {
                        ModuleItem moduleItem = new ModuleItem();
                        moduleItem.name = item.GetString("name");
                        moduleItem.self = item;
                        bundle.Modules(i).Add(moduleItem);
                    }
                }
                Sequencers.Add(bundle);
            }
        }

        public override string ToString()
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine("archive: " + ArchiveDirectory + ", timeout: " + ConversionTimeout);
            for (int i = 0; i < ModuleKinds.Length; i++)
            {
                foreach (ModuleConfig module in ModuleImports.Modules(i))
                    text.AppendLine(ModuleKinds[i] + ": " + module.name + " = " + module.classname + " in " + module.filename);
            }
            for (int s = 0; s < Sequencers.Count; s++)
            {
                for (int i = 0; i < ItemKinds.Length; i++)
                {
                    foreach (ModuleItem item in Sequencers[s].Modules(i))
                        text.AppendLine("sequencer " + s + " " + ItemKinds[i] + ": " + item.name);
                }
            }
            return text.ToString();
        }
    }
}
