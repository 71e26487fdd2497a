/*
 * Whenever the cursor is unlocked, draws a centered notice box during the GUI pass and locks the
 * cursor again.
 */
using UnityEngine;

[System.Serializable]
public class FocusUI : MonoBehaviour
{ public float width;
	public float height;
	public FocusUI()
	{
		width = 400f;
		height = 200f;
	}

	public virtual void OnGUI()
	{
		if (!Screen.lockCursor)
		{
			// On a 1024x768 screen this gives left 312 and top 284.
			var left = 0.5f * (Screen.width - width);
			var top = 0.5f * (Screen.height - height);
			GUI.skin.box.alignment = TextAnchor.MiddleCenter;
			GUI.Box(new Rect(left, top, width, height), "Click to Restore Mouse Focus");
			Screen.lockCursor = true;
		}
	}
}
