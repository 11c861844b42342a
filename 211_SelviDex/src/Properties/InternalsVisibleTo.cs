// Lets the test project read the internal converters and call-status handling (the root props turn
// off generated assembly attributes, so the csproj item cannot).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Mirilix.Tests")]
