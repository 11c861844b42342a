/*
 * Converts between a command plus string key/value pairs and a UTF-8 byte payload shaped like a
 * flat JSON object, and parses "address:port" text into an endpoint. Encode stores the command in
 * the dictionary under a fixed encoded key and then serializes every pair. Decode walks the
 * decoded text with a small state machine and reads the command back from that same key.
 * GetDataFromParams builds the dictionary that Encode takes from alternating key and value
 * arguments.
 */
namespace Mirilix.Utilities.Collaboration
{
	using System;
	using System.Collections.Generic;
	using System.Text;
    using System.Net;

	using Mirilix.Core.Utilities;

	public class TransportEncoder
	{
		/// <summary>
		/// Adds the command to the caller's dictionary, replacing any existing entry under that
		/// key, so the dictionary is changed after the call.
		/// </summary>
		public Byte[] Encode( String pCommand, Dictionary<String,String> pData )
		{
			pData[LookupStrings.DecodeString( "ᒬᒶᒭ" )] = pCommand;

			StringBuilder sb = new StringBuilder();
			sb.Append( '{' );
			foreach ( String name in pData.Keys )
			{
				// A length above one means a pair already follows the opening brace, so every pair
				// except the first is preceded by a comma.
				if ( sb.Length > 1 )
				{
					sb.Append( ',' );
				}

				String value = pData[name];

				sb.Append( '"' );
				foreach ( Char c in name )
				{
					// Only quote and backslash get a backslash prefix. Other characters are copied
					// raw, and Decode accepts them inside quotes as they are.
					if ( c == '"' || c == '\\' )
						sb.Append( '\\' );

					sb.Append( c );
				}
				sb.Append( '"' );

				sb.Append( ':' );

				sb.Append( '"' );
				foreach ( Char c in value )
				{
					if ( c == '"' || c == '\\' )
						sb.Append( '\\' );

					sb.Append( c );
				}
				sb.Append( '"' );
			}
			sb.Append( '}' );
			return System.Text.Encoding.UTF8.GetBytes( sb.ToString() );
		}

		

		/// <summary>
		/// Only the first pBytes bytes of pBuffer are decoded. For example, {"a":"b\"c"} yields the
		/// pair a → b"c.
		/// </summary>
		public Transport Decode( Byte[] pBuffer, Int32 pBytes )
		{
			Boolean    isLiteral = false;
			StringBuilder name = new StringBuilder();

			Dictionary<String, String> data = new Dictionary<String, String>();

			String key = null;
			// The escape flag lasts one character: the continue after setting it skips the reset
			// at the end of the loop, so only the next character sees it.
			Boolean escaped = false;
			String command = String.Empty;

			String rawString = System.Text.Encoding.UTF8.GetString( pBuffer, 0, pBytes );
			for ( Int32 i = 0; i < rawString.Length; i++ )
			{
				Char c = rawString[i];
				switch ( c )
				{
					case ' ':
						if( isLiteral )
						{
							name.Append( c );
						}
						break;

					case '{':
						if( isLiteral ) 
						{
							name.Append( c );
						} 
						else 
						{
							if( name.Length > 0 )
							{
								//this should never happen..
								throw new Exception( LookupStrings.DecodeString( "ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ" ) );
							}
						}
						break;

					case '}':
						if( isLiteral )
						{
							name.Append( c );
						}
						else
						{
							// The closing brace stores the last pair and then requires the command
							// key. If no brace is ever reached, the command stays empty.
							String value = name.ToString();
							data[key] = value;
							key = null;
							name.Length = 0;

							if (!data.TryGetValue(LookupStrings.DecodeString( "ᒬᒶᒭ" ), out command))
							{
								throw new Exception(LookupStrings.DecodeString( "ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ" ));
							}
						}
						break;

					case '\\':
						if( isLiteral )
						{
							if ( escaped )
							{
								name.Append( c );
							}
							else
							{
								escaped = true;
								continue;
							}
						}
						else
						{
							throw new Exception( LookupStrings.DecodeString( "ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ" ) );
						}
						break;

					case ':':
						if( isLiteral )
						{
							name.Append( c );
						}
						else
						{ // We are in a data definition now..
							// An unquoted colon ends the key. An empty key, such as in {"":"x"},
							// throws.
							key = name.ToString();
							if ( String.IsNullOrEmpty( key ) )
							{
								throw new Exception( LookupStrings.DecodeString( "ᒲᓗᓟᓊᓕᓒᓍᒉᒴᓎᓢ" ) );
							}

							name.Length = 0;
						}
						break;
					case '"':
						if ( isLiteral )
						{
							if ( escaped )
							{
								name.Append( c );
							}
							else
							{
								isLiteral = false;
							}
						}
						else
						{
							isLiteral = true;
						}
						break;
					case ',':
						if ( isLiteral )
						{
							name.Append( c );
						}
						else
						{ // some delimiter between data entries
							String value = name.ToString();
							data[key] = value;
							key = null;
							name.Length = 0;
						}
						break;
					// Any other character outside quotes throws, so numbers and booleans must also
					// arrive quoted.
					default:
						if ( isLiteral )
						{
							name.Append( c );
						}
						else
						{
							throw new Exception( LookupStrings.DecodeString( "ᒲᓗᓟᓊᓕᓒᓍᒉᒭᓊᓝᓊ" ) );
						}
						break;
				}

				escaped = false;
			}

			return new Transport(command, data);
		}

		public Dictionary<String, String> GetDataFromParams( params String[] pData )
		{
			var retVal = new Dictionary<String, String>();

			if ( pData != null )
			{
				// The arguments must come in key/value pairs, so an odd count is rejected.
				if ( pData.Length % 2 != 0 )
				{
					throw new Exception( LookupStrings.DecodeString( "ᒭᓊᓝᓊᒉᓖᓞᓜᓝᒉᓋᓎᒉᓙᓊᓜᓜᓎᓍᒉᓒᓗᒉᓔᓎᓢᒘᓟᓊᓕᓞᓎᒉᓙᓊᓒᓛᓜ" ) );
				}

				for ( Int32 i = 0; i < pData.Length; i += 2 )
				{
					var k = pData[i];
					var v = pData[i+1];
					// Pairs with a null value are dropped. A repeated key keeps its last value.
					if (v != null)
					{
						retVal[k] = v;
					}
				}
			}

			return retVal;
		}

		
        /// <summary>
        /// Parses input string into an EndPoint
        /// </summary>
        public EndPoint ParseEndPoint(string value)
        {
            if (value == null)
                throw new ArgumentNullException(LookupStrings.DecodeString("ᓟᓊᓕᓞᓎ"));
            if (value == string.Empty)
                throw new ArgumentException(LookupStrings.DecodeString("ᓟᓊᓕᓞᓎ"));
            string[] s = value.Split(new Char[] { ':' });
            if (s.Length != 2)
                throw new FormatException(LookupStrings.DecodeString("ᒲᓗᓟᓊᓕᓒᓍᒉᓎᓗᓍᓙᓘᓒᓗᓝᒉᓏᓘᓛᓖᓊᓝ"));
            IPAddress ip = IPAddress.Parse(s[0]);
            // int.Parse throws on non-numeric text, and the IPEndPoint constructor throws for
            // ports outside 0–65535.
            int port = int.Parse(s[1]);
            return (new IPEndPoint(ip, port));
        }
	}


}
