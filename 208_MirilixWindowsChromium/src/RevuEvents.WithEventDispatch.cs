/*
 * Routes event strings sent from page JavaScript to .NET callbacks registered by key.
 * dispatchEvent parses a quoted key, whitespace and an optional quoted parameter into an
 * EventDispatch, looks the key up, and runs the bound callback on the parent control's UI thread.
 * Strings that fail to parse and keys with no binding are ignored.
 */
using Mirilix.Core.Utilities.Parser;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Chromium
{
   internal delegate void BrowserZoomHandler( int delta );

   class RevuEvents
   {

      private Dictionary<string , Action<string>> _bindings;
      private Control _parent;


      public RevuEvents( Control parent )
      {
         this._parent = parent;
         this._bindings = new Dictionary<string , Action<string>>();
      }

      public void RegisterCallback( string key , Action callback )
      {
         // Parameterless callbacks are wrapped so every binding takes the parameter string;
         // registering the same key again replaces the earlier binding.
         this._bindings[key] = ( string p ) => callback();
      }

      public void RegisterCallback( string key , Action<string> callback )
      {
         this._bindings[key] = callback;
      }

      public void dispatchEvent( string dispatchCallFromJavascript )
      {
         EventDispatch eventDispatch;

         EventDispatchParser parser = new EventDispatchParser();

         ParseState state = new ParseState( dispatchCallFromJavascript , 0 );

         if ( parser.Parse( state , out object parsedObject ) )
         {
            eventDispatch = parsedObject as EventDispatch;

            if ( !this._bindings.ContainsKey( eventDispatch.Key ) )
               return;

            // Invoke blocks until the UI thread has run the callback, and RunOnUiThread discards
            // any exception it throws.
            Util.RunOnUiThread( this._parent , () => this._bindings[eventDispatch.Key]( eventDispatch.Param ) );
         }
      }
   }

   class EventDispatch
   {
      private string _key;
      private string _param;

      public EventDispatch( string key , string param = null )
      {
         this._key = key;
         this._param = param;
      }

      public string Key => this._key;
      public string Param => this._param;
   }

   class EventDispatchParser : SequenceParser
   {
      public EventDispatchParser()
      {
         // The resulting EventDispatch takes its key from the first string and a trimmed parameter
         // from the optional second, null when that string is absent.
         Add( new List<IParser>()
                {
                    new StringParser() { QuoteChars = new char[]{'\'','"' } } ,
                    new WhiteSpace(),
                    new OptionalParser( new StringParser(){QuoteChars = new char[]{ '\'' ,'"' } } )
                } ,
                ( List<object> objs ) => objs[1] ,
                ( List<object> objs ) => new EventDispatch( objs[0] as string , ( objs[1] != null ) ? ( objs[1] as string ).Trim() : null ) );
      }
   }

   class Util
   {
      internal static void RunOnUiThread( Control ctrl , Action action )
      {
         try
         {
            ctrl.Invoke( ( MethodInvoker ) ( () => action() ) );
         }
         catch
         {
         }
      }

      /// <summary>
      /// Unlike RunOnUiThread, this queues the action with BeginInvoke and returns without waiting
      /// for it to run.
      /// </summary>
      internal static void RunOnUiThreadInBackground( Control ctrl , Action action )
      {
         try
         {
            ctrl.BeginInvoke( ( MethodInvoker ) ( () => action() ) );
         }
         catch
         {

         }
      }

   }

}
