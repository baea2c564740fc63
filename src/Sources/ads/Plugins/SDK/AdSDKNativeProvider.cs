/*
 * Exposes native-ad operations as thin wrappers: each method invokes a method by name on _bridge,
 * passing an index or package name through and returning the bridge's int, string or bool result
 * unchanged.
 */
using Advertising.Interfaces;
using Extentons.Bridge;
using UnityEngine;

namespace Advertising.AdSDK
{
	public class AdSDKNativeProvider : INativeProvider
	{
		private readonly INativeBridge _bridge;

		public AdSDKNativeProvider(AndroidJavaObject proxy)
		{
		}
		
		public void LoadMore()
		{
			_bridge.Invoke("loadMore");
		}
		
		public int Total()
		{
			return _bridge.Invoke<int>("getTotalCount");
		}
		
		public string GetCurrentJSON()
		{
			return _bridge.Invoke<string>("getCurrentJSON");
		}
		
		public int GetCurrentIndex()
		{
			return _bridge.Invoke<int>("getCurrentIndex");
		}
		
		/// <summary>
		/// The index is passed straight through with no range check.
		/// </summary>
		public void SendClick(int index)
		{
			_bridge.Invoke("sendClick", index);
		}
		
		public void SendImpression(int index)
		{
			_bridge.Invoke("sendImpression", index);
		}
		
		public void Clean()
		{
			_bridge.Invoke("clean");
		}
		
		public bool IsPackageExists(string package)
		{
			return _bridge.Invoke<bool>("isPackageExists", package);
		}
	}
}
