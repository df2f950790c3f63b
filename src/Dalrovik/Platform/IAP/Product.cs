/*
 * Holds one product's store details as decoded from native JSON, with each property mapped to a
 * short numeric key.
 */
using Newtonsoft.Json;

namespace Dalrovik.Platform.IAP
{
    public sealed class Product
    {
		public Product() 
		{
		}

		/// <summary>
		/// Keys "1" to "8" must match the native JSON; renaming a C# property is harmless, but
		/// changing a key stops that field from being filled.
		/// </summary>
		[JsonProperty("1")]
		public string ProductName { get; set; } // my_product_1
		[JsonProperty("2")]
		public string ProductId { get; set; }
		[JsonProperty("3")]
		public float Price { get; set; } // 0.99
		[JsonProperty("4")]
		public float USDPrice { get; set; } // 0.99
		[JsonProperty("5")]
		public string CurrencyCode { get; set; } // USD
		[JsonProperty("6")]
		public string PriceString { get; set; } // $0.99
		[JsonProperty("7")]
		public string Title { get; set; } // "My Product 1"
		[JsonProperty("8")]
		public string Description { get; set; } // "My product 1 description"
    }
}
