// Stand-in for the store's purchase listener: the game hands it the IAP chest and the checkpoint
// before asking GameServices.RemoveAdsInApp(). Here every purchase answers unpaid.
using UnityEngine;

public static class InAppPurchaseListener {
	public static IAPChest iapChest;
	public static TwoChests checkpointLogic;

	// unpaid: the chest stays shut and the game, paused by IAPChest.openChest, goes on
	public static void PurchaseFailed () {
		Debug.Log("InAppPurchaseListener: purchase not made (unpaid)");
		Time.timeScale = 1;
	}
}
