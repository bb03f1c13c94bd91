/*
 * Holds game-wide static state: last level ids, bonus and logo flags, menu load state, sound
 * switches and the room limit. InitCommonCode sets the 320x480 design size in Screen2D, then loads
 * the music and effects switches from PlayerPrefs. The switches are stored as 1 or 0, and a
 * missing key counts as on.
 */
using UnityEngine;

// Общие для всей игры данные и настройки
public class Global
{
	public static int lastLevelsId = 1;
	public static int lastLevelId = 1;
	public static bool bonusLevel;
	public static int mainMenuSceneLoadState;
	public static bool showedLogo;
	public static bool musicGain = true;
	public static bool sfxGain = true;
	public static bool useUnityFont;
	public static int maxRoomCount = Define.availableLevels;

	public static void LoadGameSetting()
	{
		musicGain = PlayerPrefs.GetInt("MusicGain", 1) == 1;
		sfxGain = PlayerPrefs.GetInt("SfxGain", 1) == 1;
	}

	public static void SaveGameSetting()
	{
		PlayerPrefs.SetInt("MusicGain", musicGain ? 1 : 0);
		PlayerPrefs.SetInt("SfxGain", sfxGain ? 1 : 0);
	}

	public static void InitCommonCode()
	{
		Screen2D.SetOriginScreenSize(320, 480);
		LoadGameSetting();
	}

	public static string GetDocumentsPath()
	{
		// Ends with a slash so that file names can be appended directly.
		return Application.persistentDataPath + "/";
	}
}
