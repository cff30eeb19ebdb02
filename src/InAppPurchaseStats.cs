/// <summary>
/// Lookup returns null before InAppPurchaseHelper.Init has run, and for an unknown SKU.
/// </summary>
public class InAppPurchaseStats {
	public bool isGems;
	public int numEarned;
	public float numSpent; //USD

	public static InAppPurchaseStats Lookup(string sku) {
		if (CandyCave.inAppPurchasesLookup == null)
		{
			return null;
		}
		return (InAppPurchaseStats)CandyCave.inAppPurchasesLookup[sku];
	}
}
