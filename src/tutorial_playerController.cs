/*
 * Drives the tutorial player. Each frame, Update reads the movement axes and buttons and moves the
 * character when the stage manager hands over control. It can start one of three actions: a dodge
 * roll that spends stamina, a flaunt in which the player enters a random six-step direction
 * sequence, or a charged poke that launches a projectile toward the dummy. FixedUpdate runs the
 * timers those actions set: invincibility after a dodge or hit, the pause between flaunt inputs,
 * and the poke cooldown. The stage number is copied from the stage manager each frame and gates
 * which actions are allowed, and several actions call back into the manager to advance the stage
 * or spawn a barrel. Stamina points, max stamina and a queue of refill timers are shared by
 * dodging, flaunting, stun and the on-screen pips.
 */
using UnityEngine;
using UnityEngine.UI;


public class tutorial_playerController : MonoBehaviour 
{
    /// <summary>
    /// Set by movePlayerToOrigin and cleared in Update once the player reaches (0, -2). While it is
    /// true, Update walks the player toward that point.
    /// </summary>
    public bool b_isMoving;

    public Text tt_tutorialmsg;

    /// <summary>
    /// Indexed in the same order as fl_selection: entry i is the sprite shown when a sequence step
    /// equals fl_selection[i].
    /// </summary>
    public Sprite[] fl_directions;
    public GameObject fl_flowers;
    public GameObject fl_success;
    /// <summary>
    /// Uses the same indexing as fl_directions; flauntInput spawns entry i when the matched step
    /// equals fl_selection[i].
    /// </summary>
    public GameObject[] fl_arrows;

    /// <summary>
    /// Current-stamina pips. updateStamina shows or hides the one matching the point just gained or
    /// spent, so indices 0 to 5 are used.
    /// </summary>
    public SpriteRenderer[] sp_indicator;
    public SpriteRenderer[] sp_maxVisual;

    public SpriteRenderer pk_aimer;
    public GameObject pk_indicator;
    public GameObject pk_summon;
    public GameObject pk_bar;

    private tutorial_stageManager tt_stageManager;
    private SpriteRenderer b_sprite;
    private Rigidbody2D b_rigidbody;
    private Animator b_animator;
    private Vector3 b_position;


    private bool b_dodging;
    private bool b_controlGiven;
    private bool b_animationlocked;
    private bool b_wasHit;

    private float b_vertical;
    private float b_horizontal;
    private float b_speed;
    private float b_speedOrigin;
    /// <summary>
    /// Full charge. At the 30-per-second fill rate used in Update, it is reached after about 3.3
    /// seconds of holding.
    /// </summary>
    private float pk_max = 100f;

    private SpriteRenderer fl_image;
    private SpriteRenderer fl_imageNext;
    /// <summary>
    /// Remaining flaunt steps, front first. Each correct input shifts the array left and writes
    /// DONE into the last slot, so six correct inputs leave DONE at index 0.
    /// </summary>
    private string[] fl_sequence;
    private string[] fl_selection;
    private bool fl_engaged;
    private bool fl_awaitinput;
    /// <summary>
    /// Pause after a correct flaunt input. FixedUpdate sets fl_awaitinput again once it runs out,
    /// which stops one held direction from counting as several inputs.
    /// </summary>
    private float fl_wait;

    private Vector4[] pk_colours;
    private bool pk_charging;
    private bool pk_allow;
    /// <summary>
    /// Full width of the cooldown bar, read once in Start. FixedUpdate sets the bar's width as a
    /// fraction of it.
    /// </summary>
    private float pk_scale;
    private float pk_timer;
	private float pk_meter;
    /// <summary>
    /// Meter thresholds between the uncharged, normal, perfect and overcharge bands; Start fills
    /// them with 40, 75 and 90.
    /// </summary>
    private int[] pk_grades;

    public bool sp_challengeClear;
    private int sp_reStamina;
    private int sp_mxStamina;
    /// <summary>
    /// Queue of stamina refill timers in seconds, one slot per point. A positive slot is a running
    /// timer. setStaminaTimer fills the first slot that is not positive, and Update refills a point
    /// when slot 0 runs out and then shifts the queue forward.
    /// </summary>
    public float[] sp_regen;

    /// <summary>
    /// Seconds of invincibility left. FixedUpdate counts it down and, on reaching zero, ends the
    /// dodge or stun that set it.
    /// </summary>
    private float iv_timer;
    private bool iv_true;
    
