// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Android here, so calls do nothing
// and return default values, but for a Java object (the current activity, an intent a call returns), which is
// an inert AndroidJavaObject, as the Java side always has one.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string className, params object[] args) { }

		public void Call(string methodName, params object[] args) { }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Inert<ReturnType>(); }
		public FieldType GetStatic<FieldType>(string fieldName) { return Inert<FieldType>(); }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Inert<ReturnType>(); }
		public void Dispose() { }

		static T Inert<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject("java.lang.Object") : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
