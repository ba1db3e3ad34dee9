using UnityEngine;

/// <summary>
/// Rescales the object so its bounds width becomes Screen.width/100*XMaxSize, for example 192 for a
/// 1920-wide screen with XMaxSize 10.
/// </summary>
public class XScaleModifayer : MonoBehaviour {
	
	public bool scaleDownOnly=false; //scale only if object will be smaller then targetScale or ignore then
	public bool calulateStartOnly=false;
	public float XMaxSize=10;
	//--------------------------------------------------
	void Awake() {
		Calculate();
	}
	//--------------------------------------------------
	void FixedUpdate() {
		// Recalculates every physics step. The scale factor multiplies the current scale, so it
		// converges on the target width.
		if (!calulateStartOnly)
			Calculate();
	}
	//--------------------------------------------------
	public void Calculate() {
		// get object bounds
		Rect r = PreviewScreenUtil.getObjectBounds(this.gameObject);
		// object scale
		float objectScale=Screen.width/100f*XMaxSize;
		// check - if object can be scale only down
		if (r.width < objectScale && scaleDownOnly)
			return;
		// calculate scale factor
		float scaleFactor = objectScale / r.width;
		// rescale the object
		this.transform.localScale=this.transform.localScale*scaleFactor;
	}
}
