/*
 * Plain data for one level, with colours kept as strings. CopyFrom copies the scalar fields and
 * clones both arrays, so the copy and the source don't share them.
 */
using Newtonsoft.Json;
using UnityEngine;

public class Level
{
    public int index;
    public string uiColor;
    public string matColor;
    public int platformCount;
    public float angleMax;
    public int[] sectionStarts;
    public string[] prefabsForSection;

    public void CopyFrom(Level level) {
        this.index = level.index;
        this.uiColor = level.uiColor;
        this.matColor = level.matColor;
        this.platformCount = level.platformCount;
        this.angleMax = level.angleMax;
        // Clone makes a new shallow array; a null source array throws here.
        this.sectionStarts = (int[])level.sectionStarts.Clone();
        this.prefabsForSection = (string[])level.prefabsForSection.Clone();
    }
}
