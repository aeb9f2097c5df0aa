/*
 * Sets or clears only the Depth flag of the attached camera's depth texture mode when enabled or
 * edited, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class TCP2_CameraDepth : MonoBehaviour
{
	public bool RenderDepth = true;

	void OnEnable()
	{
		SetCameraDepth();
	}

	void OnValidate()
	{
		SetCameraDepth();
	}

	void SetCameraDepth()
	{
		var cam = GetComponent<Camera>();
		if (RenderDepth)
		{
			cam.depthTextureMode |= DepthTextureMode.Depth;
		}
		else
		{
			cam.depthTextureMode &= ~DepthTextureMode.Depth;
		}
	}
}
