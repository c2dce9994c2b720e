/*
 * Resolves full type names by searching each assembly loaded in the current domain, in order, and
 * caches each answer. Also defines a marker attribute, for methods only, for unit tests.
 */
using System;
using System.Collections.Generic;
using System.Reflection;


namespace Telsatix.GameLibrary {
	public static class TypeHelper {
		/** キャッシュ.		*/
		private static Dictionary<string, Type> cache = new Dictionary<string, Type>();

		/**
		 * クラス名からタイプを取得する.
		 */
		public static Type GetType(string typeName) {
			Type type = null;
			if(cache.TryGetValue(typeName, out type)) {
				return type;
			}

			type = GetTypeImpl(typeName);
			// Null results are cached too, so a name not found once stays unresolved even if a
			// matching assembly loads later.
			cache[typeName] = type;

			return type;
		}

		public static Type GetTypeImpl(string typeName) {
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach(Assembly assembly in assemblies) {
				Type type_ = assembly.GetType(typeName);
				if(type_ != null) {
					return type_;
				}
			}

			return null;
		}
	}

	/**
	 * @private
	 * ユニットテストのマーカー.
	 */
	[System.AttributeUsage(System.AttributeTargets.Method)]
	public class UnitTestAttribute : Attribute {
		public UnitTestAttribute() {
		}
	}
}
