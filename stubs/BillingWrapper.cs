// Stand-in for the app store: every purchase comes back unpaid (canceled), and store and web
// pages are opened through Application.OpenURL.
using System;
using UnityEngine;

public class PurchaseStateInfo : EventArgs
{
	public BillingWrapper.PurchaseState purchaseState;
	public string productId;
}

public class BillingWrapper
{
	public enum PurchaseState
	{
		PurchaseStateCompleted,
		PurchaseStateCanceled
	}

	static BillingWrapper instance;

	public static BillingWrapper Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new BillingWrapper();
			}
			return instance;
		}
	}

	public event EventHandler<PurchaseStateInfo> PurchaseCompleted;

	public void Purchase(string productId, string payload)
	{
		PurchaseStateInfo info = new PurchaseStateInfo();
		info.purchaseState = PurchaseState.PurchaseStateCanceled;
		info.productId = productId;

		EventHandler<PurchaseStateInfo> handler = PurchaseCompleted;
		if (handler != null)
		{
			handler(this, info);
		}
	}

	// The caller already picks the id for the platform (package name or store app id).
	public void RateGame(string appId)
	{
		Application.OpenURL("https://store.example/app/" + Uri.EscapeDataString(appId));
	}

	public void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
}
