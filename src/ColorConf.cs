/*
 * Maps integer color codes to names by index; out-of-range codes return a readable message instead
 * of throwing.
 */
using UnityEngine;

public class ColorConf {
    public static string[] COLORS = new string[]{ "none", "blue", "green", "orange", "pink", "red", "yellow" };

    

    public static string ColorToString(int type) {
        if (type >= 0 && type < COLORS.Length)
            return COLORS[type];
        return "unknown color: " + type;
    }
}
