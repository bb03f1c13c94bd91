using UnityEngine;

// Надпись: общий цвет текста
public class LabelScript : MonoBehaviour
{
    public static Color defaultTextColor = Color.white;
}
