/*
 * Wraps a Level and parses its two colour strings into Unity Colors once, at construction. index,
 * platformCount and angleMax read straight through to the wrapped Level.
 */
using Newtonsoft.Json;
using UnityEngine;

public class LevelWithColor {
    public Level level;
    public Color uiColor;
    public Color matColor;

    public int index
    {
        get { return this.level.index; }
    }

    public int platformCount
    {
        get { return this.level.platformCount; }
    }

    public float angleMax {
        get { return this.level.angleMax; }
    }

    public LevelWithColor(Level level) {
        this.level = level;

        Color color;
        // If parsing fails, the field keeps its default Color; color is reused for the second
        // parse.
        if (ColorUtility.TryParseHtmlString(level.uiColor, out color)) {
            this.uiColor = color;
        }

        if (ColorUtility.TryParseHtmlString(level.matColor, out color)) {
            this.matColor = color;
        }
    }

    /// <summary>
    /// Returns the single "p_reg" whatever index is passed.
    /// </summary>
    public string[] PrefabsForPlatformIndex(int index) {
        return new string[] { "p_reg" };
    }

    public void CopyFrom(LevelWithColor levelWithColor) {
        // Copies into the existing wrapped Level rather than swapping the reference, so anything
        // else holding that Level also sees the new values.
        this.level.CopyFrom(levelWithColor.level);
        this.uiColor = levelWithColor.uiColor;
        this.matColor = levelWithColor.matColor;
    }
}
