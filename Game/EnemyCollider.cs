/*
 * Passes a hit on one body part to its enemy, scaling damage by the part's multiplier and
 * reporting head hits.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour 
{	
	public EnemyController enemy;
	
	public enum BodyRegion
	{
		Torso,
		Head,
		Arms,
		Legs
	}
	
	public float hitDamageMultiplier = 1;
	public BodyRegion bodyRegion;
	
	public void OnHit(float damage) 
	{
		enemy.SetHealth(-damage * hitDamageMultiplier, true);
		
		if (bodyRegion == BodyRegion.Head) {
			GameManager.instance.HeadShot(transform.position);
		}
	}
	
	void OnDisable()
	{
		// Removes itself from the area-damage trigger's list when disabled.
		if (GameManager.instance) {
			GameManager.instance.areaOfEffectTrigger.RemoveEnemy(this);
		}
	}
}
