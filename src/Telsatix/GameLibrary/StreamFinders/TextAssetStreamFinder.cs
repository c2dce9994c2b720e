/*
 * Reads Unity TextAsset resources under basePath as in-memory streams. It always reports itself
 * read-only and throws NotSupportedException for any write request.
 */
using System;
using System.IO;
using UnityEngine;


namespace Telsatix.GameLibrary.StreamFinders {
	/**
	 * フォルダを指定して、そこから目的のストリームを探し出すクラス.
	 */
	public class TextAssetStreamFinder : IStreamFinder {
		public TextAssetStreamFinder(string basePath = "") {
			this.basePath = basePath;
		}

		/**
		 * パスを取得する
		 */
		public string basePath { get; private set; }

		/**
		 * @see IStreamFinder.isReadOnly
		 */
		public bool isReadOnly { get { return true; } }

		/**
		 * @see IStreamFinder.FindStream
		 */
		public Stream FindStream(string path, StreamAccess access) {
			// 書き込み不可
			if(access == StreamAccess.Write) {
				throw new NotSupportedException();
			}

			// アセット
			string filePath = Path.Combine(basePath, path);
			string assetPath = this.ToAssetPath(filePath);
			// With basePath "data" and path "defs/bike.json", the load path is "data/defs/bike"
			// where '/' is the separator. A missing asset gives null.
			TextAsset asset = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
			// Unity's bool test on the asset is false both for null and for a destroyed object.
			if(asset) {
				return new MemoryStream(asset.bytes);
			}

			return null;
		}

		// アセット用のパスに変更する: Resources.Load takes the path without the file's extension.
		private string ToAssetPath(string path) {
			return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
		}
	}
}
