// Android platform stand-in: Java.* base types and Android.Runtime (JNI handles, JavaCast, resource ids).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>Base of every platform object. A handle is given on first use and maps back to the object (JNI emulation).</summary>
	public partial class Object : IJavaObject
	{
		static readonly Dictionary<IntPtr, Object> handles = new Dictionary<IntPtr, Object>();
		static long lastHandle;
		IntPtr handle;

		public IntPtr Handle {
			get {
				lock (handles) {
					if (handle == IntPtr.Zero) {
						// Handles here are sequential numbers handed out on first read and kept in
						// a static table, unlike Xamarin.Android, where Handle is the JNI
						// reference to the Java peer.
						handle = new IntPtr(Interlocked.Increment(ref lastHandle));
						handles[handle] = this;
					}
					return handle;
				}
			}
		}

		public Class Class { get { return Class.For(GetType()); } }

		public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			// The transfer argument is ignored here, unlike Xamarin.Android, which takes over or
			// releases the JNI reference as it says.
			return (T)(object)Lookup(handle);
		}

		internal static Object Lookup(IntPtr handle)
		{
			lock (handles) {
				Object o;
				return handles.TryGetValue(handle, out o) ? o : null;
			}
		}

		public void Dispose()
		{
			lock (handles) {
				if (handle != IntPtr.Zero)
					handles.Remove(handle);
				handle = IntPtr.Zero;
			}
		}
	}

	/// <summary>A Java value that wraps a .NET value (Bundle.Get).</summary>
	internal partial class Boxed : Object
	{
		internal readonly object Value;

		internal Boxed(object value)
		{
			Value = value;
		}

		internal static Object Box(object value)
		{
			return value == null ? null : value as Object ?? new Boxed(value);
		}

		public override string ToString()
		{
			return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public sealed partial class Class : Object
	{
		static readonly Dictionary<Type, Class> classes = new Dictionary<Type, Class>();
		internal readonly Type Type;

		Class(Type type)
		{
			Type = type;
		}

		internal static Class For(Type type)
		{
			lock (classes) {
				Class c;
				if (!classes.TryGetValue(type, out c))
					classes[type] = c = new Class(type);
				return c;
			}
		}
	}

	public partial class Throwable : System.Exception
	{
		public Throwable(string message) : base(message) { }
		public Throwable(string message, System.Exception inner) : base(message, inner) { }
	}

	public partial class Exception : Throwable
	{
		public Exception(string message) : base(message) { }
		public Exception(string message, System.Exception inner) : base(message, inner) { }
	}
}

namespace Java.IO
{
	public partial class IOException : Java.Lang.Exception
	{
		public IOException(string message) : base(message) { }
		public IOException(string message, System.Exception inner) : base(message, inner) { }
	}

	public partial class FileNotFoundException : IOException
	{
		public FileNotFoundException(string message) : base(message) { }
	}

	/// <summary>A path on the host's disk.</summary>
	public partial class File : Java.Lang.Object
	{
		public File(string path)
		{
			AbsolutePath = System.IO.Path.GetFullPath(path);
		}

		public string AbsolutePath { get; private set; }
	}
}

namespace Java.Util
{
	/// <summary>Only parsed: a malformed name throws.</summary>
	public sealed partial class UUID : Java.Lang.Object
	{
		public static UUID FromString(string name)
		{
			Guid.Parse(name);
			// The parsed value is dropped, unlike Java's UUID, which keeps its 128 bits.
			return new UUID();
		}
	}
}

namespace Android.Runtime
{
	public partial interface IJavaObject : IDisposable
	{
		IntPtr Handle { get; }
	}

	public enum JniHandleOwnership
	{
		TransferLocalRef = 1,
	}

	public static partial class Extensions
	{
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
		{
			if (instance == null)
				return null;
			// This is only a .NET cast, so an instance whose .NET type lacks TResult throws.
			// Xamarin.Android checks the Java object instead and can return a new wrapper.
			var result = instance as TResult;
			if (result == null)
				throw new InvalidCastException(instance.GetType().FullName + " is not " + typeof(TResult).FullName);
			return result;
		}
	}

	public partial struct JValue
	{
		internal readonly object Value;

		public JValue(int value)
		{
			Value = value;
		}
	}

	/// <summary>JNI emulation: method ids name .NET methods (public or not) of the object's type, matched by name.</summary>
	public static partial class JNIEnv
	{
		static readonly List<MethodInfo> methods = new List<MethodInfo>();

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			var type = ((Java.Lang.Class)Java.Lang.Object.Lookup(kls)).Type;
			foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				// The signature is ignored, the name is matched without case and the first match
				// wins, while JNI needs the exact name and signature.
				if (string.Equals(method.Name, name, StringComparison.OrdinalIgnoreCase)) {
					lock (methods) {
						methods.Add(method);
						return new IntPtr(methods.Count);
					}
				}
			}
			throw new MissingMethodException(type.FullName, name);
		}

		public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, params JValue[] parms)
		{
			MethodInfo method;
			lock (methods)
				method = methods[(int)jmethod - 1];
			var args = new object[parms.Length];
			for (int i = 0; i < parms.Length; i++)
				args[i] = parms[i].Value;
			object result;
			try {
				result = method.Invoke(Java.Lang.Object.Lookup(jobject), args);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
			return result == null ? IntPtr.Zero : ((IJavaObject)result).Handle;
		}
	}

	/// <summary>The generated Resource class calls this; ids here are the Designer's own, so nothing changes.</summary>
	public static partial class ResourceIdManager
	{
		public static void UpdateIdValues()
		{
		}
	}
}
