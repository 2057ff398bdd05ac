/*
 * Prototypes a direction-input challenge shown in a UI Text. Key A builds a random sequence of
 * UP/DOWN/LEFT/RIGHT, each direction input must match its head, and key D clears it.
 * ContinueSequence shifts the sequence left on each match and reports through a CheckInput flag.
 * Update reads that flag in the same frame to flash green or red and pause input for 0.3 seconds.
 * Finishing a sequence raises Successes, so the next one is one entry longer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Holds a three-state result string: ContinueSequence sets Correct or Wrong, and Update resets it
/// to None after acting on it, so each result is handled once.
/// </summary>
public class CheckInput
{
    public string Check;

    public CheckInput() { Check = "None"; }
    public void Correct() { Check = "Correct"; }
    public void Wrong() { Check = "Wrong"; }
    public void Reset() { Check = "None"; }
}

public class temp_flaunt : MonoBehaviour
{
    public Text currentChallenge;

    private string[] Sequence;
    private string[] Variety;
    private int SequenceCount, Successes;
    private CheckInput InputCorrect;    // Is the player's input correct?
    private bool SequenceReady, InputReady;

    private float t_delta;

    void Start() {
        InputCorrect = new CheckInput();

        Variety = new string[4];
        Variety[0] = "UP";
        Variety[1] = "DOWN";
        Variety[2] = "LEFT";
        Variety[3] = "RIGHT";
        
        SequenceReady = false;
        // Base sequence length; each success adds one more entry.
        SequenceCount = 10;
        Successes = 0;
    }

    void Update () {
        // Ignored while a sequence is active, so an unfinished sequence is never replaced.
        if(Input.GetKeyDown(KeyCode.A) && !SequenceReady)
        {
            Debug.Log("Creating a new sequence...");
            ImportSequence();
            
            SequenceReady = true;
        }

        if(Input.GetKeyDown(KeyCode.D))
        {
            if(SequenceReady)
            {
                Debug.Log("Clearing sequence...");
                // The new array holds only nulls, but with SequenceReady off nothing reads it
                // until A rebuilds it.
                Sequence = new string[SequenceCount + Successes];
                currentChallenge.text = "RESET";
                InputReady = false;
                SequenceReady = false;
            }
            else
                Debug.Log("ERROR: No sequence to clear.");
        }

        #region Scan for inputs
        // Directions are read only when InputReady is true, one a frame. Each result turns
        // InputReady off for 0.3 seconds, so a held key is not counted every frame.
        if(SequenceReady == true && InputReady == true)
        {
            float t_KeyHorizontal = Input.GetAxisRaw("Horizontal");
            float t_KeyVertical = Input.GetAxisRaw("Vertical");

            // Horizontal wins over vertical and left over right, so a diagonal counts as LEFT or
            // RIGHT.
            if(t_KeyHorizontal < 0)
                ContinueSequence("LEFT");
            
            else if(t_KeyHorizontal > 0)
                ContinueSequence("RIGHT");
            
            else if(t_KeyVertical < 0)
                ContinueSequence("DOWN");
            
            else if(t_KeyVertical > 0)
                ContinueSequence("UP");
        }
        #endregion

        if(InputCorrect != null)
        {
            // Correct input means it will advance the game sequence
            if(InputCorrect.Check == "Correct")
            {
                InputReady = false;
                InputCorrect.Reset();
                currentChallenge.color = Color.green;
                t_delta = 0.3f;
            }

            // Incorrect input means it will reset the sequence and the current challenge.
            if(InputCorrect.Check == "Wrong")
            {
                InputReady = false;
                InputCorrect.Reset();
                currentChallenge.color = Color.red;
                t_delta = 0.3f;
            }
        }

        // Runs every frame once the pause ends, reshowing the head in white. Right after A,
        // t_delta is already at or below zero, so input opens at once, though the scan above first
        // reads a direction the next frame.
        if(t_delta <= 0 && SequenceReady)
        {
            currentChallenge.color = Color.white;
            currentChallenge.text = Sequence[0];
            InputReady = true;
        }

        // Keeps falling below zero; nothing bounds it.
        t_delta -= Time.deltaTime;
    }

    void ImportSequence()
    {
        // After 3 successes this gives 13 entries; the list grows past its initial capacity as
        // needed.
        int t_arrayCount = SequenceCount + Successes, t_rand;
        List<string> t_buffer = new List<string>(SequenceCount);

        for(int ctr = 0; ctr < t_arrayCount; ctr++)
        {
            // The integer overload excludes the upper bound, giving indexes 0–3.
            t_rand = Random.Range(0, Variety.Length);
            t_buffer.Add(Variety[t_rand]);
        }
        
        Sequence = t_buffer.ToArray();
        currentChallenge.text = Sequence[0];
    }

    void RetreiveSequence()
    {
        // Prints each entry in order, including trailing DONE markers or nulls after a clear.
        for(int ctr = 0; ctr < Sequence.Length; ctr++)
            print(Sequence[ctr]);
    }

    void ContinueSequence(string Input)
    {
        Debug.Log("Reading Input...");
        
        // A match shifts every entry left one place and fills the last slot with DONE: [UP, LEFT,
        // DOWN] matched by UP becomes [LEFT, DOWN, DONE].
        if(Input == Sequence[0])
        {
            int cp1 = 0, cp2 = 1;

            for(int ctr = 0; ctr < Sequence.Length; ctr++)
            {
                if(cp2 <= Sequence.Length)
                {
                    Sequence[cp1] = Sequence[cp2];
                    cp1 = ctr;
                    cp2 = cp1 + 1;
                }
            }
            Sequence[Sequence.Length - 1] = "DONE";

            // The head only becomes DONE after as many matches as the sequence has entries, so a
            // 10-entry sequence finishes on the tenth.
            if(Sequence[0] != "DONE")
            {
                t_delta = 0.3f;
                InputCorrect.Correct();
            }
            else
            {
                // No Correct signal is raised here, so the text stays READY and the green flash
                // and pause are skipped.
                SequenceReady = false;
                currentChallenge.text = "READY";
                Successes++;
                Sequence = new string[SequenceCount + Successes];
            }
        }
        else
        {
            // The sequence is left unchanged, so the same head must be matched after the
            // 0.3-second pause.
            InputCorrect.Wrong();
            print("Wrong key.");
        }
    }
}