    public int tt_stage;

    private float sf_vol = 0.5f;
    public AudioClip sf_flaunt1;
    public AudioClip sf_flauntDone;
    public AudioClip sf_dodgeRoll;
    public AudioClip sf_flourish;
    private AudioSource sf_source;



    void Start() 
    {
        // Requires an object named _MainGame carrying a tutorial_stageManager; the stage number,
        // dummy position and audio source all come from it.
        tt_stageManager = GameObject.Find("_MainGame").GetComponent<tutorial_stageManager>();

        b_speedOrigin = 2f;
        b_speed = b_speedOrigin;
        b_sprite = GetComponent<SpriteRenderer>();
        b_rigidbody = GetComponent<Rigidbody2D>();
        b_animator = GetComponent<Animator>();
        sf_source = tt_stageManager.GetComponent<AudioSource>();
        // Layer 8 is the layer FixedUpdate restores when invincibility ends; dodgeRoll switches to
        // layer 9 for the roll.
        gameObject.layer = 8;

        fl_selection = new string[] { "UP", "DOWN", "LEFT", "RIGHT" };
        fl_sequence = new string[6];
        
        // Needs child objects named flaunt and flauntNext, which show the current and the next
        // step of the flaunt sequence.
        fl_image = transform.FindChild("flaunt").GetComponent<SpriteRenderer>();
        fl_imageNext = transform.FindChild("flauntNext").GetComponent<SpriteRenderer>();
        
        fl_image.enabled = false;
        fl_imageNext.enabled = false;
        
        //flaunt sequence
        for (var i = 0; i < fl_sequence.Length; i++)
        {
            // Random.Range with int bounds excludes the upper bound, so each step is one of the
            // four entries.
            fl_sequence[i] = fl_selection[Random.Range(0, fl_selection.Length)];
        }
        
        //flaunt stamina
        sp_mxStamina = 6;
        sp_reStamina = sp_mxStamina;
        // One refill slot per stamina point, sized from the max of 6 before allowStaminaUse lowers
        // it.
        sp_regen = new float[sp_mxStamina];
        
        //poke
        pk_scale = pk_bar.transform.localScale.x;
        pk_grades = new int[]{ 40, 75, 90 }; 
        pk_meter = 0;
        pk_aimer.enabled = false;
        
        pk_colours = new Vector4[4];
        pk_colours[0] = new Vector4(1f, 1f, 1f, 0f); //white no charge
        pk_colours[1] = new Vector4(0.3f, 1f, 0.6f, 0f); //green for normal
        pk_colours[2] = new Vector4(1f, 0.8f, 0f, 0f); //yellow for perfect
        pk_colours[3] = new Vector4(1f, 0f, 0f, 0f); //red for overcharge
        
        //visual stamina
        allowStaminaUse(false);
        
        iv_true = false;
        
        b_controlGiven = true;
        b_isMoving = false;
        b_animationlocked = false;
        sp_challengeClear = false;
    }



    /** ***************************************** 
     * Update
     ** ***************************************** */

