/*
 * Declares two empty marker attributes and an Android-specific ProductInfo subclass with
 * serialized settings fields.
 */
using UnityEngine;

namespace NorvoRa
{
	public class AndroidProductInfoSdkAttribute : PropertyAttribute
	{

	}

	public class AndroidGradleInfoAttribute : PropertyAttribute
	{

	}

	public class AndroidProductInfo : ProductInfo
	{
		[SerializeField]
		public string LicensePublicKey;

		[SerializeField]
		[AndroidProductInfoSdk]
		public int MinSdkVersion;

		/// <summary>
		/// Static, so it is shared by all instances and is not serialized with them.
		/// </summary>
		public static int TargetSdkVersion = 22;

		[SerializeField]
		public bool UseExpansionFile;

		public bool CrashlyticsEnabled;
	}
}
