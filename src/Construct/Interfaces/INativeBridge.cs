/*
 * Wraps an AndroidJavaObject so callers can call Java methods by name, with or without arguments
 * and with typed results.
 */
using UnityEngine;

namespace Extentons.Bridge
{
	public interface INativeBridge
	{
		AndroidJavaObject GetObject();

		void      Invoke(string method);
		void      Invoke(string method, params object[] value);

		T         Invoke<T>(string method);
		T         Invoke<T>(string method, params object[] value);

		T          Get<T>  (string method);
	}
}
