using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TalriZa.Tests")]
