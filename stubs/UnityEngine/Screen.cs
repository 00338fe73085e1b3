// Engine stand-in: the screen's size, as the host sets it (800x600 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
	}
}
