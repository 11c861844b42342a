using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.PDFTypes;

namespace DradeZa.Forms.Utilities
{
}
