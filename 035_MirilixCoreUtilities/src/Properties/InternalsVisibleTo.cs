// The rendering library (089/229, Mirilix.Core.Application.Rendering) reads the PDF engine's internal
// stream, cancel and resource types (PDFStream and its DataModified event, ICancelable, the engine's
// strings); the engine is compiled in this assembly, so this assembly lets the library see them.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Mirilix.Core.Application.Rendering")]
