/*
 * Wraps Unity immediate-mode GUI state changes and layout groups in disposable structs so that a
 * using block restores or closes them. Each factory method applies the change or begins the group
 * at once and returns a struct whose Dispose undoes it. Enabled and Color save the previous GUI
 * value and put it back, while Horizontal, Vertical, Area and ScrollView call the matching
 * GUILayout End method. Scopes must be disposed in reverse order of creation within the same OnGUI
 * pass, because GUILayout requires each begin call to pair with its end.
 */
using UnityEngine;
using System;

public static class GuiScope {
    public static EnabledDisposable Enabled(bool enabled) {
        var oldValue = GUI.enabled;
        GUI.enabled = enabled;
        return new EnabledDisposable(oldValue);
    }

    public static ColorDisposable Color(Color color) {
        var oldValue = GUI.color;
        GUI.color = color;
        return new ColorDisposable(oldValue);
    }

    public static HorizontalDisposable Horizontal() {
        GUILayout.BeginHorizontal();
        return new HorizontalDisposable();
    }

    public static VerticalDisposable Vertical() {
        GUILayout.BeginVertical();
        return new VerticalDisposable();
    }

    public static AreaDisposable Area(Rect rect) {
        GUILayout.BeginArea(rect);
        return new AreaDisposable();
    }

    /// <summary>
    /// The caller's scroll position is overwritten with the value BeginScrollView returns, so the
    /// variable must persist between OnGUI calls for scrolling to stick.
    /// </summary>
    public static ScrollViewDisposable ScrollView(ref Vector2 scrollPosition) {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        return new ScrollViewDisposable();
    }

    public static ScrollViewDisposable ScrollView(ref Vector2 scrollPosition, params GUILayoutOption[] options) {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, options);
        return new ScrollViewDisposable();
    }

    public struct EnabledDisposable : IDisposable {
        bool oldValue;
        public EnabledDisposable(bool oldValue) { this.oldValue = oldValue; }
        public void Dispose() { GUI.enabled = oldValue; }
    }

    public struct ColorDisposable : IDisposable {
        Color oldValue;
        public ColorDisposable(Color oldValue) { this.oldValue = oldValue; }
        public void Dispose() { GUI.color = oldValue; }
    }

    public struct HorizontalDisposable : IDisposable {
        public void Dispose() { GUILayout.EndHorizontal(); }
    }

    public struct VerticalDisposable : IDisposable {
        public void Dispose() { GUILayout.EndVertical(); }
    }

    public struct AreaDisposable : IDisposable {
        public void Dispose() { GUILayout.EndArea(); }
    }

    public struct ScrollViewDisposable : IDisposable {
        public void Dispose() { GUILayout.EndScrollView(); }
    }
}
