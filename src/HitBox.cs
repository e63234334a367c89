using UnityEngine;

public class HitBox : MonoBehaviour {

	public float maxDamage;

	public PlayerDamage playerDamage;

	void ApplyDamage(float damage)
	{
		// Sends the incoming damage, capped at this box's maxDamage, to playerDamage.
		playerDamage.TotalDamage (Mathf.Min (damage, maxDamage));
	}
}
