/*
 * Records a purchase from native JSON: a product name and sandbox flag under keys "1" and "2".
 */
using Newtonsoft.Json;

namespace Dalrovik.Platform.IAP
{
	public sealed class PurchasedProduct
	{
		public PurchasedProduct() 
		{
		}

		[JsonProperty("1")]
		public string ProductName { get; set; } // my_product_1
		[JsonProperty("2")]
		public bool IsSandbox { get; set; }
	}
}
