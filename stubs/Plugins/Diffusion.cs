// Stand-in for the share plug-in's component: it holds the object that receives its callbacks.
using UnityEngine;

public class Diffusion : MonoBehaviour
{
	public GameObject eventReceiver;
}
