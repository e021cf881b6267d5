using UnityEngine;
using System.Collections;

/// <summary>
/// A place where one power-up is shown. The power-up stays for its dismissTime unless it is shot
/// first (PowerUpController.OnHit frees the point and stops the stay).
/// </summary>
public class ItemSpawnController : MonoBehaviour
{
	[HideInInspector]
	public bool beingUsed;

	private PowerUpController item;

	public void Show(PowerUpController powerUp)
	{
		item = powerUp;
		beingUsed = true;
		powerUp.curItemSpawnPoint = this;
		powerUp.myTransform.position = transform.position;
		powerUp.gameObject.SetActiveRecursively(true);
		StartCoroutine("Stay");
	}

	IEnumerator Stay()
	{
		yield return new WaitForSeconds(item.dismissTime);
		Hide();
	}

	public void Hide()
	{
		StopAllCoroutines();
		item.gameObject.SetActiveRecursively(false);
		beingUsed = false;
	}
}
