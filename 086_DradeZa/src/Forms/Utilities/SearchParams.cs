using Mirilix.Core.Utilities.Types;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Document3D.Scene;
using DradeZa.Fonts;
using DradeZa.Managers;
using DradeZa.PDFTypes;
using DradeZa.Settings;

namespace DradeZa.Forms.Utilities
{
}
