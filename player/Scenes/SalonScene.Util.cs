using System.Reflection;
using UnityEngine;

// The salon builder's own helpers: private fields, sounds and animations (the shared ones are in
// SceneParts).
public static partial class SalonScene
{
	// A private serialized field, as the scene file sets it.
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	// Every sound field still empty gets a blank sound of its name: effects half a second, loops two.
	static T Sounds<T>(T target)
	{
		foreach (FieldInfo field in target.GetType().GetFields()) {
			if (field.GetValue(target) != null) {
				continue;
			}
			if (field.FieldType == typeof(SAEffect)) {
				field.SetValue(target, CharacterBuilder.Sound(field.Name, 0.5f));
			} else if (field.FieldType == typeof(SALoop)) {
				field.SetValue(target, Loop(field.Name, 2f));
			}
		}
		return target;
	}

	static SALoop Loop(string name, float length)
	{
		return Sound<SALoop>(name, length);
	}

	static Animation Animation(GameObject owner, params (string name, float length, WrapMode wrapMode)[] clips)
	{
		Animation animation = owner.AddComponent<Animation>();
		foreach (var entry in clips) {
			AddClip(animation, entry.name, entry.length, entry.wrapMode);
		}
		return animation;
	}
}
