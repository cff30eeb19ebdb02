// Stands in for the store's in-app billing service: it answers unpaid, so every purchase ends as cancelled.
public static class InAppBillingHelper {
	public static bool connected;

	public static void Connect() {
		connected = true;
	}

	public static void Disconnect() {
		connected = false;
	}

	public static void InitiatePurchase(string sku) {
		CandyCave.PurchaseDone();
	}

	//Only tests call this: the store reports sku as paid
	public static void PaidPurchaseForTest(string sku) {
		CandyCave.ConsumePurchase(sku);
		CandyCave.PurchaseDone();
	}
}
