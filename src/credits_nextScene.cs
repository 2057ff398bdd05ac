/*
 * Shows the final score on a credits screen, reading it from the persistent _HighScore object. A
 * zero score hides the score and title texts. Otherwise the score is shown and the stored value is
 * reset. Pressing Start returns to the start screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class credits_nextScene : MonoBehaviour 
{
    public Text tx_score;
    public Text tx_title;
    public GameObject hs_highscore;
	// Use this for initialization
	void Start () 
    {
        hs_highscore = GameObject.Find("_HighScore");
        int finalScore = hs_highscore.GetComponent<global_highscore>().FinalScore;
        // A score of zero hides both the score and its title.
        if (finalScore == 0)
        {
            tx_score.enabled = false;
            tx_title.enabled = false;
        }
        else
        {
            tx_score.text = finalScore.ToString();
            // Resetting to zero means a later visit to this scene hides the score until a new one
            // is set.
            hs_highscore.GetComponent<global_highscore>().SetFinalScore(0);
        }
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Input.GetButtonDown("Start"))
        {
            SceneManager.LoadScene("StartScreen");
        }
	}
}
