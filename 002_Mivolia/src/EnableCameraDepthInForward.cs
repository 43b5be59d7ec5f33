/*
 * Makes the attached camera render a depth texture when no depth texture mode is set yet.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {
	void Start () {
        Set();
	}
	
	void Set(){
        if (camera.depthTextureMode == DepthTextureMode.None)
        {
            camera.depthTextureMode = DepthTextureMode.Depth;
        }
	}

}
