/*
 * Logging helpers that join their parts into one string and hand it to the Unity console. Plain
 * builds a Line, and each style property wraps it in one more rich-text tag and returns a new
 * Line, so D.Plain("hp ", 5).Red.Bold.Log() prints <b><color=red>hp 5</color></b>.
 */
using UnityEngine;

public static class D
{
    public static void Log(params object[] parts)
    {
        Debug.Log(string.Concat(parts));
    }

    public static void Error(params object[] parts)
    {
        Debug.LogError(string.Concat(parts));
    }

    public static Line Plain(params object[] parts)
    {
        return new Line(string.Concat(parts));
    }

    public class Line
    {
        private readonly string _text;

        public Line(string text)
        {
            _text = text;
        }

        public Line Red => Color("red");
        public Line Green => Color("green");
        public Line Blue => Color("blue");
        public Line Bold => new Line("<b>" + _text + "</b>");
        public Line Italic => new Line("<i>" + _text + "</i>");

        public void Log()
        {
            Debug.Log(_text);
        }

        private Line Color(string color)
        {
            return new Line("<color=" + color + ">" + _text + "</color>");
        }
    }
}
