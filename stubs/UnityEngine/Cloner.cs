// Stand-in for the Unity engine (not Unity's code): Instantiate's copying. A game object is cloned with its
// children and components; a component's serialised state is copied as Unity's serialiser would (public and
// [SerializeField] fields of serialisable types, nested [Serializable] objects, arrays and lists copied deeply),
// the rest comes from the field initialisers; references into the cloned hierarchy point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [Serializable]/[NonSerialized] are read as Unity's serialiser reads them
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags k_Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		// Unity's serialiser stops nesting plain serialisable objects at this depth
		const int k_MaxDepth = 7;
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		// placeRoot sets the clone root's pose (Instantiate with position and rotation)
		internal static Object Instantiate(Object original, Action<Transform> placeRoot)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			if (sourceRoot == null)
			{
				Object copy = CreateLike(original);
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject so)
					ScriptableObject.Awaken(so);
				return copy;
			}

			World.BeginBuild();
			try
			{
				GameObject root = CloneObjects(sourceRoot, map);
				foreach (KeyValuePair<Object, Object> pair in map)
					if (pair.Key is Component)
						CopyFields(pair.Key, pair.Value, map);
				root.name = sourceRoot.name + "(Clone)";
				root.transform.localPosition = sourceRoot.transform.position;
				root.transform.localRotation = sourceRoot.transform.rotation;
				placeRoot?.Invoke(root.transform);
				if (root.m_ActiveSelf)
					World.ForActiveSubtree(root, go =>
					{
						foreach (Component c in go.m_Components.ToArray())
							World.Activate(c);
					});
				return map[original];
			}
			finally
			{
				World.EndBuild();
			}
		}

		static Object CreateLike(Object original)
		{
			Type type = original.GetType();
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return (Object)Activator.CreateInstance(type, true);
			return (Object)RuntimeHelpers.GetUninitializedObject(type);
		}

		// the objects and their components, made through their parameterless constructors, fields not yet copied
		static GameObject CloneObjects(GameObject source, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name, false);
			clone.layer = source.layer;
			clone.tag = source.tag;
			clone.hideFlags = source.hideFlags;
			clone.m_ActiveSelf = source.m_ActiveSelf;
			map[source] = clone;
			foreach (Component c in source.m_Components)
				map[c] = clone.AddComponentInternal(c.GetType());
			foreach (Transform child in source.transform.m_Children)
			{
				GameObject childClone = CloneObjects(child.gameObject, map);
				childClone.transform.m_Parent = clone.transform;
				clone.transform.m_Children.Add(childClone.transform);
			}
			return clone;
		}

		// copies source's state into target, walking the class chain from the most derived type to the engine's bases
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == s_Engine;
				foreach (FieldInfo f in t.GetFields(k_Fields))
				{
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral)
						continue;
					if (!engine && !IsSerialized(f))
						continue;
					f.SetValue(target, Copy(f.GetValue(source), f.FieldType, map, engine, depth));
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
				return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type type)
		{
			if (type.IsArray)
				return type.GetArrayRank() == 1 && IsSerializableElement(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				return IsSerializableElement(type.GetGenericArguments()[0]);
			return IsSerializableElement(type);
		}

		static bool IsSerializableElement(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
				return true;
			if (type.IsArray || type.IsInterface || type.IsAbstract || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type))
				return false;
			return type.Assembly == s_Engine || (type.Attributes & TypeAttributes.Serializable) != 0;
		}

		// a copy of one serialised value; engine fields copy whatever they hold
		static object Copy(object value, Type fieldType, Dictionary<Object, Object> map, bool engine, int depth)
		{
			if (value == null)
				return null;
			Type type = value.GetType();
			if (value is Object obj)
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (type.IsPrimitive || type.IsEnum || value is string || value is Delegate || value is Type)
				return value;
			if (type.IsValueType && type.Assembly == s_Engine)
				return value;
			if (value is Array array)
			{
				if (array.Rank != 1)
					return engine ? array.Clone() : null;
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
					copy.SetValue(Copy(array.GetValue(i), type.GetElementType(), map, engine, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)value;
				var copy = (IList)Activator.CreateInstance(type, list.Count);
				Type element = type.GetGenericArguments()[0];
				foreach (object item in list)
					copy.Add(Copy(item, element, map, engine, depth));
				return copy;
			}
			if (!engine && !IsSerializableElement(type))
				return null;
			if (!engine && !type.IsValueType && depth >= k_MaxDepth)
				return null;
			if (engine && type.Assembly != s_Engine)
				return value;
			object result = type.IsValueType ? RuntimeHelpers.GetUninitializedObject(type) : CreatePlain(type);
			CopyFields(value, result, map, depth + 1);
			return result;
		}

		static object CreatePlain(Type type)
		{
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
