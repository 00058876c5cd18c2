using System.Runtime.CompilerServices;

// The tests drive the internal link and frame classes (GenerateAssemblyInfo is off, so it is
// declared here rather than as a project item).
[assembly: InternalsVisibleTo("Tests")]
