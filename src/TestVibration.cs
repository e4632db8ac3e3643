/*
 * A Unity MonoBehaviour that tests device vibration: Start initializes LLVibrationManager once,
 * then each OnGUI pass draws a column of fourteen immediate-mode buttons, one per listed
 * VibrationType. Each button's label shows whether that type is reported available, and clicking
 * it plays that vibration.
 */
using UnityEngine;

public class TestVibration : MonoBehaviour
{
	/// <summary>
	/// Initializes the vibration manager once, before any button queries availability or plays a
	/// vibration.
	/// </summary>
	private void Start()
	{
		LLVibrationManager.Initialize();
	}

	/// <summary>
	/// Label is "+ " or "- " plus the type name, e.g. "+ Alert" when available; a click plays the
	/// vibration whatever the prefix shows.
	/// </summary>
	private void DrawVibrationButton(float rectX, float rectY, float rectWidth, float rectHeight, VibrationType vibrationType)
	{
		var rect = new Rect(rectX, rectY, rectWidth, rectHeight);
		var isVibrationAvailable = LLVibrationManager.IsVibrationAvailable(vibrationType);
		var vibrationTypeName = (isVibrationAvailable ? "+ " : "- ") + vibrationType.ToString();
		if (GUI.Button(rect, vibrationTypeName))
		{
			LLVibrationManager.PlayVibration(vibrationType);
		}
	}

	/// <summary>
	/// Buttons are 80% of screen width and start 10% in, so they are centered; each is 5% of height
	/// with rows 6% apart, leaving a 1% gap. At 1000 pixels high the rows start at 30, 90, and so
	/// on up to 810, and the fourteenth ends at 860.
	/// </summary>
	private void OnGUI()
	{
		var screenWidth = Screen.width;
		var screenHeight = Screen.height;

		float rectX = 0.1f * screenWidth;
		float rectY = 0.03f * screenHeight;
		float deltaSpacing = 0.06f * screenHeight;
		float rectWidth = 0.8f * screenWidth;
		float rectHeight = 0.05f * screenHeight;
		// Font size is 3.5% of screen height, truncated to an int: 35 at 1000 pixels.
		GUI.skin.button.fontSize = (int)(0.035f * Screen.height);

		DrawVibrationButton(rectX, rectY + deltaSpacing * 0, rectWidth, rectHeight, VibrationType.Standard);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 1, rectWidth, rectHeight, VibrationType.Alert);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 2, rectWidth, rectHeight, VibrationType.Peek);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 3, rectWidth, rectHeight, VibrationType.Pop);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 4, rectWidth, rectHeight, VibrationType.Cancel);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 5, rectWidth, rectHeight, VibrationType.TryAgain);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 6, rectWidth, rectHeight, VibrationType.Failed);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 7, rectWidth, rectHeight, VibrationType.NotificationSuccess);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 8, rectWidth, rectHeight, VibrationType.NotificationWarning);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 9, rectWidth, rectHeight, VibrationType.NotificationError);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 10, rectWidth, rectHeight, VibrationType.ImpactLight);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 11, rectWidth, rectHeight, VibrationType.ImpactMedium);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 12, rectWidth, rectHeight, VibrationType.ImpactHeavy);
		DrawVibrationButton(rectX, rectY + deltaSpacing * 13, rectWidth, rectHeight, VibrationType.Selection);
	}
}