    void Update() 
    {
        //enable player control
        if (!tt_stageManager.tt_tutorialActive)
        {
            // While tt_tutorialActive is set, input is ignored and, unless the player is walking
            // back, the animation is reset every frame.
            b_controlGiven = true;
        }
        else
        {
            if (!b_isMoving)
            {
                ClearAnimation();
            }
            b_controlGiven = false;
        }

        // Mirrors the manager's stage count each frame; every stage check below and in the other
        // methods reads this copy.
        tt_stage = tt_stageManager.tt_stgCount;
        
        //inputs
        b_vertical = Input.GetAxisRaw("Vertical");
        b_horizontal = Input.GetAxisRaw("Horizontal");
        
        //get position
        b_position = transform.position;
        
        //finger back to challenge point
        if (b_isMoving)
        {
            // Exact comparison works because Vector3.MoveTowards returns the target itself once it
            // is within one step.
            if (b_position.x == 0 && b_position.y == -2)
            {
                b_isMoving = false;
                b_animationlocked = false;
                b_animator.SetInteger("Actions", 0);
                // At stages 2 and 4, arrival starts the next barrel, but only while challenges
                // remain and the manager is waiting for a clear.
                if (tt_stage == 2 || tt_stage == 4)
                {
                    if (tt_stageManager.tt_checkCount < tt_stageManager.tt_numOfChallenges && tt_stageManager.tt_awaitClear)
                    {
                        tt_stageManager.spawnBarrel();
                    }
                }
            }
            else
            {
                Vector3 challengePos = new Vector3(0, -2, 0);
                // At b_speed of 2 units per second, a player 4 units away takes about 2 seconds to
                // arrive.
                transform.position = Vector3.MoveTowards(transform.position, challengePos, b_speed * Time.deltaTime);
            }
        }
        
        //flaunt stamina
        for (var i = 0; i < sp_regen.Length; i++)
        {
            // Every slot counts down, including empty ones, which just go further negative; only
            // the sign is tested elsewhere.
            sp_regen[i] -= Time.deltaTime;
        }
        
        // A point refills only from stage 3 on, once the front timer has run out, stamina is below
        // max, and sp_challengeClear is set.
        if (tt_stage >= 3 && sp_regen[0] <= 0 && sp_reStamina < sp_mxStamina && sp_challengeClear)
        {
            sp_reStamina ++;
            updateStamina(false);
            // Shift the queue forward. Each slot takes the next slot's time while that one is
            // still running; at the first slot that is not running, it and the slot before become
            // -1. Example: [0, 3, 5, -1, -1, -1] becomes [3, 5, -1, -1, -1, -1].
            for (var i = 0; i < sp_regen.Length; i++)
            {
                var n = i + 1;
                if (n < sp_regen.Length)
                {
                    if (sp_regen[n] > 0)
                    {
                        sp_regen[i] = sp_regen[n];
                    }
                    else
                    {
                        sp_regen[n] = -1;
                        sp_regen[i] = -1;
                    }
                }
            }
        }
        
        //initial dodge input
        if (sp_reStamina == sp_mxStamina && tt_stage == 3)
        {
            // Stage 3 advances as soon as stamina is back at its max.
            tt_stageManager.ProgressForward();
        }
        
        //if control given
        if(b_controlGiven)
        {
            //move player
            b_position.y += b_vertical * b_speed * Time.deltaTime;
            // Position is integrated by hand from the raw axes: full vertical input at b_speed 2
            // for 0.5 seconds moves one unit up.
            b_position.x += b_horizontal * b_speed * Time.deltaTime;
   
            //draw player
            if (!b_animationlocked)
            {
                // Clearing velocity on each unlocked frame stops leftover physics motion, such as
                // the force from a dodge, from adding to the hand-set position.
                b_rigidbody.velocity = new Vector3(0, 0, 0);
                // At stages 2 and 4 and while flaunting, the computed position is dropped and the
                // player stays where they are.
                if (tt_stage != 2 && tt_stage != 4 && !fl_engaged)
                {
                    transform.position = b_position;
                }


                //dodge inputs
                if(Input.GetButtonDown("ButtonA") && tt_stage >= 1 && !fl_engaged && !pk_charging)
                {
                    // Stage 1 dodges are free; from stage 2 on, a dodge needs at least one stamina
                    // point.
                    if (tt_stage < 2)
                    {
                        dodgeRoll();
                    }
                    else if (sp_reStamina > 0)
                    {
                        dodgeRoll();
                    }
                }
            
                //flaunt inputs
                if(Input.GetButtonDown("ButtonB") && !pk_charging && !fl_engaged)
                {
                    flauntStart();
                }
                // Releasing B always ends the flaunt, so B must be held for the whole sequence.
                if(Input.GetButtonUp("ButtonB"))
                {
                    flauntExit();
                }
                
                //flourish/poke
                if(Input.GetButton("ButtonX") && !b_dodging && !fl_engaged && !iv_true &&
                    pk_allow && tt_stage >= 6)
                {
                    // The aim direction runs from the player to the dummy position held by the
                    // stage manager.
                    var direction = new Vector2(tt_stageManager.tt_dummypos.x - transform.position.x,
                        tt_stageManager.tt_dummypos.y - transform.position.y);
                    
                    // Charging slows the player to one unit below base speed; flourishExit
                    // restores it.
                    b_speed = b_speedOrigin - 1;
                    if (!pk_charging)
                    {
                        // The first held frame only marks charging, so the meter starts filling on
                        // the next frame.
                        pk_charging = true;
                    }
                    else
                    {
                        pk_aimer.enabled = true;
                        if (pk_meter < pk_max)
                        {
                            // Fills at 30 per second: 40 is reached after about 1.3 s, 75 after
                            // 2.5 s and 90 after 3 s.
                            pk_meter += 30 * Time.deltaTime;
                            
                            Vector4 aimerCol = pk_aimer.color;
                            // Pick the aimer colour band from the meter. Comparisons are strict,
                            // so a meter exactly on a grade keeps the previous colour.
                            if (pk_meter < pk_grades[0])
                            {
                                aimerCol = pk_colours[0];
                            }

                            if (pk_meter > pk_grades[0] && pk_meter < pk_grades[1])
                            {
                                aimerCol = pk_colours[1];
                            }

                            if (pk_meter > pk_grades[1] && pk_meter < pk_grades[2])
                            {
                                aimerCol = pk_colours[2];
                            }

                            if (pk_meter > pk_grades[2])
                            {
                                aimerCol = pk_colours[3];
                            }
                            
                            // Reached only if one frame's increment carries the meter from below
                            // 100 to 105 or more; it then fires an overcharge at once.
                            if (pk_meter >= pk_max + 5)
                            {
                                aimerCol = pk_colours[3];
                                
                                flourishBegin("OVERCHARGE", direction);
                                pk_meter = 0;
                                pk_aimer.enabled = false;
                            }

                            // Alpha follows the charge: a meter of 50 gives alpha 0.5, overriding
                            // the zero alpha stored in pk_colours.
                            aimerCol.w = pk_meter/pk_max * 1f;
                            pk_aimer.color = aimerCol;
                            
                            
                            //visualise
                            var angle = Mathf.Atan2(direction.y, direction.x) * 180 / Mathf.PI - 90f;
                            pk_indicator.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                        }
                        else
                        {
                            // Holding at full charge fires an overcharge automatically.
                            // flourishBegin then clears charging and clears pk_allow, so the held
                            // button cannot fire again until the cooldown ends.
                            flourishBegin("OVERCHARGE", direction);
                        }
                    }
                }

                // Release grades the charge: 40 to 75 is NORMAL, 75 to 90 is PERFECT, above 90 is
                // OVERCHARGE, and below 40 just cancels without a cooldown. This runs on any
                // release, even when no charge was started, where a meter of 0 takes the cancel
                // path.
                if (Input.GetButtonUp("ButtonX"))
                {
                    var direction = new Vector2(tt_stageManager.tt_dummypos.x - transform.position.x,
                        tt_stageManager.tt_dummypos.y - transform.position.y);
                    
                    if (pk_meter > pk_grades[0] && pk_meter < pk_grades[1])
                    {
                        flourishBegin("NORMAL", direction);
                    }

                    if (pk_meter > pk_grades[1] && pk_meter < pk_grades[2])
                    {
                        flourishBegin("PERFECT", direction);
                    }

                    if (pk_meter > pk_grades[2] && pk_meter < pk_max + 5)
                    {
                        flourishBegin("OVERCHARGE", direction);
                    }

                    if (pk_meter < pk_grades[0])
                    {
                        flourishExit();
                    }
                    
                    
                }
                
                
                //flaunt input
                if(fl_engaged && fl_awaitinput && tt_stage != 6)
                {
                    if(b_vertical > 0)
                    {
                        flauntInput("UP");
                    }
                    else if(b_vertical < 0)
                    {
                        flauntInput("DOWN");
                    }
                    else if(b_horizontal < 0) 
                    {
                        flauntInput("LEFT");
                    }
                    else if(b_horizontal > 0)
                    {
                        flauntInput("RIGHT");
                    }
                }
                
                //anim
                if (!b_animationlocked && !fl_engaged && !b_dodging)
                {
                    if (tt_stage != 2 && tt_stage != 4)
                    {
                        // flipX true faces right, the same convention dodgeRoll and
                        // movePlayerToOrigin use.
                        if (b_horizontal <= 0) //left side
                        {
                            b_sprite.flipX = false;
                        }
                        else //right side
                        {
                            b_sprite.flipX = true;
                        }
                        
                        // The action value is picked from the signs of both axes; plain horizontal
                        // movement and a downward diagonal share the value 4.
                        if (b_vertical == 0)
                        {
                            if (b_horizontal == 0)
                            {
                                b_animator.SetInteger("Actions", 0);
                            }
                            else
                            {
                                b_animator.SetInteger("Actions", 4);
                            }
                        }
                        else if (b_vertical > 0)
                        {
                            if (b_horizontal == 0)
                            {
                                b_animator.SetInteger("Actions", 2);
                            }
                            else
                            {
                                b_animator.SetInteger("Actions", 3);
                            }
                        }
                        else if (b_vertical < 0)
                        {
                            if (b_horizontal == 0)
                            {
                                b_animator.SetInteger("Actions", 5);
                            }
                            else
                            {
                                b_animator.SetInteger("Actions", 4);
                            }
                        }
                    }
                }
            }
        }
    }



