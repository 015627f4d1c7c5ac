// Stand-in for CrossPlatformInput from Unity's sample assets, which reads the device's buttons: here
// the host presses a button for one frame.
public static class CrossPlatformInput
{
	// Host hook: the button pressed during this frame, or null.
	public static string buttonDown;

	public static bool GetButtonDown(string name)
	{
		return name == buttonDown;
	}
}
