/*
 * Configuration element that carries an optional margin object, read and replaced through Margin.
 * Unlike the other elements here, the field has no XML mapping attribute and stays null until a
 * caller sets it.
 */
using Mirilix.XFA.DOM;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;

using Mirilix.XFA.SOMAbstract;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Tokenizer;
using Mirilix.XFA.DOMInterfaceAspects;
using Mirilix.XFA.SOM;
using Mirilix.XFA.Utils;
using Mirilix.XFA.Structures;
using Mirilix.XFA.DOMPublic;
using Mirilix.XFA.ContentCopier;
using Mirilix.XFA.UserAgent;
using System.Diagnostics.Contracts;


namespace Mirilix.XFA.DOMConfig
{
    class Field  : ConfigurationElement
    {
        margin _margin;
        public Field(ConfigurationElement parent) : base(parent) { }
        public Field() : this(null) { }

        public margin Margin
        {
            get { return _margin; }
            set { _margin = value; }
        }
    }
}
