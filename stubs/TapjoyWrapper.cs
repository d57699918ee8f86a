// Stand-in for the ad and offer-wall service: it shows nothing, only prints what it would show,
// and reports 0 earned points.
using System;
using UnityEngine;

public class TapPointsEvent : EventArgs
{
	public int points;

	public TapPointsEvent(int points)
	{
		this.points = points;
	}
}

public class TapjoyWrapper : MonoBehaviour
{
	public event EventHandler<TapPointsEvent> TapPointsReceived;

	public void ShowOfferWall()
	{
		Debug.Log("Offer wall would show here");
	}

	public void ShowFeaturedApp()
	{
		Debug.Log("Featured app ad would show here");
	}

	public void UpdateTapjoyPoints()
	{
		EventHandler<TapPointsEvent> handler = TapPointsReceived;
		if (handler != null)
		{
			handler(this, new TapPointsEvent(0));
		}
	}
}
