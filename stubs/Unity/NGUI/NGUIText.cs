// Stand-in of NGUI's NGUIText: only the parsing of the inline colour codes.
public static class NGUIText
{
	/// When text at index starts a [rrggbb] or [-] code, moves index past it and returns true.
	public static bool ParseSymbol(string text, ref int index)
	{
		if (text == null || index < 0 || index + 2 >= text.Length || text[index] != '[') return false;
		if (text[index + 1] == '-' && text[index + 2] == ']') { index += 3; return true; }
		if (index + 7 < text.Length && text[index + 7] == ']')
		{
			for (int i = 1; i <= 6; i++) if (!System.Uri.IsHexDigit(text[index + i])) return false;
			index += 8;
			return true;
		}
		return false;
	}
}
