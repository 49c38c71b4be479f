/*
 * Spawns a star every 0.5 seconds at a randomly chosen spawn point and sends it along -120 degrees
 * for one second.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Starfall : MonoBehaviour
{
    [SerializeField] private GameObject starPrefab;
    [SerializeField] private Transform[] spawnPoints;
    private float spawnInterval = 0.5f;

    private float nextSpawnTime;

    void Start()
    {
        nextSpawnTime = Time.time + spawnInterval;
    }

    void Update()
    {
        if (Time.time >= nextSpawnTime)
        {
            SpawnStar();
            // Rescheduling from the current time rather than from nextSpawnTime means a late frame
            // delays later spawns instead of bunching them.
            nextSpawnTime = Time.time + spawnInterval;
        }
    }

    void SpawnStar()
    {
        // The int overload excludes the max, so every index can be chosen and none is out of
        // range.
        int index = Random.Range(0, spawnPoints.Length);
        Transform spawnPoint = spawnPoints[index];

        GameObject starObj = Instantiate(starPrefab, spawnPoint.position, Quaternion.identity);
        StarMovement starMovement = starObj.GetComponent<StarMovement>();

        // A prefab without StarMovement is still spawned but never moves or self-destructs.
        if (starMovement != null)
        {
            starMovement.Initialize(-120f, 1f); // fixed angle, fixed duration
        }
    }
}
