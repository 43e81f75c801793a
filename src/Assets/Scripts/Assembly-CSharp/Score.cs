/*
 * Holds the run's score and the stored high score, both shown in one text element. Awake hides the
 * object; once it is active, Update grows it toward 100x scale. EndGame saves a higher score to
 * PlayerPrefs, shows the cursor and raises OnEndGame, which Player uses to disable its masks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class Score : MonoBehaviour
{
    private void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
        highScore = PlayerPrefs.GetInt("HighScore");
        scoreText.text = "Score: " + score.ToString() + "\n HighScore: " + highScore;
    }

    private void Update()
    {
        loopFrac += explodeSpeed * Time.deltaTime;
        // loopFrac keeps rising, so the lerp factor reaches 1 and the scale lands on 100 after
        // about 1/explodeSpeed seconds.
        transform.localScale = Vector2.Lerp(transform.localScale, new Vector2(100f, 100f), loopFrac);
    }

    public void addScore(int amount)
    {
        score += amount;
        scoreText.text = "Score: " + score.ToString() + " \nHighScore: " + highScore;
    }

    public void EndGame()
    {
        if (PlayerPrefs.GetInt("HighScore") < score)
        {
            PlayerPrefs.SetInt("HighScore", score);
            scoreText.text = "New HighScore!\nScore: " + score.ToString();
        }
        Cursor.visible = true;
        gameOver = true;
        OnEndGame.Invoke();
    }

    public int score;
    public int highScore;
    public static Score instance;
    public GameObject home;
    public UnityEvent OnEndGame;
    public TextMeshProUGUI scoreText;
    public float explodeSpeed;
    private float loopFrac;
    public bool gameOver;
}
