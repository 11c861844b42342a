using System;

namespace Mirilix.Converters
{
    /// <summary>
    /// A value type: changing a copy read from a list leaves the stored entry unchanged.
    /// </summary>
    [Serializable]
    public struct SetStruct
    {
        public string name;
        public string value;
        public string plugin;
        public bool restore; //Should the setting be restored after the subjob
    }
}
