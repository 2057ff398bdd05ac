using UnityEngine;
using UnityEngine.UI;

public class main_PlayerController : MonoBehaviour {

    //Start:
    //Invulnerability
    public bool b_wasAttacked;       
    public bool iv_true;                //True or false value to determine invulnerability. True means player is invulnerable.
    private float iv_timer;             //Timer for invulnerability.

    //Cape Modifiers
    public CapesModifier b_capeType;    //Script that holds cape modifiers to powerups and abilities

    //FX
    public GameObject fx_flaunt;        //Indicator for flaunt
    public GameObject fx_flauntNxt;     //Indicator for flaunt next key
    public GameObject fx_amHit;         //Animation for when player is hit
    public GameObject fx_rose;          //Animation for when player gets rose
    public GameObject fx_1UP;           //Animation for when player gets "1UP"
    public GameObject fx_fSuccess;      //Animation for when flaunt fin success
    public GameObject[] fx_fGet;        //Animation for when flaunt get success
    public Sprite[] fl_directions;    //Sprite for each flaunt direction

    //Particles and such
    public GameObject pk_glower;        //Glower
    public GameObject pk_bar;           //Flourish Bar
    public GameObject pk_summon;        //Poke
    public GameObject pk_indicator;     //Indicator
    public int[] pk_grades;             //Needed meter for flourish grades

    private GameObject b_bull;            //Assigned in start. Assigned GameObject of Bull
    //Start Movements
    private bool b_ignoreInput;           //Bool that for Input Lock - all player input
    private bool b_animationlocked;       //Bool that locks animation change
    private bool b_dodging;               //Bool that determines if dodging or not
    private float b_horizontal;           //Horizontal input
    private float b_vertical;             //Vertical input
    private float b_deltaTime;            //General Delta Time
    private float b_quicktime;            //Usually used to set for ignoring input for short duration.
    private float b_speed;                //Player's current speed
    private float b_speedOrigin;          //Player's original speed.
    private float b_dodge;                //Player's roll force
    private int b_elapsed;                //Used for game controller in order to find out how many seconds elapsed since time began.
    private Vector2 b_direction;          //Vector direction (used for roll)
    private Animator b_animator;          //Animator component
    private Rigidbody2D b_rigidbody;      //Rigidbody component
    private SpriteRenderer b_sprite;      //SpriteReanderer Component
    /* Movement Member End */
    //Start of Player SpecialFX

    //FLAUNT:
    private GameObject fl_aiming;           //Particles for flaunt aimer
    private SpriteRenderer fl_image;        //IndicatorUI sprite renderer of flaunt.
    private SpriteRenderer fl_imageNxt;     //indicatorUI sprite renderer of key next.
    private FlauntInput fl_check;           //Flaunt input script.
    private bool fl_flaunting;              //Bool that determines if flaunting or not
    private int fl_count;

    /*FLAUNT*/
    private int fl_sequenceBase;        //# of base input.
    private float fl_wait;              //Wait time in flaunting sequence
    private string[] fl_sequence;       //Strings put into sequence.

    //For: Main Game:
    /*Member: Game Controller*/
    private main_GameController b_gameCont;       //Main game controller link
    private main_BullBehaviour b_bullBehav;       //Bull Controller Link

    /*Member: Stamina*/
    private int sp_reStamina;           //Real Stamina;
    private int sp_mxStamina;           //Maximum stamina available (with cape modifiers)
    private int sp_cpStamina;           //How many stamina available in the Cape
    private float sp_timer;             //Stamina Timer. (Cooldown)
    private float sp_cooldown;          //Cooldown for one "stamina"
    private float[] sp_regen;           //Stamina regen timer - this is a float array.

    /*FLOURISH*/
    private SpriteRenderer pk_aimer;    //Image aimer for flourish
    private SpriteRenderer pk_glow;     //Glower sprite renderer
    private float pk_scale;             //Scale of Bar Image X
    private float pk_max;               //Max Meter Flourish
    private float pk_meter;             //Meter of "bar"
    private float pk_timer;             //Cooldown after flourish use
    private float pk_timeCap;           //Cap of time needed
    private bool pk_allow;              //Allows to use: true by default.
    private bool pk_charging;           //If player is charging...
    private bool pk_glowing;            //determine if glow is active
    private Vector4[] pk_colours;       //Meter Colours

    /*Member: CAPE FX*/
    private SpriteRenderer cp_renderer; //Cape's only renderer
    private Animator cp_animator;       //Cape Animator

    /*SOUND */
    public AudioClip sf_flaunt1;      //Flaunt Sound 1

    private AudioSource sf_source;    //Main Audio Source Controller
    private float sf_vol = 0.5f;         //Volume of sound effect


