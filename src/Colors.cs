/*
 * Supplies named colour constants and converts hex codes, 0–255 channel values and string names
 * into Unity Color values. Each static field is built during type initialization by rgb, which
 * divides each 0–255 channel by 255 into Unity's 0–1 range and leaves the colour fully opaque.
 * Clear is the one field that is also passed through Alpha, to set its opacity to zero. Code
 * parses a hex string without using the table, while ByName maps an exact field name back to that
 * field's current value. All members are static, so callers use them without a component instance
 * even though the class derives from MonoBehaviour.
 */
using UnityEngine;
using System.Globalization;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The colour fields are public and static but not readonly, so assigning to one changes the value
/// seen by every later reader and by ByName.
/// </summary>
public class Colors : MonoBehaviour
{
	/// <summary>
	/// White with alpha 0; field initializers run in textual order, but this one only calls static
	/// methods, so it does not depend on any other field being set first.
	/// </summary>
	public static Color Clear = Alpha (rgb (255, 255, 255), 0);
	/// <summary>
	/// A flat grey at 80 per channel, between Midnightgray (75) and Dimgray (105); rgb gives it
	/// alpha 1, as it does every field except Clear.
	/// </summary>
	public static Color Dark = rgb (80, 80, 80);
	public static Color White = rgb (255, 255, 255);
	public static Color Whitesmoke = rgb (245, 245, 245);
	public static Color Gainsboro = rgb (220, 220, 220);
	public static Color Lightgrey = rgb (211, 211, 211);
	public static Color Silver = rgb (192, 192, 192);
	public static Color Darkgray = rgb (169, 169, 169);
	public static Color Gray = rgb (128, 128, 128);
	public static Color Dimgray = rgb (105, 105, 105);
	public static Color Black = rgb (0, 0, 0);
	public static Color Red = rgb (255, 0, 0);
	public static Color Orangered = rgb (255, 69, 0);
	public static Color Tomato = rgb (255, 99, 71);
	public static Color Coral = rgb (255, 127, 80);
	public static Color Salmon = rgb (250, 128, 114);
	public static Color Lightsalmon = rgb (255, 160, 122);
	public static Color Darksalmon = rgb (233, 150, 122);
	public static Color Peru = rgb (205, 133, 63);
	public static Color Saddlebrown = rgb (139, 69, 19);
	public static Color Sienna = rgb (160, 82, 45);
	public static Color Chocolate = rgb (210, 105, 30);
	public static Color Sandybrown = rgb (244, 164, 96);
	public static Color Darkred = rgb (139, 0, 0);
	public static Color Maroon = rgb (128, 0, 0);
	public static Color Brown = rgb (165, 42, 42);
	public static Color Firebrick = rgb (178, 34, 34);
	public static Color Crimson = rgb (188, 6, 12);
	public static Color Indianred = rgb (205, 92, 92);
	public static Color Lightcoral = rgb (240, 128, 128);
	public static Color Rosybrown = rgb (188, 143, 143);
	public static Color Palevioletred = rgb (219, 112, 147);
	public static Color Deeppink = rgb (255, 20, 147);
	public static Color Hotpink = rgb (255, 105, 180);
	public static Color Lightpink = rgb (255, 182, 193);
	public static Color Pink = rgb (255, 192, 203);
	public static Color Mistyrose = rgb (255, 228, 225);
	public static Color Linen = rgb (250, 240, 230);
	public static Color Seashell = rgb (255, 245, 238);
	public static Color Lavenderblush = rgb (255, 240, 245);
	public static Color Snow = rgb (255, 250, 250);
	public static Color Yellow = rgb (255, 255, 0);
	public static Color Gold = rgb (255, 215, 0);
	public static Color Orange = rgb (255, 165, 0);
	public static Color Darkorange = rgb (255, 140, 0);
	public static Color Goldenrod = rgb (218, 165, 32);
	public static Color Darkgoldenrod = rgb (184, 134, 11);
	public static Color Darkkhaki = rgb (189, 183, 107);
	public static Color Burlywood = rgb (222, 184, 135);
	public static Color Tan = rgb (210, 180, 140);
	public static Color Khaki = rgb (240, 230, 140);
	public static Color Peachpuff = rgb (255, 218, 185);
	public static Color Navajowhite = rgb (255, 222, 173);
	public static Color Palegoldenrod = rgb (238, 232, 170);
	public static Color Moccasin = rgb (255, 228, 181);
	public static Color Wheat = rgb (245, 222, 179);
	public static Color Bisque = rgb (255, 228, 196);
	public static Color Blanchedalmond = rgb (255, 235, 205);
	public static Color Papayawhip = rgb (255, 239, 213);
	public static Color Cornsilk = rgb (255, 248, 220);
	public static Color Lightyellow = rgb (255, 255, 224);
	public static Color Lightgoldenrodyellow = rgb (250, 250, 210);
	public static Color Lemonchiffon = rgb (255, 250, 205);
	public static Color Antiquewhite = rgb (250, 235, 215);
	public static Color Beige = rgb (245, 245, 220);
	public static Color Oldlace = rgb (253, 245, 230);
	public static Color Ivory = rgb (255, 255, 240);
	public static Color Floralwhite = rgb (255, 250, 240);
	public static Color Greenyellow = rgb (173, 255, 47);
	public static Color Yellowgreen = rgb (154, 205, 50);
	public static Color Olive = rgb (128, 128, 0);
	public static Color Darkolivegreen = rgb (85, 107, 47);
	public static Color Olivedrab = rgb (107, 142, 35);
	public static Color Chartreuse = rgb (127, 255, 0);
	public static Color Lawngreen = rgb (124, 252, 0);
	public static Color Lime = rgb (0, 255, 0);
	public static Color Limegreen = rgb (50, 205, 50);
	public static Color Forestgreen = rgb (34, 139, 34);
	public static Color Green = rgb (0, 128, 0);
	public static Color Darkgreen = rgb (0, 100, 0);
	public static Color Seagreen = rgb (46, 139, 87);
	public static Color Mediumseagreen = rgb (60, 179, 113);
	public static Color Darkseagreen = rgb (143, 188, 143);
	public static Color Lightgreen = rgb (144, 238, 144);
	public static Color Palegreen = rgb (152, 251, 152);
	public static Color Springgreen = rgb (0, 255, 127);
	public static Color Mediumspringgreen = rgb (0, 250, 154);
	public static Color Honeydew = rgb (240, 255, 240);
	public static Color Mintcream = rgb (245, 255, 250);
	public static Color Azure = rgb (240, 255, 255);
	public static Color Lightcyan = rgb (224, 255, 255);
	public static Color Aliceblue = rgb (240, 248, 255);
	public static Color Darkslategray = rgb (47, 79, 79);
	/// <summary>
	/// Darkslatenavy and Darkslatered reuse the 47 and 79 channel values of Darkslategray (47, 79,
	/// 79), moving the balance towards blue (47, 47, 79) and towards red (147, 47, 47).
	/// </summary>
	public static Color Darkslatenavy = rgb (47, 47, 79);
	public static Color Darkslatered = rgb (147, 47, 47);
	public static Color Steelblue = rgb (70, 130, 180);
	public static Color Mediumaquamarine = rgb (102, 205, 170);
	public static Color Aquamarine = rgb (127, 255, 212);
	public static Color Mediumturquoise = rgb (72, 209, 204);
	public static Color Turquoise = rgb (64, 224, 208);
	public static Color Lightseagreen = rgb (32, 178, 170);
	public static Color Darkcyan = rgb (0, 139, 139);
	public static Color Teal = rgb (0, 128, 128);
	public static Color Cadetblue = rgb (95, 158, 160);
	public static Color Darkturquoise = rgb (0, 206, 209);
	public static Color Aqua = rgb (0, 255, 255);
	/// <summary>
	/// Cyan and Aqua hold identical channel values but are separate fields, so reassigning one
	/// leaves the other unchanged.
	/// </summary>
	public static Color Cyan = rgb (0, 255, 255);
	public static Color Lightblue = rgb (173, 216, 230);
	public static Color Powderblue = rgb (176, 224, 230);
	public static Color Paleturquoise = rgb (175, 238, 238);
	public static Color Skyblue = rgb (135, 206, 235);
	public static Color Lightskyblue = rgb (135, 206, 250);
	public static Color Deepskyblue = rgb (0, 191, 255);
	public static Color Dodgerblue = rgb (30, 144, 255);
	public static Color Ghostwhite = rgb (248, 248, 255);
	public static Color Lavender = rgb (230, 230, 250);
	public static Color Lightsteelblue = rgb (176, 196, 222);
	public static Color Slategray = rgb (112, 128, 144);
	public static Color Lightslategray = rgb (119, 136, 153);
	public static Color Indigo = rgb (75, 0, 130);
	public static Color Darkslateblue = rgb (72, 61, 139);
	public static Color Midnightblue = rgb (25, 25, 112);
	public static Color Navy = rgb (0, 0, 128);
	public static Color Darkblue = rgb (0, 0, 139);
	public static Color Slateblue = rgb (106, 90, 205);
	public static Color Mediumslateblue = rgb (123, 104, 238);
	public static Color Cornflowerblue = rgb (100, 149, 237);
	public static Color Royalblue = rgb (65, 105, 225);
	public static Color Mediumblue = rgb (0, 0, 205);
	public static Color Blue = rgb (0, 0, 255);
	public static Color Thistle = rgb (216, 191, 216);
	public static Color Plum = rgb (221, 160, 221);
	public static Color Orchid = rgb (218, 112, 214);
	public static Color Violet = rgb (238, 130, 238);
	public static Color Fuchsia = rgb (255, 0, 255);
	/// <summary>
	/// Magenta repeats Fuchsia's values as a second, independent field; the two can diverge if
	/// either is reassigned.
	/// </summary>
	public static Color Magenta = rgb (255, 0, 255);
	public static Color Mediumpurple = rgb (147, 112, 219);
	public static Color Mediumorchid = rgb (186, 85, 211);
	public static Color Darkorchid = rgb (153, 50, 204);
	public static Color Blueviolet = rgb (138, 43, 226);
	public static Color Darkviolet = rgb (148, 0, 211);
	public static Color Purple = rgb (128, 0, 128);
	public static Color Darkmagenta = rgb (139, 0, 139);
	public static Color Mediumvioletred = rgb (199, 21, 133);

