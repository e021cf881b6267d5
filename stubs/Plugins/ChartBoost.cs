// Stand-in for the ChartBoost ad plugin: logs each interstitial it is asked to show.
using UnityEngine;

public class ChartBoost : MonoBehaviour
{
	public static ChartBoost instance;

	void Awake()
	{
		instance = this;
	}

	public void ShowInterstitial(string location)
	{
		Debug.Log("Interstitial shown at '" + location + "'");
	}
}