    /* MAIN FUNCTIONS* * * * * * * * * * * * *  *  */
	// Use this for initialization
	void Start () {        
        b_gameCont = GameObject.Find("_MainGame").GetComponent<main_GameController>();
        b_bull = GameObject.Find("g_Bull");
        b_capeType = new CapesModifier();
        b_capeType.Torero();
        b_bullBehav = b_bull.GetComponent<main_BullBehaviour>();
        b_animator = GetComponent<Animator>();
        b_rigidbody = GetComponent<Rigidbody2D>();
        b_sprite = GetComponent<SpriteRenderer>();

        sf_source = b_gameCont.GetComponent<AudioSource>();


        pk_glow = pk_glower.GetComponent<SpriteRenderer>();
        pk_aimer = pk_indicator.GetComponent<SpriteRenderer>();
        pk_scale = pk_bar.transform.localScale.x;
        pk_aimer.enabled = false; //Indicator is disabled by default.
        pk_allow = true; //Flourish is allowed by default.
        pk_max = 100f;

        //colours:
        pk_colours = new Vector4[] { new Vector4(1f,1f,1f,0f), new Vector4(0.3f,1f,0.6f,0f),
                                     new Vector4(1f,0.8f,0f,0f), new Vector4(1f,0f,0f,0f)};

        //*FLAUNT Members*//
        fl_image = fx_flaunt.GetComponent<SpriteRenderer>();
        fl_imageNxt = fx_flauntNxt.GetComponent<SpriteRenderer>();
        fl_image.enabled = false; 

        //*CAPE Members*//
        cp_renderer = transform.FindChild("g_Cape").GetComponent<SpriteRenderer>();
        cp_animator = transform.FindChild("g_Cape").GetComponent<Animator>();

        // The cape draws behind the player by default. The animation block below moves it in front
        // only when the player faces up.
        cp_renderer.sortingOrder = b_sprite.sortingOrder - 1;

        // Start sets up the Torero cape, and PlayerInit needs every reference found above,
        // including the cape animator, fl_imageNxt and the game controller.
        PlayerInit(b_capeType.CapeType);
    }

