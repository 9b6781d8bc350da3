// Stand-in for UnityEngine.Object: names, identity, the "destroyed is null" rule, Instantiate, Destroy and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		int id = nextId++;
		internal bool destroyed;
		string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		/// <summary>
		/// This stub uses the type's short name, so a GameObject prints as "Cube (GameObject)",
		/// where Unity prints the namespace-qualified name, "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			if (!aLive || !bLive) return aLive == bLive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object other ? this == other : o == null && !this; }

		public override int GetHashCode() { return id; }

		public static void Destroy(Object o)
		{
			if (o) Engine.toDestroy.Add(o);
		}

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			// Here a child object or a component on one marks its whole root hierarchy to be kept.
			// Unity instead only warns that DontDestroyOnLoad works for root GameObjects and
			// leaves a non-root object alone.
			if (go) go.transform.root.gameObject.keepOnLoad = true;
		}

		static readonly Dictionary<Type, Array> found = new Dictionary<Type, Array>();

		/// <summary>Forgets the found objects: called whenever objects come, go or change their active state.</summary>
		internal static void Changed() { found.Clear(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			if (Object.found.TryGetValue(typeof(T), out Array cached)) return ((T[])cached).Where(o => o).ToArray();
			var found = new List<T>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (go is T t) found.Add(t);
				foreach (Component c in go.components)
					if (c is T tc && c) found.Add(tc);
			}
			T[] result = found.ToArray();
			Object.found[typeof(T)] = result;
			return result;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Clone(source);
			if (original is GameObject) return copy as T;
			return copy.components[source.components.IndexOf(original as Component)] as T;
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			GameObject copy = Clone(source, position, rotation);
			if (original is GameObject) return copy as T;
			return copy.components[source.components.IndexOf(original as Component)] as T;
		}

		static GameObject Clone(GameObject source, Vector3? position = null, Quaternion? rotation = null)
		{
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			foreach (var pair in map)
				if (pair.Value is Component c && !(c is Transform)) CopyFields(pair.Key, c, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position ?? source.transform.position;
			copy.transform.rotation = rotation ?? source.transform.rotation;
			Engine.Adopt(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, false);
			go.components.Clear();
			map[source] = go;
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelfValue = source.activeSelfValue;
			foreach (Component c in source.components)
			{
				Component copy;
				if (c is Transform t)
				{
					Transform nt = (Transform)Activator.CreateInstance(t.GetType());
					nt.CopyLocal(t);
					copy = nt;
					go.transform = nt;
				}
				else if (c.GetType().Assembly == typeof(Object).Assembly || !(c is MonoBehaviour))
					copy = (Component)c.MemberwiseCloneComponent();
				else
					copy = (Component)Activator.CreateInstance(c.GetType());
				copy.gameObject = go;
				copy.destroyed = false;
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				go.components.Add(copy);
				map[c] = copy;
			}
			if (parent != null) go.transform.SetParent(parent, false);
			foreach (Transform child in source.transform.children.ToArray())
				CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(Object from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = to.GetType().Assembly == typeof(Object).Assembly || !(to is MonoBehaviour);
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.Name == "gameObjectValue") continue;
					bool serialized = engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (!serialized || f.IsNotSerialized || f.IsInitOnly || !(engineType || Serializable(f.FieldType))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Events.UnityEvent e) return e.Remapped(x => (Object)Remap(x, map));
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsPrimitive)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		internal object MemberwiseCloneComponent()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = nextId++;
			return copy;
		}
	}
}
