/*
 * Keeps food balls in a 100 by 100 grid of cell lists and draws those near the camera with pooled
 * sprite renderers. Awake builds the grid and the pool and sets the static instance that the
 * static methods use; Start scatters the first balls. GetFood moves caught balls from the grid
 * into an eating list. Update keeps drawing that list until RecycleNode takes each ball out,
 * re-placing normal balls or pooling death balls for AddToMap to reuse.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BallsManager : MonoBehaviour
{
    private static BallsManager Instance = null;
    public SpriteRenderer BallPrefab;

    /// <summary>
    /// Cell lists indexed y * 100 + x by the integer part of a ball's position.
    /// </summary>
    private List<BallState>[] map = new List<BallState>[100 * 100];
    /// <summary>
    /// Death-ball states handed back by RecycleNode, reused by AddToMap before it allocates.
    /// </summary>
    private List<BallState> nodePool = new List<BallState>();
    private List<BallState> nodeEating = new List<BallState>();
    /// <summary>
    /// Sprites reused each frame; Update adds more when the visible balls outnumber them.
    /// </summary>
    private List<SpriteRenderer> ballPool = new List<SpriteRenderer>();

    /// <summary>
    /// Clamps the position to 1..99, so x 0.4 lands in column 1; (12.3, 45.8) gives index 45 * 100
    /// + 12 = 4512. Reuses bs if given, else a pooled or new state, and always overwrites its
    /// position, colour, wobble speed and scale.
    /// </summary>
    private void AddToMap(float _x, float _y, BallState bs, BallState.BALLSTATE state, Color color)
    {
        _x = Mathf.Clamp(_x, 1, 99);
        _y = Mathf.Clamp(_y, 1, 99);

        int index = (int)_y * 100 + (int)_x;

        if(bs == null)
        {
            if(nodePool.Count > 0)
            {
                bs = nodePool[0];
                nodePool.RemoveAt(0);
            }
            else
            {
                bs = new BallState();
            }
        }

        bs.MyBallState = state;
        bs.MyPosition = new Vector2(_x, _y);
        bs.MyColor = color;
        bs.PosMod = UnityEngine.Random.Range(0.2f, 0.4f);

        if(state == BallState.BALLSTATE.NORMAL_BALL) bs.MyScale = new Vector2(1, 1) * UnityEngine.Random.Range(0.25f, 0.45f);
        else bs.MyScale = new Vector2(1, 1) * UnityEngine.Random.Range(0.5f, 0.66f);

        map[index].Add(bs);
    }

    void Awake()
    {
        // The static spawn and recycle methods go through this, so Awake must run before them.
        Instance = this;

        for(int i = 0; i < map.Length; ++i) map[i] = new List<BallState>();

        for(int i = 0; i < 500; ++i)
            ballPool.Add(Instantiate(BallPrefab));
    }

    // Use this for initialization
    void Start ()
    {
        for(int i = 0; i < 100; ++i)
        for(int j = 0; j < 100; ++j)
        {
            if(UnityEngine.Random.Range(0.0f, 1.0f) > 0.555f) continue;

            // One offset serves both axes, so each ball sits on its cell's diagonal; AddToMap
            // clamps row and column 0 into 1.
            float offset = UnityEngine.Random.Range(0.0f, 0.99f);
            AddToMap(i + offset, j + offset, null, BallState.BALLSTATE.NORMAL_BALL, UnityEngine.Random.ColorHSV(0, 1, 0.7f, 1, 0.9f, 1));
        }
    }

    public static Bounds OrthographicBounds()
    {
        Camera camera = Camera.main;
        float screenAspect = (float)Screen.width / Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        Bounds bounds = new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return bounds;
    }
    
	// Update is called once per frame
	void Update ()
    {
        Bounds bnd = OrthographicBounds();

        // Upper bounds are rounded up by one and all four are kept in 0..100; a view centred at x
        // 50 that is 17.8 wide scans columns 41 to 58.
        int xMin = Mathf.Clamp((int)bnd.min.x, 0, 100);
        int xMax = Mathf.Clamp((int)bnd.max.x + 1, 0, 100);
        int yMin = Mathf.Clamp((int)bnd.min.y, 0, 100);
        int yMax = Mathf.Clamp((int)bnd.max.y + 1, 0, 100);

        Vector2 delta = Vector2.one;
        int ballPtr = 0;

        for(int x = xMin; x < xMax; ++x)
        for(int y = yMin; y < yMax; ++y)
        {
            List<BallState> tmp = map[y * 100 + x];

            for(int i = 0; i < tmp.Count; ++i)
            {
                if(ballPtr >= ballPool.Count) ballPool.Add(Instantiate(BallPrefab));
                SpriteRenderer spriteRender = ballPool[ballPtr++]; 
                BallState bs = tmp[i];

                Transform transform = spriteRender.transform;

                // PingPong runs from 0 to 0.6, so subtracting 0.3 wobbles each ball by up to 0.3
                // per axis, at a speed set by PosMod; the time offsets and the 1.2341 factor keep
                // x and y out of step.
                delta.x = Mathf.PingPong((1000 + Time.timeSinceLevelLoad) * bs.PosMod, 0.6f) - 0.3f;
                delta.y = Mathf.PingPong((500 + Time.timeSinceLevelLoad) * bs.PosMod * 1.2341f  + 33, 0.6f) - 0.3f;

                transform.position = bs.MyPosition + delta;

                transform.localScale = bs.MyScale;
                spriteRender.color = bs.MyColor;
            }
        }

        for(int i = 0; i < nodeEating.Count; ++i)
        {
            if(ballPtr >= ballPool.Count) ballPool.Add(Instantiate(BallPrefab));
            SpriteRenderer spriteRender = ballPool[ballPtr++]; 
            BallState bs = nodeEating[i];

            Transform transform = spriteRender.transform;

            transform.position = bs.MyPosition;

            transform.localScale = bs.MyScale;
            spriteRender.color = bs.MyColor;
        }

        // Pool sprites not used this frame are parked at y 250, outside the field, rather than
        // disabled.
        for(int i = ballPtr; i < ballPool.Count; ++i)
        {
            ballPool[i].transform.position = new Vector3(0, 250);
        }
    }

    /// <summary>
    /// Takes every grid ball within squared distance 0.7 of position out of its cell and adds it to
    /// both outFood and nodeEating. Each one stays drawn from the eating list until it is passed to
    /// RecycleNode.
    /// </summary>
    public void GetFood(List<BallState> outFood, Vector2 position)
    {
        int xMin = (int)position.x;
        int yMin = (int)position.y;
        int xMax = (int)position.x;
        int yMax = (int)position.y;

        // Searches the 3x3 block of cells around the point: the 0.7 squared-distance catch radius
        // is about 0.84, so it reaches into the cells on both sides.
        xMin -= 1; xMax += 1;
        yMin -= 1; yMax += 1;

        xMin = Mathf.Clamp(xMin, 0, 99);    
        xMax = Mathf.Clamp(xMax, 0, 99);

        yMin = Mathf.Clamp(yMin, 0, 99);    
        yMax = Mathf.Clamp(yMax, 0, 99);

        for(int y = yMin; y <= yMax; ++y)
        for(int x = xMin; x <= xMax; ++x)
        {
            int index = y * 100 + x;
            List<BallState> tmp = map[index];

            for(int i = 0; i < tmp.Count; ++i)
            {
                BallState ballState = tmp[i];
                if ((ballState.MyPosition - position).sqrMagnitude < 0.7f) //0.7f = radius of a snake tile
                {
                    outFood.Add(ballState);
                    nodeEating.Add(ballState);
                    // Stepping back keeps the ball that shifted into slot i from being skipped.
                    tmp.RemoveAt(i--);
                }
            }
        }
    }

    /// <summary>
    /// Drops a ball from the eating list. A normal ball gets up to 1000 random tries at a spot
    /// outside the SnakeController min/max box and is re-added there in its colour, or not at all
    /// if every try lands inside; a death ball goes back to the pool.
    /// </summary>
    public static void RecycleNode(BallState node)
    {
        if(node.MyBallState == BallState.BALLSTATE.NORMAL_BALL)
        {
            //Try to find another suitable spot for a spawn
            for(int i = 0; i < 1000; ++i)
            {
                    float newX = UnityEngine.Random.Range(1f, 99f);
                    float newY = UnityEngine.Random.Range(1f, 99f);

                    if(newX < SnakeController.minX || newX > SnakeController.maxX
                    || newY < SnakeController.minY || newY > SnakeController.maxY)
                    {
                        Instance.AddToMap(newX, newY, node, BallState.BALLSTATE.NORMAL_BALL, node.MyColor);
                        break;
                    }
                
            }
        }
        else if(node.MyBallState == BallState.BALLSTATE.SNAKE_DEATH_BALL)
        {
            Instance.nodePool.Add(node);
        }

        Instance.nodeEating.Remove(node);
    }

    /// <summary>
    /// Drops one ball per GoodPosition, plus two more at each of the first ten. With no colour
    /// pattern, each position gets a random blend of the two snake colours; a pattern of three
    /// colours cycles 0, 1, 2, 0. Each ball is nudged at most 0.005 per axis.
    /// </summary>
    public static void SpawnOnSnakeDeath(SnakeController controller)
    {
        List<Color> colours = controller.colourPattern;
        bool specialPattern = colours.Count > 0;
        int numberOfPattern = colours.Count;
        int patternPtr = 0;

        for(int j = 0, s = controller.GoodPositionCount; j < s; ++j)
        {
            Vector2 currentPosition = controller.GoodPositions[j];
        
            Color randomColor;
            if(!specialPattern)
            {
                randomColor
                    = Color.Lerp(controller.snakeColor, controller.snakeColorFlip, UnityEngine.Random.Range(0f, 1f));
            }
            else
            {
                randomColor = colours[patternPtr];
                patternPtr = (patternPtr + 1) % numberOfPattern;
            }

            float rng = 0.005f;
            Instance.AddToMap(
                currentPosition.x + UnityEngine.Random.Range(-rng, rng),
                currentPosition.y + UnityEngine.Random.Range(-rng, rng),
                null, BallState.BALLSTATE.SNAKE_DEATH_BALL, randomColor);

            if(j < 10)
            {
                Instance.AddToMap(
                    currentPosition.x + UnityEngine.Random.Range(-rng, rng),
                    currentPosition.y + UnityEngine.Random.Range(-rng, rng),
                    null, BallState.BALLSTATE.SNAKE_DEATH_BALL, randomColor);

                Instance.AddToMap(
                    currentPosition.x + UnityEngine.Random.Range(-rng, rng),
                    currentPosition.y + UnityEngine.Random.Range(-rng, rng),
                    null, BallState.BALLSTATE.SNAKE_DEATH_BALL, randomColor);
            }
        }
    }

    /// <summary>
    /// Adds one death ball in a random blend of the snake colours; positions at or past 99.99 on
    /// either axis add nothing.
    /// </summary>
    public static void SpawnDash(SnakeController controller, Vector2 position)
    {
        if(position.y >= 99.99f) return;
        if(position.x >= 99.99f) return;

        Color randomColor = Color.Lerp(controller.snakeColor, controller.snakeColorFlip, UnityEngine.Random.Range(0f, 1f));

        Instance.AddToMap(
            position.x,
            position.y,
            null, BallState.BALLSTATE.SNAKE_DEATH_BALL, randomColor);
    }
}