    void Update()
    {
        /*TIMERS*/
        //Delta Time:
            b_deltaTime += Time.deltaTime;
        //Stamina Timer:
            sp_timer += Time.deltaTime;

            if (b_deltaTime >= 1)
            {
                b_elapsed += 1;
                b_deltaTime = 0;
            }

            //Input Timer:
            if (b_ignoreInput)
            {
                b_quicktime -= Time.deltaTime;
                if (b_quicktime <= 0)
                {
                    b_ignoreInput = false;
                }
            }

            // Regen works as a queue of per-point timestamps: slot 0 is the next point to come
            // back. When the current time passes it, one point returns and every later slot moves
            // down by one. A slot of -1 or 0 counts as already due, so a cleared queue keeps
            // giving points each frame until stamina reaches the maximum.
            if (sp_regen[0] <= sp_timer && sp_reStamina < sp_mxStamina)
            {
                sp_reStamina += 1; b_gameCont.updateStamina(sp_reStamina, false);
                // The shift only runs while i + 1 < sp_cpStamina; the last live slot is then
                // emptied (-1), as the loop empties a slot whose follower is empty.
                for (int i = 0; i < sp_regen.Length; i++)
                {
                    int _next = i + 1;
                    if (_next < sp_cpStamina)
                    {
                        if (sp_regen[_next] > 0)
                        {
                            sp_regen[i] = sp_regen[_next];
                        }
                        else
                        {
                            sp_regen[_next] = -1;
                            sp_regen[i] = -1;
                        }
                    }
                }
                sp_regen[sp_cpStamina - 1] = -1;
            }

            if (sp_mxStamina <= 0)
            {
                b_gameCont.endGame(true);
            }


        /*PLAYER CONTROL*/
            b_horizontal = Input.GetAxisRaw("Horizontal");
            b_vertical = Input.GetAxisRaw("Vertical");

           if (!b_ignoreInput && !b_animationlocked)
            {

                //Movement 
                Vector3 _pos = transform.position;
                // Movement moves the transform directly and clears physics velocity every unlocked
                // frame, so knockback forces only act while input or animation is locked.
                _pos.x += b_horizontal * b_speed * Time.deltaTime;
                _pos.y += b_vertical * b_speed * Time.deltaTime;
                b_rigidbody.velocity = new Vector2(0, 0);


                if (!fl_flaunting) { transform.position = _pos; }

                //Dodge Roll: 
                if (Input.GetButtonDown("ButtonA") && sp_reStamina > 0 && !pk_charging && b_capeType.Modifiers.Dodge && !fl_flaunting)
                {
                    dodgeRoll();

                    /*Misc...*/
                    cp_renderer.enabled = false;

                    // Dodging while the bull is about to charge earns distance-based points. If
                    // the controller had given no points yet this charge, the bull is agitated.
                    if (b_bullBehav.b_readyCharge) {
                        bool _firstDodge = !b_gameCont.gp_pointsGiven;
                        b_gameCont.GetPoints(b_bullBehav.b_dist, false); //Get Points. (Arg: Distance)
                        b_gameCont.DisplayPnts(false, false);
                        if (_firstDodge)
                        {
                            b_bull.GetComponent<main_BullBehaviour>().Agitate("dodge");
                        }
                    }
                }

                //FLAUNT:
                if (Input.GetButton("ButtonB") && !iv_true && !pk_charging && b_capeType.Modifiers.Flaunt && !b_dodging)  
                {
                    cp_renderer.enabled = false;

                    if (!fl_flaunting)
                    {
                        b_animator.SetInteger("Actions", 1); //Flaunt one arm up
                        b_animator.SetBool("FlauntGet", false);
                        b_animator.SetBool("FlauntEnd", false);
                        fl_wait = 0.2f;
                        fl_check.Reset();
                        fl_flaunting = true;
                        // Only the power-up path picks a direction pair; otherwise -1 is passed,
                        // and the normal four-direction path ignores it.
                        int _choose = -1;
                        if (b_capeType.PowerUp.Flaunt)
                            _choose = Random.Range(1, 7);
                        prepareFlauntSeq(b_capeType.PowerUp.Flaunt, _choose);
                    }
                }
                // Checked every frame while flaunting, one direction a frame, so a held direction is
                // read again on the following frames. Which input is accepted depends on the
                // FlauntInput state, which Reset/Correct/Wrong change after the fl_wait timers run out.
                if (fl_flaunting && fl_check.CheckInput == "NOINPUT")
                {
                    if (b_vertical > 0) flauntSequence("UP");
                    else if (b_vertical < 0) flauntSequence("DOWN");
                    else if (b_horizontal < 0) flauntSequence("LEFT");
                    else if (b_horizontal > 0) flauntSequence("RIGHT");
                }

                if (Input.GetButtonUp("ButtonB"))
                {
                    /* [GrantObtain] */ //Apply Cape Visibility:
                    if (b_capeType.CapeType == "TORERO")
                    {
                        if (b_gameCont.cp_obtainedTORERO)
                        {
                            cp_renderer.enabled = true;
                        }
                        else
                        {
                            cp_renderer.enabled = false;
                        }
                    }
                    else
                    {
                        cp_renderer.enabled = true;
                    }
                    flauntExit();
                }

                //Flourish:
                if (Input.GetButton("ButtonX") && !b_dodging && !fl_flaunting && !iv_true && pk_allow && b_capeType.Modifiers.Flourish)
                {
                    //LockOnClosest:
                    GameObject[] _bulls = GameObject.FindGameObjectsWithTag("g_Bull");
                    float _dist = 999;
                    for (int i = 0; i < _bulls.Length; i++)
                    {
                        float _dist2 = Vector3.Distance(transform.position, _bulls[i].transform.position);
                        if (_dist2 < _dist)
                        {
                            _dist = _dist2;
                            fl_aiming = _bulls[i];
                        }
                    }

                    Vector2 _direction = new Vector2(fl_aiming.transform.position.x - transform.position.x, fl_aiming.transform.position.y - transform.position.y);

                    // Charging slows movement by 1 unit/s. flourishExit puts the speed back.
                    b_speed = b_speedOrigin - 1f;
                    // The first held frame only starts charging; the meter fills from the second
                    // frame on.
                    if (!pk_charging)
                    {
                        pk_charging = true;
                    }
                    else
                    {
                        pk_aimer.enabled = true;
                        if (pk_meter < pk_max)
                        {
                            // Fills at 25 per second, so reaching pk_max of 100 takes 4 seconds of
                            // holding.
                            pk_meter += 25f*Time.deltaTime;
                            Vector4 _clr = pk_indicator.GetComponent<SpriteRenderer>().color;

                            // Each grade boundary is strict on both sides, so a meter exactly
                            // equal to a grade value keeps the previous colour. The same gaps
                            // apply when grading on release below.
                            if (pk_meter < pk_grades[0]) { _clr = pk_colours[0]; }
                            if (pk_meter > pk_grades[0] && pk_meter < pk_grades[1]) { _clr = pk_colours[1]; }
                            if (pk_meter > pk_grades[1] && pk_meter < pk_grades[2]) { _clr = pk_colours[2]; }
                            if (pk_meter > pk_grades[2]) { _clr = pk_colours[3]; }

                            // pk_meter is under 100 inside this branch and rises by at most a
                            // frame's worth, so it cannot reach 105 here. The auto-fire at full
                            // meter happens in the else branch.
                            if (pk_meter >= 105)
                            {
                                _clr = pk_colours[3];
                                flourishBegin("OVERCHARGE", _direction);
                                pk_meter = 0;
                                pk_aimer.enabled = false;
                            }

                            // The indicator fades in as the meter fills: alpha 0.5 at a meter of
                            // 50.
                            _clr.w = (pk_meter / pk_max) * 1f;

                            pk_aimer.color = _clr;

                            float angle = Mathf.Atan2(_direction.y, _direction.x) * Mathf.Rad2Deg - 90;
                            pk_indicator.transform.rotation = Quaternion.Euler(0f, 0f, angle);
                        }
                        else
                        {
                            // Once the meter is at the maximum, the thrust fires as an overcharge
                            // on its own without the button being released.
                            flourishBegin("OVERCHARGE", _direction);
                        }
                    }
                }
                // Falls back to the main bull so the release branch below always has a target,
                // even before any charge has aimed.
                if (fl_aiming == null) { fl_aiming = b_bull; }

                if (Input.GetButtonUp("ButtonX"))
                {
                    Vector2 _direction = new Vector2(fl_aiming.transform.position.x - transform.position.x, fl_aiming.transform.position.y - transform.position.y);
                    // The release grade depends on the meter: with Torero grades 30/75/90, 50
                    // gives NORMAL, 80 gives PERFECT and 95 gives OVERCHARGE. Duelist grades
                    // 30/30/101 make PERFECT impossible and leave only NORMAL above 30.
                    if (pk_meter > pk_grades[0] && pk_meter < pk_grades[1]) { flourishBegin("NORMAL", _direction); }
                    if (pk_meter > pk_grades[1] && pk_meter < pk_grades[2]) { flourishBegin("PERFECT", _direction); }
                    if (pk_meter > pk_grades[2] && pk_meter < 105) { flourishBegin("OVERCHARGE", _direction); }
                    if (pk_meter < pk_grades[0]) { flourishExit(); }
                }

                if (Input.GetButtonDown("ButtonY"))
                {
                    print("Y");
                }

                if (Input.GetButtonDown("LeftBumper"))
                {
                    print("LB");
                }

                if (Input.GetButtonDown("RightBumper"))
                {
                    print("RB");
                }



                /*ANIMATION CHANGER*/
                if (b_horizontal > 0)
                {
                    b_sprite.flipX = true;
                    cp_renderer.flipX = true;
                }
                else
                {
                    b_sprite.flipX = false;
                    cp_renderer.flipX = false;
                }

                if (!fl_flaunting && !b_dodging && !b_wasAttacked)
                {
                    if (b_vertical == 0) //Inputs: Horizontal only / None
                    {
                        if (b_horizontal == 0)
                        {
                            b_animator.SetInteger("Actions", 0);
                            cp_animator.SetInteger("CapeActions", 0);
                        }
                        else
                        {
                            b_animator.SetInteger("Actions", 4);
                            cp_animator.SetInteger("CapeActions", 2);
                        }
                        cp_renderer.sortingOrder = b_sprite.sortingOrder - 1;

                    }
                    else if (b_vertical > 0) //Inputs: Vertical Up
                    {
                        if (b_horizontal == 0)
                        {
                            b_animator.SetInteger("Actions", 2);
                            cp_animator.SetInteger("CapeActions", 1);
                        }
                        else
                        {
                            b_animator.SetInteger("Actions", 3);
                            cp_animator.SetInteger("CapeActions", 2);
                        }
                        cp_renderer.sortingOrder = b_sprite.sortingOrder + 1;

                    }
                    else if (b_vertical < 0) //Inputs: Vertical Down
                    {
                        if (b_horizontal == 0)
                        {
                            b_animator.SetInteger("Actions", 5);
                            cp_animator.SetInteger("CapeActions", 1);
                        }
                        else
                        {
                            b_animator.SetInteger("Actions", 4);
                            cp_animator.SetInteger("CapeActions", 2);
                        }
                        cp_renderer.sortingOrder = b_sprite.sortingOrder - 1;
                    }
                }
            }

        
    }

