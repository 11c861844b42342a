/*
 * Holds the settings of a template 'validate' element: the format, script and null test values,
 * plus optional script, message, picture and extras children, all read-only. GetMessage finds the
 * message text for one test by matching its name against the names of the message's children.
 */
using System;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("validate")]
    internal class Validate : Automation
    {
        [XFAXMLProperty("formatTest")]
        private FormatTest formatTest;

        /// <summary>
        /// Unlike formatTest, which has no initializer, scriptTest starts as error and nullTest as
        /// disabled.
        /// </summary>
        [XFAXMLProperty("scriptTest")]
        private ScriptTest scriptTest = ScriptTest.error;

        [XFAXMLProperty("nullTest")]
        private NullTest nullTest = NullTest.disabled;
        
        [XFAXMLElement("script")]
        private Script script;

        [XFAXMLElement("message")]
        private Message message;

        [XFAXMLElement("picture")]
        private Picture picture;

        [XFAXMLElement("extras")]
        private Extras extras;

        public Validate()
            : base(null)
        {
        }

        public FormatTest FormatTest { get { return formatTest; } }

        public ScriptTest ScriptTest { get { return scriptTest; } }

        public NullTest NullTest { get { return nullTest; } }

        public Script Script { get { return script; } }

        public Message Message { get { return message; } }

        public Picture Picture { get { return picture; } }

        public Extras Extras { get { return extras; } }

        public string GetMessage(string testTitle)
        {
            // This check runs before the title check, so when there is no message even an unknown
            // title returns an empty string instead of throwing.
            if (Message == null) return string.Empty;

            switch (testTitle)
            {
                case "formatTest":
                case "scriptTest":
                case "nullTest":
                    break;
                default:
                    throw new ArgumentException();
            }

            foreach (var current in Message.Children)
            {
                // The first child whose Name equals the cast title wins: for "nullTest", the
                // content of the child named nullTest is returned.
                if ((CData)testTitle != current.Name)
                {
                    continue;
                }

                return (string)current.Content;
            }

            return string.Empty;
        }
    }
}
