using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Fills the serialized references that the scene builder leaves unset, as a scene would have them filled:
// a controller of the scene where the field wants one, else a new child named after the field holding
// that component (arrays get such children), and blank art for sprites, textures, materials and sounds.
public class Filler
{
	public readonly Dictionary<Type, Component> Scene = new Dictionary<Type, Component>();

	// array sizes the code indexes; other arrays get two entries
	static readonly Dictionary<string, int> Sizes = new Dictionary<string, int> {
		{ "balls", 18 }, { "unlockViewBalls", 18 }, { "ballTextures", 18 }, { "ballSprites", 18 },
		{ "shopPanelCircleImages", 18 }, { "shopPanelCoverImages", 18 }, { "shopPanelBallImages", 18 }, { "tubeTextures", 16 } };

	public T Add<T>(T c) where T : Component { Scene[typeof(T)] = c; return c; }

	public void Fill(Component c)
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				if ((f.IsPublic ? f.IsNotSerialized : !f.IsDefined(typeof(SerializeField), false)) || !typeof(UnityEngine.Object).IsAssignableFrom(e)) continue;
				object v = f.GetValue(c);
				if (!f.FieldType.IsArray) { if ((UnityEngine.Object)v == null) f.SetValue(c, Make(e, f.Name, c.transform)); continue; }
				if (v != null && ((Array)v).Length > 0) continue;
				int n;
				if (!Sizes.TryGetValue(f.Name, out n)) n = 2;
				Array a = Array.CreateInstance(e, n);
				for (int i = 0; i < n; i++) a.SetValue(Make(e, f.Name + i, c.transform), i);
				f.SetValue(c, a);
			}
	}

	object Make(Type t, string name, Transform parent)
	{
		Component known;
		if (Scene.TryGetValue(t, out known)) return known;
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
		{
			UnityEngine.Object art = t == typeof(Sprite) ? Blank.Sprite() : t == typeof(Texture2D) || t == typeof(Texture) ? new Texture2D(2, 2)
				: (UnityEngine.Object)Activator.CreateInstance(t, true);
			art.name = name;
			return art;
		}
		GameObject go = parent is RectTransform || t == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.transform.SetParent(parent, false);
		if (t == typeof(GameObject)) return go;
		if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
		if (t == typeof(Button)) go.AddComponent<Image>();
		Component c = go.AddComponent(t);
		if (t.Assembly != typeof(GameObject).Assembly) Fill(c);
		return c;
	}
}

// Blank art: a placeholder sprite.
public static class Blank
{
	public static Sprite Sprite(string name = "blank")
	{
		Sprite s = UnityEngine.Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.one * 0.5f);
		s.name = name;
		return s;
	}

}
