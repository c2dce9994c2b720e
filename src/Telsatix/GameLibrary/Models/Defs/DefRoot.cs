/*
 * Loads definitions from JSON into per-type static registries and hands out id-based references to
 * them. A DefManager singleton maps each definition type to a file name, gets a stream through its
 * finders, and reflectively calls that type's static Load, which files every JSON element under
 * its id. References look their id up on each read, so they reflect whatever is currently loaded.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Telsatix.GameLibrary.Models;

namespace Telsatix.GameLibrary.Models.Defs
{
	public class __DefRoot : ISerializable
	{
		public string id { get; protected set; }

		public __DefRoot() {}

		public virtual object Serialize(ISerializer serializer)
		{
			var dic = new Dictionary<string, object>();
			dic["id"] = serializer.Serialize(id);
			return dic;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			var dic = obj as Dictionary<string, object>;
			id = (string)serializer.Deserialize(dic.GetValueOrDefault("id"), typeof(string));
		}
	}

	public class __LangDef : ISerializable
	{
		public MultilangString text { get; protected set; }

		public __LangDef() {}

		public virtual object Serialize(ISerializer serializer)
		{
			var dic = new Dictionary<string, object>();
			dic["text"] = serializer.Serialize(text);
			return dic;
		}

		public virtual void Deserialize(ISerializer serializer, object obj)
		{
			var dic = obj as Dictionary<string, object>;
			text = (MultilangString)serializer.Deserialize(dic.GetValueOrDefault("text"), typeof(MultilangString));
		}
	}

	public abstract class DefManager<T> : Singleton<T> where T : new()
	{
		public abstract Dictionary<Type, string> defsTable { get; }

		public abstract List<IStreamFinder> streamFinders { get; }

		public void Load(Action callback)
		{
			// Clears every registry first, because DefRoot.Load only adds entries.
			Unload();

			var sfs = streamFinders;
			foreach (var kv in defsTable) {
				Stream stream = null;
				// Finders are tried in list order and the first non-null stream wins; a missing
				// file throws, leaving earlier types loaded and later ones empty.
				foreach (var sf in sfs) {
					stream = sf.FindStream(kv.Value, StreamAccess.Read);
					if (stream != null) { break; }
				}
				if (stream == null) { throw new Exception(string.Format("file {0} not found.", kv.Value)); }

				{
					// FlattenHierarchy finds the static Load declared on a generic base such as
					// DefRoot<T>; passing the type as the hint makes the subclass get
					// instantiated.
					var method = kv.Key.GetMethod("Load", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
					method.Invoke(null, new object[] { Utils.GetJsonFromStream(stream) as List<object>, kv.Key });
				}
			}

			// Runs synchronously once every type has loaded.
			callback();
		}

		public void Unload()
		{
			foreach (var kv in defsTable) {
				var method = kv.Key.GetMethod("Unload", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
				method.Invoke(null, null);
			}
		}
	}

	public class DefRoot<T> : __DefRoot where T : __DefRoot
	{
		/// <summary>
		/// Each closed DefRoot&lt;T&gt; has its own static registry.
		/// </summary>
		protected static Dictionary<string, T> collection = new Dictionary<string, T>();

		public class Ref : RefRoot<T>
		{
			public Ref() : this(string.Empty) { }

			public Ref(string id) : base(id) { }

			public Ref(string id, T val) : base(id, val) { }

			public override bool isValid
			{
				get { return collection.ContainsKey(id); }
			}

			public override T valueImpl
			{
				get
				{
					T val;
					// A missing id yields null.
					collection.TryGetValue(id, out val);
					return val;
				}
			}

			public override Type valueType
			{
				get { return typeof(T); }
			}
		}

		public DefRoot() {}

		public static void Load(List<object> json, Type hint)
		{
			var serializer = new DictionarySerializer();
			foreach (var x in json) {
				T def = serializer.Deserialize(x, hint == null ? typeof(T) : hint) as T;
				// A duplicate id replaces the earlier entry.
				collection[def.id] = def;
			}
		}

		public static void Unload()
		{
			// Replaces the dictionary rather than clearing it; refs read the static field each
			// time, so they see the new one.
			collection = new Dictionary<string, T>();
		}

		public static Ref Get(string id)
		{
			// Does not check existence; use isValid on the result.
			return new Ref(id);
		}

		public static IEnumerable<Ref> GetAll()
		{
			foreach (string k in collection.Keys) {
				yield return new Ref(k);
			}
		}

		public static implicit operator Ref(DefRoot<T> val)
		{
			return new Ref(val.id, val as T);
		}
	}

	public class LangDef : __LangDef
	{
		public LangDef() {}
	}
}
