/*
 * Spawns obstacles, loot and obstacle batches ahead of the object tagged "Momo". Awake prebuilds a
 * fixed pool of inactive copies for every prefab in each array; loot and batches are handed out
 * from those pools in round-robin order. Obstacles are instantiated fresh whenever a per-frame
 * random check in the spawnRandomStuff coroutine passes. Difficulty rises with flight time and
 * scales both the obstacle chance and the obstacle speed.
 */
using System.Collections;
using UnityEngine;

public class ObstacleSpawner : SingletonMonoBehaviour<ObstacleSpawner>
{
	public GameObject[] ObstaclePrefabs;
	public GameObject[] LootPrefabs;
    public GameObject[] BatchPrefabs;

    /// <summary>
    /// One row per prefab; each row is a ring of pooled copies, and the matching Indexes entry
    /// points at the next copy to hand out.
    /// </summary>
    private GameObject[][] ObstaclePool;
    private int[] ObstacleIndexes;
    private GameObject[][] LootPool;
    private int[] LootIndexes;
    private GameObject[][] BatchPool;
    private int[] BatchIndexes;

    private int numObstaclesPerPool = 8;
    private int numLootPerPool = 40;
    private int numBatchesPerPool = 2;

	public float Difficulty = 1f;
	public float SpawnDepth = 150f;
	public float SpawnWidth = 50f;
	
	private GameObject momo;

	private float timeFlying = 0;
    private bool spawningBatches = false;

    void Awake()
    {
        SetInstance();
        // An object tagged "Momo" must exist when Awake runs, since every spawn position is
        // measured from it.
        momo = GameObject.FindGameObjectWithTag("Momo");

        ObstaclePool = new GameObject[ObstaclePrefabs.Length][];
        ObstacleIndexes = new int[ObstaclePrefabs.Length];
        for (int i = 0; i < ObstaclePrefabs.Length; i++)
        {
            ObstaclePool[i] = new GameObject[numObstaclesPerPool];
            ObstacleIndexes[i] = 0;
            GameObject poolPrefab = ObstaclePrefabs[i];
            for (int j = 0; j < numObstaclesPerPool; j++)
            {
                GameObject newObstacle = (GameObject)Instantiate(poolPrefab,Vector3.zero,Quaternion.identity);
                // Pooled copies start inactive with their colliders off, so nothing can hit them
                // until they are spawned.
                newObstacle.collider.enabled = false;
                newObstacle.SetRecursivelyActive(false);
                ObstaclePool[i][j] = newObstacle;            
            }
        }

        LootPool = new GameObject[LootPrefabs.Length][];
        LootIndexes = new int[LootPrefabs.Length];
        for (int i = 0; i < LootPrefabs.Length; i++)
        {
            LootPool[i] = new GameObject[numLootPerPool];
            LootIndexes[i] = 0;
            GameObject poolPrefab = LootPrefabs[i];
            for (int j = 0; j < numLootPerPool; j++)
            {
                GameObject newLoot = (GameObject)Instantiate(poolPrefab,Vector3.zero,Quaternion.identity);
                newLoot.collider.enabled = false;
                newLoot.SetRecursivelyActive(false);
                LootPool[i][j] = newLoot;            
            }
        }

        BatchPool = new GameObject[BatchPrefabs.Length][];
        BatchIndexes = new int[BatchPrefabs.Length];
        for (int i = 0; i < BatchPrefabs.Length; i++)
        {
            BatchPool[i] = new GameObject[numBatchesPerPool];
            BatchIndexes[i] = 0;
            GameObject poolPrefab = BatchPrefabs[i];
            for (int j = 0; j < numBatchesPerPool; j++)
            {
                GameObject newBatch = (GameObject)Instantiate(poolPrefab,Vector3.zero,Quaternion.identity);
                newBatch.SetRecursivelyActive(false);
                BatchPool[i][j] = newBatch;            
            }
        }
    }

    void Start() {
        StartCoroutine(spawnRandomStuff());
    }

