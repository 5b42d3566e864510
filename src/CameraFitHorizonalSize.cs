/*
 * Keeps an orthographic camera's size tied to the screen aspect, even in edit mode, refitting on
 * Awake and every Update.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFitHorizonalSize : MonoBehaviour
{
	protected Camera m_camera;
	public float m_horizonalSize = 5.12f;
	public float m_horizontalSize = 10.0f;
	public float m_verticalSize = 10.0f;

	void Awake()
	{
		m_camera = GetComponent<Camera>();
		doFit();
	}

	void Update()
	{
		doFit();
	}

	void doFit()
	{
		if (Screen.width > Screen.height)
		{
			m_horizonalSize = m_horizontalSize;
		}
		else
		{
			m_horizonalSize = m_verticalSize;
		}
		// Example: a 1920x1080 screen with 10 gives 10*1080/1920 = 5.625.
		float orthographicSize = m_horizonalSize * Screen.height / Screen.width;
		m_camera.orthographicSize = orthographicSize;
	}
}
