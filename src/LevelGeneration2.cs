/*
 * Spawns platforms the same way as LevelGeneration but builds the positions inline. When Bounce's
 * forward is set, it clones one of six prefabs at random, places five children at the current (x,
 * y), then moves x by 0.6 and y by 0.5.
 */
using UnityEngine;

public class LevelGeneration2 : MonoBehaviour
{
    public GameObject DarkGreenObj;
    public GameObject LightGreenObj;
    public GameObject LightBlueObj;
    public GameObject DarkBlueObj;
    public GameObject PinkObj;
    public GameObject GoldObj;
    public GameObject playerObj;
    private float x;
    private float y;

    // Start is called before the first frame update
    void Start()
    {
        // Start of the staircase; the first spawn uses these values unchanged.
        x = 3.6f;
        y = 3.0f;
    }

    // Update is called once per frame
    void Update()
    {
        Bounce bounce = playerObj.GetComponent<Bounce>();
        // Returns early on every frame without a scoring click, so the random draw and the spawn
        // happen once per jump.
        if (!bounce.forward) { return; }
        int firstRandom = Random.Range(1, 7);

        GameObject platform = null;

        switch (firstRandom)
        {
            case 1:
                platform = Instantiate(DarkGreenObj);
                break;
            case 2:
                platform = Instantiate(LightGreenObj);
                break;
            case 3:
                platform = Instantiate(LightBlueObj);
                break;
            case 4:
                platform = Instantiate(DarkBlueObj);
                break;
            case 5:
                platform = Instantiate(PinkObj);
                break;
            case 6:
                platform = Instantiate(GoldObj);
                break;
        }

        platform.transform.GetChild(0).gameObject.transform.position = new Vector3(x, y, 0f);
        platform.transform.GetChild(1).gameObject.transform.position = new Vector3(x, y, 1.5f);
        platform.transform.GetChild(2).gameObject.transform.position = new Vector3(x, y, -1.5f);
        platform.transform.GetChild(3).gameObject.transform.position = new Vector3(x, y, 3.01f);
        platform.transform.GetChild(4).gameObject.transform.position = new Vector3(x, y, -3.01f);
        x += 0.6f;
        y += 0.5f;
    }
}
