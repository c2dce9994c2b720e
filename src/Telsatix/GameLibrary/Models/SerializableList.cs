/*
 * Wraps a List<T> as an IList<T> that the library's ISerializer can turn into a plain List<object>
 * and back, with one serializer call per element. Every IList<T> member forwards to the inner
 * list, and the mutating ones then call the OnChangeValue hook. Implicit conversions copy the
 * elements either way, so it can stand in for a List<T>.
 */
using System;
using System.Collections.Generic;

namespace Telsatix.GameLibrary.Models {
	/**
	 * シリアライズ可能なリスト.
	 */
	public class SerializableList<T> : IList<T>, ISerializable {
		/** リストの実装 */
		protected List<T> internalObj = new List<T>();

		/**
		 * コンストラクタ.
		 */
		public SerializableList() {
		}

		/**
		 * コンストラクタ.
		 */
		public SerializableList(List<T> list) {
			// Copies the elements, so later changes to the passed list do not reach this one.
			foreach(T t in list) {
				this.internalObj.Add(t);
			}
		}

		/// <summary>
		/// Serializes each element on its own, in list order, and returns a new List&lt;object&gt;.
		/// </summary>
		object ISerializable.Serialize(ISerializer serializer) {
			List<object> list = new List<object>();
			foreach(T obj in this.internalObj) {
				list.Add(serializer.Serialize(obj));
			}
			return list;
		}

		void ISerializable.Deserialize(ISerializer serializer, object obj) {
			this.internalObj.Clear();
			// obj must be a List<object>, as Serialize produces. Anything else leaves list null,
			// and the foreach then throws a NullReferenceException.
			List<object> list = obj as List<object>;

			foreach(object o in list) {
				// The cast to T throws InvalidCastException if the serializer returns another
				// type.
				this.internalObj.Add((T)serializer.Deserialize(o, typeof(T)));
			}
		}

		public int Count { get { return this.internalObj.Count; } }
		public bool IsReadOnly { get { return ((IList<T>)this.internalObj).IsReadOnly; } }

		public T this[int index] {
			get { return this.internalObj[index]; }
			set {
				this.internalObj[index] = value;
				this.OnChangeValue();
			}
		}

		public void Add(T obj) {
			this.internalObj.Add(obj);
			this.OnChangeValue();
		}

		public void Clear() {
			this.internalObj.Clear();
			this.OnChangeValue();
		}

		/// <summary>
		/// Hook run after each mutating member, after Remove only when an item was removed;
		/// subclasses override it to react to changes.
		/// Deserialize fills the list directly and does not call it.
		/// </summary>
		protected virtual void OnChangeValue() {
		}

		public bool Contains(T item) {
			return this.internalObj.Contains(item);
		}

		public void CopyTo(T[] array, int arrayIndex) {
			this.internalObj.CopyTo(array, arrayIndex);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			return ((System.Collections.IEnumerable)this.internalObj).GetEnumerator();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator() {
			return ((IEnumerable<T>)this.internalObj).GetEnumerator();
		}

		public int IndexOf(T item) {
			return this.internalObj.IndexOf(item);
		}

		public void Insert(int index, T item) {
			this.internalObj.Insert(index, item);
			this.OnChangeValue();
		}

		public bool Remove(T item) {
			bool result = this.internalObj.Remove(item);
			if (result) this.OnChangeValue();
			return result;
		}

		public void RemoveAt(int index) {
			this.internalObj.RemoveAt(index);
			this.OnChangeValue();
		}

		public static implicit operator SerializableList<T>(List<T> list) {
			return new SerializableList<T>(list);
		}

		public static implicit operator List<T>(SerializableList<T> list) {
			// Both conversions copy, so a List<T> got this way is detached: adding to it does not
			// change this list and does not call OnChangeValue.
			return new List<T>((IEnumerable<T>)list);
		}
	}
}
