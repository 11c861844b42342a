// The core project (Mirilix.Core.Utilities) compiles the engine's TrueType font (TTFont, brought in from
// 033_DradeZa) and the 024 table readers that need it (ATTTable, TTCvt, Interpreter); they read fonts
// through this assembly's internal TTReadStream / GlyfData, so the core sees this assembly's internals.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Mirilix.Core.Utilities")]
