// Stand-in for Unity IAP (UnityEngine.Purchasing and .Purchasing.Extension): billing answers unpaid. The game's
// code only reads a Product that a completed purchase would hand it; no store runs here, so nothing in the
// stand-ins ever produces one. The one way to get a paid Product is Product.PaidForTest(...), which only a
// test calls.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		Product(ProductDefinition definition, ProductMetadata metadata, string transactionID, string receipt)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.transactionID = transactionID;
			this.receipt = receipt;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public string transactionID { get; private set; }
		public string receipt { get; private set; }

		// Test-only: a product as a successful purchase would deliver it. Nothing in src or the stand-ins calls it.
		public static Product PaidForTest(string id, decimal localizedPrice, string isoCurrencyCode, string transactionID, string receipt)
		{
			return new Product(new ProductDefinition(id), new ProductMetadata(localizedPrice, isoCurrencyCode), transactionID, receipt);
		}
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; private set; }
	}

	public class ProductMetadata
	{
		internal ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
		{
			this.localizedPrice = localizedPrice;
			this.isoCurrencyCode = isoCurrencyCode;
		}

		public decimal localizedPrice { get; private set; }
		public string isoCurrencyCode { get; private set; }
	}
}

namespace UnityEngine.Purchasing.Extension
{
	// Named by a using in the game's code only; nothing of it is called.
	public interface IPurchasingModule
	{
	}
}
