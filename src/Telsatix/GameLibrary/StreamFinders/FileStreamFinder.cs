/*
 * Opens files below basePath for reading or writing. It returns null when a file to read is
 * missing, when writing is refused, or for any other access value.
 */
using System.IO;


namespace Telsatix.GameLibrary.StreamFinders {
	/**
	 * フォルダを指定して、そこから目的のストリームを探し出すクラス.
	 */
	public class FileStreamFinder : IStreamFinder {
		private bool _isReadOnly;

		public FileStreamFinder(string basePath, bool _isReadOnly = false) {
			Contract.AssertArgumentNotNull(basePath, "basePath");

			this._isReadOnly = _isReadOnly;
			this.basePath = basePath;
		}

		/**
		 * パスを取得する
		 */
		public string basePath { get; private set; }

		/**
		 * @see IStreamFinder.isReadOnly
		 */
		public bool isReadOnly { get { return this._isReadOnly; } }

		/**
		 * @see IStreamFinder.FindStream
		 */
		public Stream FindStream(string path, StreamAccess access) {
			// path is taken relative to basePath: basePath "save" and path "a/b.dat" give
			// "save/a/b.dat" where '/' is the separator.
			string filePath = Path.Combine(this.basePath, path);
			switch(access) {
			case StreamAccess.Read:
				if(File.Exists(filePath)) {
					return File.OpenRead(filePath);
				}
				break;

			case StreamAccess.Write:
				if(this.isReadOnly) {
					return null;
				}
				// Creates any missing parent folders first; File.Create then overwrites an
				// existing file.
				Directory.CreateDirectory(Path.GetDirectoryName(filePath));
				return File.Create(filePath);
			}

			return null;
		}
	}
}
