using System.Runtime.CompilerServices;

// The tests reach the internal settings and procedure classes (GenerateAssemblyInfo is off, so the
// project's InternalsVisibleTo item is not emitted).
[assembly: InternalsVisibleTo("Tests")]
