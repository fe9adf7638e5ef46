// Stand-in for UnityEngine.Screen (see README).
namespace UnityEngine
{
	/// <summary>Holds the screen settings; nothing is shown.</summary>
	public static class Screen
	{
		private static int s_Width, s_Height;

		static Screen()
		{
			Reset();
		}

		public static int width { get { return s_Width; } }

		public static int height { get { return s_Height; } }

		public static ScreenOrientation orientation { get; set; }

		public static bool showCursor { get; set; }

		public static bool lockCursor { get; set; }

		/// <summary>
		/// The fullscreen argument is ignored; Unity also switches the display mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_Width = width;
			s_Height = height;
		}

		internal static void Reset()
		{
			SetResolution(1280, 720, false);
			orientation = ScreenOrientation.LandscapeLeft;
			showCursor = true;
			lockCursor = false;
		}
	}
}
