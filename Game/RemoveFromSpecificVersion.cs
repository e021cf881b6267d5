/*
 * On wake, when dontRemoveFrom is set, the object is kept only in the chosen version; otherwise it
 * is destroyed only in that version.
 */
using UnityEngine;

public class RemoveFromSpecificVersion : MonoBehaviour {
	public bool dontRemoveFrom;
	public Constants.VERSION version;
	void Awake () {
		if(dontRemoveFrom) {
			if(version != Constants.version) { 
				Destroy(gameObject);
			}
		}
		else {
			if(version == Constants.version) { 
				Destroy(gameObject);
			}
		}
	}
}
