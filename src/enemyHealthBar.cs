using UnityEngine;

/// <summary>
/// The fraction of its enemy's HP left, against the HP the enemy had when the bar started.
/// </summary>
public class enemyHealthBar : MonoBehaviour
{
	public float fraction = 1;
	EnemyAir enemy;
	float fullHP;

	void Start ()
	{
		enemy = GetComponent<EnemyAir>();
		fullHP = enemy.HPOfEnemy;
	}

	void Update ()
	{
		fraction = enemy.HPOfEnemy / fullHP;
	}
}
