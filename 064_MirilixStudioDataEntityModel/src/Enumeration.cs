/*
 * Holds one display Text for an integer Value within a Type, per Lang.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class Enumeration
    {
        public string Type{ get; set; }
        public int Value{ get; set; }
        public string Text{ get; set; }
        public string Lang{ get; set; }
    }
}
