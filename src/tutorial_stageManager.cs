/*
 * Runs a tutorial scene as a series of stages, each a run of dialogue lines read from a text asset
 * followed by a challenge. GatherScript splits the script into per-stage message arrays at Start,
 * and PreviewDialogue steps through them on each ButtonA press. When a stage's messages run out,
 * it switches to challenge mode, sets tt_awaitClear and calls SetupPrompts for the stage's prompts
 * and challenge count. Other code reports each success through ProgressForward, which calls
 * StageClear once tt_checkCount reaches tt_numOfChallenges; StageClear advances tt_stgCount and
 * starts the next stage's dialogue. The end of stage 7's dialogue loads the MainFile scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class tutorial_stageManager : MonoBehaviour {

    // == References
    tutorial_playerController pl_controller;
    SpriteRenderer tt_spotlightSprt;
    SpriteRenderer tt_stambarSprt;
    /// <summary>
    /// Renderers for tt_objects[1] onward, so index i here maps to tt_objects[i+1]; tt_objects[0]
    /// is only used as the barrel prefab.
    /// </summary>
    SpriteRenderer[] tt_sprites;
    /// <summary>
    /// Index 0 drives the spotlight, and 1 and 2 are the animators of tt_objects[2] and
    /// tt_objects[3], whose Prompt number SetupPrompts sets per stage.
    /// </summary>
    Animator[] tt_animations;

    // == Objects
    public GameObject pl_player;
    public SpriteRenderer tt_arrow;
    public SpriteRenderer tt_flourishGauge;
    public SpriteRenderer tt_flourishBar;
    public TextAsset tt_script;
    public GameObject tt_spotlight;
    public GameObject tt_staminabox;
    public GameObject tt_dummy;
    public GameObject[] tt_objects; //0:barrel
    public Vector3 tt_dummypos;

    // == UI
    public Text tt_textboxText;
    public Text tt_promptText;
    public Text tt_protip;

    // == Variables
    public bool tt_tutorialActive;
    /// <summary>
    /// True from the end of a stage's dialogue until StageClear; while it is set, ButtonA no longer
    /// advances dialogue.
    /// </summary>
    public bool tt_awaitClear;
    public int tt_stgCount;
    public int tt_checkCount;
    public int tt_numOfChallenges;
    public int tt_barCount;
    Stage[] tt_stages;
    /// <summary>
    /// Index of the next message to show in the current stage; it is reset to 0 when the messages
    /// run out.
    /// </summary>
    int tt_msgCount;
    /// <summary>
    /// Countdown in seconds for the stage 3 arrow blink.
    /// </summary>
    float tt_flashing;
    
    // == Sounds
    AudioSource sf_source;
    float sf_vol = 0.5f;
    public AudioClip sf_tutorialTheme;
    public AudioClip sf_barrelRoll;
    public AudioClip sf_dodgeSuccess;
    public AudioClip sf_flourishCharge;
    public AudioClip sf_flourishPoke;

    //==========================

    void Start() {
        // Must run first because PreviewDialogue at the end of Start reads tt_stages.
        GatherScript();
        tt_spotlightSprt = tt_spotlight.GetComponent<SpriteRenderer>();
        tt_stambarSprt = tt_staminabox.GetComponent<SpriteRenderer>();
        tt_sprites = new SpriteRenderer[tt_objects.Length-1];
        tt_animations = new Animator[3];
        tt_animations[0] = tt_spotlight.GetComponent<Animator>();
        tt_animations[1] = tt_objects[2].GetComponent<Animator>();
        tt_animations[2] = tt_objects[3].GetComponent<Animator>();
        for (int i =0; i < tt_sprites.Length; i++) {
            tt_sprites[i] = tt_objects[i+1].GetComponent<SpriteRenderer>();
            tt_sprites[i].enabled = false;
        }
        tt_spotlightSprt.enabled = false;
        tt_stambarSprt.enabled = false;
        tt_stgCount = 0;
        tt_msgCount = 0;
        tt_numOfChallenges = 3;
        tt_awaitClear = false;
        tt_tutorialActive = true;
        tt_protip.text = " ";
        tt_dummypos = new Vector3(5.0f, 0.0f, 0.0f);
        tt_flourishBar.enabled = false;
        tt_flourishGauge.enabled = false;
        pl_controller = pl_player.GetComponent<tutorial_playerController>();
        PreviewDialogue();

        //Sound
        sf_source = GetComponent<AudioSource>();
        sf_source.PlayOneShot(sf_tutorialTheme, sf_vol);
    }
    void Update () {
        //Sound
        if (!sf_source.isPlaying) {
            // Restarts the theme whenever nothing is playing, so the music keeps looping after the
            // one-shot from Start ends.
            sf_source.clip = sf_tutorialTheme;
            sf_source.Play();
        }

        if (Input.GetButtonDown("ButtonA") && tt_awaitClear == false) {
            PreviewDialogue();
            // tt_msgCount has already been incremented, so 4 means the fourth message of stage 0
            // has just appeared.
            if (tt_stgCount == 0 && tt_msgCount == 4) {
                tt_spotlightSprt.enabled = true;
                tt_animations[0].SetTrigger("TurnOn");
            }
            if (tt_stgCount == 2 && tt_msgCount == 2) {
                pl_controller.movePlayerToOrigin();
            }
            if (tt_stgCount == 4) {
                pl_controller.movePlayerToOrigin();
            }
            if (tt_stgCount == 3 || tt_stgCount == 4) {
                // These are tt_objects[2] and tt_objects[3], the animated prompt objects.
                tt_sprites[1].enabled = false;
                tt_sprites[2].enabled = false;
            }
        }
        if (tt_stgCount == 3) {
            if (tt_flashing > 0) {
                tt_flashing -= Time.deltaTime;
            }
            // The arrow stays on for 1.0 s and off for 0.5 s, so it blinks with a 1.5 s period
            // while stage 3 lasts.
            if (tt_flashing <= 0) {
                if (tt_arrow.enabled == false) {
                    tt_arrow.enabled = true;
                    tt_flashing = 1.0f;
                }
                else {
                    tt_arrow.enabled = false;
                    tt_flashing = 0.5f;
                }
            }
        }
        else {
            tt_arrow.enabled = false;
        }
    }

    /// <summary>
    /// Relies on PreviewDialogue having reset tt_msgCount to 0 when the previous dialogue ended, so
    /// the call below shows the first message of the new stage.
    /// </summary>
    public void StageClear() {
        tt_checkCount = 0;
        tt_stgCount++;
        tt_tutorialActive = true;
        tt_awaitClear = false;
        PreviewDialogue();
        tt_protip.text = " ";
        Debug.Log("Loading stage: "+tt_stgCount);
        if (tt_stgCount == 2) {
            pl_controller.allowStaminaUse(true);
            tt_stambarSprt.enabled = true;
        }
    }
    /// <summary>
    /// Each call either shows the next message of the current stage or, once tt_msgCount equals the
    /// stage's message count, switches to the challenge. In challenge mode the prompt text and the
    /// first three sprites come on, the other sprites go off, and input is blocked by
    /// tt_awaitClear. With three messages, the fourth call takes the else branch.
    /// </summary>
    public void PreviewDialogue() {
        if (tt_msgCount < tt_stages[tt_stgCount].stg_Messages.Length) {
            tt_tutorialActive = true;
            tt_textboxText.enabled = true;
            tt_promptText.enabled = false;
            for (int i = 0; i < tt_sprites.Length; i++) {
                // Sprites 0 to 2 belong to the challenge prompt; later ones only show during
                // dialogue.
                if (i < 3) {
                    tt_sprites[i].enabled = false;
                }
                else {
                    tt_sprites[i].enabled = true;
                }               
            }
            tt_textboxText.text = tt_stages[tt_stgCount].stg_Messages[tt_msgCount];
            tt_msgCount++;
        }
        else {
            tt_tutorialActive = false;
            tt_textboxText.enabled = false;
            tt_promptText.enabled = true;
            for (int i = 0; i < tt_sprites.Length; i++) {
                if (i < 3) {
                    tt_sprites[i].enabled = true;
                }
                else {
                    tt_sprites[i].enabled = false;
                }               
            }
            tt_awaitClear = true;
            tt_msgCount = 0;
            //Dodging Challenges
            if ((tt_stgCount == 2 || tt_stgCount == 4)) {
                if (pl_controller.b_isMoving) {
                    spawnBarrel();
                    // When the player is moving, it is also placed at (0,-2,0) after the barrel
                    // spawns.
                    pl_player.transform.position = new Vector3(0,-2,0);
                }
                else {
                    spawnBarrel();
                }
            }
            if (tt_stgCount == 6) {
                pl_controller.movePlayerToOrigin();
            }
            if (tt_stgCount == 7) {
                // SetupPrompts is still called after this load request.
                SceneManager.LoadScene("MainFile");
            }
            SetupPrompts();
        }
    }

    /// <summary>
    /// Sets the prompt text, animator Prompt numbers and tt_numOfChallenges for the stage whose
    /// challenge just began. Stages without a branch keep earlier values; for example, stage 3
    /// keeps tt_numOfChallenges at 2 from stage 2.
    /// </summary>
    void SetupPrompts() {
        //Movement
        if (tt_stgCount == 0) {
            tt_promptText.text = "Movement:";
            tt_animations[2].SetInteger("Prompt", 1);
        }
        //Barrel Roll /dodge
        if (tt_stgCount == 1) {
            tt_promptText.text = "Dodge:" + '\n' + "Movement +";
            tt_animations[1].SetInteger("Prompt", 2);
            tt_animations[2].SetInteger("Prompt", 2);
            tt_numOfChallenges = 2;
        }
        if (tt_stgCount == 2) { 
            tt_numOfChallenges = 2;
        }
        if (tt_stgCount == 3) {
            pl_controller.setStaminaTimer();
            pl_controller.sp_challengeClear = true;
            tt_promptText.text = "Stamina will recover over time.";
            tt_flashing = 0.5f;
        }
        if (tt_stgCount == 4) {
            tt_promptText.text = "Dodging will reduce your stamina, roll wisely!";
            tt_protip.text = "You can Dodge through objects.";
            tt_numOfChallenges = 5;
        }
        if (tt_stgCount == 5) {
            tt_promptText.text = "Flaunt:" + '\n' + "Hold";
            tt_numOfChallenges = 3;
            // With 3 challenges and tt_checkCount at 0, this reads "Perform 3 successful Flaunts".
            tt_protip.text = "Perform " + (tt_numOfChallenges - tt_checkCount) + " successful Flaunts";
            tt_animations[1].SetInteger("Prompt", 3);
            tt_animations[2].SetInteger("Prompt", 3);
        }
        if (tt_stgCount == 6) {
            tt_flourishBar.enabled = true;
            tt_flourishGauge.enabled = true;
            tt_animations[1].SetInteger("Prompt", 4);
            tt_animations[2].SetInteger("Prompt", 4);
            // First of three dummies; ProgressForward places the next ones at (5,0,0) and (0,1,0)
            // after each success.
            tt_dummypos = new Vector3(-5.0f, 0.0f, 0.0f);
            Instantiate(tt_dummy, tt_dummypos, Quaternion.identity);
            tt_promptText.text = "Flourish:" + '\n' + "Hold";
            tt_numOfChallenges = 3;

        }
    }

    /// <summary>
    /// Spawns the barrel prefab at the BarrelSpawn object's position only while tt_barCount is
    /// below 1, so repeated calls add at most one barrel until tt_barCount is lowered.
    /// </summary>
    public void spawnBarrel() {
        if (tt_barCount < 1) {
            sf_source.PlayOneShot(sf_barrelRoll, sf_vol);
            Vector3 bdefault = GameObject.Find("BarrelSpawn").transform.position;
            Instantiate(tt_objects[0], bdefault, Quaternion.identity);
            tt_barCount++;
        }
    }
    /// <summary>
    /// Called once per successful challenge: it counts the success, updates the hints and clears
    /// the stage when tt_checkCount reaches tt_numOfChallenges. For example, in stage 5 with 3
    /// challenges the tip reads "Perform 1 successful flaunts" after the second success, and the
    /// third success calls StageClear, which resets tt_checkCount.
    /// </summary>
    public void ProgressForward() {
        tt_checkCount++;
        if (tt_stgCount == 5) {
            tt_protip.text = "Perform " + (tt_numOfChallenges - tt_checkCount) + " successful flaunts";
        }
        if (tt_stgCount == 6) {
            if (tt_checkCount == 1) {
                tt_dummypos = new Vector3(5.0f, 0.0f, 0.0f);
                Instantiate(tt_dummy, tt_dummypos, Quaternion.identity);
                tt_protip.text = "Release the button when the aimer changes colour to green.";
            }
            else if (tt_checkCount == 2) {
                tt_dummypos = new Vector3(0.0f, 1.0f, 0.0f);
                Instantiate(tt_dummy, tt_dummypos, Quaternion.identity);
                tt_protip.text = "Be careful not to overcharge (red) your Flourish.";
            }
        }
        if (tt_checkCount >= tt_numOfChallenges) {
            StageClear();
        }
    }
    //========================

    void GatherScript() {
        // Each ---STAGE line between the two marker lines starts a new stage, and every following
        // line up to the next tag becomes one message.
        string[] lines = tt_script.text.Split('\n');
        int opn = -1;
        int end = -1;
        //Check for opn and end
        for (int i = 0; i < lines.Length; i++) {
            if (lines[i].IndexOf("---TUTORIAL-OPN")!=-1) {
                // opn and end exclude the marker lines themselves; if a marker appears more than
                // once, the last occurrence wins.
                opn = i+1;
            }
            if (lines[i].IndexOf("---TUTORIAL-END") != -1) {
                end = i-1;
            }
        }
        // A missing marker is only logged, and parsing continues.
        if (opn == -1 || end == -1) {
            Debug.Log("ERROR: Wrong file format.");
        }
        // Count number of stage tags
        int no_of_stages = 0;
        for (int i = opn; i <= end; i++) {
            if (lines[i].IndexOf("---STAGE") != -1) {
                no_of_stages++;
            }
        }
        // Lines between opn and the first ---STAGE tag belong to no stage and are skipped.
        tt_stages = new Stage[no_of_stages];
        int stage_count = -1;
        int msg_counter = -1;

        for (int j = opn; j <= end; j++){
            if (lines[j].IndexOf("---STAGE") != -1) {

                if (stage_count != -1) {
                    tt_stages[stage_count].stg_Messages = new string[(j) - msg_counter];
                    for (int x = 0; x < tt_stages[stage_count].stg_Messages.Length; x++) {
                    tt_stages[stage_count].stg_Messages[x] = lines[msg_counter + x];
                    }
                }
                msg_counter = j+1;
                stage_count++;
            }
        }
        // The last stage has no following tag, so its length comes from end, the index just before
        // ---TUTORIAL-END. With msg_counter 20 and end 24 it holds 5 lines (20 to 24).
        tt_stages[stage_count].stg_Messages = new string[(end) - msg_counter + 1];
        for (int x = 0; x < tt_stages[stage_count].stg_Messages.Length; x++) {
            tt_stages[stage_count].stg_Messages[x] = lines[msg_counter + x];
        }
        Debug.Log("Dialogue - Loaded.");
    }
}

/// <summary>
/// Holds one stage's dialogue lines in display order.
/// </summary>
public struct Stage {
    public string[] stg_Messages;
}