    void FixedUpdate()
    {
        

        /*INVULNERABILITY*/

        if (iv_true == true)
        {
            // Once the timer reaches zero the else branch runs, because the value is at most 0.01
            // there, so invulnerability ends one physics step after the timer runs out. A finished
            // flaunt's has no timer and holds while flaunting.
            if (iv_timer > 0)
            {
                iv_timer -= Time.deltaTime;
            }
            else if (iv_timer <= 0.01f && !fl_flaunting)
            {
                cancelInvul();
            }

        }
        else
        {
            // While vulnerable, the dodge and attacked flags are cleared every physics step unless
            // the animation is locked. Cape visibility is also refreshed.
            iv_timer = 0;
            if (!b_animationlocked)
            {
                b_wasAttacked = false;
                b_dodging = false;
            }

            // [GrantObtain] Apply cape visibility:
            if (b_capeType.CapeType == "TORERO")
            {
                if (b_gameCont.cp_obtainedTORERO)
                {
                    cp_renderer.enabled = true;
                }
                else
                {
                    cp_renderer.enabled = false;
                }
            }
            else
            {
                cp_renderer.enabled = true;
            }


        }

        /*FLOURISH*/
        if (!pk_allow)
        {
            if (pk_timer > 0)
            {
                pk_timer -= Time.deltaTime;

                Vector3 _scale = pk_bar.transform.localScale;
                // The cooldown bar refills from 0 to its original X scale. Example: timeCap 3 with
                // 1 second left gives 2/3 of full width.
                _scale.x = ((pk_timeCap - pk_timer) / pk_timeCap) * pk_scale;
                pk_bar.transform.localScale = _scale;
            }
            else
            {
                // When the cooldown ends, the glow is switched on at full alpha with pk_glowing
                // set to true. The pulse below then raises alpha by 2 per second, which reaches 1
                // and starts fading out.
                pk_glow.color = new Vector4(1f, 1f, 1f, 1f);
                pk_glow.enabled = true;
                pk_glowing = true;
                pk_allow = true;
            }
        }
        else
        {
            Vector4 _alpha = pk_glow.color;
            float _scale = 0f;
            if (!pk_glowing) { _scale = -2f; } else { _scale = 2f; }
            _alpha.w += _scale * Time.deltaTime;
            pk_glow.color = _alpha;

            if (_alpha.w <= 0) { pk_glowing = true; }
            if (_alpha.w >= 1) { pk_glowing = false; }
        }

        /*FLAUNT - Animator*/
        if (fl_wait > 0)
        {
            fl_wait -= Time.deltaTime;
        }
        else
        {
            fl_check.Reset();
            b_animator.SetBool("FlauntGet", false);
            b_animator.SetBool("FlauntEnd", false);
        }

    }

