/*
 * Lets the player pick a snake look from a sliding menu and applies it to every snake. The choice
 * lives in a static index loaded lazily from PlayerPrefs, so it persists between runs and is
 * shared by all instances. Select saves it, moves the highlight arrow and reapplies the look to
 * all players and the preview snake.
 */
using UnityEngine;

public class SimpleModManager : MonoBehaviour
{
    //UI
    public RectTransform MaskTransform = null;
    public SimpleModNode[] ModNodes = null;

    //Snake
    public SnakeManager MySnakeManager;

    //State
    private bool IsShown;
    private float Width;
    private static int _Index;
    private static bool _Loaded;
    private static string _SaveString = "_ELVETO_MOD_NODE_ID";

    /// <summary>
    /// Reads the saved index once per run, defaulting to 0, then returns the cached value.
    /// </summary>
    public static int GetIndex()
    {
        if(!_Loaded)
        {
            _Index = PlayerPrefs.GetInt(_SaveString, 0);
            _Loaded = true;
        }

        return _Index;
    }

    /// <summary>
    /// Starts collapsed and hidden, then toggles, so the menu opens at once at full height, and
    /// then applies the saved choice.
    /// </summary>
    void Awake()
    {
        Width = MaskTransform.sizeDelta.x;
        MaskTransform.sizeDelta = new Vector2(Width, 0);
        IsShown = false;
        MaskTransform.gameObject.SetActive(false);

        OnButtonPressedShowToggle();
        Select(GetIndex());
    }

    //Lerp the menu
    private float startS;
    private float targetS;
    private float directionS;
    private bool doneLerp = true;
    /// <summary>
    /// Showing jumps straight to full height 1070 and activates the mask. Hiding sets up a shrink
    /// to 0 that Update runs at 1300 units per second, taking about 0.8 s from full height.
    /// </summary>
    public void OnButtonPressedShowToggle()
    {
        IsShown = !IsShown;
        if(IsShown)
        {
            startS = MaskTransform.sizeDelta.y;
            targetS = 1070;
            directionS = 1;
            doneLerp = false;
            MaskTransform.sizeDelta = new Vector2(Width, targetS);
            startS = targetS;
            MaskTransform.gameObject.SetActive(true);
        }
        else
        {
            startS = MaskTransform.sizeDelta.y;
            targetS = 0;
            directionS = -1;
            doneLerp = false;
        }
    }

    void Update()
    {
        if(!doneLerp)
        {
            float speed = 1300;

            if(directionS < 0 && startS > targetS)
            {
                startS += directionS * speed * Time.deltaTime;
                if(startS <= targetS)
                {
                    startS = targetS;
                    doneLerp = true;
                    // The mask is deactivated only once fully closed.
                    MaskTransform.gameObject.SetActive(false);
                }
            }
            else if(directionS > 0 && startS < targetS)
            {
                startS += directionS * speed * Time.deltaTime;
                if(startS >= targetS)
                {
                    startS = targetS;
                    doneLerp = true;
                }
            }
        
            MaskTransform.sizeDelta = new Vector2(Width, startS);
        }
    }

    public void OnButtonPressed(SimpleModNode node)
    {
        // Presses are ignored while the menu is hidden or closing.
        if(!IsShown) return;
    
        Select(node.Index);
    }

    /// <summary>
    /// Highlights the node at array position index, so each node's Index must match its place in
    /// ModNodes.
    /// </summary>
    private void Select(int index)
    {
        _Index = index;
        PlayerPrefs.SetInt(_SaveString, _Index);
        
        //Highlight
        for(int i = 0; i < ModNodes.Length; ++i)
        {
            ModNodes[i].Arrow.SetActive(_Index == i);
        }
        
        //Apply
        var all = MySnakeManager.AllPlayers;
        for(int i = 0; i < all.Count; ++i)
        {
            ApplySimpleMod(all[i]);
        }
        
        if(MySnakeManager.PreviewSnake != null)
        {
            ApplySimpleMod(MySnakeManager.PreviewSnake);
        }
    }

    //Actual Implementation
    public void ApplySimpleMod(SnakeController controller)
    {
        // Exactly one call gets true for indices 0 to 4; for example, 2 turns on only
        // EnableEmojiSkin. Any other value turns all five off.
        controller.EnableEyes(_Index == 0);
        controller.EnableEye(_Index == 1);
        controller.EnableEmojiSkin(_Index == 2);
        controller.EnableMeme(_Index == 3);
        controller.EnableEyesAnime(_Index == 4);
    }
}
