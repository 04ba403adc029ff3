/*
 * Spawns enemies in timed rounds and shows the round number. Each round lasts 90 seconds: the
 * front spawner runs for 60 seconds, pauses for 30, and then the round counters advance and it
 * restarts. The side spawners and the enemy[1] spawner unlock at later rounds, then cycle on their
 * own 90-second timers, 60 seconds on and 30 off. Each spawned enemy is handed the player
 * transform.
 */
using TMPro;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    public GameObject[] enemy;
    float spawnRangeX = 26;
    float spawnPosY = 1;
    float spawnPosZ = 26;
    float startDelay = 2;
    float spawnInterval = 3;
    float spawnInterval2 = 8;
    public Transform player;
    public float timer1;
    public float timer2;
    public float timer3;
    public float timer4;
    public float timer5;
    public int counter;
    public int counter2;
    public int counter3;
    public TextMeshProUGUI roundText;

    // Start is called before the first frame update
    void Start()
    {        
        counter = 1;
        // All four spawners start after 2 seconds. While the round counters are below their
        // thresholds, Update cancels the side and enemy[1] spawners on its first frame.
        InvokeRepeating("SpawnFastEnemy", startDelay, spawnInterval);
        InvokeRepeating("SpawnFastEnemyLeft", startDelay, spawnInterval);
        InvokeRepeating("SpawnFastEnemyRight", startDelay, spawnInterval);
        InvokeRepeating("SpawnEnemy1", startDelay, spawnInterval2);

    }

    // Update is called once per frame
    void Update()
    {
        timer1 += Time.deltaTime;
        if(timer1 > 60f)
        {
            // This is called on every frame of the 30-second break. Cancelling an invoke that is
            // no longer pending has no effect.
            CancelInvoke("SpawnFastEnemy");
            timer2 += Time.deltaTime;
            if(timer2 > 30f)
            {
                timer1 = 0;
                timer2 = 0;
                // The three counters rise together. With counter starting at 1 and counter2 and
                // counter3 at 0, the side spawners unlock at rounds 6 and 12 and the enemy[1]
                // spawner at round 17.
                counter += 1;
                counter2 += 1;
                counter3 += 1;
                InvokeRepeating("SpawnFastEnemy", startDelay, spawnInterval);
            }
        }
        if(counter >= 6)
        {
            timer3 += Time.deltaTime;
            // This is true only on the frame after timer3 was zero, so the spawner is started once
            // per 90-second cycle rather than on every frame.
            if(timer3 <= Time.deltaTime)
            {
                InvokeRepeating("SpawnFastEnemyLeft", startDelay, spawnInterval);
            }
            else if(timer3 > 60f)
            {
                CancelInvoke("SpawnFastEnemyLeft");
            }
            if(timer3 > 90f)
            {
                // Resetting to zero makes the next frame restart the left spawner.
                timer3 = 0;
            }
        }
        if(counter2 >= 11)
        {
            timer4 += Time.deltaTime;
            if(timer4 <= Time.deltaTime)
            {
                InvokeRepeating("SpawnFastEnemyRight", startDelay, spawnInterval);
            }
            else if(timer4 > 60f)
            {
                CancelInvoke("SpawnFastEnemyRight");
            }
            if(timer4 > 90f)
            {
                timer4 = 0;
            }
        }
        if(counter3 >= 16)
        {
            timer5 += Time.deltaTime;
            if(timer5 <= Time.deltaTime)
            {
                InvokeRepeating("SpawnEnemy1", startDelay, spawnInterval2);
            }
            else if(timer5 > 60f)
            {
                CancelInvoke("SpawnEnemy1");
            }
            if(timer5 > 90f)
            {
                timer5 = 0;
            }
        }
        // These cancels undo the spawners Start scheduled until their rounds are reached.
        if(counter < 6)
        {
            CancelInvoke("SpawnFastEnemyLeft");
        }
        if(counter2 < 11)
        {
            CancelInvoke("SpawnFastEnemyRight");
        }
        if(counter3 < 16)
        {
            CancelInvoke("SpawnEnemy1");
        }
        roundText.text = "Round: " + counter.ToString();
    }
    void SpawnFastEnemy()
    {
        // Spawns enemy[0] at a random x between -26 and 26 on the line z = 26, and gives its
        // EnemyMovement the player as a target.
        Vector3 spawnPos = new Vector3(Random.Range(-spawnRangeX, spawnRangeX), spawnPosY, spawnPosZ);
        GameObject go = Instantiate(enemy[0], spawnPos, enemy[0].transform.rotation);
        EnemyMovement em = go.GetComponent<EnemyMovement>();
        if (em != null)
        {
            em.player = player;
        }

    }
    void SpawnFastEnemyLeft()
    {
        float sX = -32;
        float sY = 1;
        float sZ= 22;
        // x is fixed at -32, and z is drawn between 22 and -32.
        Vector3 spawnPos = new Vector3(sX, sY, Random.Range(sZ, sX));
        GameObject go = Instantiate(enemy[0], spawnPos, enemy[0].transform.rotation);
        EnemyMovement em = go.GetComponent<EnemyMovement>();
        if(em != null)
        {
            em.player = player;
        }
    }
    void SpawnFastEnemyRight()
    {
        float sX = 32;
        float sY = 1;
        float sZ = 22;
        Vector3 spawnPos = new Vector3(sX, sY, Random.Range(sZ, sX));
        GameObject go = Instantiate(enemy[0], spawnPos, enemy[0].transform.rotation);
        EnemyMovement em = go.GetComponent<EnemyMovement>();
        if(em != null)
        {
            em.player = player;
        }
    }
    void SpawnEnemy1()
    {
        Vector3 spawnPos = new Vector3(Random.Range(-spawnRangeX, spawnRangeX), spawnPosY, spawnPosZ);
        // This uses enemy[1], so the array needs at least two prefabs.
        GameObject go = Instantiate(enemy[1], spawnPos, enemy[1].transform.rotation);
        EnemyMovement em = go.GetComponent<EnemyMovement>();
        if (em != null)
        {
            em.player = player;
        }
    }
}
