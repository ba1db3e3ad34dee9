using UnityEngine;
using UnityEngine.UI;
 
/// <summary>
/// Simple helper class to implement an empty Graphic for MaskableGraphic with the raycast target enabled.
/// Can be used as a replacement for Image where just the raycast target is needed, providing less verbose
/// raycast blocking
/// </summary>
public class EmptyGraphic : Graphic
{
 
    /// <summary>
    /// An empty mesh draws nothing, yet raycasts still hit the rect.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