	/// <summary>
	/// Midnightblack and Midnightgray are flat greys at 50 and 75 per channel, both darker than
	/// Dimgray at 105.
	/// </summary>
	public static Color Midnightblack = rgb (50, 50, 50);
	public static Color Midnightgray = rgb (75, 75, 75);

	/// <summary>
	/// A pink at (255, 152, 226); ByName recognises it only by the exact spelling "BulletPink".
	/// </summary>
	public static Color BulletPink = rgb (255, 152, 226);


	/// <summary>
	/// Parses a hex colour of three, six or eight digits, with or without a leading '#', into a
	/// Color. Three digits are expanded by doubling each one. Six digits give red, green and blue
	/// in pairs, and eight digits add alpha in the last pair. When the string has six or fewer
	/// characters, alpha defaults to FF, which is fully opaque.
	/// </summary>
	public static Color Code (string str)		// #H
	{
		// The pattern is anchored with ^, so it targets only a '#' at the very start. The length
		// that remains afterwards decides which layout the following lines read.
		str = str.RegReplace("^#",string.Empty);
		int length = str.Length;
		// Example: "#F80" becomes "F80" (length 3), so red reads "FF", green "88" and blue "00".
		// Any other length reads fixed pairs at offsets 0, 2 and 4, which requires at least six
		// characters.
		string redHex = length == 3 ? str.Substring(0,1) + str.Substring(0,1) : str.Substring(0,2);
		string greenHex = length == 3 ? str.Substring(1,1) + str.Substring(1,1) : str.Substring(2,2);
		string blueHex = length == 3 ? str.Substring(2,1) + str.Substring(2,1) : str.Substring(4,2);
		// Alpha is read only when the string is longer than six characters, taking the seventh and
		// eighth digits; "3366CC80" gives alpha 0x80, which is 128.
		string alphaHex = str.Length > 6 ? str.Substring(6,2) : "FF";

		// NumberStyles.HexNumber parses digits without a 0x prefix and accepts either letter case.
		// Any non-hex character makes int.Parse throw a FormatException instead of returning a
		// fallback colour.
		int r = int.Parse (redHex, NumberStyles.HexNumber);
		int g = int.Parse (greenHex, NumberStyles.HexNumber);
		int b = int.Parse (blueHex, NumberStyles.HexNumber);
		int a = int.Parse (alphaHex, NumberStyles.HexNumber);

		// Each 0–255 value is divided by 255f to reach Unity's 0–1 range. "F80" ends as (1,
		// 136/255 ≈ 0.533, 0, 1), and an alpha of 128 becomes about 0.502.
		return new Color (r / 255f, g / 255f, b / 255f, a / 255f);
	}

