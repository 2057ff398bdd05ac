/*
 * Plays a splash sequence: one logo fades in and out, then a second logo does the same, then the
 * start screen loads. Logo selects which sprite is animated and FadeIn whether its alpha rises or
 * falls. Each Update moves the alpha one step and switches state when it reaches 1 or 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class load_game : MonoBehaviour 
{
    public SpriteRenderer MireRelLogo;
    public SpriteRenderer StudioLogo;
    bool FadeIn;
    int Logo;

	// Use this for initialization
	void Start () 
    {
        Logo = 1;
        FadeIn = true;
        // Both logos start as fully transparent white so nothing shows before its fade.
        MireRelLogo.color = new Vector4(1,1,1,0);
        StudioLogo.color = new Vector4(1,1,1,0);
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (Logo == 1)
        {
            Vector4 color = MireRelLogo.color;
            if (FadeIn)
            {
                if (MireRelLogo.color.a < 1)
                {
                    // Alpha rises 0.5 per second, so each fade takes about two seconds; at 60
                    // frames per second a step is about 0.008.
                    color.w += (Time.deltaTime * 0.5f);
                    MireRelLogo.color = color;
                }
                else 
                {
                    // Snapping to exactly 1 drops any overshoot from the last step before fading
                    // out.
                    color = new Vector4(1,1,1,1);
                    MireRelLogo.color = color;
                    FadeIn = false;
                }
            }
            else if (!FadeIn)
            {
                if (MireRelLogo.color.a > 0)
                {
                    color.w -= (Time.deltaTime * 0.5f);
                    MireRelLogo.color = color;
                }
                else
                {
                    color = new Vector4(1,1,1,0);
                    MireRelLogo.color = color;
                    FadeIn = true;
                    // FadeIn is reset so the second logo also starts by fading in.
                    Logo = 2;
                }
            }
        }
        else
        {
            Vector4 color = StudioLogo.color;
            if (FadeIn)
            {
                if (StudioLogo.color.a < 1)
                {
                    color.w += (Time.deltaTime * 0.5f);
                    StudioLogo.color = color;
                }
                else 
                {
                    color = new Vector4(1,1,1,1);
                    StudioLogo.color = color;
                    FadeIn = false;
                }
            }
            else if (!FadeIn)
            {
                if (StudioLogo.color.a > 0)
                {
                    color.w -= (Time.deltaTime * 0.5f);
                    StudioLogo.color = color;
                }
                else
                {
                    color = new Vector4(1,1,1,0);
                    StudioLogo.color = color;
                    FadeIn = true;
                    // The start screen loads only after the second logo has faded out.
                    SceneManager.LoadScene("StartScreen");
                }
            }
        }
	}
}