    void OnCollisionEnter2D(Collision2D collided)
    {
        // Any collision, including with walls and borders, cancels a flaunt and any flourish
        // charge.
        flauntExit();
        flourishExit();

        // The screen border only ends invulnerability, so a roll or knockback stops at the edge
        // with no penalty.
        if (collided.collider.tag == "g_Border") //If Outside Screen border:
        {
            cancelInvul();
            return;
        }
        if (!iv_true) //If not invulnerable,...
        {
            if (collided.collider.tag == "g_Bull") //If Bull Hit:
            {
                GameObject amHit = Instantiate(fx_amHit, transform.position, Quaternion.identity);
                amHit.GetComponent<SpriteRenderer>().color = new Vector4(1f, 0f, 0f, 1f);

                amHit.transform.localScale = new Vector3(1.6f,1.6f,1f);

                if (!b_bullBehav.b_readyCharge) //When Bull did not fly charge:
                {
                    Vector2 _dir = transform.position - collided.transform.position;
                    _dir.Normalize();
                    b_rigidbody.AddForce(200 * _dir);
                }
                else //When bull did yes, fly charge:
                {
                    // The player's own position is used as the direction, so during a flying
                    // charge the knockback points toward the world origin, not away from the bull.
                    Vector2 _dir = transform.position; //When flying, ignore collision position
                    _dir.Normalize();
                    b_rigidbody.AddForce(200 * _dir * -1);
                }

                // A bull hit costs one max and one current stamina, never below 0. Max stamina
                // hitting 0 ends the game in Update, and it only comes back by completing a flaunt.
                sp_mxStamina -= 1;              //Decrease Max Stamina by 1
                if (sp_reStamina > 0) { sp_reStamina -= 1; } //Decrease Stamina by 1
                iv_true = true;                 //Enable invul
                iv_timer = 1f;                  //Set Invul Timer
                b_animationlocked = true;       //Lock Animator change
                b_animator.SetInteger("Actions", 10); //Set Animation to getting hit

                b_gameCont.updateMaxStam(sp_mxStamina, true); //Update Max Stamina
                b_gameCont.updateStamina(sp_reStamina, true); //Update Stamina

                b_gameCont.GetPoints(-1, true);
                b_gameCont.DisplayPnts(true, false);

                b_wasAttacked = true;            //Set "I was attacked" for my CAPE script...
                cp_renderer.enabled = false;     //Disable cape in this regard...
                // Layer 9 is the invulnerable collision layer and layer 8 is the normal one.
                // cancelInvul sets it back.
                gameObject.layer = 9;            //Set collision layer to invul...
                if (collided.collider.GetComponent<main_BullBehaviour>() != null)
                {
                    collided.collider.GetComponent<main_BullBehaviour>().Agitate("calm");
                }
            }                                   
            else if (collided.collider.tag == "g_Hazard") //If hazard hit:
            {
                Vector2 _dir = transform.position - collided.transform.position;
                _dir.Normalize();
                b_rigidbody.AddForce(100 * _dir);
                b_animationlocked = true;
                b_animator.SetInteger("Actions", 10);
                iv_true = true;
                iv_timer = 1f;
                // Hazards cost only current stamina, never below 0, and start regen; max stamina
                // is kept.
                if (sp_reStamina > 0) { sp_reStamina -= 1; }
                b_gameCont.updateStamina(sp_reStamina, true);
                setStaminaTimer();
            }
            
        }
        else
        {
            // Touching the bull while invulnerable during its flying charge gives a bonus instead
            // of damage.
            if (b_bullBehav.b_readyCharge && collided.collider.tag == "g_Bull") //If flying charge
            {
                // Points:
                b_gameCont.BonusPoints(30);
            }
        }

    }

    /*FUNCTIONS*/

    #region Stamina void:
    void setStaminaTimer()
    {
        // Puts one cooldown into the first slot that is already due, at now + sp_cooldown. Slots
        // still pending keep their times, so several spent points come back one after another. If
        // every slot is pending, nothing is queued. Example: Torero cooldown 5, used at t=10 and
        // t=11, gives slots 15 and 16.
        for (int i = 0; i < sp_regen.Length; i++)
        {
            if (sp_regen[i] <= sp_timer)
            {
                sp_regen[i] = sp_timer + sp_cooldown;
                break;
            }
        }
    }
    #endregion

    void cancelInvul()
    {
        gameObject.layer = 8;
        b_rigidbody.velocity = new Vector2(0, 0);
        b_vertical = 0;
        b_horizontal = 0;
        b_animator.SetInteger("Actions", 0);
        b_dodging = false;
        b_wasAttacked = false;
        iv_true = false;
        iv_timer = 0;
        b_animationlocked = false;
    }


