using System.Runtime.CompilerServices;

// The socket handlers and the network reader are internal to UdpKit; the tests drive them as its core does.
[assembly: InternalsVisibleTo("Scope.Tests")]
