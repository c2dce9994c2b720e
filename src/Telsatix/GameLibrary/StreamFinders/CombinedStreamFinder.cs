/*
 * Tries its finders in the order they were added and returns the first non-null stream, or null
 * when no finder yields one. AddFinder order therefore sets priority.
 */
using System;
using System.Collections.Generic;
using System.IO;


namespace Telsatix.GameLibrary.StreamFinders {
	/**
	 * 複数のFinderを順に使って、目的のストリームを探し出すクラス.
	 */
	public class CombinedStreamFinder : IStreamFinder {
		private bool _isReadOnly;
		private List<IStreamFinder> finderList;

		public CombinedStreamFinder(bool isReadOnly) {
			this._isReadOnly = isReadOnly;
			this.finderList = new List<IStreamFinder>();
		}

		/**
		 * @see IStreamFinder.isReadOnly
		 */
		public bool isReadOnly { get { return this._isReadOnly; } }

		/**
		 * @see IStreamFinder.FindStream
		 */
		public Stream FindStream(string path, StreamAccess access) {
			foreach(IStreamFinder f in this.finderList) {
				Stream s = f.FindStream(path, access);
				if(s != null) {
					return s;
				}
			}

			return null;
		}

		/**
		 * Finderを追加する.
		 */
		public void AddFinder(IStreamFinder finder) {
			// A read-only combination refuses writable finders with InvalidOperationException, so
			// each of its members reports itself read-only.
			if(this._isReadOnly && !finder.isReadOnly) {
				throw new InvalidOperationException();
			}

			this.finderList.Add(finder);
		}
	}
}
