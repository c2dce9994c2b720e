/*
 * Holds callbacks without keeping their subscribers alive: each entry stores the delegate's method
 * plus weak references to the subscriber and to the delegate's target. Invoke calls the method by
 * reflection for each entry whose subscriber is still alive, then drops the others. Remove finds
 * an entry through EntryBase.Equals.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;


namespace Telsatix.GameLibrary {
	/**
	 * @private
	 */
	class EntryBase {
		public WeakReference subscriber;
		public MethodInfo method;
		public WeakReference target;

		public EntryBase() {
		}

		/// <summary>
		/// Entries match only when they call the same static method, or the same method on the same
		/// live target; the subscriber is not compared, and a collected target never matches.
		/// </summary>
		public override bool Equals(object other) {
			var rhs = other as EntryBase;
			if(rhs == null) {
				return false;
			}

			return
				this.method == rhs.method &&
				(this.method.IsStatic || (
				this.target.IsAlive &&
				rhs.target.IsAlive &&
				this.target.Target == rhs.target.Target))
				;
		}

		public override int GetHashCode() {
			// Hashes only the method, which agrees with Equals, since equal entries always share
			// their method.
			return this.method.GetHashCode();
		}
	}

	/**
	 * 弱点アクション
	 * 通常のイベントとは違い、購読者を弱参照化するのでリークになりにくい。
	 * ただし重いので一部ではご遠慮いただく。
	 */
	public class WeakAction<T> {
		private List<EntryBase> entries = new List<EntryBase>();

		public WeakAction() {
		}

		public void Add(object subscriber, Action<T> action) {
			entries.Add(new Entry(subscriber, action));
		}

		public bool Remove(object subscriber, Action<T> action) {
			return this.entries.Remove(new Entry(subscriber, action));
		}

		/**
		 * アクションを発行する
		 * 定義されているクロージャ（delegate(T param) { ...}）が何かをホールドするため
		 * それを一旦掴んで購読者に渡すように。
		 */
		public void Invoke(T param) {
			var parameters = new object[] {param};
			var deadEntries = new List<EntryBase>();
			// Iterating a copy lets handlers call Add or Remove during the loop; an entry added
			// now is first called on the next Invoke.
			var dup = new List<EntryBase>(this.entries);

			foreach(var entry in dup) {
				// Liveness is judged by the subscriber, not the target, and dead entries are
				// removed only here.
				if(entry.subscriber.IsAlive) {
					entry.method.Invoke(entry.target.Target, parameters);
				}
				else {
					deadEntries.Add(entry);
				}
			}

			foreach(var entry in deadEntries) {
				this.entries.Remove(entry);
			}
		}

		/**
		* @private
		*/
		private class Entry : EntryBase {
			private object actionHolder;

			public Entry(object subscriber, Action<T> action) {
				// A static method has a null Target, so it is never treated as a closure, and
				// Invoke calls it with a null instance.
				bool isClosure =
					(action.Target != null)
					&& (action.Target.GetType().GetCustomAttributes(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false).Count() > 0);

				this.subscriber = new WeakReference(subscriber);
				this.method = action.Method;
				this.target = new WeakReference(action.Target);

				if(isClosure) {
					//表示条件がクロージャミメイでしかない場合、そのクロージャ（及びそれ以下）を一度掴み、
					//GCの判定を逃れる
					this.actionHolder = action;
				}
			}
		}
	}
}
