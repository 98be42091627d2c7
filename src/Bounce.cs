/*
 * Drives the player's jumps and score. A click scores only while the player is in a height band
 * just under yFall, and then it launches the player upward and raises forward for one frame. As
 * the jump turns into a fall, FixedUpdate moves the player 0.6 along x and lifts the band by 0.5.
 * On death the high score is saved to PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bounce : MonoBehaviour
{
    /// <summary>
    /// True only from a scoring click until the next Update, so scripts that read it once per frame
    /// see it once per jump.
    /// </summary>
    public bool forward;
    public Transform player;
    public bool isMovingLeft;
    public Text scoreText;
    public Text highScoreText;
    public float platformSpeed;
    public Canvas canvas;

    private bool jumped;
    private Rigidbody rb;
    private Vector3 jumpVector;
    private float x;
    private float yFall;
    private int score;
    private int highScore;
    // Start is called before the first frame update
    void Start()
    {
        highScore = PlayerPrefs.GetInt("High Score");
        score = 0;
        platformSpeed = 1.5f;
        SetScoreText();
        x = 0.6f;
        yFall = 0.6f;
        jumpVector = new Vector3(0.5f, 1.3f, 0);

        rb = player.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        GameOverManager gom = canvas.GetComponent<GameOverManager>();

        if (gom.isDead)
        {
            if (score > highScore)
            {
                highScore = score;
            }

            PlayerPrefs.SetInt("High Score", highScore); 
        }

        if (Input.GetMouseButtonDown(0))
        { 
            // The click window is (yFall - 0.2, yFall): at start yFall is 0.6, so the player's y
            // must be between 0.4 and 0.6.
            if (player.position.y < yFall)
            {
                if (player.position.y > yFall - 0.2f)
                {
                    score++;
                    SetScoreText();
                    forward = true;
                    jumpVector = new Vector3(0, 4, 0);
                    jumped = true;
                    rb.velocity = jumpVector;
                    forward = true;
                    return;
                }
            }
        }

        forward = false;
    }
    void FixedUpdate()
    {
        if (jumped == true)
        {
            // Acts once per jump, on the first physics step of the descent.
            if (rb.velocity.y < 0 )
            {
                // Speed rises by 0.07 per jump while at or below 2.7, so it stops at 2.76.
                if (platformSpeed <= 2.7f)
                {
                    platformSpeed += 0.07f;
                }
                jumpVector = new Vector3(this.gameObject.transform.position.x + x, player.position.y, player.position.z);
                x += 0.6f;
                yFall += 0.5f;
                jumped = false;
                rb.MovePosition(jumpVector);
            }
        }
    }
    private void SetScoreText()
    {
        highScoreText.text = "High Score: " + highScore.ToString();
        scoreText.text = "Score: " + score.ToString();
    }
}
