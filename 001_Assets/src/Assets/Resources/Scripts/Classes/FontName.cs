/*
 * Serializable enum of eight font identifiers, two Symbol and six Figure entries.
 */
using System;

[Serializable]
public enum FontName
{
	SymbolNormal,
	SymbolSmall,
	FigureNormal,
	FigureSmall,
	FigureBrown,
	FigureKafel,
	FigureGray,
	FigureRed
}
