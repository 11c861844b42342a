using SelviDex;

namespace Mirilix.Tests
{
    // A host document's page setup, as the framework's page setup tabs (PageSetupBase) read it through
    // the active document: the values are the test's own; Update (what OK applies to the document)
    // is counted.
    public class SettingsPageSetup : APageSetup
    {
        public int Updates;
        public override bool Initialize(ANativeDoc pNativeDoc) => true;
        public override bool Initialize(ANativeDoc pNativeDoc, pbPageSetupTypeEnu pPageSetupType) => true;
        protected override bool Update(ANativeDoc pNativeDoc) { Updates++; return true; }
        public override void Restore() { }
        public override void SetMedia(Media pMedia) { }
        public override string NativePageSetupName => "Native";
        public override string GlobalXMLFileName => "SettingsPageSetupTests.xml";
        public override string CurrentPageType => "";
    }

    // A document with that page setup.
    public class SettingsPageSetupDoc : SettingsDoc
    {
        public SettingsPageSetupDoc(APlugin plugin, APageSetup setup) : base(plugin) { m_oPageSetup = setup; }
    }
}
