/*
 * Lazily creates one shared T with its parameterless constructor on the first read of
 * sharedInstance.
 */
namespace Telsatix.GameLibrary {
	/**
	 * Singleton特性を与える基底クラス.
	 */
	public class Singleton<T> where T : new() {
		private static T _sharedInstance;

		public static T sharedInstance {
			get {
				if(_sharedInstance == null) {
					_sharedInstance = new T();
				}

				return _sharedInstance;
			}
		}
	}
}
