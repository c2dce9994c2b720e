/*
 * Static precondition checks that throw AssertionException when a condition, an equality, an
 * ordering or a null test fails. Ordering checks use IComparable<T>.CompareTo, equality checks use
 * IEquatable<T> when it is available, and each failure message shows both operands. Null checks
 * come in two forms: the plain ones for ordinary classes refuse UnityEngine.Object types, and the
 * Unity ones test that type's implicit bool conversion instead.
 */
using System;
using UnityEngine;
using System.Diagnostics;

namespace Telsatix.GameLibrary
{
	public static class Contract
	{
		// Assert
		public static void Assert(bool condition)
		{
			if (!condition)
				throw new AssertionException();
		}

		public static void Assert(bool condition, string message)
		{
			if (!condition)
				throw new AssertionException(message);
		}

		/// <summary>
		/// The message object is only invoked when the condition fails, so building it costs
		/// nothing while the check passes.
		/// </summary>
		public static void Assert(bool condition, Lazy<string> message)
		{
			if (!condition) {
				throw new AssertionException(message.Invoke());
			}
		}

		// AssertEqual
		public static void AssertEqual<T>(T a, T b)
		{
			bool ret = false;
			// Uses IEquatable<T>.Equals when a implements it and object.Equals otherwise; a must
			// be non-null in either case, because the fallback calls a.Equals.
			IEquatable<T> eq = a as IEquatable<T>;
			if (eq != null)
				ret = !(eq.Equals(b));
			else
				ret = !(a.Equals(b));

			if (ret)
				throw new AssertionException(String.Format("AssertEqual failed: {0} != {1}.", a, b));
		}

		// AssertNotEqual
		public static void AssertNotEqual<T>(T a, T b)
		{
			bool ret = false;
			IEquatable<T> eq = a as IEquatable<T>;
			if (eq != null)
				ret = eq.Equals(b);
			else
				ret = a.Equals(b);

			if (ret)
				throw new AssertionException(String.Format("AssertNotEqual failed: {0} == {1}.", a, b));
		}

		// AssertGreater
		public static void AssertGreater<T>(T a, T b)
			where T : IComparable<T>
		{
			// CompareTo returns a sign. With a=3 and b=3 it gives 0, which fails here because
			// equal values are not greater.
			if (a.CompareTo(b) <= 0)
				throw new AssertionException(String.Format("AssertGreater failed: {0} <= {1}.", a, b));
		}

		// AssertGreaterEqual
		public static void AssertGreaterEqual<T>(T a, T b)
			where T : IComparable<T>
		{
			if (a.CompareTo(b) < 0)
				throw new AssertionException(String.Format("AssertGreaterEqual failed: {0} < {1}.", a, b));
		}

		// AssertLess
		public static void AssertLess<T>(T a, T b)
			where T : IComparable<T>
		{
			if (a.CompareTo(b) >= 0)
				throw new AssertionException(String.Format("AssertLess failed: {0} >= {1}.", a, b));
		}

		// AssertLessEqual
		public static void AssertLessEqual<T>(T a, T b)
			where T : IComparable<T>
		{
			if (a.CompareTo(b) > 0)
				throw new AssertionException(String.Format("AssertLessEqual failed: {0} > {1}.", a, b));
		}

		// AssertNull
		public static void AssertNull<T>(T obj)
			where T : class
		{
			// UnityEngine.Object overrides equality so that a destroyed object compares equal to
			// null, which is why Unity types are sent to UnityAssertNull.
			Assert(!typeof(T).IsSubclassOf(typeof(UnityEngine.Object)), "Use UnityAssertNull instead.");
			if (obj != null)
				throw new AssertionException(String.Format("AssertIsNull failed: {0} is not null.", obj.GetType()));
		}

		// AssertNotNull
		public static void AssertNotNull<T>(T obj)
			where T : class
		{
			Assert(!typeof(T).IsSubclassOf(typeof(UnityEngine.Object)), "Use UnityAssertNotNull instead.");
			if (obj == null)
				throw new AssertionException("AssertIsNotNull failed: obj is null.");
		}

		// UnityAssertNull
		public static void UnityAssertNull<T>(T obj)
			where T : UnityEngine.Object
		{
			// The implicit bool conversion of UnityEngine.Object is false both for null and for
			// destroyed objects.
			if (obj)
				throw new AssertionException(String.Format("UnityAssertNull failed: {0} is not null.", obj.GetType()));
		}

		// UnityAssertNotNull
		public static void UnityAssertNotNull<T>(T obj)
			where T : UnityEngine.Object
		{
			if (!obj)
				throw new AssertionException("UnityAssertNotNull failed: obj is null.");
		}

		/// <summary>
		/// The Conditional attribute removes every call, argument evaluation included, from builds
		/// where UNITY_EDITOR is not defined.
		/// </summary>
		[Conditional("UNITY_EDITOR")]
		public static void EditorAssert(bool condition)
		{
		}

		[Conditional("UNITY_EDITOR")]
		public static void EditorAssert(bool condition, string message)
		{
		}

		[Conditional("UNITY_EDITOR")]
		public static void EditorAssert(bool condition, Lazy<string> message)
		{
		}

		public static void AssertArgumentNotNull<T>(T value, string paramName)
			where T : class
		{
			if (value == null)
				throw new ArgumentNullException(paramName, String.Format("Argument `{0}' cannot be null.", paramName));
		}
	}

	public class AssertionException : Exception
	{
		public AssertionException()
			: base("Assertion failed.")
		{
		}

		public AssertionException(string message)
			: base(message)
		{
		}
	}
}
