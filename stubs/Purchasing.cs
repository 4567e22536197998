// Stand-in for Unity IAP (UnityEngine.Purchasing): billing stand-in that answers unpaid - nothing in stubs/ or the example completes a purchase; only a test's own call builds a Product.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string storeSpecificId;
	}

	public class Product
	{
		public ProductDefinition definition;

		public Product(string storeSpecificId)
		{
			definition = new ProductDefinition();
			definition.storeSpecificId = storeSpecificId;
		}
	}
}
