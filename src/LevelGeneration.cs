/*
 * Each frame that Bounce's forward flag is set, spawns one of six platform prefabs at random and
 * places its first five children on the next step of a staircase. The step starts at (3.6, 3.0)
 * and moves 0.6 in x and 0.5 in y per spawn, the same steps Bounce uses for the player's x shift
 * and yFall.
 */
using UnityEngine;

public class LevelGeneration : MonoBehaviour
{
    public GameObject DarkGreen;
    public GameObject LightGreen;
    public GameObject LightBlue;
    public GameObject DarkBlue;
    public GameObject Pink;
    public GameObject Gold;


    public GameObject player;

    private float x = 3.6f;
    private float y = 3.0f;
    private Vector3 platformPosition = new Vector3(0, 0, 0);
    private Vector3 firstPosition = new Vector3(0f, 0f, 0f);
    private Vector3 secondPosition = new Vector3(0f, 0f, 0f);
    private Vector3 firstWallPosition = new Vector3(0f, 0f, 0f);
    private Vector3 secondWallPosition = new Vector3(0f, 0f, 0f);
    private int firstRandom;
   
    public bool left;

    // Update is called once per frame
    void Update()
    {
        Bounce bounce = player.GetComponent<Bounce>();
        if (bounce.forward == true)
        {
            // Random.Range with ints excludes the upper bound, so the result is 1 to 6 and one
            // switch case always runs.
            firstRandom = Random.Range(1, 7);
            platformPosition = new Vector3(x, y, 0);
            firstPosition = new Vector3(x, y, 1.5f);
            secondPosition = new Vector3(x, y, -1.5f);
            // The five positions share x and y and differ only in z: 0 for the platform, ±1.5 for
            // the two side pieces and ±3.01 for the walls.
            firstWallPosition = new Vector3(x, y, 3.01f);
            secondWallPosition = new Vector3(x, y, -3.01f);
            x = x + 0.6f;
            y = y + 0.5f;

            GameObject platform =null;

            switch (firstRandom)
            {
                case 1:
                    platform = Instantiate(DarkGreen);
                    break;
                case 2:
                    platform = Instantiate(LightGreen);
                    break;
                case 3:
                    platform = Instantiate(LightBlue);
                    break;
                case 4:
                    platform = Instantiate(DarkBlue);
                    break;
                case 5:
                    platform = Instantiate(Pink);
                    break;
                case 6:
                    platform = Instantiate(Gold);
                    break;

            }
            // Children are placed by index, so each prefab needs at least five children in this
            // order.
            platform.transform.GetChild(0).gameObject.transform.position = platformPosition;
            platform.transform.GetChild(1).gameObject.transform.position = firstPosition;
            platform.transform.GetChild(2).gameObject.transform.position = secondPosition;
            platform.transform.GetChild(3).gameObject.transform.position = firstWallPosition;
            platform.transform.GetChild(4).gameObject.transform.position = secondWallPosition;


        }
    }
}
