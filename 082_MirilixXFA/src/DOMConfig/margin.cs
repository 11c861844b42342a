/*
 * Configuration element holding four integer insets, one per side, each read and written through a
 * lowercase property; it serves as the Margin of the configuration Field. The values start at 0
 * and are plain fields with no XML mapping attribute, so only code that sets the properties
 * changes them.
 */
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.Utils;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.UserAgent;
using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.Tokenizer;

namespace Mirilix.XFA.DOMConfig
{
    class margin : ConfigurationElement
    {
        int _leftInset;
        int _rightInset;
        int _topInset;
        int _bottomInset;
        public margin(ConfigurationElement parent) : base(parent) { }
        public margin() : this(null) { }

        public int leftInset
        {
            get { return _leftInset; }
            set { _leftInset = value; }
        }
        public int rightInset
        {
            get { return _rightInset; }
            set { _rightInset = value; }
        }
        public int topInset
        {
            get { return _topInset; }
            set { _topInset = value; }
        }
        public int bottomInset
        {
            get { return _bottomInset; }
            set { _bottomInset = value; }
        }
    }
}
