using UnityEngine;
using System.Collections;

/// <summary>
/// A short text popup (e.g. the power-up just captured) that rises from where it was placed and
/// fades out, then removes itself.
/// </summary>
public class GuiPopupFX : MonoBehaviour
{
	public string text;
	public float duration = 1.5f;
	public float rise = 40;
	public GUIStyle style = new GUIStyle();

	private Vector3 mWorldPoint;
	private Vector2 mScreenPoint;
	private bool mFollowObject;
	private float mAge;

	/// <summary>
	/// Placed over a point in the arena, followed as the camera moves. The floor the object sits on
	/// is not needed for that.
	/// </summary>
	public void LocationFromObject(int floor, Vector3 worldPoint)
	{
		mWorldPoint = worldPoint;
		mFollowObject = true;
	}

	/// <summary>
	/// Placed at a GUI point (pixels, y down).
	/// </summary>
	public void LocationFromUI(Vector3 screenPoint)
	{
		mScreenPoint = new Vector2(screenPoint.x, screenPoint.y);
		mFollowObject = false;
	}

	private void Update()
	{
		mAge += Time.deltaTime;

		if (mAge >= duration)
		{
			Destroy(gameObject);
		}
	}

	private void OnGUI()
	{
		Vector2 p = mScreenPoint;

		if (mFollowObject && Camera.main)
		{
			Vector3 s = Camera.main.WorldToScreenPoint(mWorldPoint);
			p = new Vector2(s.x, Screen.height - s.y);
		}

		float u = Mathf.Clamp01(mAge / duration);
		Color c = GUI.color;
		GUI.color = new Color(c.r, c.g, c.b, 1 - u);
		GUI.Label(new Rect(p.x - 100, p.y - 20 - rise * u, 200, 40), text, style);
		GUI.color = c;
	}
}
