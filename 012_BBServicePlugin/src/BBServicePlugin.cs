/*
 * Builds a converter-factory service: Main creates the plugin and passes the command-line
 * arguments to the inherited Run, while GetConverterFactory copies option values from the reader
 * into a new PluginConverterFactory.
 */
using System;
using Mirilix.Converters;
using static Mirilix.Converters.Logger;




namespace BBServicePlugin
{
    class BBServicePlugin: AllaLio.BBService
    {
        public override Boolean IsVolatile {get {return false;}}
        public override IConverterFactory GetConverterFactory(AllaLio.OptionsReader or)
        {
            PluginConverterFactory convfact = new PluginConverterFactory();
            convfact.Appname = or["appname"];
            convfact.CodeName = or.GetMulti("codename");
            convfact.Name = or["name"];
            // Int32.Parse throws on a null, non-numeric or out-of-range value, so any such failure
            // is logged and the count falls back to 1.
            try {convfact.ConversionBeforeReload = Int32.Parse(or["conversionsbeforereload"]);}
            catch (Exception e) { convfact.ConversionBeforeReload = 1; SysLog.Error("BBServicePlugin", "GetConverterFactory",e);}
            convfact.InputType = or.GetMulti("inputtype");
            convfact.OutputType = or.GetMulti("outputtype");
            convfact.KillExeName = or.GetMulti("killexename");
            return convfact;
        }

        protected override string[] Options
        {

            // A flat list in which each option name is followed by its modifier strings, such as
            // multi, int, default=1 or optional.
            get { return new string[]{"appname", "codename", "multi", "priority", "default=1",
 	"optional", "name", "conversionsbeforereload", "int", "default=1", "optional", "inputtype", "multi", "outputtype", "multi", "killexename", "optional"}; }
        }

        public static void Main(String[] args)
        {
            BBServicePlugin plugin = new BBServicePlugin();
            plugin.Run(args);
        }
    }
}
