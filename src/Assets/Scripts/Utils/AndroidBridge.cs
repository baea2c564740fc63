/*
 * Thin wrapper around one AndroidJavaObject: Invoke calls instance methods, InvokeStatic calls
 * static ones, and Get calls an instance method and returns its result as T.
 */
using UnityEngine;

namespace Acme
{
    public class AndroidBridge
    {
        private AndroidJavaObject _proxy;

        public AndroidBridge(AndroidJavaObject proxy)
        {
            _proxy = proxy;
        }

        public void Invoke(string method)
        {
            _proxy.Call(method);
        }


        /// <summary>
        /// The generic parameters only type the arguments; each overload passes them to CallStatic
        /// in the same order.
        /// </summary>
        public void InvokeStatic<T>(string method, T argument)
        {
            _proxy.CallStatic(method, argument);
        }

        public void InvokeStatic<T, T2>(string method, T argument, T2 argument2)
        {
            _proxy.CallStatic(method, argument, argument2);
        }

        public void InvokeStatic<T1, T2, T3, T4, T5>(string method, T1 argument1, T2 argument2,
            T3 argument3, T4 argument4, T5 argument5)
        {
            _proxy.CallStatic(method, argument1, argument2, argument3, argument4, argument5);
        }

        public void InvokeStatic<T1, T2, T3, T4>(string method, T1 argument1, T2 argument2,
            T3 argument3, T4 argument4)
        {
            _proxy.CallStatic(method, argument1, argument2, argument3, argument4);
        }

        public void Invoke<T>(string method, T value)
        {
            _proxy.Call(method, value);
        }

        public void Invoke<T, T2>(string method, T value, T2 value2)
        {
            _proxy.Call(method, value, value2);
        }

        public T Get<T>(string method)
        {
            return _proxy.Call<T>(method);
        }

        /// <summary>
        /// T is the return type and T2 the single argument's type, so callers give the return type
        /// first.
        /// </summary>
        public T Get<T, T2>(string method, T2 argument)
        {
            return _proxy.Call<T>(method, argument);
        }
    }
}
