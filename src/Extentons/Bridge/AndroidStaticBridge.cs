/*
 * Sends every call to static members of one Java class, named when the bridge is built: Invoke
 * calls a static method, with or without arguments and with or without a typed result, and Get
 * reads a static field.
 */
using UnityEngine;

namespace Extentons.Bridge
{
    public class AndroidStaticBridge : INativeBridge
    {
        private readonly AndroidJavaClass _class;

        public AndroidStaticBridge(string className)
        {
            _class = new AndroidJavaClass(className);
        }

        public AndroidJavaObject GetObject()
        {
            // An AndroidJavaClass is an AndroidJavaObject, so the class handle itself is returned.
            return _class;
        }

        public void Invoke(string method)
        {
            _class.CallStatic(method);
        }

        public void Invoke(string method, params object[] value)
        {
            _class.CallStatic(method, value);
        }

        public T Invoke<T>(string method)
        {
            return _class.CallStatic<T>(method);
        }

        public T Invoke<T>(string method, params object[] value)
        {
            return _class.CallStatic<T>(method, value);
        }

        public T Get<T>(string method)
        {
            return _class.GetStatic<T>(method);
        }
    }
}
