/*
 * Builds typed options from a flat list of specs, then fills them from app.config and the command
 * line. The constructor turns each name and the setting words after it into an Option, and reads
 * ConfigurationManager.AppSettings before -key=value or /key:value arguments. Values from both
 * sources are appended to the same list. Callers read a first value through the indexer or a
 * comma-split list through GetMulti, and check Valid or Error, which test each Option's value
 * count and type against its settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;

namespace AllaLio {
    public class OptionsReader {

        /// <summary>
        /// One declared option. Defaults come only from a default= setting, setValues come from
        /// config or arguments, and any set value hides the defaults; a new option starts required,
        /// single and string-typed.
        /// </summary>
        private class Option {
            public String key;
            private List<string> defaults;
            private List<string> setValues;
            public Type type;
            public bool required;
            public bool multi;

            /// <summary>
            /// These are the setting words recognised after an option name; IsSetting also accepts
            /// any word beginning default=, which Set handles in its default branch.
            /// </summary>
            private static List<string> param = new List<string>(new string[]{"optional","int","string","required","multi","single"});

            /// <summary>
            /// Reading yields the set values if any exist, otherwise the defaults, and null when
            /// neither exists; assigning replaces only the set values.
            /// </summary>
            public List<string> value {
                get {
                    if (setValues != null) return setValues;
                    return defaults;
                }
                set {
                    setValues = value;
                }
            }

            public Option(string key) {
                this.key=key;
                value=null;
                type=typeof(string);
                required = true;
                multi = false;
            }
            
            /// <summary>
            /// Later words override earlier ones, so "optional" then "required" leaves the option
            /// required. Any unlisted word is taken as a default: for "default=80" the text after
            /// the first '=' becomes the single default "80", replacing any earlier default.
            /// </summary>
            public void Set(string value) {
                switch (value) {
                    case "optional":
                        required = false;
                        break;
                    case "int":
                        type = typeof(int);
                        break;
                    case "string":
                        type = typeof(string);
                        break;
                    case "required":
                        required = true;
                        break;
                    case "multi":
                        multi = true;
                        break;
                    case "single":
                        multi = false;
                        break;
                    default:
                        defaults = new List<string>();
                        defaults.Add(value.Substring(value.IndexOf('=')+1));
                        break;
                }
            }

            /// <summary>
            /// The list is created first so that value, which returns setValues once they exist,
            /// refers to it rather than to the defaults.
            /// </summary>
            public void AddValues(string[] p) {
                if (setValues==null) setValues = new List<string>();
                value.AddRange(p);
            }

            /// <summary>
            /// A missing value passes only when the option is optional, and more than one value
            /// only when it is multi; a single value of an int option must also parse with
            /// Int32.TryParse.
            /// </summary>
            public bool IsValid {
                get {
                    if (value == null) {
                        return !required;
                    }
                    else if (value.Count > 1) {
                        return multi;
                    }
                    else {
                        int val;
                        if (type == typeof(int)) {
                            foreach (string v in value) {
                                if (!Int32.TryParse(v, out val)) return false;
                            }
                        }
                        return true;
                    }
                }
            }

            public static bool IsSetting(string value) {
                return param.Contains(value) || value.StartsWith("default=");
            }

            /// <summary>
            /// Returns the message for the first check that fails in the same order as IsValid.
            /// </summary>
            public string Error {
                get {
                    if (value == null) {
                        return key + " not defined";
                    }
                    else if (value.Count > 1) {
                        return key + " defined too many times";
                    }
                    else {
                        int val;
                        if (type == typeof(int)) {
                            foreach (string v in value) {
                                if (!Int32.TryParse(v, out val)) return key + " should be an int value";
                            }
                        }
                        return "No error: go fish";
                    }
                }
            }
            /// <summary>
            /// For an optional int option with default 80 this yields "port" "System.Int32"=80;
            /// several values are joined with commas, and an empty list prints ().
            /// </summary>
            public override string ToString() {
                StringBuilder sb = new StringBuilder() ;
                sb.AppendFormat("\"{0}\" \"{1}\"", key , type );
                if (required) sb.Append(" \"required\"");
                if (multi) sb.Append(" \"multi\"");
                sb.Append("=");
                if (value==null) sb.Append("null");
                else if (value.Count == 0)
                    sb.Append("()");
                else {
                    for (int i = 0; i < value.Count-1;i++) {
                        sb.AppendFormat("{0},", value[i]);
                    }
                    sb.Append(value[value.Count-1]);
                }
                return sb.ToString();
            }

        }

        Dictionary<string, Option> options;

        /// <summary>
        /// Only AppSettings keys that match a declared option are used, and every value stored
        /// under such a key is appended.
        /// </summary>
        private void ReadAppSettings() {
            Option option;
            foreach (string key in ConfigurationManager.AppSettings.Keys) {
                if (options.ContainsKey(key)) {
                    option = options[key];
                    option.AddValues(ConfigurationManager.AppSettings.GetValues(key));
                }
            }
        }

        private void ReadArgSettings(string[] args) {
            if (args == null || args.Length==0) return;
            foreach (string s in args) {
                if (s.Length==0) continue;
                if (s[0] == '-' || s[0]=='/') {
                    // Because the split is on both '=' and ':', an argument must give exactly one
                    // non-empty key and value: "-port=8080" gives port and 8080, while "-a=b=c"
                    // gives three parts and is skipped.
                    string[] values = s.Substring(1).Split('=',':');
                    string optKey = null;
                    string optValue = null;
                    if (values.Length == 2 && values[0]!=null && values[0].Length!=0 &&
                        values[1]!=null && values[1].Length!=0) {
                        optKey = values[0];
                        optValue = values[1];
                    }

                    if (optKey!=null && options.ContainsKey(optKey)) {
                        // A comma list such as -hosts=a,b becomes two values; arguments without a
                        // leading - or /, or with undeclared keys, are ignored.
                        string[] v = optValue.Split(',');
                        Option option = options[optKey];
                        option.AddValues(v);
                    }
                }
            }
        }

        /// <summary>
        /// Example: (args, "port", "int", "optional", "default=80", "name") declares port as an
        /// optional int defaulting to 80 and name as a required string. Dictionary.Add throws on a
        /// repeated name. Config is read before arguments, so a single-valued option given in both
        /// ends with two values and fails validation.
        /// </summary>
        public OptionsReader(string[] args, params string[] optionArgs) {
            options = new Dictionary<string, Option>();
            for (int i = 0; i < optionArgs.Length; i++) {
                Option option = new Option(optionArgs[i]);
                while (i < optionArgs.Length-1 && Option.IsSetting(optionArgs[i + 1])) {
                    option.Set(optionArgs[++i]);
                }
                options.Add(option.key, option);
            }

            ReadAppSettings();
            ReadArgSettings(args);
        }

        public string this[String index] {
            get {
                if (options.TryGetValue(index, out Option o) && o.value != null && o.value.Count > 0) 
                    return o.value[0];  
                return null;
            }
            set { }
        }

        /// <summary>
        /// Each stored value is split again on commas and the pieces are concatenated; an unknown
        /// name, an empty list or any exception gives null.
        /// </summary>
        public List<string> GetMulti(String index) {
            try {
                if (options.TryGetValue(index, out Option value) && value.value.Count > 0) {
                    List<string> result = new List<string>();
                    foreach (string s in value.value) {
                        string[] list = s.Split(',');
                        result.AddRange(list);
                    }
                    return result;
                }
            }
            catch { }
            return null;
        }

        public bool Valid {
            get {
                foreach (Option o in options.Values)
                    if (!o.IsValid) return false;
                return true;
            }
        }

        /// <summary>
        /// Collects one newline-terminated message per invalid option, and is empty when all
        /// options are valid.
        /// </summary>
        public string Error{
            get {
                StringBuilder sb = new StringBuilder();
                foreach (Option o in options.Values)
                    if (!o.IsValid) sb.AppendFormat("{0}\n", o.Error);
                return sb.ToString();
            }
        }


    }
}
