/*
 * Holds a material; nfmod is a floored modulo taking the divisor's sign.
 */
using UnityEngine;

public class Background : MonoBehaviour {

	public Material material;

	public void UpdateRenderer () {
	}
	private float nfmod(float a, float b) {
		return a - b * Mathf.Floor(a / b);
	}
}
