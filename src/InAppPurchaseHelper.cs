/*
 * Fills CandyCave.inAppPurchasesLookup from the inAppPurchases table, one InAppPurchaseStats per
 * key, replacing any earlier lookup; numEarned is read as a float and truncated, so 99.9 becomes
 * 99.
 */
using System.Collections;

public static class InAppPurchaseHelper {
	public static void Init() {
		Hashtable table = CandyCave.LoadResourceTable("inAppPurchases");
		CandyCave.inAppPurchasesLookup = new Hashtable();
		foreach (DictionaryEntry entry in table)
		{
			Hashtable data = (Hashtable)entry.Value;
			InAppPurchaseStats stats = new InAppPurchaseStats();
			stats.isGems = (bool)data["isGems"];
			stats.numEarned = (int)(float)data["numEarned"];
			stats.numSpent = (float)data["numSpent"];
			CandyCave.inAppPurchasesLookup[entry.Key] = stats;
		}
	}
}
