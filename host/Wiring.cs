// The start's scene wiring: what the Unity editor's scene and prefab files would hold. Scenes and
// prefabs are not written as assets; a scene is built from the game's own components on plain
// GameObjects, and their empty reference fields are filled with the plainest objects: a child
// carrying the field's type, a blank asset, or a scene singleton that is already there.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Wiring
{
	// How deep the generic fill creates children for children.
	const int MaxDepth = 3;

	// Prefabs live under this inactive root: Instantiate copies them active, as from an asset.
	static GameObject prefabRoot;

	// Objects the scene being built already holds, by type, so singletons are shared.
	static readonly Dictionary<Type, Component> sceneObjects = new Dictionary<Type, Component>();

	// Field-specific choices a scene makes: (owner type, field name) -> what to put there.
	static readonly Dictionary<string, Func<object>> overrides = new Dictionary<string, Func<object>>();

	// The same, for values made from the object that holds the field (children of it).
	static readonly Dictionary<string, Func<Component, object>> ownedOverrides = new Dictionary<string, Func<Component, object>>();

	public static void BeginScene()
	{
		sceneObjects.Clear();
		overrides.Clear();
		ownedOverrides.Clear();
		if (prefabRoot == null) {
			prefabRoot = new GameObject("[prefabs]");
			prefabRoot.SetActive(false);
			Object.DontDestroyOnLoad(prefabRoot);
			UnityStandIn.Engine.HoldAssets(prefabRoot);
		}
	}

	// Puts value into every owner.field (any serialized field) that the fill reaches; owner may be
	// the field's declaring type or a subclass (the subclass's choice wins).
	public static void Set(Type owner, string field, Func<object> value)
	{
		overrides[owner.Name + "." + field] = value;
	}

	// A Set value: a child of the owner carrying these components (the field gets the child's
	// GameObject, transform or component of the field's type).
	public static Func<object> Child(params Type[] components)
	{
		return () => components;
	}

	// Puts value(the component holding the field) into every owner.field that the fill reaches.
	public static void Set(Type owner, string field, Func<Component, object> value)
	{
		ownedOverrides[owner.Name + "." + field] = value;
	}

	// A scene object: an inactive GameObject carrying the components, filled; Activate wakes it.
	public static GameObject Root(string name, params Type[] components)
	{
		GameObject go = NewObject(name, null, components, 0, false);
		go.SetActive(false);
		return go;
	}

	public static void Activate(params GameObject[] objects)
	{
		foreach (GameObject go in objects) {
			go.SetActive(true);
		}
	}

	// A prefab: a filled GameObject carrying the components, kept out of the scene.
	public static GameObject Prefab(string name, params Type[] components)
	{
		return NewObject(name, prefabRoot.transform, components, 1, false);
	}

	// A UI prefab (a screen): its root carries a RectTransform.
	public static GameObject UiPrefab(string name, params Type[] components)
	{
		return NewObject(name, prefabRoot.transform, components, 1, true);
	}

	static GameObject NewObject(string name, Transform parent, Type[] components, int depth, bool ui)
	{
		foreach (Type t in components) {
			ui |= IsUi(t);
		}
		GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent, false);
		} else {
			go.SetActive(false);
		}
		List<Component> added = new List<Component>();
		foreach (Type t in components) {
			Component c = Find(go, t) ?? go.AddComponent(t);
			added.Add(c);
			// An Animator animates its own object: never shared with other objects' fields.
			if ((depth == 0 && t != typeof(Animator)) || IsSingleton(t)) {
				sceneObjects[t] = c;
			}
		}
		foreach (Component c in added) {
			Fill(c, depth);
		}
		return go;
	}

	static Component Find(GameObject go, Type t)
	{
		foreach (Component c in go.GetComponents<Component>()) {
			if (t.IsInstanceOfType(c)) {
				return c;
			}
		}
		return null;
	}

	static bool IsUi(Type t)
	{
		return t.Namespace == "UnityEngine.UI" || typeof(Canvas).IsAssignableFrom(t) || typeof(CanvasGroup).IsAssignableFrom(t)
			|| t.Name.EndsWith("Screen") || t.Name.EndsWith("ScreenLogic") || typeof(ScreenController).IsAssignableFrom(t)
			|| typeof(UIWidgetMaker).IsAssignableFrom(t);
	}

	static bool IsSingleton(Type t)
	{
		for (Type b = t; b != null; b = b.BaseType) {
			if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>)) {
				return true;
			}
		}
		return false;
	}

	// Fills the empty serialized reference fields of a game object (component or asset).
	public static void Fill(object owner, int depth)
	{
		Component component = owner as Component;
		for (Type t = owner.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
					continue;
				}
				Func<object> chosen;
				if (overrides.TryGetValue(owner.GetType().Name + "." + f.Name, out chosen) || overrides.TryGetValue(t.Name + "." + f.Name, out chosen)) {
					object choice = chosen();
					Type[] child = choice as Type[];
					if (child != null) {
						GameObject go = NewObject(f.Name, component.transform, child, depth + 1, false);
						choice = f.FieldType == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : (object)Find(go, f.FieldType);
					}
					f.SetValue(owner, choice);
					continue;
				}
				Func<Component, object> owned;
				if (component != null && ownedOverrides.TryGetValue(t.Name + "." + f.Name, out owned)) {
					f.SetValue(owner, owned(component));
					continue;
				}
				// A field hidden in the inspector is never wired in the editor: it stays empty.
				if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(owner) as Object != null || f.GetCustomAttribute<HideInInspector>() != null) {
					continue;
				}
				Object value = Make(f.FieldType, f.Name, component, depth);
				if (value != null) {
					f.SetValue(owner, value);
				}
			}
		}
	}

	static readonly Dictionary<Type, Type> concrete = new Dictionary<Type, Type> {
		{ typeof(Renderer), typeof(SpriteRenderer) },
		{ typeof(Collider), typeof(BoxCollider) },
		{ typeof(UnityEngine.UI.Graphic), typeof(UnityEngine.UI.Image) },
		{ typeof(UnityEngine.UI.Selectable), typeof(UnityEngine.UI.Button) },
		{ typeof(Texture), typeof(Texture2D) },
	};

	// The plainest object of a field's type.
	static Object Make(Type type, string name, Component owner, int depth)
	{
		Type real;
		if (concrete.TryGetValue(type, out real)) {
			type = real;
		}
		if (type.IsAbstract) {
			return null;
		}
		Component existing;
		if (sceneObjects.TryGetValue(type, out existing) && existing != null) {
			return type == typeof(GameObject) ? (Object)existing.gameObject : existing;
		}
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
			if (owner == null || depth >= MaxDepth) {
				return null;
			}
			if (type == typeof(Transform) || type == typeof(RectTransform)) {
				GameObject child = new GameObject(name, typeof(RectTransform));
				child.transform.SetParent(owner.transform, false);
				return child.transform;
			}
			if (type == typeof(GameObject)) {
				GameObject child = new GameObject(name, typeof(RectTransform));
				child.transform.SetParent(owner.transform, false);
				return child;
			}
			return Find(NewObject(name, owner.transform, new[] { type }, depth + 1, false), type);
		}
		if (typeof(ScriptableObject).IsAssignableFrom(type)) {
			ScriptableObject so = ScriptableObject.CreateInstance(type);
			so.name = name;
			if (depth < MaxDepth) {
				Fill(so, depth + 1);
			}
			return so;
		}
		if (type == typeof(Texture2D)) {
			return new Texture2D(1, 1);
		}
		if (type == typeof(Sprite)) {
			return Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
		}
		ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
		return ctor == null ? null : (Object)ctor.Invoke(null);
	}
}