    /** ****************************************** 
     * FixedUpdate
     ** ****************************************** */

    void FixedUpdate()
    {
        //invincibility frames
        if (iv_timer > 0)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so these timers run on
            // physics time.
            iv_timer -= Time.deltaTime;
            iv_true = true;
        }
        else if (iv_true)
        {
            // Ending invincibility restores layer 8, unlocks animation, cancels any remaining roll
            // velocity and resets the animation. At stages 2 and 4 it also sends the player back
            // to origin and replaces the barrel after a hit.
            iv_true = false;
            iv_timer = 0;
            gameObject.layer = 8;
            b_animationlocked = false;
            b_dodging = false;
            b_rigidbody.velocity = new Vector2(0,0);
            ClearAnimation();
            if (tt_stage == 2 || tt_stage == 4)
            {
                if (tt_stageManager.tt_awaitClear)
                {
                    movePlayerToOrigin();
                }

                // b_wasHit is set only by stunPlayer, so a dodge that ends without a hit spawns no
                // barrel here.
                if (b_wasHit)
                {
                    b_wasHit = false;
                    tt_stageManager.spawnBarrel();
                }
            }
        }
        
        //flaunt wait till input
        if (fl_wait > 0)
        {
            fl_wait -= Time.deltaTime;
        }
        else
        {
            // Once the pause runs out, input is accepted again and the flaunt animation flags are
            // cleared on every fixed step.
            fl_awaitinput = true;
            b_animator.SetBool("FlauntGet", false);
            b_animator.SetBool("FlauntEnd", false);
        }
        
