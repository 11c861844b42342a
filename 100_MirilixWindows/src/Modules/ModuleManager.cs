/*
 * Reads a module manifest XML from the program-data folder when constructed. For each active
 * entry, it loads the named assembly and creates the named type as an AModule, keeping only
 * modules whose Validate returns true. The other methods pass host calls on to the loaded modules
 * in manifest order. Broadcast calls reach every module, while lookup calls stop at the first
 * module that answers. Copy and delete share state: TryCanCopyItem records which module claimed
 * the item, and TryCopyItem and TryDeleteItem act on that module, so the can-copy check must run
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.Tools;
using Mirilix.Windows.Dock;
using Mirilix.Utilities.Redline;
using DradeZa.Util;
using Mirilix.Framework.User;
using AnnotationPropertyPanel = Mirilix.Redline.DockTabs.PropertyPanels.AnnotationPropertyPanel;

namespace Mirilix.Windows.Modules
{
    public class ModuleManager
    {
        /// <summary>
        /// Full manifest path, built once in the static constructor and shared by every instance.
        /// </summary>
        static string mModuleFile = null;
        List<AModule> mModules = null;
        /// <summary>
        /// Module that answered true in the last TryCanCopyItem call; null when no module did.
        /// </summary>
        AModule mCopySource = null;
        /// <summary>
        /// Becomes true only after Initialize has finished calling every module.
        /// </summary>
        bool mInitialized = false;

        static ModuleManager()
        {
            mModuleFile = Path.Combine(PreferenceCan.PROGRAMDATA_FILES_LOCATION, "Modules");
            mModuleFile = Path.Combine(mModuleFile, "Manifest.xml");
        }

        public ModuleManager()
        {
            mModules = new List<AModule>();
            mInitialized = false;
            mCopySource = null;

            LoadModules();

        }

        void LoadModules()
        {
            // With no manifest file the manager simply holds no modules instead of failing.
            if(!File.Exists(mModuleFile)) return;
            XmlDocument doc = new XmlDocument();
            doc.Load(mModuleFile);
            XmlNode node = doc.SelectSingleNode("MirilixModulesManifest");
            if (node == null) throw new Exception("Invalid Module File");

            XmlNode attr = node.Attributes.GetNamedItem("Version");
            // The Version attribute is parsed with PDFUtil.NFI as the number format, and anything
            // above 1.0 is rejected before any module loads: "1.0" passes, "1.1" throws.
            double version = Double.Parse(attr.Value, PDFUtil.NFI);
            if (version > 1.0) throw new Exception("Invalid Module Version");

            XmlNodeList moduleList = node.SelectNodes("Module");
            foreach (XmlNode mod in moduleList)
            {
                var path = mod.SelectSingleNode("Path");
                // The Path text goes to Assembly.Load, which takes an assembly name rather than a
                // file path.
                string pathValue = path.FirstChild.Value;

                var type = mod.SelectSingleNode("Type");
                string typeValue = type.FirstChild.Value;

                var activeNode = mod.SelectSingleNode("Active");
                // The Active element is optional and defaults to true; when present its text must
                // parse as a bool, such as "false", or bool.Parse throws.
                bool active = activeNode != null ? bool.Parse(activeNode.FirstChild.Value) : true;

                if (active)
                    LoadModule(pathValue, typeValue);
            }
        }

        /// <summary>
        /// Names are collected into a set, so modules reporting the same Name appear once.
        /// </summary>
        public HashSet<string> GetModules()
        {
            var names = new HashSet<string>();
            foreach (AModule m in mModules)
            {
                names.Add(m.Name);
            }
            return names;
        }

        void LoadModule(string pAssembly, string pType)
        {
            try
            {
                // Any failure here is reported and only this module is skipped. That covers an
                // assembly that won't load, an invalid cast, or a type that isn't found, where
                // CreateInstance returns null so the Validate call throws.
                var assy = Assembly.Load(pAssembly);
                var mod = (AModule)assy.CreateInstance(pType);
                if (mod.Validate())
                    mModules.Add(mod);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        internal void RegisterDockTabs(DockTabs pDockTabs)
        {
            foreach (AModule m in mModules)
            {
                m.RegisterDockTabs(pDockTabs);
            }
        }

        internal void RegisterFeatures(FeatureManager pFeatures)
        {
            foreach (AModule m in mModules)
            {
                m.RegisterFeatures(pFeatures);
            }
        }

        internal void RegisterInteractions()
        {
            foreach (AModule m in mModules)
            {
                m.RegisterInteractions();
            }
        }

        internal void Initialize()
        {
            foreach (AModule m in mModules)
            {
                m.Initialize();
            }
            // Set only after every module's Initialize returns; if one throws, the flag stays
            // false.
            mInitialized = true;
        }

        public bool Initialized { get { return mInitialized; } }

        internal void RefreshDisplay()
        {
            foreach (AModule m in mModules)
            {
                m.RefreshDisplay();
            }
        }

        internal bool TryLookupLocalizedName(string pString, out string pLocalized)
        {
            pLocalized = null;

            foreach (AModule m in mModules)
            {
                // The first module that returns true supplies the result, and later modules are
                // not asked.
                if (m.TryLookupLocalizedName(pString, out pLocalized))
                    return true;
            }
            return false;
        }

        internal void LoadDefaultToolbars(Dictionary<string, Toolbar> pToolbars, Dictionary<string, AToolbarItem> pToolbarItems, HashSet<string> pCurrentModuleNames, bool pForceLoad)
        {
            foreach (AModule m in mModules)
            {
                // Only modules missing from pCurrentModuleNames load their toolbars unless
                // pForceLoad is set. For example, current names {"A"} with modules A and B loads
                // only B's defaults.
                if(!pCurrentModuleNames.Contains(m.Name) || pForceLoad)
                    m.LoadDefaultToolbars(pToolbars, pToolbarItems);
            }
        }

        internal string LookupInteractionModeFromAnnotation(string pAnnotation)
        {
            foreach (AModule m in mModules)
            {
                string mode = m.LookupInteractionModeFromAnnotation(pAnnotation);
                // The first non-null mode wins; null means no module maps this annotation.
                if (mode != null) return mode;
            }
            return null;
        }

        internal void DocumentChanged(Document pDoc)
        {
            foreach (AModule m in mModules)
            {
                m.RefreshDocument(pDoc);
            }
        }

        internal bool TryCanCopyItem(out bool pCanCopy, out bool pCanDuplicate, out bool pCanDelete)
        {
            // Cleared first so a module chosen by an earlier call is never reused. If no module
            // claims the item, the out flags hold whatever the last module asked wrote, or false
            // when there are no modules.
            mCopySource = null;
            pCanCopy = pCanDuplicate = pCanDelete = false;
            foreach (AModule m in mModules)
            {
                if (m.TryCanCopyItem(out pCanCopy, out pCanDuplicate, out pCanDelete))
                {
                    mCopySource = m;
                    return true;
                }
            }
            return false;
        }

        internal bool TryCopyItem(out bool pCanPaste)
        {
            pCanPaste = false;
            // Acts only on the module recorded by TryCanCopyItem; pCanPaste is that module's Copy
            // result.
            if (mCopySource != null)
            {
                pCanPaste = mCopySource.Copy();
                return true;
            }
            return false;
        }

        internal bool TryDeleteItem()
        {
            // Uses the same module recorded by TryCanCopyItem; returns false when none claimed the
            // item.
            if (mCopySource != null)
            {
                mCopySource.Delete();
                return true;
            }
            return false;
        }

        internal bool TryLoadAnnotationPropertyPanel(AnnotationTypeEnu pType, out AnnotationPropertyPanel pPanel)
        {
            pPanel = null;
            foreach (AModule m in mModules)
            {
                // The first module that supplies a panel for this annotation type wins.
                if (m.TryLoadAnnotationPropertyPanel(pType, out pPanel))
                    return true;
            }
            return false;
        }
    }
}
