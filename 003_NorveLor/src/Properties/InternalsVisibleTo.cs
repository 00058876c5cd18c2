using System.Runtime.CompilerServices;

// The tests drive the internal link and frame classes (GenerateAssemblyInfo is off, so the
// project's InternalsVisibleTo item is not emitted).
[assembly: InternalsVisibleTo("Tests")]
