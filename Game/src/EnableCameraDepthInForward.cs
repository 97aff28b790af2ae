/*
 * At start, turns on the depth texture for this camera, but only when no depth texture mode is
 * already set, so an existing mode is kept.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		set();
	}

	void set()
	{
		if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
			GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
	}
}
