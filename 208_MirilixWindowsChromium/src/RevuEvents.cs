using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Parser;

namespace Mirilix.Windows.Chromium
{
    internal class RevuEvents
    {
        private Dictionary<string, Action<string>> _bindings;
        private Control _parent;

        public RevuEvents (Control parent)
        {
            _parent = parent;
            _bindings = new Dictionary<string, Action<string>>();
        }

        public void RegisterCallback (string key, Action callback)
        {
            _bindings[key] = (p1) => callback();
        }

        public void RegisterCallback (string key, Action<string> callback)
        {
            _bindings[key] = callback;
        }

        public void dispatchEvent (string dispatchCallFromJavascript)
        {
            EventDispatchParser parser = new EventDispatchParser();
            ParseState state = new ParseState(dispatchCallFromJavascript);

            if (parser.Parse(state, out object o))
            {
                // The key needs to exist.
                if (o is EventDispatch dispatch && _bindings.ContainsKey(dispatch.Key))
                {
                    Util.RunOnUiThread(_parent, () =>
                    {
                        _bindings[dispatch.Key](dispatch.Param);
                    });
                }
            }
        }
    }

    /// <summary>
    /// The class Dispatch is designed to simulate the JS call dispatch, which has the syntax of RevuEvents.<key>.dispatchEvent({obj:<data>, callback:function() {}})
    /// since the individual event dispatch call is abstracted on the c++ side, what is sent over the bridge is simply  <key>(<data>)  and we need to 
    /// do a quick parse on the string in order to distribute the results.
    /// </summary>
    class EventDispatchParser : SequenceParser
    {
        public EventDispatchParser ()
        {
            Elements.Add(new BackboneParser(new string[] { "(" })); // anything up to the left paren and consume the left paren

            Elements.Add(
                new OrParser(
                    new NamedDataParser(new QuotedStringParser(), "dispatchKey", (objs) => objs[1]),
                    new AnyCharacterButParser(new string[] { ")" })
                ));

            Elements.Add(
                    new OrParser(
                        new NamedDataParser(new AnyCharacterButParser(new string[] { ")" }), "dispatchParam"),
                        new EmptyParser()
                    )); // anything up to the right paren and consume the right paren

            ReturnObjectCallback = (objs) => 
            {
                return new EventDispatch(objs[0] as string, (objs[1] as string)?.Trim());
            };
        }
    }
}
