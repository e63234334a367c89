using UnityEngine;

//////////////////////////////////////////////////////////////////////////
// The player's health; HitBox hands it the damage.
public class PlayerDamage : MonoBehaviour
{
	public float maxHealth = 100.0f;
	public float health;

	void Awake()
	{
		health = maxHealth;
	}

	public void TotalDamage(float damage)
	{
		health -= damage;
		// At zero the player dies.
		if (health <= 0)
		{
			health = 0;
			Destroy(gameObject);
		}
	}
}
