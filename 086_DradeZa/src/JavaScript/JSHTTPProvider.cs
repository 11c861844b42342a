/*
 * Declares the HTTP hook used by the JavaScript layer. Request takes a verb, URL, name/value
 * header tuples and a body, and returns nothing. Results come back through an HTTPHandler, which
 * receives a stream, the URL, an HTTPException and headers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.JavaScript.Data;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Extensions;

namespace DradeZa.JavaScript
{
    public delegate void HTTPHandler(Stream pRequestStream, string pURL, HTTPException pException, List<Tuple<string, string>> pHeaders);

    public interface IJSHTTPProvider
    {
        void Request(string pVerb, string pURL, List<Tuple<string, string>> pHeaders, byte[] pRequest, HTTPHandler pHandler);
    }
}
