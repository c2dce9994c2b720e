/*
 * Converts save data between objects and the plain tree that MiniJSON reads and writes, and lets
 * game code watch parts of that data for changes. DictionarySerializer maps primitives, strings,
 * enums, DateTime and ISerializable objects to values, lists and dictionaries and back. The
 * Serializable collections call virtual hooks after changes, which the Observable subclasses
 * forward to observers kept in WeakAction lists. SaveData reads a save file or a default root
 * through stream finders, keeps the root as JSON text in data, and writes it back.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;

namespace Telsatix.GameLibrary.Models {
	[AttributeUsage(AttributeTargets.Method)]
	public class DependOnAttribute : Attribute
	{
		public string field;
		public DependOnAttribute(string field) {
			this.field = field;
		}
	}
	public class DictionarySerializer : ISerializer
	{
		public object Serialize(object obj)
		{
			if (obj == null) { return null; }
			if (obj.GetType().IsPrimitive) { return obj; }
			if (obj.GetType() == typeof(string)) { return (string)obj; }
			// Enums are stored by member name, so renaming a member changes what Enum.Parse must
			// find when an older save is read.
			if (obj is Enum) { return obj.ToString(); }
			// ToBinary keeps the DateTime's Kind; Deserialize unboxes the stored value as a long
			// before FromBinary, so it must come back as a boxed long.
			if (obj is DateTime) { return ((DateTime)obj).ToBinary(); }
			// Only a dictionary result gets the subclass tag; a list result, such as
			// SerializableDictionary's pairs, or a bare value, such as ObservableValue's, is read
			// back as the declared type.
			if (obj is ISerializable) {
				var serialized = (obj as ISerializable).Serialize(this);
				// Names the concrete type, which Deserialize creates from this entry.
				var dic = serialized as Dictionary<string, object>;
				if (dic != null) { dic["subclass"] = obj.GetType().FullName; }
				return serialized;
			}
			// Any other type throws, e.g. a decimal, which is not primitive, or a class that does
			// not implement ISerializable.
			throw new System.InvalidOperationException("serialization error: " + obj);
		}

		public object Deserialize(object obj, Type type)
		{
			// A missing or null entry yields the type's default, e.g. false for a bool field or 0
			// for an int, and null for reference types.
			if (obj == null) {
				if (type.IsValueType) {
					return Activator.CreateInstance(type);
				}
				return null;
			}
			// Convert.ChangeType narrows the parsed number, e.g. long 5 to int 5; a value outside
			// the target range throws OverflowException.
			if (type.IsPrimitive) { return Convert.ChangeType(obj, type); }
			if (type == typeof(string)) { return (string)obj; }
			// Enum.Parse reads the member name written by Serialize; a non-string entry becomes
			// null through the as cast, and Enum.Parse throws on it.
			if (type.IsSubclassOf(typeof(Enum))) { return Enum.Parse(type, obj as string); }
			if (type == typeof(DateTime)) { return DateTime.FromBinary((long)obj); }
			// The subclass tag wins over the declared type, so a field declared as a base type
			// gets the tagged derived instance; without a tag Activator.CreateInstance needs the
			// declared type to be concrete with a parameterless constructor.
			if (typeof(ISerializable).IsAssignableFrom(type)) {
				var dic = obj as Dictionary<string, object>;
				object subclass = null;
				ISerializable val;
				if (dic != null && dic.TryGetValue("subclass", out subclass)) {
					val = Activator.CreateInstance(TypeHelper.GetType(subclass as string)) as ISerializable;
				} else {
					val = Activator.CreateInstance(type) as ISerializable;
				}
				val.Deserialize(this, obj);
				return val;
			}
			throw new System.InvalidOperationException("deserialization error: " + type);
		}
	}
	/// <summary>
	/// Converting to string gives only the en member; converting a null reference throws
	/// NullReferenceException.
	/// </summary>
	public class MultilangString : __MultilangString
	{
		public MultilangString() {}

		public static implicit operator string(MultilangString s)
		{
			return s.en;
		}
	}
	[AttributeUsage(AttributeTargets.Property)]
	public class ObservableAttribute : Attribute
	{
		public string observation;
		public ObservableAttribute(string observation) {
			this.observation = observation;
		}
	}

	/// <summary>
	/// Whole-dictionary observers get the dictionary after every hooked change; key observers get
	/// only their key's new value, or default(TValue) when it is removed or cleared.
	/// </summary>
	public class ObservableSerializableDictionary<TKey, TValue> : SerializableDictionary<TKey, TValue>
	{
		static Logger logger { get { return Logging.GetLogger("root.game_library.models.activity_counter"); }	}

		Dictionary<TKey, WeakAction<TValue>> keyObservers = new Dictionary<TKey, WeakAction<TValue>>();
		WeakAction<ObservableSerializableDictionary<TKey, TValue>> observers = new WeakAction<ObservableSerializableDictionary<TKey, TValue>>();

		public ObservableSerializableDictionary() {}

		public void Observe(object subscriber, Action<ObservableSerializableDictionary<TKey, TValue>> observer)
		{
			observers.Add(subscriber, observer);
		}

		/// <summary>
		/// A key's observer list is created on first use and kept afterwards, so a key may be
		/// watched before it is ever added to the dictionary.
		/// </summary>
		public void ObserveKey(object subscriber, TKey key, Action<TValue> observer)
		{
			logger.LogDebug("ObserveKey: {0}", key);
			if (!keyObservers.ContainsKey(key)) {
				keyObservers.Add(key, new WeakAction<TValue>());
			}
			keyObservers[key].Add(subscriber, observer);
		}

		public void Unobserve(object subscriber, Action<ObservableSerializableDictionary<TKey, TValue>> observer)
		{
			observers.Remove(subscriber, observer);
		}

		public void UnobserveKey(object subscriber, TKey key, Action<TValue> observer)
		{
			if (keyObservers.ContainsKey(key)) {
				keyObservers[key].Remove(subscriber, observer);
			}
		}

		protected override void OnChangeValue() {
			logger.LogDebug("Invoke");
			observers.Invoke(this);
		}
		/// <summary>
		/// The base class calls this right after OnChangeValue for the same change, so
		/// whole-dictionary observers hear first.
		/// </summary>
		protected override void OnChangeValueOnKey(TKey key, TValue value) {
			logger.LogDebug("TryInvokeForKey: {0}", key);
			if (keyObservers.ContainsKey(key)) {
				logger.LogDebug("InvokeForKey: {0} = {1}", key, value);
				keyObservers[key].Invoke(value);
			}
		}

		/// <summary>
		/// Tells whole-dictionary observers once, then every observed key with default(TValue),
		/// e.g. 0 for int or null for a reference type, whether or not that key held a value.
		/// </summary>
		protected override void OnClear() {
			OnChangeValue();
			foreach (var k in keyObservers.Keys) {
				OnChangeValueOnKey(k, default(TValue));
			}
		}
	}

	public class ObservableSerializableHashSet<T> : SerializableHashSet<T>
	{
		WeakAction<ObservableSerializableHashSet<T>> observers = new WeakAction<ObservableSerializableHashSet<T>>();

		public ObservableSerializableHashSet() {}

		public void Observe(object subscriber, Action<ObservableSerializableHashSet<T>> observer)
		{
			observers.Add(subscriber, observer);
		}

		protected override void OnChangeValue() {
			observers.Invoke(this);
		}
	}

	public class ObservableSerializableList<T> : SerializableList<T>
	{
		WeakAction<ObservableSerializableList<T>> observers = new WeakAction<ObservableSerializableList<T>>();

		public ObservableSerializableList() {}

		public void Observe(object subscriber, Action<ObservableSerializableList<T>> observer)
		{
			observers.Add(subscriber, observer);
		}

		protected override void OnChangeValue() {
			observers.Invoke(this);
		}
	}

	public class ObservableValue<T> : ISerializable, IObservable
	{
		T _value;
		WeakAction<T> observers = new WeakAction<T>();
		public ObservableValue() {}

		public T value
		{
			get { return _value; }
			// Notifies on every set, even when the new value equals the old, e.g. setting 3 twice
			// sends two notifications.
			set {
				_value = value;
				observers.Invoke(value);
			}
		}

		/// <summary>
		/// One wrapper per observer, so that Unobserve removes the wrapper that Observe added.
		/// </summary>
		Dictionary<Action<object>, Action<T>> wrappers = new Dictionary<Action<object>, Action<T>>();

		/// <summary>
		/// Maps each Action&lt;object&gt; to one Action&lt;T&gt; wrapper, keyed by delegate
		/// equality, and keeps it for the object's life, so the equal delegate later given to
		/// Unobserve finds the wrapper Observe registered.
		/// </summary>
		Action<T> CreateObserver(Action<object> observer)
		{
			Action<T> wrapper;
			if (!wrappers.TryGetValue(observer, out wrapper)) {
				wrapper = x => observer(x);
				wrappers[observer] = wrapper;
			}
			return wrapper;
		}

		public void Observe(object subscriber, Action<object> observer)
		{
			Observe(subscriber, CreateObserver(observer));
		}

		public void Observe(object subscriber, Action<T> observer)
		{
			observers.Add(subscriber, observer);
		}

		public void Unobserve(object subscriber, Action<object> observer)
		{
			observers.Remove(subscriber, CreateObserver(observer));
		}

		public void Unobserve(object subscriber, Action<T> observer)
		{
			observers.Remove(subscriber, observer);
		}

		public object Serialize(ISerializer serializer)
		{
			return serializer.Serialize(_value);
		}

		public void Deserialize(ISerializer serializer, object obj)
		{
			// The serializer converts the parsed value, e.g. a long into an int or a name into an
			// enum. Observers are not notified.
			_value = (T)serializer.Deserialize(obj, typeof(T));
		}
	}

	public abstract class RefRoot
	{
		public abstract string id { get; protected set; }
		public abstract Type valueType { get; }

		protected RefRoot() {}

		public virtual bool isValid { get { return false; } }
	}

	/// <summary>
	/// Refers to its target by id; equality and hash codes use only the id, so two refs with the
	/// same id are equal whatever they cached, and id must not be null for either.
	/// </summary>
	public abstract class RefRoot<T> : RefRoot, ISerializable, IEquatable<RefRoot<T>>
	{
		public override string id { get; protected set; }
		public abstract T valueImpl { get; }
		private T cachedValue;

		public RefRoot() : this(string.Empty) {}

		public RefRoot(string id)
		{
			this.id = id;
		}

		public RefRoot(string id, T val)
		{
			this.id = id;
			this.cachedValue = val;
		}

		/// <summary>
		/// Writes only the id string; Deserialize reads it back with an as cast, so a non-string
		/// entry leaves id null.
		/// </summary>
		public object Serialize(ISerializer serializer) { return serializer.Serialize(id); }
		public T value {
			get {
				// valueImpl is called only while the cache is null; a value given to the
				// constructor is returned without calling it.
				if (cachedValue == null) { cachedValue = valueImpl; }
				return cachedValue;
			}
		}

		public void Deserialize(ISerializer serializer, object obj) { id = obj as string; }

		public bool Equals(RefRoot<T> other) { return id.Equals(other.id); }
		public override bool Equals(object other) {
			var o = other as RefRoot<T>;
			return o != null && Equals(o);
		}

		public override int GetHashCode() { return id.GetHashCode(); }
	}

	/// <summary>
	/// The finders default to null, so a subclass must override them before SaveData.Load or Save
	/// can reach a stream.
	/// </summary>
	public abstract class SaveDataRoot : __SaveData
	{
		public virtual string fileName { get { return "savedata"; } }
		public virtual string defaultRootFileName { get { return "default_root.json"; } }
		public virtual IStreamFinder streamFinder { get { return null; } }
		public virtual IStreamFinder defaultRootStreamFinder { get { return null; } }
		public object _root { get; set; }
		public abstract void LoadRoot();
		public abstract void SaveRoot();
	}

	/// <summary>
	/// DERIVED is the concrete save class that Load creates and fills from the file; ROOT is the
	/// type of the game data kept in its root.
	/// </summary>
	public class SaveData<DERIVED, ROOT> : SaveDataRoot
		where DERIVED : SaveDataRoot, new()
	{
		public ROOT root { get { return (ROOT)_root; } set { _root = value; } }
		static DictionarySerializer serializer = new DictionarySerializer();

		public SaveData() {}

		public new static void Load(Action<DERIVED> callback)
		{
			// This instance supplies the file names and finders, and becomes the result only when
			// the default root is used.
			DERIVED instance = new DERIVED();
			string fileName = instance.fileName;
			string defaultRootFileName = instance.defaultRootFileName;
			Stream stream = null;
			bool loaded = false;
			// A save file that fails to parse, or whose LoadRoot throws, is logged and falls
			// through to the default root. An exception from the callback reaches the caller.
			if ((stream = instance.streamFinder.FindInputStream(fileName)) != null) {
				try {
					// The file holds the whole save object, whose subclass tag decides the created
					// type; LoadRoot then parses the JSON text in data into ROOT.
					DERIVED obj = (DERIVED)serializer.Deserialize(Utils.GetJsonFromStream(stream), typeof(DERIVED));
					obj.LoadRoot();
					loaded = true;
					callback(obj);
				} catch (System.Exception e) when (!loaded) {
					Logging.GetLogger("root.game_library.save_data").LogDebug(e.ToString());
				}
			}
			// The default root file holds only ROOT, not a whole save object; data stays as the
			// new instance has it until SaveRoot rewrites it.
			if (!loaded) {
				if ((stream = instance.defaultRootStreamFinder.FindInputStream(defaultRootFileName)) != null) {
					ROOT obj = (ROOT)serializer.Deserialize(Utils.GetJsonFromStream(stream), typeof(ROOT));
					instance._root = obj;
					callback(instance);
				} else {
					throw new Exception(string.Format("savedata not found."));
				}
			}
		}

		public override void LoadRoot()
		{
			// The root is encoded twice: serialized to JSON text, then kept as a string inside the
			// saved object.
			_root = (ROOT)serializer.Deserialize(Utils.GetJsonFromString(data), typeof(ROOT));
		}

		public void Save(Action callback)
		{
			Stream stream = streamFinder.FindOutputStream(fileName);
			if (stream == null) { throw new Exception(string.Format("file output stream for {0} not found.", fileName)); }

			// SaveRoot must run first so data holds the current root when the whole object is
			// serialized; disposing the StreamWriter also closes the stream before the callback
			// runs.
			SaveRoot();
			using (var w = new StreamWriter(stream)) {
				w.Write(Json.Serialize(serializer.Serialize(this)));
			}

			callback();
		}

		public override void SaveRoot()
		{
			data = Json.Serialize(serializer.Serialize(_root));
		}
	}

	/// <summary>
	/// Serialized as a list of [key, value] pairs rather than a JSON object, so keys need not be
	/// strings, e.g. {1: "a"} is written as [[1, "a"]].
	/// </summary>
	public class SerializableDictionary<TKey, TValue> : ISerializable, ICollection<KeyValuePair<TKey, TValue>>, IEnumerable<KeyValuePair<TKey, TValue>>, IDictionary, ICollection, IEnumerable
	{
		protected Dictionary<TKey, TValue> internalObj = new Dictionary<TKey, TValue>();
		public SerializableDictionary() {}
		public SerializableDictionary(Dictionary<TKey, TValue> dic) {
			foreach (KeyValuePair<TKey, TValue> kv in dic) {
				internalObj[kv.Key] = kv.Value;
			}
		}

		object ISerializable.Serialize(ISerializer serializer)
		{
			var list = new List<object>();
			foreach (var kv in internalObj) {
				list.Add(new List<object> { serializer.Serialize(kv.Key), serializer.Serialize(kv.Value) } );
			}
			return list;
		}

		/// <summary>
		/// Clears first, so the result holds exactly the stored pairs; a repeated key keeps its
		/// last value, no hook is called, and a non-list entry makes the loop throw.
		/// </summary>
		void ISerializable.Deserialize(ISerializer serializer, object obj)
		{
			internalObj.Clear();
			var list = obj as List<object>;
			foreach (var x in list) {
				var pair = x as List<object>;
				internalObj[(TKey)serializer.Deserialize(pair[0], typeof(TKey))] = (TValue)serializer.Deserialize(pair[1], typeof(TValue));
			}
		}

		/// <summary>
		/// The indexer setters and the interface Add and Remove call OnChangeValue and then
		/// OnChangeValueOnKey; Clear calls only OnClear.
		/// </summary>
		protected virtual void OnChangeValue() {}
		protected virtual void OnChangeValueOnKey(TKey key, TValue val) {}
		protected virtual void OnClear() {}

		public int Count { get { return internalObj.Count; } }
		ICollection IDictionary.Keys { get { return ((IDictionary)this.internalObj).Keys; } }
		ICollection IDictionary.Values { get { return ((IDictionary)this.internalObj).Values; } }

		object IDictionary.this[object key] {
			get { return ((IDictionary)this.internalObj)[key]; }
			set {
				((IDictionary)this.internalObj)[key] = value;
				OnChangeValue();
				OnChangeValueOnKey((TKey)key, (TValue)value);
			}
		}

		bool IDictionary.IsFixedSize { get { return ((IDictionary)this.internalObj).IsFixedSize; } }
		bool IDictionary.IsReadOnly { get { return ((IDictionary)this.internalObj).IsReadOnly; } }

		void IDictionary.Add(object key, object val) {
			((IDictionary)this.internalObj).Add(key, val);
			OnChangeValue();
			OnChangeValueOnKey((TKey)key, (TValue)val);
		}

		bool IDictionary.Contains(object key) { return ((IDictionary)this.internalObj).Contains(key); }
		IDictionaryEnumerator IDictionary.GetEnumerator() { return ((IDictionary)this.internalObj).GetEnumerator(); }
		/// <summary>
		/// Calls the hooks even when the key was absent, passing default(TValue).
		/// </summary>
		void IDictionary.Remove(object key) {
			((IDictionary)this.internalObj).Remove(key);
			OnChangeValue();
			OnChangeValueOnKey((TKey)key, default(TValue));
		}

		void ICollection.CopyTo(Array array, int index) {
			((ICollection)this.internalObj).CopyTo(array, index);
		}

		object ICollection.SyncRoot { get { return ((ICollection)this.internalObj).SyncRoot; } }
		bool ICollection.IsSynchronized { get { return ((ICollection)this.internalObj).IsSynchronized; } }

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator() { return ((IEnumerable<KeyValuePair<TKey, TValue>>)this.internalObj).GetEnumerator(); }
		void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) {
			((ICollection<KeyValuePair<TKey, TValue>>)this.internalObj).CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Calls the hooks only when the pair was found and removed.
		/// </summary>
		bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> obj) {
			var ret = ((ICollection<KeyValuePair<TKey, TValue>>)this.internalObj).Remove(obj);
			if (ret) {
				OnChangeValue();
				OnChangeValueOnKey(obj.Key, default(TValue));
			}
			return ret;
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> obj) { return ((ICollection<KeyValuePair<TKey, TValue>>)this.internalObj).Contains(obj); }
		void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> obj) {
			((ICollection<KeyValuePair<TKey, TValue>>)this.internalObj).Add(obj);
			OnChangeValue();
			OnChangeValueOnKey(obj.Key, obj.Value);
		}

		bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly { get { return ((ICollection<KeyValuePair<TKey, TValue>>)this.internalObj).IsReadOnly; } }
		IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)this.internalObj).GetEnumerator(); }


		/// <summary>
		/// Unlike the indexer, Add(key, value) and Remove(key) call no hook, so subclass observers
		/// hear nothing from them.
		/// </summary>
		public void Add(TKey key, TValue value) { internalObj.Add(key, value); }
		public bool ContainsKey(TKey key) { return internalObj.ContainsKey(key); }
		public bool ContainsValue(TValue value) { return internalObj.ContainsValue(value); }
		public bool Remove(TKey key) { return internalObj.Remove(key); }
		public bool TryGetValue(TKey key, out TValue value) { return internalObj.TryGetValue(key, out value); }
		public Dictionary<TKey, TValue>.KeyCollection Keys { get { return internalObj.Keys; } }
		public Dictionary<TKey, TValue>.ValueCollection Values { get { return internalObj.Values; } }
		public TValue this[TKey key] {
			get { return internalObj[key]; }
			set {
				internalObj[key] = value;
				OnChangeValue();
				OnChangeValueOnKey(key, value);
			}
		}
		public void Clear() {
			internalObj.Clear();
			OnClear();
		}
	}

	/// <summary>
	/// Serialized as a plain list in the set's enumeration order; Deserialize clears first, drops
	/// duplicates and calls no hook.
	/// </summary>
	public class SerializableHashSet<T> : ISerializable, ICollection<T>, IEnumerable<T>, IEnumerable
	{
		protected HashSet<T> internalObj = new HashSet<T>();

		public SerializableHashSet() {}

		/// <summary>
		/// Every mutator calls this even when nothing changed, e.g. adding an item that is already
		/// present; only Remove of an absent item does not.
		/// </summary>
		protected virtual void OnChangeValue() {}
		object ISerializable.Serialize(ISerializer serializer)
		{
			var list = new List<object>();
			foreach (var x in internalObj) {
				list.Add(serializer.Serialize(x));
			}
			return list;
		}

		void ISerializable.Deserialize(ISerializer serializer, object obj)
		{
			internalObj.Clear();
			var list = obj as List<object>;
			foreach (var x in list) {
				internalObj.Add((T)serializer.Deserialize(x, typeof(T)));
			}
		}

		public int Count { get { return internalObj.Count; } }
		public bool IsReadOnly { get { return ((ICollection<T>)this.internalObj).IsReadOnly; }	}
		public void Add(T item) {
			internalObj.Add(item);
			OnChangeValue();
		}

		public bool Remove(T item) {
			var ret = internalObj.Remove(item);
			if (ret) OnChangeValue();
			return ret;
		}

		public int RemoveWhere(Predicate<T> match) {
			var ret = internalObj.RemoveWhere(match);
			OnChangeValue();
			return ret;
		}

		void ICollection<T>.Clear() {
			internalObj.Clear();
			OnChangeValue();
		}

		public void CopyTo(T[] array, int arrayIndex, int count) {
			internalObj.CopyTo(array, arrayIndex, count);
		}

		public void CopyTo(T[] array, int arrayIndex) {
			internalObj.CopyTo(array, arrayIndex);
		}

		public bool Contains(T item) { return internalObj.Contains(item); }
		public void ExceptWith(IEnumerable<T> other) {
			internalObj.ExceptWith(other);
			OnChangeValue();
		}

		public bool Overlaps(IEnumerable<T> other) { return internalObj.Overlaps(other); }
		public bool SetEquals(IEnumerable<T> other) { return internalObj.SetEquals(other); }
		public void SymmetricExceptWith(IEnumerable<T> other) {
			internalObj.SymmetricExceptWith(other);
			OnChangeValue();
		}

		public void UnionWith(IEnumerable<T> other) {
			internalObj.UnionWith(other);
			OnChangeValue();
		}

		IEnumerator IEnumerable.GetEnumerator() { return ((IEnumerable)this.internalObj).GetEnumerator();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() { return ((IEnumerable<T>)this.internalObj).GetEnumerator();	}
	}
}
