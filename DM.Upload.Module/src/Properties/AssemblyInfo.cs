using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("DMUploadModule.Tests")]
