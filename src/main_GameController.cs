/*
 * Runs one bullfighting session in a Unity scene. It handles the start countdown, the score and
 * crowd favour from the dodges and hits that other scripts report, the play and HUD cameras, and
 * the pause, settings, day-end and game-over screens. Update is the hub: each frame it advances a
 * one-second tick, reads pause and day-end input, places the camera and animates the points
 * effect. Public methods such as GetPoints, ReceivePossPnts, DisplayPnts, ClearScreen and endGame
 * set shared flags (b_gamePaused, b_dayEnded, b_gameEnded, pm_clearScreen) that Update then reads.
 * A day runs StartGame(true), then StartGame(false) when the countdown ends, then ClearScreen,
 * endGame(false) and NextDay, which starts the next countdown until day 8 loads the credits.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Start fetches an AudioSource on this object and a child named "g_effects" under b_player, with
/// an Animator and a SpriteRenderer, and uses them directly, so the scene must provide them.
/// </summary>
public class main_GameController : MonoBehaviour {

    //General declarations
    public GameObject b_highscore;

    bool b_gameEnded;
    public bool b_gamePaused;
    public bool gp_pointsGiven;
    public bool pt_display;
    private bool b_dayEnded;
    private bool b_gameJustStarted = true;    //First start cuts off, the bullbehaviour countdown since you attach scripts outside of this, this avoids the double initialization of it.
    private bool b_actionCamera;
    /// <summary>
    /// Holds the camera mode last chosen in settings, so LockCamera(false) can restore it after a
    /// lock.
    /// </summary>
    private bool b_prevCameraMode;
    /// <summary>
    /// While true, the camera toggle on settings row 0 is ignored.
    /// </summary>
    private bool b_actCamLocked;
    /// <summary>
    /// Set to false by ChangeCape when a locked cape is showing, which stops ButtonA at the door
    /// from starting the next day.
    /// </summary>
    private bool b_allowNext;
    public float pt_constantMod;
    public float pt_crowdFavour;
    public Text cd_CountdownTimer;
    public Text gp_playerPoints;
    public Text go_flavour;
    public Text go_finalscore;
    public Text go_gameover;

    /// <summary>
    /// Volume passed to every PlayOneShot call in this class.
    /// </summary>
    float sf_vol = 0.5f;

    public Camera b_playCam;
    public Camera b_HUDCam;

    //[Cape data]
    public int b_day;
    public bool cp_obtainedTORERO;
    public bool cp_obtainedDUELIST;
    public bool cp_obtainedCEREMONY;
    public bool cp_obtainedPHANTOM;

    //[Buttons]
    //Pause Menu
    public GameObject[] bt_buttons;
    /// <summary>
    /// Debounce for menu navigation: after each vertical move, bt_countFrame is set to 20 and
    /// counts down once per Update, and bt_awaitInput turns true again when it reaches 0. Update
    /// keeps running while Time.timeScale is 0, so this works while paused.
    /// </summary>
    bool bt_awaitInput;
    int bt_countFrame;
    int bt_selected;

    //utility
    bool cd_countingdown;
    /// <summary>
    /// Whole seconds left in the start countdown, written into cd_CountdownTimer on each tick.
    /// </summary>
    int cd_countdownLeft;

    //[Dayend Menu]
    int dy_option;
    public SpriteRenderer dy_capePrompt;
    public SpriteRenderer dy_nextOpponent;
    public SpriteRenderer dy_message;
    public SpriteRenderer dy_actualdoor;
    public SpriteRenderer dy_analogPrompt;
    public SpriteRenderer dy_capes;
    public SpriteRenderer dy_equipCape;
    public SpriteRenderer dy_capeLocked;

    public GameObject[] dy_torero;
    public GameObject[] dy_placement;
    public Sprite[] dy_capeSelections;
    public Sprite[] dy_prompts;
    public Sprite[] dy_opponents;
    public Sprite[] dy_door;
    public Sprite[] dy_capeVisuals;

    public Text dy_playerscore;
    public Text dy_currentDay;
    public string dy_capeSelected;

    //[Points]
    SpriteRenderer pt_spritefx;
    Transform pt_fxobject;

    Animator pt_effects;
    bool pt_effectplay;

    /// <summary>
    /// pt_actualpoints is the running score; pt_points is the last award before truncation; pt_poss
    /// is the value from ReceivePossPnts; pt_dist is the bull-to-player distance fed to the effect
    /// Animator; pt_fxtime is the seconds left of the rising points effect.
    /// </summary>
    int pt_actualpoints;
    float pt_points;
    float pt_poss;
    float pt_dist;
    float pt_fxtime;

    //[Pause Menu]
    public Text[] pm_options;
    public Text pm_playerscore;
    public Text pm_currentday;
    public Text pm_opponentinfo;
    public GameObject pm_newspaper;
    public GameObject pm_pausemenu;
    public GameObject pm_settings_point;
    public GameObject[] pm_settings_pos;

    /// <summary>
    /// 0 is the main pause list, 1 is the settings screen.
    /// </summary>
    int pm_menuScreen;
    /// <summary>
    /// Cursor row on the settings screen, always wrapped into 0 to 2.
    /// </summary>
    int pm_selections;
    /// <summary>
    /// Entries 0 and 1 describe the action and stable cameras and are copied into pm_options[2]
    /// when the mode is toggled.
    /// </summary>
    string[] pm_settings_dscrp;
    /// <summary>
    /// True from ClearScreen until ButtonA runs endGame(false). Meanwhile the newspaper is up and
    /// the day-end camera move in Update is skipped.
    /// </summary>
    bool pm_clearScreen;

    //[Stamina indicator]
    public SpriteRenderer[] sp_indicator;
    public SpriteRenderer[] sp_maxVisual;

    //[Temporary GameObjects]
    public GameObject temp_rose;

    //[Time created]
    int tm_elapsed;
    /// <summary>
    /// tm_deltaTime collects frame time toward the one-second tick. tm_awaitInput is the day-end
    /// input cooldown in seconds.
    /// </summary>
    float tm_deltaTime;
    float tm_awaitInput;

    //[Object Reference Variables]
    public GameObject b_player;
    public GameObject b_bull;
    public List<GameObject> b_audience;

    //[Sound effects]
    private AudioSource sf_source;
    public AudioClip sf_mainTheme;
    public AudioClip sf_mainLoop;
    public AudioClip sf_bullCharge;
    public AudioClip sf_dodgeSuccess;
    public AudioClip sf_bullHit;
    public AudioClip sf_roundEnd;
    public AudioClip sf_flauntDone;

    void Start () {

        //Some initializations
        if (b_day <= 0) {
            // A day of zero or below set in the Inspector starts the run at day 1.
            b_day = 1;
        }

        gp_pointsGiven = false;

        //grab transforms
        pt_fxobject = b_player.GetComponent<Transform>().FindChild("g_effects");
        pt_effects = pt_fxobject.GetComponent<Animator>();
        pt_spritefx = pt_fxobject.GetComponent<SpriteRenderer>();

        // Both factors start at 5. With the formula in GetPoints, a dodge at distance modifier 5
        // gives 5 * 5 / 5 = 5 points.
        pt_crowdFavour = 5;
        pt_constantMod = 5;

        pt_points = 0;
        pt_display = true;

        b_dayEnded = false;
        b_gameEnded = false;
        b_gamePaused = false;

        // Looked up by name. NextDay hands it the final score when day 8 is reached.
        b_highscore = GameObject.Find("_HighScore");

        b_allowNext = true;

        cp_obtainedCEREMONY = false;
        cp_obtainedDUELIST = false;
        cp_obtainedPHANTOM = false;
        cp_obtainedTORERO = false;

        // Starting cape. ChangeCape cycles onward from this string.
        dy_capeSelected = "TORERO";

        //[Audio configuration]
        sf_source = GetComponent<AudioSource>();

        // The theme plays once. When the source goes silent, Update swaps its clip to sf_mainLoop.
        sf_source.PlayOneShot(sf_mainTheme, sf_vol);

        //Assigning pause menu stuff
        pm_settings_dscrp = new string[] { "Camera positions itself between the player and the bull. Much immersive.", 
                                           "Camera is stationary, showing off the greatness of the entire arena.",
                                           "Play the game as the developers intended.",
                                           "Challenge yourself. Your stamina only regenerates when you perform a successful flaunt." };
        //Assigning audience members
        GameObject[] p_audience = GameObject.FindGameObjectsWithTag("g_Audience");
        // The list is rebuilt from every object tagged g_Audience. Clearing it first drops any
        // entries set in the Inspector, so nobody appears twice.
        if(b_audience == null) {
            b_audience = new List<GameObject>();
        }

        b_audience.Clear();
        foreach (GameObject Person in p_audience) {
            b_audience.Add(Person);
        }
        
        // Begins the first countdown with the bull and player scripts disabled.
        StartGame(true);

    }

    void Update () {
        // Any time the source is not playing, its clip is set to the loop and restarted.
        if(!sf_source.isPlaying) {
            sf_source.clip = sf_mainLoop;
            sf_source.Play();
        }

        //You can do most of this with Time.timeScale but for some reason that leads to the camera becoming offset which is eh.
        tm_deltaTime += Time.deltaTime;

        // Time.deltaTime is scaled, so no ticks happen while Time.timeScale is 0. The accumulator
        // is reset to 0, not reduced by 1, so the leftover fraction is dropped: 0.98 + 0.03 = 1.01
        // ticks once and the next second starts from 0.
        if(tm_deltaTime >= 1) {
            tm_elapsed++;
            tm_deltaTime = 0;

            //Counting down when the game starts
            if(cd_countingdown == true) {
                // Shows 2, 1, 0 on successive ticks after StartGame(true) sets 3. On 0,
                // StartGame(false) enables play.
                cd_countdownLeft--;
                cd_CountdownTimer.text = cd_countdownLeft.ToString();
                if(cd_countdownLeft <= 0) {
                    //When counting down reaches 0, start game
                    StartGame(false);
                }
            }
        }

        //Pause menu related actions
        if (b_gamePaused == true) {

            // Decrements the debounce set after each move. At 0, the next vertical input is
            // accepted.
            if (bt_countFrame <= 0) {
                bt_awaitInput = true;
            }
            else {
                bt_countFrame--;
            }
            //don't mind my magic numbers
            if (pm_menuScreen == 0) {
                // Positive vertical (up) lowers the index. The three pause buttons wrap, so up
                // from 0 goes to 2 and down from 2 goes to 0.
                if (Input.GetAxisRaw("Vertical") != 0 && bt_awaitInput == true ) {
                    bt_awaitInput = false;
                    bt_countFrame = 20;
                    if (Input.GetAxisRaw("Vertical") > 0)
                    {
                        bt_selected--;
                        if (bt_selected < 0)
                        {
                            bt_selected = 2;
                        }
                    }
                    else
                    {
                        bt_selected++;
                        if (bt_selected > 2)
                        {
                            bt_selected = 0;
                        }
                    }
                    // Highlights by comparing GameObjects against bt_buttons[bt_selected], which
                    // needs at least three entries in the array.
                    for (int i = 0; i < bt_buttons.Length; i++)
                    {
                        if (bt_buttons[i] != bt_buttons[bt_selected])
                        {
                            bt_buttons[i].GetComponent<main_PauseButtons>().DeselectThis();
                        }
                        else
                        {
                            bt_buttons[i].GetComponent<main_PauseButtons>().SelectThis();
                        }
                    }
                }
            } 
            else
            {
                // Settings cursor: rows 0 to 2 wrap the same way, and the pointer jumps to the
                // matching anchor in pm_settings_pos.
                if (Input.GetAxisRaw("Vertical") != 0 && bt_awaitInput == true)
                {
                    bt_awaitInput = false;
                    bt_countFrame = 20;
                    if (Input.GetAxisRaw("Vertical") > 0)
                    {
                        pm_selections--;
                        if(pm_selections < 0) {
                            pm_selections = 2;
                        }
                    }
                    if(Input.GetAxisRaw("Vertical") < 0)
                    {
                        pm_selections++;
                        if(pm_selections > 2)
                        {
                            pm_selections = 0;
                        }
                    }
                    pm_settings_point.transform.position = pm_settings_pos[pm_selections].transform.position;
                }
            }

            // On the main pause screen, button 0 resumes (PauseGame toggles pause off), 1 opens
            // settings by moving the HUD camera to (30, 10) and 2 quits. Time.timeScale is 0 while
            // paused and keeps its value across scene loads, so it is set back to 1 before
            // loading.
            if(Input.GetButtonDown("ButtonA")) {
                if(pm_menuScreen == 0) {
                    if(bt_selected == 0) {
                        PauseGame();
                    }
                    if (bt_selected == 1)
                    {
                        pm_selections = 0;
                        pm_settings_point.transform.position = pm_settings_pos[pm_selections].transform.position;
                        bt_awaitInput = false;
                        bt_countFrame = 20;
                        pm_menuScreen = 1;
                        b_HUDCam.transform.position = new Vector3(30, 10, -10);
                    }
                    if (bt_selected == 2)
                    {
                        Time.timeScale = 1;
                        SceneManager.LoadScene("StartScreen");
                    }
                }
                else if (pm_menuScreen == 1)
                {
                    // Row 0 toggles the camera mode, but only when LockCamera has not locked it.
                    // Row 2 goes back to the main pause list.
                    if (pm_selections == 0 && !b_actCamLocked)
                    {
                        // The current mode is read from the label text. b_prevCameraMode is
                        // updated too, so a later unlock restores this choice.
                        if(pm_options[0].text.IndexOf("ACTION") != -1)
                        {
                            pm_options[0].text = "STABLE";
                            pm_options[2].text = pm_settings_dscrp[1];
                            b_actionCamera = false;
                            b_prevCameraMode = b_actionCamera;
                        }
                        else if(pm_options[0].text.IndexOf("STABLE") != -1)
                        {
                            pm_options[0].text = "ACTION";
                            pm_options[2].text = pm_settings_dscrp[0];
                            b_actionCamera = true;
                            b_prevCameraMode = b_actionCamera;
                        }
                    }
                    if (pm_selections == 2)
                    {
                        bt_awaitInput = false;
                        bt_countFrame = 20;
                        pm_menuScreen = 0;
                        b_HUDCam.transform.position = new Vector3(30, 0, -10);
                    }
                }
            }
        }

        //If start is pressed, pause
        if(Input.GetButtonDown("Start"))
        {
            // After a game over, Start returns to the start screen. Otherwise it toggles pause,
            // but only during play, not on the day-end screen or during the countdown.
            if(b_gameEnded) {
                Time.timeScale = 1;
                SceneManager.LoadScene("StartScreen");
            }
            if (!b_gameEnded && !b_dayEnded && !cd_countingdown)
            {
                PauseGame();
            }
        }
        // Select quits to the start screen, but only while paused.
        if(Input.GetButtonDown("Select") && b_gamePaused)
        {
            Time.timeScale = 1;
            SceneManager.LoadScene("StartScreen");
        }
        //Day end action
        if (b_dayEnded == true) {
            // Day-end screen. dy_option 0 stands at the cape choice, 1 at the door and 2 is the
            // state that B toggles with 1. The cooldown starts at 1 from ClearScreen and at 0 from
            // endGame(false), and each accepted horizontal move sets it to 0.5 s.
            if(tm_awaitInput > 0) {
                tm_awaitInput -= Time.deltaTime;
            }
            // Any horizontal direction swaps between options 0 and 1, moving the torero sprite
            // between the two placements and swapping the door sprite. Option 2 ignores horizontal
            // input.
            if ((Input.GetAxisRaw("Horizontal") != 0) && tm_awaitInput <= 0 && dy_option != 2)
            {
                if (tm_awaitInput <= 0)
                {
                    tm_awaitInput = 0.5f;
                }
                if (dy_option == 0)
                {
                    dy_option = 1;
                    dy_torero[1].GetComponent<SpriteRenderer>().enabled = false;
                    dy_capePrompt.enabled = false;
                    dy_torero[0].transform.position = dy_placement[1].transform.position;
                    dy_actualdoor.sprite = dy_door[1];
                    dy_message.sprite = dy_prompts[0];
                    dy_analogPrompt.enabled = false;
                    dy_message.enabled = true;
                }
                else
                {
                    if (dy_option == 1)
                    {
                        dy_option = 0;
                        dy_torero[1].GetComponent<SpriteRenderer>().enabled = true;
                        dy_capePrompt.enabled = true;
                        dy_torero[0].transform.position = dy_placement[0].transform.position;
                        dy_actualdoor.sprite = dy_door[0];
                        dy_analogPrompt.enabled = true;
                        dy_message.enabled = false;
                    }
                }
            }
            // ButtonY cycles capes only while standing at the cape choice.
            if (Input.GetButtonDown("ButtonY") && dy_option == 0) {
                ChangeCape();
            }
            // ButtonB swaps between options 1 and 2 and changes the message prompt to match.
            if (Input.GetButtonDown("ButtonB") && dy_option != 0)
            {
                if (dy_option == 1)
                {
                    dy_option = 2;
                    dy_message.sprite = dy_prompts[1];
                }
                else if(dy_option == 2)
                {
                    dy_option = 1;
                    dy_message.sprite = dy_prompts[0];
                }
            }
            // While the newspaper is up, ButtonA calls endGame(false) to show the day-end menu and
            // sends the newspaper back to (0, -20, 0). At the door it starts the next day only if
            // b_allowNext is set. At option 2 it loads the start screen.
            if (Input.GetButtonDown("ButtonA"))
            {
                if (pm_clearScreen)
                {
                    if (Input.GetButtonDown("ButtonA"))
                    {
                        endGame(false);
                        pm_newspaper.GetComponent<main_newspaper>().Reset(new Vector3(0, -20, 0));
                    }
                }
                else if (dy_option == 1)
                {
                    if(b_allowNext) {
                        dy_option = 0;
                        dy_torero[1].GetComponent<SpriteRenderer>().enabled = true;
                        dy_torero[0].transform.position = dy_placement[0].transform.position;
                        dy_actualdoor.sprite = dy_door[0];
                        dy_analogPrompt.enabled = true;
                        dy_message.enabled = false;
                        NextDay();
                    }
                }
                else if (dy_option == 2)
                {
                    SceneManager.LoadScene("StartScreen");
                }

            }
        } else
        {
            // While the day has not ended, the cooldown is held at 1 second.
            tm_awaitInput = 1;
        }

        //Show the FX only when possible
        if (pt_display == true && pt_effectplay == false)
        {
            pt_effects.SetFloat("Dist", pt_dist);
        }

        // The action camera centres on the midpoint between bull and player.
        Vector3 camsp = new Vector3();
        //Camera positioning
        if (b_actionCamera == true)
        {
            camsp.x = (b_bull.transform.position.x + b_player.transform.position.x) / 2;
            camsp.y = (b_bull.transform.position.y + b_player.transform.position.y) / 2;
            camsp.z = -10;
        }

        if (b_gameEnded == false && b_dayEnded == false)
        {
            if (b_actionCamera == false)
            {
                b_playCam.transform.position = new Vector3(0, 0, -10);
                b_playCam.orthographicSize = 5.5f;
            }
            else
            {
                b_playCam.transform.position = camsp;
                // Zooms in as the midpoint leaves the arena centre. A midpoint at (0.6, 0.8) is 1
                // away from the centre, giving 6 - 0.5 = 5.5. At (1.2, 1.6) it is 2 away, giving
                // 5, and anything farther is held at the floor of 5.
                b_playCam.orthographicSize = 6 - Mathf.Sqrt(Mathf.Pow(camsp.x, 2) + Mathf.Pow(camsp.y, 2)) / 2;
                if (b_playCam.orthographicSize < 5)
                {
                    b_playCam.orthographicSize = 5;
                }
            }
        }
        else if (b_dayEnded == true && pm_clearScreen == false)
        {
            // After the newspaper is dismissed, the play camera shows the day-end area at x = 50.
            b_playCam.orthographicSize = 5;
            b_playCam.transform.position = new Vector3(50, 0, -10);
        }

        // For 1.5 s the effect rises 0.5 units per second at double scale. Afterwards it returns
        // to local (0, 0.5, 0) at normal scale and its sprite is hidden.
        if (pt_effectplay == true) {
            if(pt_fxtime > 0) {
                pt_fxtime -= Time.deltaTime;

                Vector3 fxPosition = pt_fxobject.transform.position;
                fxPosition.y += 0.5f * Time.deltaTime;
                pt_fxobject.transform.position = fxPosition;
                pt_fxobject.transform.localScale = new Vector3(2, 2, 1);
            } else
            {
                pt_fxobject.transform.localPosition = new Vector3(0, 0.5f, 0);
                pt_spritefx.enabled = false;
                pt_effects.SetFloat("Dist", 14);
                pt_effectplay = false;
                pt_fxobject.transform.localScale = new Vector3(1, 1, 1);
            }
        }

    }

    public void GetPoints(float gp_distMod, bool gp_isHit) {

        // A dodge pays out only once until ResetPoints clears gp_pointsGiven. Each hit is applied
        // every time it is reported.
        if (!gp_isHit) {
            if (!gp_pointsGiven)
            {
                gp_pointsGiven = true;

                // Points grow with crowd favour and shrink with distance, e.g. favour 5, mod 5,
                // distance 2.5 gives 10 points.
                pt_points = pt_crowdFavour * pt_constantMod / gp_distMod;
                // The score adds the award truncated to an int, so 9.8 adds 9.
                pt_actualpoints += (int)pt_points;
                gp_playerPoints.text = pt_actualpoints.ToString();

                //Crowd's reaction to successful flaunts
                if(pt_crowdFavour < 20 && pt_points > pt_crowdFavour * 3) {
                    pt_crowdFavour++;
                    AudienceCheer("UP");
                }
                pt_spritefx.enabled = true;
                pt_effectplay = true;
                pt_fxtime = 1.5f;
                // pt_poss comes from ReceivePossPnts. Above 31, the whole crowd cheers instead of
                // a random part.
                if(pt_poss > 31) {
                    AudienceCheer("PERFECT");
                } else {
                    AudienceCheer("NORMAL");
                }
            }
        } else {
            // The penalty uses favour before it drops. At favour 5 the player loses 35 points,
            // then favour falls to 4. Favour never goes below 1, and the score never goes below 0.
            pt_actualpoints -= (int)(7 * pt_crowdFavour);
            pt_crowdFavour--;

            if (pt_crowdFavour <= 0) {
                pt_crowdFavour = 1;
            }
            if (pt_actualpoints < 0) {
                pt_actualpoints = 0;
            }
            gp_playerPoints.text = pt_actualpoints.ToString();
            sf_source.PlayOneShot(sf_bullHit, sf_vol);
        }
    }

    public void BonusPoints(int bonus)
    {
        pt_actualpoints += bonus;
        gp_playerPoints.text = pt_actualpoints.ToString();
    }

    public void AudienceCheer(string excitement) {

        if (excitement == "PERFECT")
        {
            foreach (GameObject ad in b_audience)
            {
                ad.GetComponent<main_audience>().Cheer();
            }
            sf_source.PlayOneShot(sf_dodgeSuccess, sf_vol);
        }
        else if (excitement == "NORMAL")
        {
            // NORMAL and FLAUNT choose a random count, then pick members from index 1 up to Count
            // - 1 and set their Animator's "Flagging". Picks can repeat, so fewer distinct members
            // may wave than the count.
            int audcount = Random.Range(10, b_audience.Count / 2);
            for (int i = 0; i < audcount; i++)
            {
                int audind = Random.Range(1, b_audience.Count);
                while (!b_audience[audind].GetComponent<Animator>().GetBool("Flagging"))
                {
                    b_audience[audind].GetComponent<Animator>().SetBool("Flagging", true);
                }
            }
            sf_source.PlayOneShot(sf_dodgeSuccess, sf_vol);
        }
        else if (excitement == "FLAUNT")
        {
            sf_source.PlayOneShot(sf_flauntDone, sf_vol);
            int audcount = Random.Range(15, b_audience.Count / 3);
            for (int i = 0; i < audcount; i++)
            {
                int audind = Random.Range(1, b_audience.Count);
                while (!b_audience[audind].GetComponent<Animator>().GetBool("Flagging"))
                {
                    b_audience[audind].GetComponent<Animator>().SetBool("Flagging", true);
                }
            }
        }

        if(excitement == "UP") {
            Debug.Log("Engaging");
            // UP engages one twentieth of the crowd, rounded down. With 100 members, 5 picks get
            // "Engaged" set.
            int audcount = b_audience.Count / 20;
            for(int i = 0; i < audcount; i++) {
                int audind = Random.Range(1, b_audience.Count);
                while(!b_audience[audind].GetComponent<Animator>().GetBool("Engaged")) {
                    b_audience[audind].GetComponent<Animator>().SetBool("Engaged", true);
                }
            }
        }
    }

    //Criteria checkup to see if player satisfies certain conditions for new costumes
    public void UnlockCape(string capeType) {
        // Sets the flag for the named cape. Unknown names do nothing, and nothing here ever clears
        // a flag.
        if (capeType == "DUELIST" && cp_obtainedDUELIST == false)
        {
            cp_obtainedDUELIST = true;
        }
        if (capeType == "PHANTOM" && cp_obtainedPHANTOM == false)
        {
            cp_obtainedPHANTOM = true;
        }
        if (capeType == "CEREMONY" && cp_obtainedCEREMONY == false)
        {
            cp_obtainedCEREMONY = true;
        }
        if (capeType == "TORERO" && cp_obtainedTORERO == false)
        {
            cp_obtainedTORERO = true;
        }
    }

    //[Game states]
    void PauseGame() {
        // Toggles pause. Pausing freezes Time.timeScale, moves the HUD camera to the pause menu's
        // x and y, and resets to the main list with button 0 highlighted and input accepted at
        // once. Unpausing restores the timescale and the HUD view at the origin.
        if(b_gamePaused == false) {
            Time.timeScale = 0;

            pm_playerscore.text = pt_actualpoints.ToString();

            Vector3 posi = pm_pausemenu.transform.position;
            posi.z = -10;
            b_HUDCam.transform.position = posi;

            pm_menuScreen = 0;

            b_gamePaused = true;

            b_player.GetComponent<main_PlayerController>().Paused(true);
            bt_selected = 0;
            bt_awaitInput = true;

            for (int i = 0; i < bt_buttons.Length; i++)
            {
                if (bt_buttons[i] != bt_buttons[bt_selected])
                {
                    bt_buttons[i].GetComponent<main_PauseButtons>().DeselectThis();
                }
                else
                {
                    bt_buttons[i].GetComponent<main_PauseButtons>().SelectThis();
                }
            }
        } else {
            Time.timeScale = 1;
            b_HUDCam.transform.position = new Vector3(0, 0, -10);
            b_player.GetComponent<main_PlayerController>().Paused(false);
            b_gamePaused = false;
        }
    }

    void StartGame(bool countdown)
    {
        //After the point gathering, go back to normal, this should normally be how the game deals with pausing.
        Time.timeScale = 1;

        // false ends the countdown, enables the bull and player scripts, and resets the label to
        // "3" for the next countdown. true disables them and shows the countdown view at (30,
        // -10). tm_deltaTime is cleared so the first tick is a full second.
        if(countdown == false) {
            cd_countingdown = false;
            cd_CountdownTimer.text = "3";
            b_bull.GetComponent<main_BullBehaviour>().enabled = true;
            b_player.GetComponent<main_PlayerController>().enabled = true;
            b_HUDCam.transform.position = new Vector3(0, 0, -10);
        } else {
            cd_countingdown = true;
            cd_countdownLeft = 3;
            tm_deltaTime = 0;
            b_bull.GetComponent<main_BullBehaviour>().enabled = false;
            b_player.GetComponent<main_PlayerController>().enabled = false;
            b_HUDCam.transform.position = new Vector3(30, -10, -10);
        }
    }

    void NextDay() {
        b_day++;
        // Sends the newspaper back off-screen at (0, -20, 0) before the new day.
        pm_newspaper.GetComponent<main_newspaper>().Reset(new Vector3(0, -20, 0));
        b_player.GetComponent<main_PlayerController>().enabled = true;
        b_bull.GetComponent<main_BullBehaviour>().enabled = true;

        foreach(GameObject ad in b_audience) {
            ad.GetComponent<main_audience>().AudienceInit();
        }
        // After every member runs AudienceInit, one random member from index 1 upward gets
        // MeguminInit.
        int rand = Random.Range(1, b_audience.Count);
        b_audience[rand].GetComponent<main_audience>().MeguminInit();

        pm_currentday.text = "Day " + b_day.ToString();

        // Days 2 to 7 each pass their bull name and the day number to BullInit.
        if (b_day == 2) {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("PEEKABULL", b_day);
        }
        if (b_day == 3)
        {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("PINBULL", b_day);
        }
        if (b_day == 4)
        {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("BARBULLKILL", b_day);
        }
        if (b_day == 5)
        {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("SHINOBULL", b_day);
        }
        if(b_day == 6) {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("ELDIABLO", b_day);
        }
        if (b_day == 7)
        {
            b_bull.GetComponent<main_BullBehaviour>().BullInit("KAGEBULLSHIN", b_day);
        }
        // From day 8 on, the score goes to the high-score object and the credits load. The method
        // returns before the player is set up or a countdown starts.
        if (b_day >= 8) {
            b_highscore.GetComponent<global_highscore>().SetFinalScore(pt_actualpoints);
            SceneManager.LoadScene("CreditScreen");
            return;
        }

        // Equips the cape chosen on the day-end screen.
        b_player.GetComponent<main_PlayerController>().PlayerInit(dy_capeSelected);

        b_dayEnded = false;
        b_gameEnded = false;
        b_HUDCam.enabled = true;
        b_playCam.transform.position = new Vector3(0, 0, -10);

        // Grants cape flags on reaching a day. The winning branch of endGame also sets these
        // flags, with its own thresholds.
        if (pt_actualpoints > 5000) {
            UnlockCape("TORERO");
        }
        if (b_day == 3) {
            UnlockCape("PHANTOM");
        }
        if (b_day == 4) {
            UnlockCape("DUELIST");
        }
        if (b_day == 5) {
            UnlockCape("CEREMONY");
        }

        StartGame(true);
        
    }

    public void ResetPoints()
    {
        // Lets the next successful dodge award points again.
        gp_pointsGiven = false;
    }

    public void endGame(bool lostgame) {
        // The int Range excludes its max, so the values are 1 to 6, one for each message.
        int random = Random.Range(1, 7);
        string ending = "Pfft.";
        //Losing the game
        if (lostgame) {
            //Lose the game
            sf_source.PlayOneShot(sf_roundEnd, sf_vol);
            // Losing stops both actors, shows the red game-over text with the final score on the
            // HUD at (0, 20), turns off the play camera and freezes time. Update then waits for
            // Start to return to the start screen.
            b_gameEnded = true;
            b_player.GetComponent<main_PlayerController>().enabled = false;
            b_bull.GetComponent<main_BullBehaviour>().enabled = false;
            if (random == 1) {
                ending = "An average male lasted longer...";
            } else if (random == 2) {
                ending = "Try harder next time!";
            } else if (random == 3) {
                ending = "Please insert more credits.";
            } else if (random == 4) {
                ending = "Dishonour on you! Dishonour on your cow!";
            } else if (random == 5) {
                ending = "Whelp... you tried.";
            } else {
                ending = "Come back when you're better!";
            }
            go_gameover.text = "Game Over!";
            go_gameover.color = Color.red;
            go_flavour.color = Color.red;
            go_flavour.text = ending;
            go_finalscore.text = pt_actualpoints.ToString();
            b_playCam.enabled = false;
            b_HUDCam.transform.position = new Vector3(0, 20, -10);
            Time.timeScale = 0;
        }
        else
        {
            //Win the game
            b_HUDCam.enabled = false;
            // Winning a day shows the day-end screen at x = 50 with no input cooldown. Clearing
            // pm_clearScreen lets Update's day-end branch run the menu. The unlocks add up: 5000
            // points gives TORERO, day 2 PHANTOM, day 3 DUELIST and day 4 CEREMONY.
            b_playCam.transform.position = new Vector3(50, 0, -10);
            tm_awaitInput = 0;
            dy_capePrompt.enabled = true;
            dy_currentDay.text = b_day.ToString();
            dy_playerscore.text = pt_actualpoints.ToString();
            pm_clearScreen = false;

            if(pt_actualpoints >= 5000) {
                cp_obtainedTORERO = true;
            }
            if (b_day >= 2)
            {
                cp_obtainedPHANTOM = true;
            }
            if (b_day >= 3)
            {
                cp_obtainedDUELIST = true;
            }
            if (b_day >= 4)
            {
                cp_obtainedCEREMONY = true;
            }
        }
    }

    public void LockCamera(bool locking) {
        //Locks camera to a static point
        if(locking == true) {
            // Locking forces the stable view and stops the settings screen from switching modes.
            b_actionCamera = false;
            b_actCamLocked = true;
        } else {
            //Unlock the camera and go back to the previous position, natural start for camera is the action mode.
            if(b_gameJustStarted == true) {
                // The first unlock sets action mode whatever was chosen before. Later unlocks
                // restore the stored choice.
                b_actionCamera = true;
                b_prevCameraMode = b_actionCamera;
                b_actCamLocked = false;
                b_gameJustStarted = false;
            }
            else
            {
                b_actionCamera = b_prevCameraMode;
                b_actCamLocked = false;
            }
        }
    }

    //For when the bull wins.
    public void ClearScreen() {
        // Runs once per day: repeat calls return until endGame(false) clears pm_clearScreen. It
        // sets b_dayEnded so Update reads day-end input, gives the HUD camera the view at (0,
        // -10), tells the player the day is over and slides the newspaper in to (0, -9.4, 0).
        if(pm_clearScreen == false) {
            sf_source.PlayOneShot(sf_roundEnd, sf_vol);
            b_HUDCam.transform.position = new Vector3(0, -10, -10);
            b_dayEnded = true;
            b_player.GetComponent<main_PlayerController>().EndOfDay();
            b_player.GetComponent<main_PlayerController>().enabled = false;
            b_bull.GetComponent<main_BullBehaviour>().enabled = false;
            tm_awaitInput = 1;
            pm_clearScreen = true;
            pm_newspaper.GetComponent<main_newspaper>().Move(new Vector3(0, -9.4f, 0));
        } else {
            return;
        }
    }

    //Cape management for after day ends
    public void ChangeCape() {
        // Cycles TORERO, PHANTOM, CEREMONY, DUELIST, then back to TORERO, using sprite indices 0
        // to 3, so each sprite array needs four entries. A locked cape shows the lock and blocks
        // the next day. An unknown cape string changes nothing.
        if (dy_capeSelected == "TORERO")
        {
            dy_capeSelected = "PHANTOM";
            dy_capes.sprite = dy_capeSelections[1];
            dy_equipCape.sprite = dy_capeVisuals[1];
            
            if(cp_obtainedPHANTOM == false)
            {
                b_allowNext = false;
                dy_capeLocked.enabled = true;
                dy_equipCape.enabled = false;
            }
            else
            {
                b_allowNext = true;
                dy_capeLocked.enabled = false;
                dy_equipCape.enabled = true;
            }

        }
        else if (dy_capeSelected == "PHANTOM")
        {
            dy_capeSelected = "CEREMONY";
            dy_capes.sprite = dy_capeSelections[2];
            dy_equipCape.sprite = dy_capeVisuals[2];

            if (cp_obtainedCEREMONY == false)
            {
                b_allowNext = false;
                dy_capeLocked.enabled = true;
                dy_equipCape.enabled = false;
            }
            else
            {
                b_allowNext = true;
                dy_capeLocked.enabled = false;
                dy_equipCape.enabled = true;
            }
        }
        else if (dy_capeSelected == "CEREMONY")
        {
            dy_capeSelected = "DUELIST";
            dy_capes.sprite = dy_capeSelections[3];
            dy_equipCape.sprite = dy_capeVisuals[3];

            if (cp_obtainedDUELIST == false)
            {
                b_allowNext = false;
                dy_capeLocked.enabled = true;
                dy_equipCape.enabled = false;
            }
            else
            {
                b_allowNext = true;
                dy_capeLocked.enabled = false;
                dy_equipCape.enabled = true;
            }
        }
        else if (dy_capeSelected == "DUELIST") {
            // TORERO always allows the next day and never shows the lock. It only hides the equip
            // visual while not obtained.
            dy_capeSelected = "TORERO";
            dy_capes.sprite = dy_capeSelections[0];
            dy_capeLocked.enabled = false;
            dy_equipCape.sprite = dy_capeVisuals[0];
            b_allowNext = true;

            if (cp_obtainedTORERO == false)
            {
                dy_equipCape.enabled = false;
            }
            else
            {
                dy_equipCape.enabled = true;
            }
        }
        else
        {
            return;
        }
    }

    //[UI control]
    public void updateStamina(int sp_stam, bool sp_loseStam) {
        //Display stamina
        if(sp_loseStam == true) {
            // On a loss, sp_stam is the indicator index to hide. On a gain, it is a count, so 3
            // lights index 2 and 0 does nothing.
            if (sp_stam > -1) {
                sp_indicator[sp_stam].enabled = false;
            }
        } else {
            if (sp_stam != 0) {
                sp_stam--;
                sp_indicator[sp_stam].enabled = true;
            }
        }
    }

    //Reduce stamina
    public void updateMaxStam(int sp_max, bool sp_loseStam) {
        //Reduce max stamina if possible
        if (sp_loseStam == true) {
            // Same convention as updateStamina: a loss hides index sp_max and a gain lights index
            // sp_max - 1.
            sp_maxVisual[sp_max].enabled = false;
        } else {
            sp_max--;
            sp_maxVisual[sp_max].enabled = true;
        }
    }

    public void ReceivePossPnts(float received) {
        // Stores the bull-to-player distance, which becomes the Animator's Dist. Exactly 2.0 and
        // 5.0 are nudged to 2.1 and 5.1, so Dist never equals either value.
        pt_dist = Vector3.Distance(b_bull.transform.position, b_player.transform.position);
        if (pt_dist == 2.0f)
        {
            pt_dist = 2.1f;
        }
        if (pt_dist == 5.0f)
        {
            pt_dist = 5.1f;
        }
        // Kept for GetPoints, which checks it against 31 to choose the cheer.
        pt_poss = received;
    }

    public void DisplayPnts(bool pt_hitPlayer, bool pt_showup) {
        // pt_display ends up equal to pt_showup. It gates the Dist update in Update.
        if(pt_hitPlayer == true) {
            pt_display = false;
        }
        if(pt_showup == true) {
            pt_display = true;
        } else {
            pt_display = false;
        }
    }

}
