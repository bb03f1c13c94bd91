/*
 * Names the menu's phases; Default is 0, so an unset MenuPhase field reads as Default.
 */
using System;

[Serializable]
public enum MenuPhase 
{
	Default,
	ShowSplash,
	MainMenu,
	ShowCredits,
	SelectLevel,
	Option
}