    #region Flaunt Void
    /// <summary>
    /// Builds the direction list the player must enter while holding ButtonB. The length is
    /// fl_sequenceBase plus max stamina, so fuller health means longer sequences. The loop below
    /// adds _length + 1 entries: Torero with 6 max stamina gives 3+6=9, so 10 entries.
    /// </summary>
    void prepareFlauntSeq(bool Ceremony, int choose)
    {
        // The sequence needs at least two entries, because the current and next indicators read
        // entries 0 and 1 below.
        int _length = fl_sequenceBase + sp_mxStamina; 
        string[] _direction = null;
        if (!Ceremony)
        {
            if (_length > 9) { _length = 9; }
            _direction = new string[4] { "UP", "DOWN", "LEFT", "RIGHT" };
        }
        else
        {
            // Ceremony draws from only two directions, picked by choose in 1..6.
            if (_length > 6) { _length = 6; }

            if (choose == -1) { Debug.Log("Error: Cannot initialize Flaunt Sequence."); return; }
            if (choose == 1) { _direction = new string[2] { "UP", "DOWN" }; }
            if (choose == 2) { _direction = new string[2] { "UP", "LEFT" }; }
            if (choose == 3) { _direction = new string[2] { "UP", "RIGHT" }; }
            if (choose == 4) { _direction = new string[2] { "DOWN", "LEFT" }; }
            if (choose == 5) { _direction = new string[2] { "DOWN", "RIGHT" }; }
            if (choose == 6) { _direction = new string[2] { "LEFT", "RIGHT" }; }

        }

        int _power = Random.Range(0, 10); //Penguin Power 10%

        System.Collections.Generic.List<string> _sequ = new System.Collections.Generic.List<string>(_length);
        // Only a full four-direction sequence (length 9) can get this fixed eight-entry one.
        if (_length == 9 && _power == 5) //If Penguin Power It is. Triple Amount!
        {
            _sequ.Add("UP"); _sequ.Add("UP"); _sequ.Add("DOWN"); _sequ.Add("DOWN"); _sequ.Add("LEFT"); _sequ.Add("RIGHT");
            _sequ.Add("LEFT"); _sequ.Add("RIGHT");
        }
        else
        {
            for (int i = 0; i <= _length; i++)
            {
                int _getRnd = Random.Range(0, _direction.Length);
                _sequ.Add(_direction[_getRnd]);
            }
        }

        
        if (_sequ[0] == "UP"){fl_image.sprite = fl_directions[0]; }
        if (_sequ[0] == "DOWN") { fl_image.sprite = fl_directions[1]; }
        if (_sequ[0] == "LEFT") { fl_image.sprite = fl_directions[2]; }
        if (_sequ[0] == "RIGHT") { fl_image.sprite = fl_directions[3]; }

        if (_sequ[1] == "UP") { fl_imageNxt.sprite = fl_directions[0]; }
        if (_sequ[1] == "DOWN") { fl_imageNxt.sprite = fl_directions[1]; }
        if (_sequ[1] == "LEFT") { fl_imageNxt.sprite = fl_directions[2]; }
        if (_sequ[1] == "RIGHT") { fl_imageNxt.sprite = fl_directions[3]; }


        fl_image.enabled = true;
        fl_imageNxt.enabled = true;
        fl_sequence = _sequ.ToArray();
    }

    /// <summary>
    /// Consumes one direction. On a match the array shifts left and a "DONE" marker fills the tail.
    /// When entry 0 becomes "DONE", the sequence is complete and pays out. A wrong input only
    /// starts the short wrong-feedback wait; progress is kept.
    /// </summary>
    void flauntSequence(string inputDir)
    {
        if (inputDir == fl_sequence[0])
        {
            //FX:
                if (fl_sequence[0] == "UP") { Instantiate(fx_fGet[0], fl_image.transform.position, Quaternion.identity); }
                if (fl_sequence[0] == "DOWN") { Instantiate(fx_fGet[1], fl_image.transform.position, Quaternion.identity); }
                if (fl_sequence[0] == "LEFT") { Instantiate(fx_fGet[2], fl_image.transform.position, Quaternion.identity); }
                if (fl_sequence[0] == "RIGHT") { Instantiate(fx_fGet[3], fl_image.transform.position, Quaternion.identity); }


            //Sequence & Indicators:
                int _next = 1;
                int _current = 0;
                // Shifts the array left by one, then marks the emptied last slot "DONE".
                for (int i = 0; i < fl_sequence.Length; i++)
                {
                    if (_next <= fl_sequence.Length)
                    {
                        fl_sequence[_current] = fl_sequence[_next];
                        _current = i;
                        _next = _current + 1;

                    }
                }
                fl_sequence[fl_sequence.Length - 1] = "DONE";

                // Entry 1 is read below only while entry 0 is a real direction. The shift leaves
                // at least one "DONE" at the end, so index 1 exists whenever the length is 2 or
                // more.
                if (fl_sequence[0] != ("DONE"))
                {
                    if (fl_sequence[0] == "UP") { fl_image.sprite = fl_directions[0]; }
                    if (fl_sequence[0] == "DOWN") { fl_image.sprite = fl_directions[1]; }
                    if (fl_sequence[0] == "LEFT") { fl_image.sprite = fl_directions[2]; }
                    if (fl_sequence[0] == "RIGHT") { fl_image.sprite = fl_directions[3]; }

                    if (fl_sequence[1] != ("DONE"))
                    {
                        if (fl_sequence[1] == "UP") { fl_imageNxt.sprite = fl_directions[0]; }
                        if (fl_sequence[1] == "DOWN") { fl_imageNxt.sprite = fl_directions[1]; }
                        if (fl_sequence[1] == "LEFT") { fl_imageNxt.sprite = fl_directions[2]; }
                        if (fl_sequence[1] == "RIGHT") { fl_imageNxt.sprite = fl_directions[3]; }
                    }
                    else { fl_imageNxt.enabled = false; }

                    fl_wait = 0.3f;
                    fl_check.Correct();
                    for (int i = 0; i < fl_sequenceBase + sp_mxStamina; i++) //Add roses based on how many button inputs were correct
                    {
                         Instantiate(fx_rose, transform.position, Quaternion.identity);
                    }

                    sf_source.PlayOneShot(sf_flaunt1, sf_vol); //Sound effect. :D
                    b_animator.SetBool("FlauntGet", true);
            }
            else
            {
                // The completion bonus rises by 10 with each finished sequence this round, because
                // fl_count only resets in PlayerInit. Example: the third completion without the
                // power-up gives 100 + 2*10 = 120.
                int _poin = 0;
                if (!b_capeType.PowerUp.Flaunt)
                {
                    _poin = 100 + (fl_count * 10);
                }
                else
                {
                    _poin = 200 + (fl_count * 10);
                }
                b_gameCont.BonusPoints(_poin);
                fl_count++;
                fl_image.enabled = false;
                // A finished flaunt grants invulnerability and the invul layer until flauntExit
                // clears them when ButtonB is released.
                iv_true = true;
                gameObject.layer = 9;
                for (int i = 0; i < fl_sequenceBase + sp_mxStamina; i++) //Add roses based on how many button inputs were correct
                {
                    Instantiate(fx_rose, transform.position, Quaternion.identity);
                }

                // A completed flaunt restores one max-stamina point lost to hits, up to the cape's
                // cap. It also queues a regen timer so current stamina can refill.
                if (sp_mxStamina < sp_cpStamina) 
                {
                    sp_mxStamina += 1;
                    b_gameCont.updateMaxStam(sp_mxStamina, false);
                    Instantiate(fx_1UP, transform.position, Quaternion.identity);
                }
                fl_wait = 0.5f;
                setStaminaTimer();

                b_animator.SetBool("FlauntEnd", true);
                b_gameCont.AudienceCheer("FLAUNT");
                Instantiate(fx_fSuccess, transform.position, Quaternion.identity);
            }
        }
        else { fl_wait = 0.2f; fl_check.Wrong(); return; }

        
    }

