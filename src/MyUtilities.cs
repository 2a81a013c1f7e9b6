/*
 * Loads a tab-separated integer grid from a Resources text asset, and recognizes a texture by a
 * fixed set of properties.
 */
using UnityEngine;

public class MyUtilities
{
	public static int[,] ParseFile(string filename, int arrayLength)
	{
		// Resources.Load returns null for a missing asset, so the ToString call on the next line
		// would then throw.
		TextAsset tileData = (TextAsset)Resources.Load(filename, typeof(TextAsset));
		string myData = tileData.ToString();

		// CR and LF are both separators and empty entries are dropped, so CRLF endings and blank
		// lines produce no rows.
		string[] splitData = myData.Split (new string[] {"\r", "\n"}, System.StringSplitOptions.RemoveEmptyEntries);

		int[,] spriteIndex = new int[splitData.Length, arrayLength];
		for (int i = 0; i < splitData.Length; ++i) {
			string currentLine = splitData[i];
			
			// Split this row into separate values separated by a tab
			string[] values = currentLine.Split (new char[] {'\t'});
			
			if (values.Length != arrayLength) {
				Debug.Log("Misforned input on line "+(i+1));
			}
			
			// Extra values are ignored, and a short line leaves its trailing cells at 0. For
			// arrayLength 3 and the line "4\t5", the row becomes 4, 5, 0.
			for (int j=0; j<Mathf.Min(values.Length, arrayLength); ++j) {
				int result;
				if (int.TryParse(values[j], out result)) {
					spriteIndex[i, j] = result;
				} else {
					// A non-numeric cell becomes -1, which tells it apart from the 0 left in a
					// missing cell.
					spriteIndex[i, j] = -1;
				}
			}
		}
		return spriteIndex;
	}

	public static bool isErrorImage (Texture tex)
	{
		// Every listed property must match, including an empty name and an 8x8 size.
		if (tex && tex.name == string.Empty
		    && tex.height == 8 && tex.width == 8
		    && tex.filterMode == FilterMode.Bilinear && tex.anisoLevel == 1
		    && tex.wrapMode == TextureWrapMode.Repeat && tex.mipMapBias == 0) {
						return true;
				}
		return false;
	}
}
