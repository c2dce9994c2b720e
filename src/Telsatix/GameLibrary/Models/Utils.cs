using System.IO;

namespace Telsatix.GameLibrary.Models {
	public static class Utils {
		/**
		 * ストリームからJsonを取得する.
		 * @param s 対象ストリーム
		 * @return オブジェクトが返る
		 */
		public static object GetJsonFromStream(Stream s) {
			// Reads the stream to its end as text; the stream is not closed here, so the caller
			// still owns it.
			return GetJsonFromString(new StreamReader(s).ReadToEnd());
		}

		/**
		 * 文字列からJsonを取得する.
		 * @param s 対象文字列
		 * @return オブジェクトが返る
		 */
		public static object GetJsonFromString(string s) {
			return MiniJSON.Json.Deserialize(s);
		}
	}
}
