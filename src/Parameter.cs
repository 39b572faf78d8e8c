/*
 * Tweakable values for the on-screen parameter panel. The base class stores a name, the shader
 * property ID made from that name and the time it was last used. The integer, float and boolean
 * kinds each draw their own IMGUI control and write the edited value back into their public field.
 */
using UnityEngine;
using System.Text;

public class Parameter {
	public string name;
	public string displayName;
	public int id;
	public float lastCalled;

	protected ParameterTweaker _tweaker;
	protected StringBuilder _stringBuilder;

	public Parameter(string name) {
		this.name = name;
		// Shader.PropertyToID gives the same int for the same name, so the panel finds parameters
		// by this ID and not by comparing strings.
		id = Shader.PropertyToID(name);
		lastCalled = Time.time;
	
		// An enabled ParameterTweaker must exist when a parameter is built, because the next line
		// reads its shared builder.
		_tweaker = SingleBehaviour<ParameterTweaker>.Instance;
		_stringBuilder = _tweaker.stringBuilder;
	}

	public void Timestamp () {
		lastCalled = Time.time;
	}

	public virtual void OnGUI() {
	}
}

public class IntParameter : Parameter {
	public int value;
	public int max;

	public IntParameter(string name, string displayName, int value, int max) : base(name) {
		this.displayName = displayName;
		this.value = value;
		this.max = max;
	}

	public override void OnGUI() {
		GUI.backgroundColor = Color.black;
		if (GUILayout.Button(displayName, GUILayout.Width(Screen.width * 0.8f))) {
			// Each click moves value up by one and wraps, so with max 3 it cycles 0, 1, 2, 0.
			value = (value + 1) % max;
		}
		GUI.backgroundColor = Color.clear;
	}
}

public class FloatParameter : Parameter {
	public float min;
	public float max;
	public float value;

	public FloatParameter(string name, float value, float min, float max) : base(name) {
		this.min = min;
		this.value = value;
		this.max = max;
	}

	public override void OnGUI() {
		_stringBuilder.Length = 0;
		_stringBuilder.Append(name);
		_stringBuilder.Append(": (");
		// Rounds down to two decimals for the label only: 0.567 shows as 0.56 and -0.561 as -0.57.
		_stringBuilder.Append(Mathf.Floor(value * 100.0f) / 100.0f);
		_stringBuilder.Append(") ");
		
		if (GUILayout.Button(_stringBuilder.ToString(), GUILayout.MaxWidth(_tweaker.width * 0.5f))) {
		}

		value = GUILayout.HorizontalSlider(value, min, max);
	}
}

public class BoolParameter : Parameter {
	public bool value;

	public BoolParameter(string name, bool value) : base(name) {
		this.value = value;
	}

	public override void OnGUI () {
		value = GUILayout.Toggle(value, name, GUILayout.Width(Screen.width * 0.2f));
	}
}
