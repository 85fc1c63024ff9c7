using System.IO;

namespace Scope.Extensions
{
    public static class StreamExtensions
    {
        // Copies all data from a source stream to a destination stream
        public static void CopyTo(this Stream source, Stream destination)
        {
        	// Reads from the source's current position in 8192-byte chunks until Read returns 0.
        	// Neither stream is flushed, rewound or closed.
        	var buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, bytesRead);
            }
        }
    }
}
