using System.Drawing;

namespace garleRix
{
	/// <summary>
	/// The palette and fonts every form of the restore agent is drawn with: a dark blue top bar
	/// with white text over white panels with black labels.
	/// </summary>
	public class Colors
	{
		public static Color BACK_COLOR_RGB = Color.FromArgb(0, 84, 147);
		public static Color PANEL_BACK_COLOR_RGB = Color.FromArgb(0, 84, 147);
		public static Color PANEL_BACK_COLOR_WHITE = Color.White;
		public static Color BACK_COLOR_WHITE = Color.White;
		public static Color BACK_COLOR_CONTROL_BOX_MOUSEOVER = Color.FromArgb(0, 120, 200);
		public static Color BACK_COLOR_CONTROL_BOX_MOUSELEAVE = Color.FromArgb(0, 84, 147);
		public static Color FORE_COLOR_RGB = Color.FromArgb(0, 84, 147);
		public static Color FORE_COLOR_WHITE = Color.White;
		public static Color FORE_COLOR_BLACK = Color.Black;
		public static Color COLOR_MANDATORY_ERROR = Color.Red;

		public static Font FONT_TOPBAR = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
		public static Font FONT_CLOSE_BTN = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
		public static Font FONT_LABEL = new Font("Microsoft Sans Serif", 8.25F);
		public static Font FONT_LABEL_Italic = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic);
		public static Font FONT_INPUT_CONTROLS = new Font("Microsoft Sans Serif", 8.25F);
	}
}
