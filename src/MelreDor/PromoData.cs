namespace MelreDor
{
	/// <summary>
	/// The current cross-promotion as the promo service sends it: the icon's image and the page a
	/// tap on the icon opens.
	/// </summary>
	public class PromoData
	{
		public string ImageUrl { get; set; }
		public string PageUrl { get; set; }
	}
}
