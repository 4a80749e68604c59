/*
 * Drives a camera that renders the depth-object layers through a replacement shader into an
 * offscreen texture, and publishes that texture as the global shader texture _CustomDepthTexture.
 * Setup waits for the GameStart event. The camera's pre- and post-render callbacks clear and
 * republish the global, and RenderEnable or the movie flag switch the camera off. Destroy releases
 * the texture.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DepthCameraSettings : MonoSingleton<DepthCameraSettings>
{
	private const int MaxTexelsHeight = 1024;

	private Camera _depthCamera;

	private RenderTexture _depthTexture;

	private Shader _depthShader;

	public LayerMask depthObjectMask;

	private static bool mDisableRenderForMovie;

	public DepthCameraSettings()
	{
		depthObjectMask = -1;
	}

	static DepthCameraSettings()
	{
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		_depthCamera = GetComponent<Camera>();
		EventCenter.AddListener("GameStart", OnCameraStart);
	}

	protected override void OnDestroy()
	{
		EventCenter.RemoveListener("GameStart", OnCameraStart);
		CloseShadow();
	}

	private void OnCameraStart(object parms)
	{
		InitShadow();
		EventCenter.RemoveListener("GameStart", OnCameraStart);
	}

	/// <summary>
	/// Does nothing once a texture exists. Depth -50 orders this camera before cameras with higher
	/// depth, and the white clear color fills pixels that no object covers.
	/// </summary>
	private void InitShadow()
	{
		if (_depthTexture != null)
		{
			return;
		}
		Vector2 texelsSize = GetTexelsSize(Utils.GetResolution());
		_depthShader = Shader.Find("Custom/Utils/FormatDepthTexture");
		_depthTexture = new RenderTexture((int)texelsSize.x, (int)texelsSize.y, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
		_depthTexture.generateMips = false;
		_depthTexture.filterMode = FilterMode.Bilinear;
		_depthCamera.enabled = true;
		_depthCamera.targetTexture = _depthTexture;
		_depthCamera.depth = -50f;
		_depthCamera.backgroundColor = Color.white;
		_depthCamera.cullingMask = depthObjectMask;
		_depthCamera.clearFlags = CameraClearFlags.SolidColor;
		_depthCamera.SetReplacementShader(_depthShader, "RenderType");
		_depthCamera.Render();
	}

	/// <summary>
	/// Caps height at 1024 while keeping aspect: 2560x1440 has ratio 1.778, giving 1820.4x1024,
	/// which the caller truncates to 1820.
	/// </summary>
	private Vector2 GetTexelsSize(Vector2 resolution)
	{
		if (resolution.y <= 1024f)
		{
			return resolution;
		}
		float num = resolution.x / resolution.y;
		float x = 1024f * num;
		return new Vector2(x, 1024f);
	}

	/// <summary>
	/// While the movie flag is set, the camera is kept off and the global texture is cleared every
	/// frame.
	/// </summary>
	private void LateUpdate()
	{
		if (DisableRenderForMovie)
		{
			_depthCamera.enabled = false;
			OnPreRender();
		}
	}

	public void RenderEnable(bool enable)
	{
		if (enable == _depthCamera.enabled)
		{
			return;
		}
		_depthCamera.enabled = enable;
		if (enable)
		{
			OnPostRender();
		}
		else
		{
			OnPreRender();
		}
	}

	private void OnPreRender()
	{
		Shader.SetGlobalTexture("_CustomDepthTexture", null);
	}

	private void OnPostRender()
	{
		if (_depthCamera == null || _depthTexture == null)
		{
			return;
		}
		Shader.SetGlobalTexture("_CustomDepthTexture", _depthTexture);
	}

	private void CloseShadow()
	{
		if (_depthTexture != null)
		{
			_depthTexture.Release();
			_depthTexture = null;
		}
		if ((bool)_depthCamera)
		{
			_depthCamera.enabled = false;
		}
		_depthCamera = null;
		Shader.SetGlobalTexture("_CustomDepthTexture", null);
	}

	public static bool DisableRenderForMovie
	{
		get
		{
			return mDisableRenderForMovie;
		}
		// Renders one frame on the current camera before storing the flag.
		set
		{
			if (MonoSingleton<DepthCameraSettings>.Instance != null)
			{
				MonoSingleton<DepthCameraSettings>.Instance._depthCamera.Render();
			}
			mDisableRenderForMovie = value;
		}
	}
}
