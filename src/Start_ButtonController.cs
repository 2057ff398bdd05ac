using UnityEngine;

public class start_ButtonController : MonoBehaviour {
    public Sprite bt_idle, bt_hover, bt_unavailable;
    public int bt_type;
    public  bool bt_available = true;

    private SpriteRenderer b_sprite;
    private start_GameController b_gameCont;
    
	// Use this for initialization
	void Start ()
    {
        b_gameCont = GameObject.Find("_MainGame").GetComponent<start_GameController>();
        b_sprite = GetComponent<SpriteRenderer>();

        if(!bt_available)
            b_sprite.sprite = bt_unavailable;
	}


    void OnMouseEnter()
    {
        // Hovering makes this button the current selection and clears b_waitInput, so the
        // controller repaints the highlights.
        b_gameCont.b_currentSelect = bt_type;
        b_gameCont.b_waitInput = false;
    }

    // If the mouse clicks on it, the corresponding behaviour is executed.
    void OnMouseDown()
    {        
        // Type 0 (start), type 2 (credits) and type 3 (exit) respond to clicks.
        if(bt_type == 0)
            b_gameCont.PrepareStart();
        else if(bt_type == 2)
            b_gameCont.GotoCredits();
        else if(bt_type == 3)
            b_gameCont.ExitGame();
    }

    // So far, the x-axis input and mouse hover (onmouseenter) executes this.
    public void ChangeSprite(bool select)
    {
        // An unavailable button always shows its unavailable sprite, even when selected.
        if(!bt_available)
            b_sprite.sprite = bt_unavailable;
        else if(!select)
            b_sprite.sprite = bt_idle;
        else
            b_sprite.sprite = bt_hover;
    }
}
