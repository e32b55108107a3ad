/*
 * Draws the smoothed frame time and frame rate in the top-left corner.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float _deltaTime = 0.0f;

	void Update()
	{
		// This moving average closes a tenth of the gap each frame, so 0.02 s and a 0.03 s frame
		// give 0.021 s. Unscaled time keeps it counting while paused.
		_deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		int w = Screen.width, h = Screen.height;

		var style = new GUIStyle();

		var rect = new Rect(0, 0, w, h * 2f / 100f);
		style.alignment = TextAnchor.UpperLeft;
		// Integer 2% of screen height: 1080 px gives size 21.
		style.fontSize = (h * 2 / 100);
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = _deltaTime * 1000.0f;
		float fps = 1.0f / _deltaTime;
		string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
		GUI.Label(rect, text, style);
	}
}
