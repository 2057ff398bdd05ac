/*
 * Keeps a final score on an object that survives scene loads for later scenes.
 */
using UnityEngine;

public class global_highscore : MonoBehaviour 
{
    public int FinalScore;
	// Use this for initialization
	void Start () 
    {
        DontDestroyOnLoad(gameObject);
	}
	
    public void SetFinalScore(int score)
    {
        FinalScore = score;
    }
}
