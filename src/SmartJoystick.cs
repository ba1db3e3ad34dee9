/*
 * Turns touch input into snake steering and dash, and draws an arrow sprite around the snake. The
 * first pointer down steers: its drags, converted to world units, set the snake's TargetForward. A
 * second pointer turns on Dash, as does a first press within 0.5 seconds of the previous one. The
 * arrow fades and drifts outward after release, and the menu state picks between the preview snake
 * and the player.
 */
using UnityEngine;

public class SmartJoystick : MonoBehaviour
{
    //Visual
    private float OffsetAmount = 0.7f;
    /// <summary>
    /// Inverse of the sprite's opacity: 0 is fully shown, 1 is fully faded.
    /// </summary>
    private float alpha = 1.0f;

    //GameObject
    public SnakeManager MySnakeManager;
    public SpriteRenderer SpriteObject;

    //Runtime
    public int MoveID = -1;
    public int DashID = -1;

    //Direction
    private Vector2 VisibleStartPosition;
    private Vector2 VisibleDragPosition;
    private bool IsVisible;

    //Dash
    private float DashDelay;
    public bool Dash;

    private Vector2 DragDirection;

    public void Init()
    {
        IsVisible = false;
        DashDelay = 0;
        Dash = false;
        alpha = 1.0f;
        MoveID = -1;
        DashID = -1;
        SetAlpha(1.0f - alpha);
        SpriteObject.gameObject.SetActive(false);
    }

    public void OnPointerDown(UnityEngine.EventSystems.BaseEventData data)
    {
        UnityEngine.EventSystems.PointerEventData p = (UnityEngine.EventSystems.PointerEventData)data;

        SnakeController controller =  MenuManagerScript.CurrentState == MenuManagerScript.STATE.CONTROLS ? MySnakeManager.PreviewSnake : MySnakeManager.Player;
        if(controller == null) return;

        if(MoveID == -1)
        {
            MoveID = p.pointerId;

            SpriteObject.gameObject.SetActive(true);

            VisibleDragPosition = VisibleStartPosition = p.position;

            // The arrow starts 0.25 along the current heading and TargetForward is set to that
            // heading, so a press alone does not turn the snake. Only the difference from the
            // start position matters, so the pixel start value cancels and later world-unit drags
            // build on this offset.
            float currentForward = controller.ForwardAngle;
            controller.TargetForward = currentForward;

            DragDirection = new Vector3(Mathf.Cos(currentForward * Mathf.PI / 180.0f), Mathf.Sin(currentForward * Mathf.PI / 180.0f), 0);

            VisibleDragPosition += DragDirection.normalized * 0.25f;

            DragDirection = VisibleDragPosition - VisibleStartPosition;
            
            //Instant appear
            alpha = 0.0f;

            UpdatePosition();

            IsVisible = true;

            // A press within 0.5 s of the previous one dashes; otherwise it opens that window.
            if(DashDelay > 0) {
                Dash = true;
            }
            else
            {
                DashDelay = 0.5f;
            }
        }
        else if(DashID == -1)
        {
            DashID = p.pointerId;
            Dash = true;
        }
    }

    public void Update()
    {
        //Fade out
        if(!IsVisible)
        {
            // Once released, the arrow fades out over a third of a second.
            alpha = Mathf.Clamp01(alpha + Time.deltaTime * 3.0f);
        }

        UpdatePosition();

        DashDelay = Mathf.Max(0, DashDelay-Time.deltaTime);

        if(MenuManagerScript.CurrentState == MenuManagerScript.STATE.GAME && MySnakeManager.Player != null)
        {
            // With no SnakePoint left in a game, a dash from the steering pointer ends, but a dash
            // held by a second pointer stays.
            if(MySnakeManager.Player.SnakePoint <= 0)
            {
                if(DashID == -1)
                    Dash = false;
            }
        }
    }

    /// <summary>
    /// Hides the arrow at once, with no fade, and clears the dash.
    /// </summary>
    public void OnPlayerDeath()
    {
        if(IsVisible)
        {
            SpriteObject.gameObject.SetActive(false);
            IsVisible = false;
            DashDelay = 0;
            Dash = false;
        }
    }

    private void UpdatePosition()
    {
        // Runs while the arrow is shown or still fading; once it is fully faded, the sprite is
        // deactivated.
        if(IsVisible || alpha < 1.0f)
        {
            SnakeController controller =  MenuManagerScript.CurrentState == MenuManagerScript.STATE.CONTROLS ? MySnakeManager.PreviewSnake : MySnakeManager.Player;
            if(controller == null) return;

            SetAlpha(1.0f - alpha);
            // Places the arrow 0.7 past the drag length, plus up to 1.5 more as it fades, so it
            // slides outward while vanishing.
            SpriteObject.transform.position = (Vector3)controller.position + (Vector3)(DragDirection.normalized * (DragDirection.magnitude + OffsetAmount + alpha * 1.5f));
            SpriteObject.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(DragDirection.y, DragDirection.x) * Mathf.Rad2Deg);
        }
        else 
        {
            SpriteObject.gameObject.SetActive(false);
        }
    }

    private void SetAlpha(float alpha)
    {
        Color c = SpriteObject.color;
        c.a = alpha;
        SpriteObject.color = c;
    }

    public void OnDrag(UnityEngine.EventSystems.BaseEventData data)
    {
        UnityEngine.EventSystems.PointerEventData p = (UnityEngine.EventSystems.PointerEventData)data;

        SnakeController controller = MenuManagerScript.CurrentState == MenuManagerScript.STATE.CONTROLS ? MySnakeManager.PreviewSnake : MySnakeManager.Player;
        if(controller == null) return;

        Vector2 deltaDrag = p.delta;
        if(deltaDrag.sqrMagnitude > 0 && p.pointerId == MoveID)
        {
            // Converts pixels to world units: an orthographic view spans 2 * size units over the
            // screen height, so size 5 on 1000 pixels makes a 50 pixel drag 0.5 units. Both axes
            // use the height.
            float y = Camera.main.orthographicSize * (deltaDrag.y / Screen.height) * 2.0f;
            float x = Camera.main.orthographicSize * (deltaDrag.x / Screen.height) * 2.0f;

            VisibleDragPosition += new Vector2(x, y);

            DragDirection = VisibleDragPosition - VisibleStartPosition;

            controller.TargetForward = Mathf.Atan2(DragDirection.y, DragDirection.x) * Mathf.Rad2Deg;

            UpdatePosition();
        }
    }

    public void OnPointerUp(UnityEngine.EventSystems.BaseEventData data)
    {
        UnityEngine.EventSystems.PointerEventData p = (UnityEngine.EventSystems.PointerEventData)data;
        // Lifting the steering pointer fades the arrow and ends dash unless a second pointer holds
        // it; lifting the dash pointer ends dash.
        if(p.pointerId == MoveID)
        {
            if(DashID == -1)
                Dash = false;
            MoveID = -1;
            IsVisible = false;
        }
        else if(p.pointerId == DashID)
        {
            Dash = false;
            DashID = -1;
        }
    }
}
