/*
 * Picks a font, font size and line-spacing change for a UI Text from the current language, in
 * Awake or again through Reset. The language comes from Global once that is initialized, and
 * otherwise from Utils.GetLanguage. Fonts are loaded from Resources under Fonts/ on first request
 * and cached in static fields that all instances share. The size is rescaled by the ratio between
 * the new font's rate and the current font's rate, then the per-language offset is added.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextFontChanger : MonoBehaviour
{
	const string k_FontPath = "Fonts/";

	public Text text;

	public enum FontTypes
	{
		Bombardier = 0,
		MoeumT_R,
		Hard_Grunge,
		Hunter,
		HeadlineR,
		GenEi_Gothic_N,
		Sharp_chinese,
	};
	/// <summary>
	/// These must equal the loaded assets' names, since SetNewTextSizeRate also matches them
	/// against text.font.name.
	/// </summary>
	public const string k_FontName_Bombardier 		= "BOMBARD_";
	public const string k_FontName_MoeumT_R 		= "HMFMMUEX";
	public const string k_FontName_Hard_Grunge		= "Hard Grunge";
	public const string k_FontName_Hunter 			= "HUNTER__";
	public const string k_FontName_HeadLineR		= "HeadlineR";
	public const string k_FontName_GenEi_Gothic_N	= "GenEiGothicN-U-KL";
	public const string k_FontName_Sharp_chinese	= "Sharp_chinese";
	
	/// <summary>
	/// Relative glyph scale per font, with Bombardier as the 1.0 reference; only ratios of two
	/// rates are used.
	/// </summary>
	const float k_SizeRate_Bombardier 		= 1.0f;
	const float k_SizeRate_MoeumT_R 		= 0.87f;
	const float k_SizeRate_Hard_Grunge		= 0.73f;
	const float k_SizeRate_Hunter 			= 0.53f;
	const float k_SizeRate_HeadlineR		= 0.61f;
	const float k_SizeRate_GenEi_Gothic_N	= 0.75f;
	const float k_SizeRate_Sharp_chinese	= 0.64f;
	
	
	public FontTypes fontKorean = FontTypes.MoeumT_R;
	public FontTypes fontJapen = FontTypes.GenEi_Gothic_N;
	public FontTypes fontChineseTraditional = FontTypes.GenEi_Gothic_N;
	public FontTypes fontChinese = FontTypes.Sharp_chinese;
	[Header("Set font by language")]
	public FontTypes fontDefault;
	public FontTypes fontFrench;
	public FontTypes fontItalian;
	public FontTypes fontGerman;
	public FontTypes fontSpanish;
	public FontTypes fontPortuguese;
	
	[Header("Set font size off set")]
	public int sizeOffSet_Default;
	public int sizeOffSet_Korean;
	public int sizeOffSet_Japanese;
	public int sizeOffSet_French;
	public int sizeOffSet_Italian;
	public int sizeOffSet_German;
	public int sizeOffSet_Spanish;
	public int sizeOffSet_Portuguese;
	public int sizeOffSet_ChineseTraditional;
	public int sizeOffSet_Chinese;

	[Header("Set line Spacing off set")]
	public float lineSpacingOffSet_Default;
	public float lineSpacingOffSet_Korean;
	public float lineSpacingOffSet_Japanese;
	public float lineSpacingOffSet_French;
	public float lineSpacingOffSet_Italian;
	public float lineSpacingOffSet_German;
	public float lineSpacingOffSet_Spanish;
	public float lineSpacingOffSet_Portuguese;
	public float lineSpacingOffSet_ChineseTraditional;
	public float lineSpacingOffSet_Chinese;

	/// <summary>
	/// Filled lazily by GetFont and kept for the whole run by every component.
	/// </summary>
	static Font m_Bombardier;
	static Font m_MoeumT_R;
	static Font m_Hard_Grunge;
	static Font m_Hunter;
	static Font m_HeadlineR;
	static Font m_GenEi_Gothic_N;
	static Font m_Sharp_chinese;

	/// <summary>
	/// Computes the font size for the specified font type
	/// </summary>
	/// <param name="newFontType">New font type.</param>
	/// <returns>New Size.</returns>
	int SetNewTextSizeRate(FontTypes newFontType)
	{
		// An unlisted enum value keeps rate 1.
		float newFontSizeRate = 1;

		switch(newFontType)
		{
		case FontTypes.Bombardier:
			newFontSizeRate = 1;
			break;
		case FontTypes.MoeumT_R:
			newFontSizeRate = k_SizeRate_MoeumT_R;
			break;
		case FontTypes.Hard_Grunge:
			newFontSizeRate = k_SizeRate_Hard_Grunge;
			break;
		case FontTypes.Hunter:
			newFontSizeRate = k_SizeRate_Hunter;
			break;
		case FontTypes.HeadlineR:
			newFontSizeRate = k_SizeRate_HeadlineR;
			break;
		case FontTypes.GenEi_Gothic_N:
			newFontSizeRate = k_SizeRate_GenEi_Gothic_N;
			break;
		case FontTypes.Sharp_chinese:
			newFontSizeRate = k_SizeRate_Sharp_chinese;
			break;
		}

		// The current font is identified by asset name, and an unknown name counts as rate 1.
		float oldFontSizeRate = 1;

		switch(text.font.name)
		{
		case k_FontName_Bombardier:
			oldFontSizeRate = 1;
			break;
		case k_FontName_MoeumT_R:
			oldFontSizeRate = k_SizeRate_MoeumT_R;
			break;
		case k_FontName_Hard_Grunge:
			oldFontSizeRate = k_SizeRate_Hard_Grunge;
			break;
		case k_FontName_Hunter:
			oldFontSizeRate = k_SizeRate_Hunter;
			break;
		case k_FontName_HeadLineR:
			oldFontSizeRate = k_SizeRate_HeadlineR;
			break;
		case k_FontName_GenEi_Gothic_N:
			oldFontSizeRate = k_SizeRate_GenEi_Gothic_N;
			break;
		case k_FontName_Sharp_chinese:
			oldFontSizeRate = k_SizeRate_Sharp_chinese;
			break;
		}

		// Example: size 40 in Hunter (0.53) switching to MoeumT_R (0.87) gives 40 × 0.87 / 0.53 ≈
		// 65.66, rounded to 66. With the same font before and after, the size is unchanged.
		return Mathf.RoundToInt (text.fontSize * (newFontSizeRate / oldFontSizeRate));
	}

	/// <summary>
	/// Returns the cached font, loading it the first time; an unlisted value returns null.
	/// </summary>
	static Font GetFont(FontTypes fontType)
	{
		switch(fontType)
		{
		case FontTypes.Bombardier:
			if(m_Bombardier == null)
				m_Bombardier = LoadFont(k_FontName_Bombardier);
			return m_Bombardier;
		case FontTypes.MoeumT_R:
			if(m_MoeumT_R == null)
				m_MoeumT_R = LoadFont(k_FontName_MoeumT_R);
			return m_MoeumT_R;
		case FontTypes.Hard_Grunge:
			if(m_Hard_Grunge == null)
				m_Hard_Grunge = LoadFont(k_FontName_Hard_Grunge);
			return m_Hard_Grunge;
		case FontTypes.Hunter:
			if(m_Hunter == null)
				m_Hunter = LoadFont(k_FontName_Hunter);
			return m_Hunter;
		case FontTypes.HeadlineR:
			if(m_HeadlineR == null)
				m_HeadlineR = LoadFont(k_FontName_HeadLineR);
			return m_HeadlineR;
		case FontTypes.GenEi_Gothic_N:
			if(m_GenEi_Gothic_N == null)
				m_GenEi_Gothic_N = LoadFont(k_FontName_GenEi_Gothic_N);
			return m_GenEi_Gothic_N;
		case FontTypes.Sharp_chinese:
			if(m_Sharp_chinese == null)
				m_Sharp_chinese = LoadFont(k_FontName_Sharp_chinese);
			return m_Sharp_chinese;
		}

		return null;
	}

	static Font LoadFont(string name)
	{
		// Resources.Load returns null when no Font exists at that path.
		return Resources.Load<Font>(k_FontPath + name);
	}

	public void Reset()
	{
		// Unity calls Reset in the editor when the component is added or reset, so the language
		// setup also runs there.
		Awake();
	}

	void Awake ()
	{
		FontTypes newFontType;
		int newSizeOffSet = 0;
		float newLapsingOffSet = 0;

		SystemLanguage lang = Global.Instance.isInitialized ? Global.Instance.language : Utils.GetLanguage();
		// Languages without a case, including English, use the Default fields.
		switch(lang)
		{
		case SystemLanguage.Korean:
			newFontType = fontKorean;
			newSizeOffSet = sizeOffSet_Korean;
			newLapsingOffSet = lineSpacingOffSet_Korean;
			break;
		case SystemLanguage.Japanese:
			newFontType = fontJapen;
			newSizeOffSet = sizeOffSet_Japanese;
			newLapsingOffSet = lineSpacingOffSet_Japanese;
			break;
		case SystemLanguage.French:
			newFontType = fontFrench;
			newSizeOffSet = sizeOffSet_French;
			newLapsingOffSet = lineSpacingOffSet_French;
			break;
		case SystemLanguage.Italian:
			newFontType = fontItalian;
			newSizeOffSet = sizeOffSet_Italian;
			newLapsingOffSet = lineSpacingOffSet_Italian;
			break;
		case SystemLanguage.German:
			newFontType = fontGerman;
			newSizeOffSet = sizeOffSet_German;
			newLapsingOffSet = lineSpacingOffSet_German;
			break;
		case SystemLanguage.Spanish:
			newFontType = fontSpanish;
			newSizeOffSet = sizeOffSet_Spanish;
			newLapsingOffSet = lineSpacingOffSet_Spanish;
			break;
		case SystemLanguage.Portuguese:
			newFontType = fontPortuguese;
			newSizeOffSet = sizeOffSet_Portuguese;
			newLapsingOffSet = lineSpacingOffSet_Portuguese;
			break;
		case SystemLanguage.ChineseTraditional:
			newFontType = fontChineseTraditional;
			newSizeOffSet = sizeOffSet_ChineseTraditional;
			newLapsingOffSet = lineSpacingOffSet_ChineseTraditional;
			break;
		case SystemLanguage.Chinese:
			newFontType = fontChinese;
			newSizeOffSet = sizeOffSet_Chinese;
			newLapsingOffSet = lineSpacingOffSet_Chinese;
			break;

		default:
			newFontType = fontDefault;
			newSizeOffSet = sizeOffSet_Default;
			newLapsingOffSet = lineSpacingOffSet_Default;
			break;
		}

		var font = GetFont(newFontType);

		// Best-fit Text sizes itself, so its fontSize is left alone. Otherwise each run adds
		// newSizeOffSet to the rescaled size.
		if(!text.resizeTextForBestFit)
			text.fontSize = SetNewTextSizeRate(newFontType) + newSizeOffSet;

		// Added to the current spacing, so every run of Awake applies the offset once more.
		if(newLapsingOffSet != 0)
			text.lineSpacing += newLapsingOffSet;

		if(font != text.font)
			text.font = font;
	}

	/// <summary>
	/// Outlines the Text's rect in red when selected. Both axes are scaled by lossyScale.x, and
	/// sizes of zero or less are drawn as 50 so the box stays visible.
	/// </summary>
	public void OnDrawGizmosSelected()
	{
		var size = text.rectTransform.sizeDelta * text.rectTransform.lossyScale.x;

		if(size.x <= 0)
			size.x = 50;
		if(size.y <= 0)
			size.y = 50;

		Vector2 offset;
		offset = new Vector2 ();
		// Moves from the pivot to the rect's center: pivot x 0 with width 100 shifts the box 50 to
		// the right.
		offset.x = this.transform.position.x + (0.5f - text.rectTransform.pivot.x) * size.x;
		offset.y = this.transform.position.y + (0.5f - text.rectTransform.pivot.y) * size.y;

		Gizmos.color = Color.red;
		Gizmos.DrawWireCube (offset, size);
	}
}
