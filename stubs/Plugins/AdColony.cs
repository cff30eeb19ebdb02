// Stands in for the video ad SDK: there is no ad service here, so no video is ever available.
public static class AdColony {
	public static bool IsV4VCAvailable(string zoneID) {
		return false;
	}

	public static bool OfferV4VC(bool showPrePopup, string zoneID) {
		return false;
	}
}
