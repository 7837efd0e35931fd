using System.Runtime.CompilerServices;

// The start program and the tests reach the internal classes.
[assembly: InternalsVisibleTo("WatcherService")]
[assembly: InternalsVisibleTo("Tests")]
