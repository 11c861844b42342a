/*
 * Declares the XFA "rendering" and "picture" template elements; Picture inherits Rendering and
 * adds a read-only Content property that returns the stored content value as CData.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMTemplate;
using Mirilix.XFA.DOMXMLSpecification;
using Mirilix.XFA.Interfaces;
using Microsoft.FSharp.Collections;
using Mirilix.XFA.Utils;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("rendering")]
    internal class Rendering : TemplateElement
    {
        public Rendering() : base(null) { }
    }

    [DOMXFAName("picture")]
    internal class Picture : Rendering
    {
        public CData Content
        {
            get
            {
                return content;
            }
        }
    }
}
