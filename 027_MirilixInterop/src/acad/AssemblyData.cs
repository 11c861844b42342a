using System;

namespace Mirilix.Interop.acad
{
    /// <summary>
    /// AssemblyData type.
    /// </summary>
    public class AssemblyData
    {
        public string Name { get; set; }
        public Version Version { get; set; }
        public string PublicKeyToken { get; set; }
        public string Path { get; set; }

        /// <summary>
        /// Reads the first comma field as the name, and the text after '=' in the second and fourth
        /// fields as version and token; the third field is ignored. Any exception yields null
        /// instead of a partial result, whether from null input, too few fields, a missing '=' or a
        /// version the Version constructor rejects.
        /// </summary>
        public static AssemblyData Parse(string pName)
        {
            try
            {
                string name = pName.ToString();
                string[] names = name.Split(new char[] { ',' });
                string assname = names[0]; // ' AcSpeedDialStatusBarPlugin'
                string[] versions = names[1].Split(new char[] { '=' }); // ' Version=1.0.0.0'
                string ver = versions[1];
                string[] puplksa = names[3].Split(new char[] { '=' }); // ' PublicKeyToken=null'
                string puplk = puplksa[1];

                var result = new AssemblyData();
                result.Name = assname;
                result.Version = new Version(ver);
                result.PublicKeyToken = puplk;
                result.Path = string.Empty;

                return result;
            }
            catch (Exception)
            {
                return null;
            }
            
        }
    }
}
