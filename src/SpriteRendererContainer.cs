/*
 * Hands out reusable sprite renderers frame by frame. Call StartOfFrame, then GetObject once per
 * sprite needed, then EndOfFrame, which moves any renderer used last frame but not this one to
 * HidePosition. Renderers are created on demand and kept, and the array doubles when full.
 */
using UnityEngine;

public class SpriteRendererContainer
{
    private SpriteRenderer[] pool;
    private SpriteRenderer Prefab;

    private int PoolSize;
    private int CurrentCount;
    private int InitalizedCount;

    private int LastUsed;

    private Vector3 HidePosition = new Vector3(150, 350, 0);

    public SpriteRendererContainer(SpriteRenderer _Prefab, int _PoolSize, int _InitalizationCount=0)
    {
        _PoolSize = Mathf.Max(_PoolSize, 1);
        Prefab = _Prefab;
        InitalizedCount = _InitalizationCount;
        CurrentCount = 0;
        PoolSize = _PoolSize;

        pool = new SpriteRenderer[PoolSize];

        // The first _InitalizationCount renderers are created here, so that count must not exceed
        // the pool size.
        for (int i = 0; i < InitalizedCount; i++)
        {
            pool[i] = MonoBehaviour.Instantiate(Prefab);
        }
    }

    public void StartOfFrame()
    {
        LastUsed = CurrentCount; //Last used...
        CurrentCount = 0;
    }

    public SpriteRenderer GetObject()
    {
        if (CurrentCount >= InitalizedCount)
        {
            InitalizedCount++;
            // With PoolSize 2 and nothing created, the first call creates slot 0. The second
            // raises InitalizedCount to 2, doubles the array to 4, then creates slot 1.
            if (InitalizedCount >= PoolSize)
            {
                SpriteRenderer[] newPool = new SpriteRenderer[PoolSize*2];
                for (int i = 0; i < PoolSize; i++)
                {
                    newPool[i] = pool[i];
                }
                pool = newPool;
                PoolSize *= 2;
            }
            
            pool[CurrentCount] = MonoBehaviour.Instantiate(Prefab);
        }
        return pool[CurrentCount++];
    }

    public void EndOfFrame()
    {
        //Hide all the Unused...
        for(int i = CurrentCount; i < LastUsed; i++)
        {
            // If 5 were used last frame and 3 this frame, slots 3 and 4 are moved here. If more
            // were used this frame than last, nothing moves.
            pool[i].transform.position = HidePosition;
        }
    }

}
