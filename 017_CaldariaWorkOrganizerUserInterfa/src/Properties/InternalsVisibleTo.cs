using System.Runtime.CompilerServices;

// The tests reach the internal managers and view models of the user interface.
[assembly: InternalsVisibleTo("Caldaria.WorkOrganizer.Tests")]
