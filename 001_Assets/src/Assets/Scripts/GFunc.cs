using UnityEngine;

// Общие функции
public static class GFunc
{
    public static float toFloat(float value)
    {
        return value;
    }

    public static float LerpFloat(float a, float b, float t)
    {
        return a + (b - a) * t;
    }

	// Значение атрибута: "1" или "true"
    public static bool parseBool(string value)
    {
        return value == "1" || value.ToLower() == "true";
    }

	// Единичный вектор по углу в градусах
    public static Vector2 AngleToVector2(float angle)
    {
        float r = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(r), Mathf.Sin(r));
    }

	// Угол вектора в градусах, 0..360
    public static float Vector2ToAngle(Vector2 v)
    {
        float angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
        return angle < 0 ? angle + 360 : angle;
    }

	// Поворот вектора на угол в градусах
    public static Vector2 RotateByAngle(Vector2 v, float angle)
    {
        float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
        return new Vector2(v.x * c - v.y * s, v.x * s + v.y * c);
    }

    public static Vector2 Vector2Perp(Vector2 v)
    {
        return new Vector2(-v.y, v.x);
    }

    public static Vector2 Vector2RPerp(Vector2 v)
    {
        return new Vector2(v.y, -v.x);
    }

	// Пересекаются ли отрезки a1-a2 и b1-b2
    public static bool IntersectLine(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
    {
        float d = (a2.x - a1.x) * (b2.y - b1.y) - (a2.y - a1.y) * (b2.x - b1.x);
        if (d == 0)
            return false;
        float t = ((b1.x - a1.x) * (b2.y - b1.y) - (b1.y - a1.y) * (b2.x - b1.x)) / d;
        float u = ((b1.x - a1.x) * (a2.y - a1.y) - (b1.y - a1.y) * (a2.x - a1.x)) / d;
        return t >= 0 && t <= 1 && u >= 0 && u <= 1;
    }

	// Поиск потомка по имени
    public static GameObject GetChildByName(GameObject root, string name)
    {
        foreach (Component item in root.GetComponentsInChildren(typeof(Transform), true))
            if (item.gameObject.name == name)
                return item.gameObject;
        return null;
    }

	// Горб: 0 на краях отрезка 0..1, p2 в точке p1
    public static float GetValueF1(float x, float p1, float p2)
    {
        return x < p1 ? p2 * x / p1 : p2 * (1 - x) / (1 - p1);
    }

	// Коэффициент от k до 1 по положению x между a и b
    public static float FloatK(float x, float a, float b, float k)
    {
        return k + (1 - k) * Mathf.Min(1, Mathf.Max(0, (x - a) / (b - a)));
    }
}
