/*
 * Abstracts opening a stream by path for reading or writing, with a read-only flag.
 */
using System.IO;

namespace Telsatix.GameLibrary
{
    public enum StreamAccess
    {
        Read,
        Write,
    }

    public interface IStreamFinder
    {
        bool isReadOnly { get; }

        Stream FindStream(string path, StreamAccess access);
    }
}
