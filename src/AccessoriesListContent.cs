/*
 * App content asset carrying an array of Accessory items.
 */
using UnityEngine;

public class AccessoriesListContent : AppContent
{
		public Accessory[] accessories;
}
