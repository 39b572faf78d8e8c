using UnityEngine;

namespace NorvoRa
{
	/// <summary>
	/// The product's SDK switches and addresses, an asset in Resources found by bundle id (see
	/// PlatformUtil).
	/// </summary>
	public class ProductInfo : ScriptableObject
	{
		[SerializeField]
		public bool ParentsEnabled;

		[SerializeField]
		public bool PromoEnabled;

		[SerializeField]
		public string ParentsUrl;

		/// <summary>
		/// Which promo service to ask; the Controller reads its name as a ServiceMode.
		/// </summary>
		[SerializeField]
		public PromoAPIMode CrossPromoAPI;
	}
}
