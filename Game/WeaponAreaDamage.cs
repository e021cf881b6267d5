/*
 * Tracks enemy hit colliders inside a trigger capsule sized to the weapon's area range.
 * ApplyDamage damages all of them at once. SetWeapon must run first; until then trigger events are
 * ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponAreaDamage : MonoBehaviour
{
	public List<EnemyCollider> enemies = new List<EnemyCollider>();
    Transform m_transform;
	WeaponController weapon;

    public Transform cachedTransform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }
            return m_transform;
        }
    }
	
	public void SetWeapon(WeaponController newWeapon)
	{
		weapon = newWeapon;
		CapsuleCollider capsule = GetComponent<CapsuleCollider>();
		capsule.isTrigger = true;
		capsule.radius = weapon.areaOfEffectRange;
		// Clearing drops enemies tracked for the previous weapon.
		enemies.Clear();
	}
	
	public void ApplyDamage() {
		for (int i = 0; i < enemies.Count; i ++) {
			enemies[i].OnHit(weapon.areaOfEffectDamage[weapon.levelDamage]);
		}
	}
	void OnTriggerEnter(Collider other)
	{
		if (weapon != null) {
			EnemyCollider enemyCollider = other.GetComponent<EnemyCollider>();
			if (enemyCollider) {
				enemies.Add(enemyCollider);
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (weapon != null) {
			EnemyCollider enemyCollider = other.GetComponent<EnemyCollider>();
			if(enemyCollider){
				RemoveEnemy(enemyCollider);
			}
		}
	}
	
	/// <summary>
	/// Also called from EnemyCollider.OnDisable, so disabled colliders leave the list.
	/// </summary>
	public void RemoveEnemy(EnemyCollider enemy) {
		enemies.Remove(enemy);
	}
}
