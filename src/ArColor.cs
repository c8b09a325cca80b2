using UnityEngine;

// a static class to extend Color
public static class ArColor {
	
	// hex representation of the color between 000000 and FFFFFF
	public static string ToHex(this Color color) {	
		Color32 color32 = color;
		// Alpha is dropped and each channel becomes two uppercase hex digits, e.g. Color.red gives
		// FF0000.
		string hex = color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");
		return hex;
	}
	
}
