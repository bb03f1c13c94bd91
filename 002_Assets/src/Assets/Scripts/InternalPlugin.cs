/*
 * Static helpers that read the device language and pass exit and reset-statistics confirmation
 * requests on to PluginMessageReciever.
 */
using UnityEngine;

public class InternalPlugin {
	
	
	//**************** возвращает код языка системы
	public static string GetLanguage () 
	{
			// Off Android the result stays "en". On Android, unlisted languages also fall to "en"
			// through the default case, so the result is always one of nine two-letter codes.
			string resultLanguage="en";
			
			if(Application.platform==RuntimePlatform.Android)
			{
				switch (Application.systemLanguage)
				{
					case SystemLanguage.Russian:
							resultLanguage="ru";
						break;
					case SystemLanguage.German:
							resultLanguage="de";
						break;
					case SystemLanguage.Italian:
							resultLanguage="it";
						break;
					case SystemLanguage.Spanish:
							resultLanguage="es";
						break;
					case SystemLanguage.French:
							resultLanguage="fr";
						break;
					case SystemLanguage.Chinese:
							resultLanguage="zh";
						break;
					case SystemLanguage.Japanese:
							resultLanguage="ja";
						break;
					case SystemLanguage.Korean:
							resultLanguage="ko";
						break;
					default:
					case SystemLanguage.English:
							resultLanguage="en";
						break;
				}
			}
		
			return resultLanguage;
	}

	
	
	
	//**************** вызывает диалог запроса подтверждения окончания работы приложения 
	
	public static void ShowExtitDialog()
	{
		PluginMessageReciever.askUserAboutExit();
	}
	
	public static void ShowDialogResetStatistic()
	{
		PluginMessageReciever.askUserAboutResetStatistic();
	}	
	
}
