/*
 * Spawns a wave of mobs from a pool when the player enters its trigger or Spawn is called, keeping
 * up to activeMobs alive at once until mobCount have appeared. Start builds the pool of inactive
 * mobs and hooks each one's death to CheckDeath and SpawnEnemyAfterDelay. As a result, each death
 * counts toward clearing the wave and schedules a replacement while the pool lasts. When mobCount
 * deaths have been counted, OnWaveCleared fires, and unless oneTime is set the spawner re-arms
 * after resetTime.
 */
using System.Collections;
using Velnotia;
using SimEngine = Velnotia.SimEngine;
using UnityEngine;
using UnityEngine.Events;

public class WaveSpawner : MonoBehaviour
{
    public int mobCount = 10;
    public int activeMobs = 3;

    public GameObject mobPrefab;

    public bool oneTime = true;

    public UnityEvent OnWaveCleared;
    public float resetTime = 10f;

    /// <summary>
    /// Set by the first Spawn, so further trigger entries do nothing until ResetSpawner clears it.
    /// </summary>
    private bool _used = false;
    /// <summary>
    /// Number of pool entries not yet taken, which is also the index of the next mob to activate.
    /// </summary>
    private int _currentMobCount;
    private int _mobsDied;
    public LayerMask mask;

    [Header("Dimensions")] public float width = 10;
    public float height = 10;

    public float spawnDelay = 5f;

    private GameObject[] _pool;

    private void Start()
    {
        _currentMobCount = mobCount;
        _pool = new GameObject[mobCount];
        for (int i = 0; i < mobCount; i++)
        {
            GameObject o = Instantiate(mobPrefab);
            SimEngine.LiveSystem ls = o.GetComponent<SimEngine.LiveSystem>();
            ls.onDied += CheckDeath;
            ls.onDied += SpawnEnemyAfterDelay;
            o.SetActive(false);
            _pool[i] = o;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!RpgUtils.IsPlayer(other.gameObject))
        {
            return;
        }

        Spawn();
    }

    public void Spawn()
    {
        if (_used)
        {
            return;
        }

        _used = true;
        SpawnWave();
    }

    private void SpawnWave()
    {
        Debug.Log("SpawnWave");

        for (int i = 0; i < activeMobs; i++)
        {
            SpawnEnemy();
        }
    }

    private void SpawnEnemyAfterDelay()
    {
        // Replacements stop once the pool is used up.
        if (_currentMobCount > 0)
        {
            StartCoroutine(SpawnAfter(this.spawnDelay));
        }
    }

    private void SpawnEnemy()
    {
        Debug.Log("SpawnEnemy");

        // Taken before the raycast; a miss or a non-terrain hit gives it back and tries again after
        // spawnDelay. The pool is used from the top: with mobCount 10 the first spawn takes _pool[9].
        _currentMobCount--;

        // Rays start at height 300 and point straight down. Example: a spawner at x 50 with width
        // 10 picks an x between 45 and 55.
        float y = 300;
        float x = transform.position.x - width/2f;
        x += Random.Range(0f, width);
        
        float z = transform.position.z - height/2f;
        z += Random.Range(0f, height);

        Vector3 p = new Vector3(x, y, z);
        if (Physics.Raycast(p, -Vector3.up, out var hit, Mathf.Infinity, mask))
        {
            if (hit.collider.gameObject.CompareTag("Terrain"))
            {
                Vector3 location = hit.point;
                // Below zero the pool is used up, so no mob is activated and the count is not
                // given back.
                if (_currentMobCount >= 0)
                {
                    GameObject mob = _pool[_currentMobCount];
                    mob.transform.position = location + new Vector3(0, 0.1f, 0);
                    mob.SetActive(true);
                    
                    Debug.Log("Enemy name: " + mob.name);
                }
                return;
            }
        }
        // The ray missed or hit something not tagged Terrain: the slot is returned and the spawn
        // is retried later.
        _currentMobCount++;
        SpawnEnemyAfterDelay();
    }

    private void CheckDeath()
    {
        _mobsDied++;
        // Counts deaths of pool mobs, so a wave of 10 clears on the tenth death.
        if (_mobsDied == mobCount)
        {
            // it's over
            if (OnWaveCleared != null)
            {
                OnWaveCleared.Invoke();
            }

            if (!oneTime)
            {
                StartCoroutine(ResetSpawner());
            }
        }
    }

    private IEnumerator ResetSpawner()
    {
        yield return new WaitForSeconds(resetTime);
        _used = false;
        // The pool objects are reused, and the same instances are activated again on the next
        // wave.
        _currentMobCount = mobCount;
        _mobsDied = 0;
    }

    private IEnumerator SpawnAfter(float time)
    {
        yield return new WaitForSeconds(time);

        SpawnEnemy();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(transform.position, new Vector3(width, 5, height));
    }
}
