/*
 * Swaps a button's sprite between its idle and selected art on SelectThis or DeselectThis.
 */
using UnityEngine;

public class main_PauseButtons : MonoBehaviour {

public Sprite bt_idle;
public Sprite bt_selected;
SpriteRenderer b_sprite;

    public main_PauseButtons()
    {
    }

	// Use this for initialization
	void Start () {
        // Selecting before Start has run fails, since b_sprite is still null.
        b_sprite = GetComponent<SpriteRenderer>();
	}

    public void SelectThis()
    {
        b_sprite.sprite = bt_selected;
    }

    public void DeselectThis()
    {
        b_sprite.sprite = bt_idle;
    }
}
