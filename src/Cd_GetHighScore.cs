using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the stored high score once at start, read under the same "highScore" key that Cd_MainGame
/// writes; 0 when nothing is saved yet.
/// </summary>
public class Cd_GetHighScore : MonoBehaviour
{
    //getting the high score (hold its value for later stuff)
    int score;

    //also we want to show it on the screen
    public Text scoreText;

    // Start is called before the first frame update
    void Start()
    {
        //first we need the scoreText object
        scoreText = GetComponent<Text>();

        //and the high score from memory
        score = PlayerPrefs.GetInt("highScore", 0);

        //and show that
        scoreText.text = score.ToString();
    }
}
