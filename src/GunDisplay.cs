/*
 * Drives a row of eight-square gauges. Start caches each bar's sprite renderers, then
 * SetAllBarLevels lights the chosen bar to a level and blanks every other bar.
 */
using UnityEngine;

public class GunDisplay : MonoBehaviour {
    public GameObject[] Bars;
    public Color OffColor;
    public Color[] Colors;

    SpriteRenderer[][] Renders;
    
    private void StuffArray(GameObject bar, out SpriteRenderer[] array) {
        array = new SpriteRenderer[8];
        for (int i = 0; i < 8; i++) {
            // Each bar needs children named with indices 0 to 7 in this pattern; if one is
            // missing, square is null and the next line throws.
            Transform square = bar.transform.Find("Backsquares (" + i + ")");
            array[i] = square.GetComponent<SpriteRenderer>();
        }
    }

    public void SetAllBarLevels(int bar, int level) {
        for (int i = 0; i < Bars.Length; i++) {
            SetBarLevel(Renders[i], i == bar ? level : 0, OffColor, Colors[i]);
        }
    }

    public void SetBarLevel(SpriteRenderer[] array, int level, Color offc, Color onc) {
        // Clamps the level to 0..8. For example, level 5 colours squares 0 to 4 on and 5 to 7 off.
        level = level > 8 ? 8 : level < 0 ? 0 : level;
        for (int i = 0; i < level; i++) {
            array[i].color = onc;
        }
        for (int i = level; i < 8; i++) {
            array[i].color = offc;
        }
    }

    void Start() {
        Renders = new SpriteRenderer[Bars.Length][];
        for (int i = 0; i < Bars.Length; i++) {
            StuffArray(Bars[i], out Renders[i]);
        }
    }
}
