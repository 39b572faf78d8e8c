using UnityEngine;

namespace NorvoRa
{
	public static class PlatformUtil
	{
		/// <summary>
		/// The product info asset for the app's bundle id, from Resources/ProductInfos/; null when
		/// there is none.
		/// </summary>
		public static ProductInfo GetActiveProductInfo(string bundleId) {
			return Resources.Load<ProductInfo>("ProductInfos/" + bundleId);
		}
	}
}
