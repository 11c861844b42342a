/*
 * Holds the shared printer setup names: the brand's printer name, the driver, the port, the
 * page-size file name, the driver subkey and the registry path built from the brand's product
 * year.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;

namespace Mirilix.Admin.Library.Brewery
{
    public static class BreweryConst
    {
        public static string MIRILIX_DEFAULT_PRINTER_NAME = UtilitiesFactory.Worker.GetBrand().PrinterName;
        public const string MIRILIX_PRINTER_DRIVER = "MirilixPSDriver";
        public const string MIRILIX_PORT_NAME = "MIRILIXPORT";
        public const string FILENAME_PTR_PAGE = "prtPages.xml";
        public const string PRINTER_DRIVER_KEY = "Printer Driver";
        public static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";
    }
}
