using System.Runtime.CompilerServices;

// The tests send the program's own (internal) messages and call its internal services.
[assembly: InternalsVisibleTo("EW.Tests")]
