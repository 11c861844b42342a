namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// A list of language IDs, keyed by their culture information.
    /// See <see cref="Mirilix.Core.Utilities.Managers.LanguageManager.LanguageList"/> to see a list of languages, keyed by culture information.
    /// </summary>
    public enum LanguageID : ushort
    {
        /// <summary>
        /// Arabic Language ID
        /// </summary>
        Arabic             = 0x0401,
        /// <summary>
        /// Basque Language ID
        /// </summary>
        Basque             = 0x042D,
        /// <summary>
        /// Catalan Language ID
        /// </summary>
        Catalan            = 0x0403, 
        /// <summary>
        /// ChineseSimplified Language ID
        /// </summary>
        ChineseSimplified  = 0x0804,
        /// <summary>
        /// ChineseTraditional Language ID
        /// </summary>
        ChineseTraditional = 0x0404, 
        /// <summary>
        /// Czech Language ID
        /// </summary>
        Czech              = 0x0405, 
        /// <summary>
        /// Danish Language ID
        /// </summary>
        Danish             = 0x0406,                     
        /// <summary>
        /// Dutch Language ID
        /// </summary>
        Dutch              = 0x0413,
        /// <summary>
        /// English Language ID
        /// </summary>
        English            = 0x0409, 
        /// <summary>
        /// EnglishGB Language ID
        /// </summary>
        EnglishGB          = 0x0809,
        /// <summary>
        /// Finnish Language ID
        /// </summary>
        Finnish            = 0x040B, 
        /// <summary>
        /// French Language ID
        /// </summary>
        French             = 0x040C,  
        /// <summary>
        /// German Language ID
        /// </summary>
        German             = 0x0407,
        /// <summary>
        /// Greek Language ID
        /// </summary>
        Greek              = 0x0408,      
        /// <summary>
        /// Hebrew Language ID
        /// </summary>
        Hebrew             = 0x040D,                 
        /// <summary>
        /// Hungarian Language ID
        /// </summary>
        Hungarian          = 0x040E,                       
        /// <summary>
        /// Italian Language ID
        /// </summary>
        Italian            = 0x0410,     
        /// <summary>
        /// Japanese Language ID
        /// </summary>
        Japanese           = 0x0411,      
        /// <summary>
        /// Korean Language ID
        /// </summary>
        Korean             = 0x0412,              
        /// <summary>
        /// Norwegian Language ID
        /// </summary>
        Norwegian          = 0x0414,          
        /// <summary>
        /// Polish Language ID
        /// </summary>
        Polish             = 0x0415,  
        /// <summary>
        /// Portuguese Language ID
        /// </summary>
        Portuguese         = 0x0816,           
        /// <summary>
        /// PortugueseBrazil Language ID
        /// </summary>
        PortugueseBrazil   = 0x0416,              
        /// <summary>
        /// Russian Language ID
        /// </summary>
        Russian            = 0x0419,                                  
        /// <summary>
        /// Slovakian Language ID
        /// </summary>
        Slovakian          = 0x041B,          
        /// <summary>
        /// Slovenian Language ID
        /// </summary>
        Slovenian          = 0x0424, 
        /// <summary>
        /// Spanish Language ID
        /// </summary>
        Spanish            = 0x0C0A, 
        /// <summary>
        /// Swedish Language ID
        /// </summary>
        Swedish            = 0x041D, 
        /// <summary>
        /// Turkish Language ID
        /// </summary>
        Turkish            = 0x041F,
    }
}
