/*
 * Spawns meteors once per level start. After meteorTimer seconds it creates one large meteor at
 * its own position and a random swarm behind it. Every meteor is parented to this object and sent
 * along its forward direction.
 */
using UnityEngine;

public class MeteorSpawner : MonoBehaviour
{

    public GameObject meteorVisual;
    public float meteorTimer = 5;
    public bool hugeMeteor = true;
    public int hugeSize = 50;
    public float hugeSpeed = 20;

    public bool swarmMeteor = true;
    public float swarmMeteorMinSize = 5;
    public float swarmMeteorMaxSize = 10;
    public int swarmCount = 15;
    public float swarmSpred = 80;
    public float swarmMinSpeed = 15;
    public float swarmMaxSpeed = 25;

    void Start()
    {
        // OnDestroy removes the subscription so the static event stops calling into a destroyed
        // spawner. When there is no level list, a 2-second timer starts the level instead.
        GameController.LevelStart+= StartLevel;
        if (!GameController.GetLevelList())
            Invoke("StartLevel", 2);
    }

    void OnDestroy()
    {
        GameController.LevelStart -= StartLevel;
    }

    void StartLevel()
    {
        // Cancelling here stops the event and the fallback timer from both scheduling a spawn.
        CancelInvoke("StartLevel");
        Invoke("SpawnMeteors", meteorTimer);
    }

    void SpawnMeteors()
    {
        // If StartLevel ran twice, the first spawn cancels the other one still pending.
        CancelInvoke("SpawnMeteors");
        if (hugeMeteor)
        {
            CreateMeteor(gameObject.transform.position, hugeSize, hugeSpeed);
        }

        if (swarmMeteor)
        {
            // The swarm centre lies swarmSpred units behind the spawner. With 80, each meteor is
            // offset up to 80 units on world x and z from it.
            Vector3 pos = gameObject.transform.position + -gameObject.transform.forward * swarmSpred;
            for (int i = 0; i < swarmCount; i++)
            {
                CreateMeteor(pos - new Vector3(Random.Range(-swarmSpred, swarmSpred), 0, Random.Range(-swarmSpred, swarmSpred)), Random.Range(swarmMeteorMinSize, swarmMeteorMaxSize), Random.Range(swarmMinSpeed, swarmMaxSpeed));
            }

        }
    }

    void CreateMeteor(Vector3 position, float scale, float speed)
    {
        GameObject cloneMeteor = (GameObject)Instantiate(meteorVisual, position, Quaternion.identity);
        cloneMeteor.transform.parent = gameObject.transform;
        cloneMeteor.transform.localScale = new Vector3(scale, scale, scale);
        cloneMeteor.GetComponent<MeteorVisual>().Initialize(gameObject.transform.forward, speed);
    }
}