    /// <summary>
    /// Loops in 26-second cycles: 10 s of waiting, then four batches 4 s apart, during which
    /// spawningBatches cuts the obstacle chance to 40%.
    /// </summary>
    private IEnumerator spawnBatches() {
        while (true) {
            yield return new WaitForSeconds(10);
            spawningBatches = true;
            for(int i = 0;i < 4;i++) {
                SpawnBatch();
                yield return new WaitForSeconds(4);
            }
            spawningBatches = false;
        }
    }

    private IEnumerator spawnRandomStuff() {
        while (true) {
            // The chance per frame is deltaTime times Difficulty (times 0.4 during batch waves),
            // further gated by a 1.4/5 = 0.28 check. Example: at 60 fps and Difficulty 1, it is
            // about 0.0167 × 0.28 ≈ 0.0047 per frame, roughly 0.28 obstacles per second; at
            // Difficulty 3, about 0.84 per second.
            if(Random.Range(0.0f, 1.0f) < Time.deltaTime * Difficulty * (spawningBatches ? 0.4f : 1) && Random.Range(0f, 5f) < 1.4f ) {
                spawnObstacle();
            }
            yield return new WaitForEndOfFrame();
        }
    }
	
	// Update is called once per frame
	private void Update ()
	{
		// Difficulty is 1 plus the minutes flown in scaled time, e.g. 2.5 after 90 s.
		timeFlying += Time.deltaTime;
		Difficulty = timeFlying/60f + 1;
	}

    public GameObject SpawnLoot() {
		Vector3 pos = momo.transform.position;
		pos += Vector3.forward * 150f;
		// Integer Random.Range excludes its maximum, so the offset runs from -50 to 49; a positive
		// value moves the spawn toward -x.
		pos += Vector3.left * Random.Range(-50, 50);
        return SpawnLootAt(pos);
    }

    public GameObject SpawnLootAt(Vector3 position) {
        int poolIndex = Random.Range(0,LootPool.Length);
        // Post-increment then modulo forms a ring: with 40 copies, slot 39 is used and the index
        // wraps to 0, so the oldest copy is reused even if it is still active.
        GameObject pooledLoot = LootPool[poolIndex][LootIndexes[poolIndex]++];
        LootIndexes[poolIndex] %= numLootPerPool;
        pooledLoot.transform.position = position;

        pooledLoot.SetRecursivelyActive(true);
        pooledLoot.collider.enabled = true;

        return pooledLoot;
    }

    public GameObject SpawnBatch() {
        Vector3 pos = momo.transform.position;
        pos += Vector3.forward * 150f;
        // Batch offsets cover -10 to 9, a narrower band than loot.
        pos += Vector3.left * Random.Range(-10, 10);

        int poolIndex = Random.Range(0,BatchPool.Length);
        GameObject pooledBatch = BatchPool[poolIndex][BatchIndexes[poolIndex]++];
        BatchIndexes[poolIndex] %= numBatchesPerPool;
        pooledBatch.transform.position = pos;

        pooledBatch.SetRecursivelyActive(true);

        return pooledBatch;
    }

    private void spawnObstacle() {

        GameObject obs = (GameObject)Instantiate(ObstaclePrefabs[Random.Range(0,ObstaclePrefabs.Length)]);

        // The float overload of Random.Range includes both ends, so the offset spans the full
        // ±SpawnWidth.
        obs.transform.position = momo.transform.position + Vector3.forward * SpawnDepth + Vector3.left * Random.Range(-SpawnWidth, SpawnWidth);
        Vector3 rotation = obs.transform.eulerAngles;
        rotation.y = Random.Range(0,360);
        obs.transform.eulerAngles = rotation;

        // Integer speeds 5 to 14 are scaled by Difficulty, e.g. 10 at Difficulty 2 gives 20.
        obs.GetComponent<Obstacle>().Speed = Random.Range(5,15)*Difficulty;
        obs.GetComponent<Obstacle>().Static = false;
    }
}
