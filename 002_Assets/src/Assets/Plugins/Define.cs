using System;

// ####  класс содержащий информацию об определениях сборки
public class Define : UnityEngine.Object
{
	// #### ставим true - когда хотим добавить отладочный функционал (например - вывод окна с ошибкой в случаях, когда не срабатывает какая либо функция )
	// #### !!!!!! перед выпуском - ставим в false !!!!!!
	public static bool debug=false;
	// #### ставим true - если хотим собрать для Корейского рынка
	public static bool koreanBuild=false;
	// #### ставим true - если хотим собрать платную версию, ставим в false- если делаем бесплатную
	public static bool freeVersion=false;
	public static int availableLevels=4;
}
