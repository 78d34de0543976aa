// Stand-in for NGUI's NGUIText: text alignment and the colour/markup codes of label text.
using System.Text;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	public static int HexToDecimal (char ch)
	{
		switch (ch)
		{
			case '0': return 0x0;
			case '1': return 0x1;
			case '2': return 0x2;
			case '3': return 0x3;
			case '4': return 0x4;
			case '5': return 0x5;
			case '6': return 0x6;
			case '7': return 0x7;
			case '8': return 0x8;
			case '9': return 0x9;
			case 'a': case 'A': return 0xA;
			case 'b': case 'B': return 0xB;
			case 'c': case 'C': return 0xC;
			case 'd': case 'D': return 0xD;
			case 'e': case 'E': return 0xE;
			case 'f': case 'F': return 0xF;
		}
		return 0xF;
	}

	/// <summary>Colour from six (RRGGBB) or eight (RRGGBBAA) hex digits starting at offset.</summary>
	public static Color ParseColor (string text, int offset)
	{
		if (text.Length >= offset + 8) return ParseColor32(text, offset);
		return ParseColor24(text, offset);
	}

	public static Color ParseColor24 (string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		float f = 1f / 255f;
		return new Color(f * r, f * g, f * b);
	}

	public static Color ParseColor32 (string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		int a = (HexToDecimal(text[offset + 6]) << 4) | HexToDecimal(text[offset + 7]);
		float f = 1f / 255f;
		return new Color(f * r, f * g, f * b, f * a);
	}

	/// <summary>Length of the markup tag at index ([rrggbb], [-], [b], [url=...], ...), or 0 when none starts there.</summary>
	static int SymbolLength (string text, int index)
	{
		if (text[index] != '[') return 0;
		int end = text.IndexOf(']', index + 1);
		if (end < 0) return 0;
		string tag = text.Substring(index + 1, end - index - 1);
		int len = end - index + 1;
		switch (tag)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url": case "/t":
				return len;
		}
		if (tag.StartsWith("url=")) return len;
		if (tag.Length == 2 && IsHex(tag)) return len;
		if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag)) return len;
		return 0;
	}

	static bool IsHex (string s)
	{
		for (int i = 0; i < s.Length; ++i)
		{
			char c = s[i];
			if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F'))) return false;
		}
		return true;
	}

	/// <summary>The text without its markup tags.</summary>
	public static string StripSymbols (string text)
	{
		if (text == null) return null;
		StringBuilder sb = null;
		for (int i = 0; i < text.Length; )
		{
			int len = SymbolLength(text, i);
			if (len > 0)
			{
				if (sb == null) sb = new StringBuilder(text.Substring(0, i));
				i += len;
				continue;
			}
			if (sb != null) sb.Append(text[i]);
			++i;
		}
		return (sb != null) ? sb.ToString() : text;
	}
}
