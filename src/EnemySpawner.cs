/*
 * Spawns the enemy prefab at a random x between -50 and 300 at this object's height, one per
 * frame, until maxEnemy have been created.
 */
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    public GameObject enemy;
    public int maxEnemy = 15;
    float randX;
    Vector2 spawnPoint;
    int enemyNumber = 0;
    
    void Start()
    {
    }

    void Update()
    {
        //  Spawn enemies
        if(enemyNumber < maxEnemy)
        {
            randX = Random.Range(-50f, 300f);
            spawnPoint = new Vector2(randX, transform.position.y);

            Instantiate(enemy, spawnPoint, Quaternion.identity);
            ++enemyNumber;
        }
    }
}
