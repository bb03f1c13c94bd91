/*
 * Serializable enum of language codes, with None first and nine languages.
 */
using System;

[Serializable]
public enum LocalizationLang
{
	None,
	RU,
	EN,
	DE,
	FR,
	ES,
	IT,
	KO,
	JA,
	ZH
}