        //poke timer
        if (pk_timer > 0)
        {
            pk_timer -= Time.deltaTime;
            
            var challengeCool = 3f;
            var scaleBar = pk_bar.transform.localScale;
            
            // Bar width grows back with the cooldown: with 1.5 s of the 3 s left, the bar is at
            // half of pk_scale. The 3 here must match the pk_timer value set in flourishBegin.
            scaleBar.x = (challengeCool - pk_timer)/challengeCool * pk_scale;
            pk_bar.transform.localScale = scaleBar;
        }
        else
        {
            pk_timer = 0;
            // Cooldown over; pokes are allowed again.
            pk_allow = true;
        }
    }


    /** ***********************************************
     * Misc
     ** ********************************************** */

    void OnTriggerEnter2D(Collider2D boxxy) //change sprite behind log
    {
        if (boxxy.name == "Adjustments")
        {
            // Inside the Adjustments trigger, the sprite drops to sorting order 0; OnTriggerExit2D
            // restores 2.
            if (b_sprite.sortingOrder != 0)
            {
                b_sprite.sortingOrder = 0;
            }
        }
    }

    void OnTriggerExit2D(Collider2D boxxy)
    {
        if (boxxy.name == "Adjustments")
        {
            if (b_sprite.sortingOrder != 2)
            {
                b_sprite.sortingOrder = 2;
            }
        }
    }
    
    
    /** ***************************************** 
     * Player Events
     ** ***************************************** */
    
    //stun player when hit
    public void stunPlayer()
    {
        // At stage 2, a hit delays each running refill timer by 3 seconds, and empty slots stay
        // empty.
        if (tt_stage == 2)
        {
            for (var r = 0; r < sp_regen.Length; r ++)
            {
                if (sp_regen[r] > 0)
                {
                    sp_regen[r] += 3;
                }
            }
        }
        
        // A hit cancels any flaunt, then locks animation for one second of invincibility.
        // FixedUpdate ends it and, at stages 2 and 4, uses b_wasHit to spawn the next barrel.
        flauntExit();
        b_animator.SetInteger("Actions", 10);
        iv_true = true;
        iv_timer = 1f;
        b_animationlocked = true;
        b_wasHit = true;
    }
    
    //flaunt
    public void flauntStart()
    {
        // Each flaunt starts a fresh random six-step sequence, so a cancelled flaunt never
        // resumes.
        b_animator.SetInteger("Actions", 1);
        fl_engaged = true;
        fl_image.enabled = true;
        fl_imageNext.enabled = true;
        fl_sequence = new string[6];
        
        //flaunt sequence
        for (var i = 0; i < fl_sequence.Length; i++)
        {
            fl_sequence[i] = fl_selection[Random.Range(0, fl_selection.Length)];
        }
        
        //sequence display
        if(fl_sequence[0] == fl_selection[0])
        {
            fl_image.sprite = fl_directions[0];
        }
        if(fl_sequence[0] == fl_selection[1])
        {
            fl_image.sprite = fl_directions[1];
        }
        if(fl_sequence[0] == fl_selection[2])
        {
            fl_image.sprite = fl_directions[2];
        }
        if(fl_sequence[0] == fl_selection[3])
        {
            fl_image.sprite = fl_directions[3];
        }
        
        //next display
        if(fl_sequence[1] == fl_selection[0])
        {
            fl_imageNext.sprite = fl_directions[0];
        }
        if(fl_sequence[1] == fl_selection[1])
        {
            fl_imageNext.sprite = fl_directions[1];
        }
        if(fl_sequence[1] == fl_selection[2])
        {
            fl_imageNext.sprite = fl_directions[2];
        }
        if(fl_sequence[1] == fl_selection[3])
        {
            fl_imageNext.sprite = fl_directions[3];
        }
    }


    /// <summary>
    /// Called from Update only while fl_awaitinput is true. A wrong direction is ignored and the
    /// game keeps waiting, with no penalty.
    /// </summary>
    void flauntInput(string inputDir)
    {
        if(fl_sequence[0] == inputDir)
        {
            int i;
            // Spawn the arrow for the matched direction at the current-step image; fl_directions,
            // fl_selection and fl_arrows must line up index for index.
            for (i = 0; i < fl_directions.Length; i++)
            {
                if(fl_sequence[0] == fl_selection[i])
                {
                    Instantiate(fl_arrows[i], fl_image.transform.position, Quaternion.identity);
                }
            }

            // Shift the remaining steps left by one. The first two passes both copy index 1 to 0,
            // and later passes move index p to p - 1, ending with [s1, s2, s3, s4, s5, s5] before
            // the last slot is overwritten with DONE. A flower is spawned on each of the six
            // passes.
            var l = 1;
            var s = 0;
            for (var p = 0; p < fl_sequence.Length; p++)
            {
                if (l <= fl_sequence.Length)
                {
                    fl_sequence[s] = fl_sequence[l];
                    s = p;
                    l = s + 1;
                    Instantiate(fl_flowers, transform.position, Quaternion.identity);
                    Debug.Log(fl_sequence[s]);
                }
            }
            fl_sequence[fl_sequence.Length - 1] = "DONE";

            // Three tenths of a second, counted in FixedUpdate, must pass before the next
            // direction is read.
            fl_wait = 0.3f;
            fl_awaitinput = false;
            
            if (fl_sequence[0] != "DONE")
            {
                b_animator.SetBool("FlauntGet", true);
                if(fl_sequence[0] == fl_selection[0])
                {
                    fl_image.sprite = fl_directions[0];
                }
                if(fl_sequence[0] == fl_selection[1])
                {
                    fl_image.sprite = fl_directions[1];
                }
                if(fl_sequence[0] == fl_selection[2])
                {
                    fl_image.sprite = fl_directions[2];
                }
                if(fl_sequence[0] == fl_selection[3])
                {
                    fl_image.sprite = fl_directions[3];
                }
            
                if(fl_sequence[1] == fl_selection[0])
                {
                    fl_imageNext.sprite = fl_directions[0];
                }
                if(fl_sequence[1] == fl_selection[1])
                {
                    fl_imageNext.sprite = fl_directions[1];
                }
                if(fl_sequence[1] == fl_selection[2])
                {
                    fl_imageNext.sprite = fl_directions[2];
                }
                if(fl_sequence[1] == fl_selection[3])
                {
                    fl_imageNext.sprite = fl_directions[3];
                }
                // With only one step left, the next-step image is hidden.
                if(fl_sequence[1] == "DONE")
                {
                    fl_imageNext.enabled = false;
                }
            }
            else
            {
                // The sixth correct input: the flaunt succeeds and ends.
                Instantiate(fl_success, transform.position, Quaternion.identity);
                b_animator.SetBool("FlauntEnd", true);
                fl_sequence = new string[6];
                fl_image.enabled = false;
                fl_engaged = false;
                b_animationlocked = false;
                
                // A completed flaunt restores one max stamina point, up to 6, shows its pip and
                // queues a refill timer for it; current stamina is not raised directly.
                if (sp_mxStamina < 6)
                {
                    sp_mxStamina ++;
                    updateMaxStam(false);
                    setStaminaTimer();
                }
                // At stage 5, a completed flaunt advances the tutorial.
                if (tt_stage == 5)
                {
                    tt_stageManager.ProgressForward();
                }
            }
        }
    }


    /// <summary>
    /// Resets flaunt state without any reward. It is called on every B release and on a hit, and
    /// only clears fields and resets the animation.
    /// </summary>
    void flauntExit()
    {
        fl_sequence = new string[6];
        fl_image.enabled = false;
        fl_imageNext.enabled = false;
        fl_engaged = false;
        b_animationlocked = false;
        b_animator.SetInteger("Actions", 0);
    }



    /** ***************************************
     * Dodge Roll Events
     *** *************************************** */
    
    //dodge roll
    void dodgeRoll()
    {
        // The roll direction comes from the raw axes held at the press.
        var dir = new Vector2(b_horizontal, b_vertical);
        
        // With no input, a random integer from -5 to 4 is drawn for each axis. If both draws are
        // 0, Normalize leaves the vector at zero and no force is applied.
        if (dir == Vector2.zero)
        {
            dir.x = Random.Range (-5, 5);
            dir.y = Random.Range (-5, 5);
        }
        
        if (tt_stage == 1)
        {
            tt_stageManager.ProgressForward();
        }

        if (tt_stage >= 2)
        {
            // Each roll spends a point, down to 0, hides its indicator and queues a refill timer.
            if (sp_reStamina > 0)
            {
                sp_reStamina --;
            }
            updateStamina(true);
            setStaminaTimer();
        }

        // Normalizing keeps the push at 300 whatever the input: a diagonal of (1, 1) becomes about
        // (0.71, 0.71).
        dir.Normalize();
        b_rigidbody.AddForce(dir * 300);
        b_animationlocked = true;
        // The roll runs on layer 9 with 0.4 seconds of invincibility. When that ends, FixedUpdate
        // puts the layer back to 8 and clears the lock and the velocity.
        gameObject.layer = 9;
        iv_true = true;
        iv_timer = 0.4f;
        sf_source.PlayOneShot(sf_dodgeRoll, sf_vol);
        b_dodging = true;

        b_animator.SetInteger("Actions", 0);
        if (dir.x > 0)
        {
            b_sprite.flipX = true;
        }
        else
        {
            b_sprite.flipX = false;
        }
            
        // Up with no x, up with x, level-or-down with x, and level-or-down with no x each get
        // their own action value.
        if (dir.y > 0 && dir.x == 0)
        {
            b_animator.SetInteger("Actions", 6);
        }
        if (dir.y > 0 && dir.x != 0)
        {
            b_animator.SetInteger("Actions", 7);
        }
        if (dir.y <= 0 && dir.x != 0)
        {
            b_animator.SetInteger("Actions", 8);
        }
        if (dir.y <= 0 && dir.x == 0)
        {
            b_animator.SetInteger("Actions", 9);
        }
    }
    
    
    /** *************************************
     * Poke Events
     ** ************************************* */
    
    void flourishBegin(string grade, Vector2 poke_direction)
    {
        // Normalizing makes the launch force 200 whatever the distance to the dummy.
        poke_direction.Normalize();
        
        GameObject ins_flourish = Instantiate(pk_summon, transform.position, Quaternion.identity);
        // The spawned prefab needs spfx_flourish and Rigidbody2D components; it receives the grade
        // string and the unit direction.
        ins_flourish.GetComponent<spfx_flourish>().Init(grade, poke_direction);
        ins_flourish.GetComponent<Rigidbody2D>().AddForce(poke_direction * 200);
        
        // Starts the 3-second cooldown. The bar is emptied here and refilled by FixedUpdate, which
        // sets pk_allow again when pk_timer runs out.
        pk_allow = false;
        Vector3 scalar = pk_bar.transform.localScale;
        scalar.x = 0;
        pk_bar.transform.localScale = scalar;
        pk_timer = 3f;
        flourishExit();
        sf_source.PlayOneShot(sf_flourish, sf_vol);
    }
    
    
    /// <summary>
    /// Restores base speed, empties the meter, ends charging and hides the SpriteRenderer on
    /// pk_indicator.
    /// </summary>
    void flourishExit()
    {
        b_speed = b_speedOrigin;
        pk_meter = 0;
        pk_charging = false;
        pk_indicator.GetComponent<SpriteRenderer>().enabled = false;
    }
    
    
    /** *****************************
     * Player Events
     ** ***************************** */
     
    void ClearAnimation()
    {
        b_animator.SetInteger("Actions", 0);
    }


    /// <summary>
    /// Queues one refill by writing into the first slot that is not running: 8 seconds at stage 2
    /// and below, 6 from stage 3. If all six slots are running, nothing is queued.
    /// </summary>
    public void setStaminaTimer()
    {
        for (var i = 0; i < sp_regen.Length; i++)
        {
            if (sp_regen[i] <= 0)
            {
                if (tt_stage <= 2)
                {
                    sp_regen[i] = 8;
                }
                else
                {
                    sp_regen[i] = 6;
                }
                break;
            }
        }
    }
    
    
    /// <summary>
    /// Must be called after sp_reStamina changes. On a loss, the new count is the index of the pip
    /// to hide (going from 3 to 2 hides index 2); on a gain, the pip at count - 1 is shown (going
    /// from 2 to 3 shows index 2).
    /// </summary>
    void updateStamina(bool sp_loseStam) //visual for stamina
    {
        var i = sp_reStamina;
        if(sp_loseStam)
        {
            sp_indicator[i].enabled = false;
        }
        else
        {
            i--;
            sp_indicator[i].enabled = true;
        }
        
    }


    /// <summary>
    /// Same indexing as updateStamina, applied to sp_mxStamina and the max-stamina pips.
    /// </summary>
    void updateMaxStam(bool sp_loseStam) //visual for stamina
    {
        var i = sp_mxStamina;
        if(sp_loseStam)
        {
            sp_maxVisual[i].enabled = false;
        }
        else
        {
            i--;
            sp_maxVisual[i].enabled = true;
        }
    }
    
    
    /// <summary>
    /// false strips both counts down to 0 one point at a time, so every pip is hidden. true raises
    /// both to 3 in steps, showing pips 0 to 2, and stops as soon as either count is 3 or more.
    /// </summary>
    public void allowStaminaUse(bool staminaEnabled)
    {
        if (!staminaEnabled)
        {
            for (var i = 1; i<=6; i++)
            {
                if (sp_reStamina <= 0 || sp_mxStamina <= 0)
                {
                    break;
                }
                sp_reStamina --;
                sp_mxStamina --;
                updateStamina(true);
                updateMaxStam(true);
            }
        }
        else
        {
            for (var i = 1; i < 4; i++)
            {
                if (sp_reStamina >= 3 || sp_mxStamina >= 3)
                {
                    break;
                }
                sp_reStamina = i;
                sp_mxStamina = i;
                updateStamina(false);
                updateMaxStam(false);
            }
        }
    }
    
    /// <summary>
    /// Sets b_isMoving so Update walks the player to (0, -2), locks animation until arrival, and
    /// picks a facing animation from the current position.
    /// </summary>
    public void movePlayerToOrigin()
    {
        b_isMoving = true;
        b_animationlocked = true;
        b_animator.SetInteger("Actions", 0);
        
        // A player left of or on the centre line is flipped to face right, toward x = 0.
        if (transform.position.x <= 0)
        {
            b_sprite.flipX = true;
        }
        else
        {
            b_sprite.flipX = false;
        }
        
        // The animation chosen faces back toward (0, -2). Inside the central band the player walks
        // straight up or down; outside it the diagonal depends on which side of y = -2 the player
        // is on.
        if (transform.position.x < 2 && transform.position.x > -2)
        {
            if (transform.position.y > -2)
            {
                b_animator.SetInteger("Actions", 5);
            }
            else
            {
                b_animator.SetInteger("Actions", 2);
            }
        }
        else if (transform.position.y > -2)
        {
            b_animator.SetInteger("Actions", 4);
        }
        else
        {
            b_animator.SetInteger("Actions", 3);
        }
    }
}