    void flauntExit()
    {
        fl_flaunting = false;
        iv_true = false;
        gameObject.layer = 8;
        // Allocates an empty array of capped length. Entries are null until prepareFlauntSeq
        // replaces the array on the next flaunt.
        int _length = fl_sequenceBase + sp_mxStamina;
        if (_length > 9) { _length = 9; }
        fl_sequence = new string[_length];
        fl_image.enabled = false;
        b_animator.SetInteger("Actions", 0);
        b_animator.SetBool("FlauntGet", false);
        b_animator.SetBool("FlauntEnd", false);
        fl_imageNxt.enabled = false;
    }
    #endregion

    void dodgeRoll() //Dodges
    {
        iv_true = true;
        iv_timer = 0.4f;

        // With no direction held, the roll goes in a random direction. A zero random vector would
        // stay zero after Normalize and give no force.
        if (b_horizontal == 0 && b_vertical == 0) { b_direction = new Vector2(Random.Range(-5f, 5f), Random.Range(-5f, 5f)); }
        else { b_direction = new Vector2(b_horizontal, b_vertical);  }

        b_direction.Normalize();
        b_rigidbody.AddForce(b_direction * b_dodge);
        b_animationlocked = true;
        gameObject.layer = 9; //Invul layer

        // Update only calls this when stamina is above 0, so it cannot go negative here.
        sp_reStamina -= 1;
        b_gameCont.updateStamina(sp_reStamina, true);

        if (sp_reStamina < sp_mxStamina) { setStaminaTimer(); }

        b_dodging = true;
        b_animator.SetInteger("Actions", 0);
        if (b_direction.x > 0) { b_sprite.flipX = true; } else { b_sprite.flipX = false; }

        // The roll animation is chosen from the normalized direction: 6 is straight up, 7 is
        // diagonal up, 8 is sideways or down-diagonal, and 9 is straight down or no direction.
        if (b_direction.y > 0 && b_direction.x == 0) { b_animator.SetInteger("Actions", 6); }
        if (b_direction.y > 0 && b_direction.x != 0) { b_animator.SetInteger("Actions", 7); }
        if (b_direction.y <= 0 && b_direction.x != 0) { b_animator.SetInteger("Actions", 8); }
        if (b_direction.y <= 0 && b_direction.x == 0) { b_animator.SetInteger("Actions", 9); }
    }

    #region Flourish Function
    void flourishBegin(string grade, Vector2 poke_direction)
    {
        poke_direction.Normalize();
        GameObject _poke = Instantiate(pk_summon, transform.position, Quaternion.identity);
        _poke.GetComponent<spfx_flourish>().Init(grade, poke_direction);
        _poke.GetComponent<Rigidbody2D>().AddForce(poke_direction * 200);

        pk_allow = false;
        pk_glow.enabled = false;
        pk_glowing = false;

        Vector3 _scale = pk_bar.transform.localScale;
        _scale.x = 0;
        pk_bar.transform.localScale = _scale;

        //Time Cap Set:
        if (!b_capeType.PowerUp.Flourish)
        {
            // Only the listed grades set a cooldown. Any other grade keeps the previous
            // pk_timeCap.
            if (grade == "NORMAL") { pk_timeCap = 3; }
            if (grade == "PERFECT") { pk_timeCap = 2; }
            if (grade == "OVERCHARGE") { pk_timeCap = 4; }
        }
        else
        {
            pk_timeCap = 2;
        }
        pk_timer = pk_timeCap;
        // Firing always ends the charge, which brings back speed and clears the meter.
        flourishExit();
     }

    void flourishExit()
    {
        b_speed = b_speedOrigin;
        pk_meter = 0;
        pk_charging = false;
        pk_indicator.GetComponent<SpriteRenderer>().enabled = false;
    }
    #endregion

