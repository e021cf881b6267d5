using UnityEngine;

/// <summary>
/// A button that sends functionName with its index to target, for handlers that take an index
/// (WeaponCardTemplate.ConfirmUpgrade, WorldInformationUI.SelectLevel).
/// </summary>
public class IndexButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public int index;

	public void OnClick()
	{
		target.SendMessage(functionName, index, SendMessageOptions.DontRequireReceiver);
	}
}
