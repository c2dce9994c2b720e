/*
 * Shorthands that ask an IStreamFinder for a stream at a path, with read or write access.
 */
using System.IO;

namespace Telsatix.GameLibrary
{
	public static class StreamFinderExtensionMethods
	{
		public static Stream FindInputStream(this IStreamFinder finder, string path)
		{
			return finder.FindStream(path, StreamAccess.Read);
		}

		public static Stream FindOutputStream(this IStreamFinder finder, string path)
		{
			return finder.FindStream(path, StreamAccess.Write);
		}
	}
}