    #region Init Cape
    /// <summary>
    /// Switches cape while keeping current stamina where it can, then adds or removes points one at
    /// a time so the UI updates for each step. Only Torero creates sp_regen and sets sp_cooldown,
    /// and only Torero and Ceremony create fl_check, so Torero must run first; Start makes sure of
    /// that.
    /// </summary>
    public void PlayerInit(string CapeSelection)
    {
        /*RESET STUFF*/
        b_horizontal = 0; b_vertical = 0;                          
        b_animationlocked = false; b_wasAttacked = false; b_dodging = false; 
        b_rigidbody.velocity = new Vector2(0, 0);
        transform.position = new Vector3(-7f, 0f, 0f);
        fl_count = 0;

        /*CAPE SELECTIONS*/
        if (CapeSelection == "TORERO")
        {
            cp_animator.SetInteger("CapeActions", 0);
            cp_animator.SetInteger("CapeType", 0);
            b_speedOrigin = 2.0f; b_dodge = 300f;

            b_capeType.Torero();
            sp_cpStamina = 6;
            fl_imageNxt.enabled = false;
            //STAMINA CAP:
            int _curMax = sp_mxStamina;
            int _curStamina = sp_reStamina;
            if (sp_mxStamina < sp_cpStamina)
            {
                // Grows max stamina up to the cap. _curMax is taken before the loop because the
                // loop changes sp_mxStamina.
                for (int i = 0; i < sp_cpStamina - _curMax; i++)
                {
                    sp_mxStamina++;
                    b_gameCont.updateMaxStam(sp_mxStamina, false);
                }
            }
            else 
            {
                // Above or at the cap, max stamina is clamped with no UI update.
                sp_mxStamina = sp_cpStamina;
            }
            
            if (sp_reStamina < sp_mxStamina)
            {
                // The loop count uses the current max minus the starting stamina, so current
                // stamina ends equal to max.
                for (int i = 0; i < sp_mxStamina - _curStamina; i++)
                {
                    sp_reStamina++;
                    b_gameCont.updateStamina(sp_reStamina, false);
                }
            }
            else
            {
                sp_reStamina = sp_mxStamina;
            }

            sp_regen = new float[sp_cpStamina];
            sp_cooldown = 5f;

            //Flaunt
            fl_sequenceBase = 3;
            fl_check = new FlauntInput();

            //Flourish FX
            pk_grades = new int[3]{30,75,90};
        }
        else if (CapeSelection == "DUELIST")
        {
            cp_animator.SetInteger("CapeActions", 0);
            cp_animator.SetInteger("CapeType", 1);
            b_capeType.Duelist();

            b_speedOrigin = 2.5f;
            // The middle grade is empty and nothing can be over 101, so the Duelist release gives
            // NORMAL above 30 and nothing else. The overcharge fires only on its own at full
            // meter.
            pk_grades = new int[3] { 30, 30, 101 };
        }
        else if (CapeSelection == "CEREMONY")
        {
            cp_animator.SetInteger("CapeActions", 0);
            cp_animator.SetInteger("CapeType", 2);
            b_capeType.Ceremony();
            b_speedOrigin = 3.5f;
            fl_sequenceBase = 1;
            fl_check = new FlauntInput();

            sp_cpStamina = 4;
            if (sp_mxStamina > sp_cpStamina)
            {
                // One pass a point until the cap. Example: max 6 and cap 4 give two passes.
                while (sp_mxStamina > sp_cpStamina)
                {
                    sp_mxStamina--;
                    b_gameCont.updateMaxStam(sp_mxStamina, true);
                }
            }
            if (sp_reStamina > sp_cpStamina)
            {
                while (sp_reStamina > sp_cpStamina)
                {
                    sp_reStamina--;
                    b_gameCont.updateStamina(sp_reStamina, true);
                }
            }
            
        }
        else if (CapeSelection == "PHANTOM")
        {
            cp_animator.SetInteger("CapeActions", 0);
            cp_animator.SetInteger("CapeType", 3);
            b_capeType.Phantom();
            b_dodge = 350f;
            b_speedOrigin = 2.0f;

            // Phantom stamina returns every 2 s, but sp_regen keeps its Torero length of 6, so the
            // queue has more slots than the cap of 2.
            sp_cooldown = 2;
            sp_cpStamina = 2;
            if (sp_mxStamina > sp_cpStamina)
            {
                while (sp_mxStamina > sp_cpStamina)
                {
                    sp_mxStamina -= 1;
                    b_gameCont.updateMaxStam(sp_mxStamina, true);
                }
            }
            if (sp_reStamina > sp_cpStamina)
            {
                while (sp_reStamina > sp_cpStamina)
                {
                    sp_reStamina -= 1;
                    b_gameCont.updateStamina(sp_reStamina, true);
                }
            }
        }

        b_speed = b_speedOrigin;
        }
    #endregion

        #region non-MAIN
    //END OF DAY: ForceReset_all
    public void EndOfDay() 
    {
        flauntExit();
        b_animationlocked = false; b_dodging = false; b_rigidbody.velocity = new Vector2(0, 0);
        b_animator.SetInteger("Actions", 0);

        iv_timer = 0; iv_true = false;
    }

    public void Paused(bool check) //Pauses...
    {
        if (check) 
        {
            // deltaTime is 0 while paused, so this lock holds until unpausing.
            b_ignoreInput = true;
            b_quicktime = 0.1f;
        }
        else
        {
            // Both branches lock input. Unpausing adds a 0.1 s lockout that Update counts down, so
            // the unpause press is not read as gameplay input.
            b_ignoreInput = true;
            b_quicktime = 0.1f;
        }
    }
    #endregion
}
