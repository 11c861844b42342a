namespace SelviDex
{
    public enum pbPageSetupTypeEnu
    {
        /// <summary>
        /// -1 means no page setup. The others count up implicitly from 0, so reordering them
        /// changes their values.
        /// </summary>
        pbNoPageSetup = -1,
        pbNativePageSetup,
        pbCustomPageSetup,
        pbGlobalPageSetup,
        pbApplicationCustomPageSetup,
        /// <summary>The mail's own page setup (the Outlook plug-in's).</summary>
        Mail,
        /// <summary>The page size the settings give, taken as it is (no paper looked up by name).</summary>
        FULLSIZE
    }
}
