/*
 * Watches the player's height. Below y = -2 it sets isDead, which Bounce reads, shows Game Over,
 * fires the animator trigger and counts time, then reloads the active scene once restartDelay
 * seconds (5 by default) have passed; otherwise isDead stays false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOverManager : MonoBehaviour
{
    public GameObject player;
    public Text GameOverText;
    public bool isDead;

    Animator anim;
    float restartTimer;
    public float restartDelay = 5f;


    void Awake()
    {
        anim = GetComponent<Animator>();
    }


    void Update()
    {
        if (player.transform.position.y < -2)
        {
            isDead = true;
            GameOverText.text = "Game Over";
            anim.SetTrigger("GameOver");
            restartTimer += Time.deltaTime;

            if (restartTimer >= restartDelay)
            {
                // Reloads the scene (restart game).
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
        }
        else
        {
            isDead = false;
        }
    }
}