	/// <summary>
	/// Converts 0–255 channels to a Color by dividing by 255f; nothing clamps the input, so 510
	/// would yield 2.0 in that channel. The three-argument Color constructor sets alpha to 1, which
	/// is why every table entry except Clear is opaque.
	/// </summary>
	public static Color rgb (int red, int green, int blue)
	{
		return new Color (red / 255f, green / 255f, blue / 255f);
	}

	/// <summary>
	/// Returns a new Color with the same red, green and blue and the given alpha; Color is a
	/// struct, so the caller's value is not modified. Alpha is expected in the 0–1 range, not
	/// 0–255: Alpha(Red, 0.5f) gives half-transparent red.
	/// </summary>
	public static Color Alpha (Color color, float alpha)
	{
		return new Color (color.r, color.g, color.b, alpha);
	}

	/// <summary>
	/// Looks up a colour by its exact, case-sensitive field name. Any string that matches no name,
	/// such as null, an empty string or "red" in lower case, returns White.
	/// </summary>
	public static Color ByName (string colorName)
	{
		// White is the fallback. Every test below is a separate if with no else, so all of them
		// are evaluated and the last match would win; since every name is distinct, at most one
		// ever matches.
		Color result = White;

		// Names must be kept in step with the fields by hand: a newly added field cannot be found
		// by name until a matching line is added here.
		if (colorName == "Clear") 						result = Clear; 
		if (colorName == "White") 						result = White; 
		if (colorName == "Whitesmoke") 					result = Whitesmoke; 
		if (colorName == "Gainsboro") 					result = Gainsboro; 
		if (colorName == "Lightgrey") 					result = Lightgrey; 
		if (colorName == "Silver") 						result = Silver; 
		if (colorName == "Darkgray") 					result = Darkgray; 
		if (colorName == "Gray") 						result = Gray; 
		if (colorName == "Dimgray") 					result = Dimgray; 
		if (colorName == "Black") 						result = Black; 
		if (colorName == "Red") 						result = Red; 
		if (colorName == "Orangered") 					result = Orangered; 
		if (colorName == "Tomato") 						result = Tomato; 
		if (colorName == "Coral") 						result = Coral; 
		if (colorName == "Salmon") 						result = Salmon; 
		if (colorName == "Lightsalmon") 				result = Lightsalmon; 
		if (colorName == "Darksalmon") 					result = Darksalmon; 
		if (colorName == "Peru") 						result = Peru; 
		if (colorName == "Saddlebrown") 				result = Saddlebrown; 
		if (colorName == "Sienna") 						result = Sienna; 
		if (colorName == "Chocolate") 					result = Chocolate; 
		if (colorName == "Sandybrown") 					result = Sandybrown; 
		if (colorName == "Darkred") 					result = Darkred; 
		if (colorName == "Maroon") 						result = Maroon; 
		if (colorName == "Brown") 						result = Brown; 
		if (colorName == "Firebrick") 					result = Firebrick; 
		if (colorName == "Crimson") 					result = Crimson; 
		if (colorName == "Indianred") 					result = Indianred; 
		if (colorName == "Lightcoral") 					result = Lightcoral; 
		if (colorName == "Rosybrown") 					result = Rosybrown; 
		if (colorName == "Palevioletred") 				result = Palevioletred; 
		if (colorName == "Deeppink") 					result = Deeppink; 
		if (colorName == "Hotpink") 					result = Hotpink; 
		if (colorName == "Lightpink") 					result = Lightpink; 
		if (colorName == "Pink") 						result = Pink; 
		if (colorName == "Mistyrose") 					result = Mistyrose; 
		if (colorName == "Linen") 						result = Linen; 
		if (colorName == "Seashell") 					result = Seashell; 
		if (colorName == "Lavenderblush") 				result = Lavenderblush; 
		if (colorName == "Snow") 						result = Snow; 
		if (colorName == "Yellow") 						result = Yellow; 
		if (colorName == "Gold") 						result = Gold; 
		if (colorName == "Orange") 						result = Orange; 
		if (colorName == "Darkorange") 					result = Darkorange; 
		if (colorName == "Goldenrod") 					result = Goldenrod; 
		if (colorName == "Darkgoldenrod") 				result = Darkgoldenrod; 
		if (colorName == "Darkkhaki") 					result = Darkkhaki; 
		if (colorName == "Burlywood") 					result = Burlywood; 
		if (colorName == "Tan") 						result = Tan; 
		if (colorName == "Khaki") 						result = Khaki; 
		if (colorName == "Peachpuff") 					result = Peachpuff; 
		if (colorName == "Navajowhite") 				result = Navajowhite; 
		if (colorName == "Palegoldenrod") 				result = Palegoldenrod; 
		if (colorName == "Moccasin") 					result = Moccasin; 
		if (colorName == "Wheat") 						result = Wheat; 
		if (colorName == "Bisque") 						result = Bisque; 
		if (colorName == "Blanchedalmond") 				result = Blanchedalmond; 
		if (colorName == "Papayawhip") 					result = Papayawhip; 
		if (colorName == "Cornsilk") 					result = Cornsilk; 
		if (colorName == "Lightyellow") 				result = Lightyellow; 
		if (colorName == "Lightgoldenrodyellow") 		result = Lightgoldenrodyellow; 
		if (colorName == "Lemonchiffon") 				result = Lemonchiffon; 
		if (colorName == "Antiquewhite") 				result = Antiquewhite; 
		if (colorName == "Beige") 						result = Beige; 
		if (colorName == "Oldlace") 					result = Oldlace; 
		if (colorName == "Ivory") 						result = Ivory; 
		if (colorName == "Floralwhite") 				result = Floralwhite; 
		if (colorName == "Greenyellow") 				result = Greenyellow; 
		if (colorName == "Yellowgreen") 				result = Yellowgreen; 
		if (colorName == "Olive") 						result = Olive; 
		if (colorName == "Darkolivegreen") 				result = Darkolivegreen; 
		if (colorName == "Olivedrab") 					result = Olivedrab; 
		if (colorName == "Chartreuse") 					result = Chartreuse; 
		if (colorName == "Lawngreen") 					result = Lawngreen; 
		if (colorName == "Lime") 						result = Lime; 
		if (colorName == "Limegreen") 					result = Limegreen; 
		if (colorName == "Forestgreen") 				result = Forestgreen; 
		if (colorName == "Green") 						result = Green; 
		if (colorName == "Darkgreen") 					result = Darkgreen; 
		if (colorName == "Seagreen") 					result = Seagreen; 
		if (colorName == "Mediumseagreen") 				result = Mediumseagreen; 
		if (colorName == "Darkseagreen") 				result = Darkseagreen; 
		if (colorName == "Lightgreen") 					result = Lightgreen; 
		if (colorName == "Palegreen") 					result = Palegreen; 
		if (colorName == "Springgreen") 				result = Springgreen; 
		if (colorName == "Mediumspringgreen") 			result = Mediumspringgreen; 
		if (colorName == "Honeydew") 					result = Honeydew; 
		if (colorName == "Mintcream") 					result = Mintcream; 
		if (colorName == "Azure") 						result = Azure; 
		if (colorName == "Lightcyan") 					result = Lightcyan; 
		if (colorName == "Aliceblue") 					result = Aliceblue; 
		if (colorName == "Darkslategray") 				result = Darkslategray; 
		if (colorName == "Darkslatenavy") 				result = Darkslatenavy; 
		if (colorName == "Darkslatered") 				result = Darkslatered; 
		if (colorName == "Steelblue") 					result = Steelblue; 
		if (colorName == "Mediumaquamarine") 			result = Mediumaquamarine; 
		if (colorName == "Aquamarine") 					result = Aquamarine; 
		if (colorName == "Mediumturquoise") 			result = Mediumturquoise; 
		if (colorName == "Turquoise") 					result = Turquoise; 
		if (colorName == "Lightseagreen") 				result = Lightseagreen; 
		if (colorName == "Darkcyan") 					result = Darkcyan; 
		if (colorName == "Teal") 						result = Teal; 
		if (colorName == "Cadetblue") 					result = Cadetblue; 
		if (colorName == "Darkturquoise") 				result = Darkturquoise; 
		// Aqua and Cyan, like Fuchsia and Magenta further down, return equal values, so either
		// spelling gives the same colour unless one field has been reassigned.
		if (colorName == "Aqua") 						result = Aqua; 
		if (colorName == "Cyan") 						result = Cyan; 
		if (colorName == "Lightblue") 					result = Lightblue; 
		if (colorName == "Powderblue") 					result = Powderblue; 
		if (colorName == "Paleturquoise") 				result = Paleturquoise; 
		if (colorName == "Skyblue") 					result = Skyblue; 
		if (colorName == "Lightskyblue") 				result = Lightskyblue; 
		if (colorName == "Deepskyblue") 				result = Deepskyblue; 
		if (colorName == "Dodgerblue") 					result = Dodgerblue; 
		if (colorName == "Ghostwhite") 					result = Ghostwhite; 
		if (colorName == "Lavender") 					result = Lavender; 
		if (colorName == "Lightsteelblue") 				result = Lightsteelblue; 
		if (colorName == "Slategray") 					result = Slategray; 
		if (colorName == "Lightslategray") 				result = Lightslategray; 
		if (colorName == "Indigo") 						result = Indigo; 
		if (colorName == "Darkslateblue") 				result = Darkslateblue; 
		if (colorName == "Midnightblue") 				result = Midnightblue; 
		if (colorName == "Navy") 						result = Navy; 
		if (colorName == "Darkblue") 					result = Darkblue; 
		if (colorName == "Slateblue") 					result = Slateblue; 
		if (colorName == "Mediumslateblue") 			result = Mediumslateblue; 
		if (colorName == "Cornflowerblue") 				result = Cornflowerblue; 
		if (colorName == "Royalblue") 					result = Royalblue; 
		if (colorName == "Mediumblue") 					result = Mediumblue; 
		if (colorName == "Blue") 						result = Blue; 
		if (colorName == "Thistle") 					result = Thistle; 
		if (colorName == "Plum") 						result = Plum; 
		if (colorName == "Orchid") 						result = Orchid; 
		if (colorName == "Violet") 						result = Violet; 
		if (colorName == "Fuchsia") 					result = Fuchsia; 
		if (colorName == "Magenta") 					result = Magenta; 
		if (colorName == "Mediumpurple") 				result = Mediumpurple; 
		if (colorName == "Mediumorchid") 				result = Mediumorchid; 
		if (colorName == "Darkorchid") 					result = Darkorchid; 
		if (colorName == "Blueviolet") 					result = Blueviolet; 
		if (colorName == "Darkviolet") 					result = Darkviolet; 
		if (colorName == "Purple") 						result = Purple; 
		if (colorName == "Darkmagenta") 				result = Darkmagenta; 
		if (colorName == "Mediumvioletred") 			result = Mediumvioletred; 
		// The three colours outside the standard set are matched last, using the same spelling as
		// their field names.
		if (colorName == "Midnightblack") 				result = Midnightblack; 
		if (colorName == "Midnightgray") 				result = Midnightgray; 
		if (colorName == "BulletPink") 					result = BulletPink; 


		// The returned Color is a value copy of the field, so a caller changing it does not alter
		// the shared static.
		return result;
	}

}
