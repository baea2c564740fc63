/*
 * Observable value with a uid that raises Update carrying a T.
 */
using System;

using Object = System.Object;

namespace Observer.Interfaces
{
	public interface IObserverLite<T>
	{
		string Uid { get; }
		T Value    { get; }
	
		event Action<T> Update;
	}
}
