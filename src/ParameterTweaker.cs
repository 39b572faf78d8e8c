/*
 * Runs an on-screen debug panel of live values. Game code calls a Paint method every frame with a
 * name and a default. The first call creates a Parameter and adds it to the list. Later calls find
 * it by shader ID, refresh its timestamp and return the value edited in the panel. LateUpdate
 * toggles the panel and drops parameters that are no longer painted, and OnGUI draws the remaining
 * list in a scroll view.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ParameterTweaker : SingleBehaviour<ParameterTweaker>
{
	public static	bool enabled;

	List<Parameter>	_tweakedValues = new List<Parameter>();

	bool		_showing;
	bool		_parametersAreFolded;
	bool		_pressed;

	Vector2		_scroll;
	
	[System.NonSerialized]
	public float width;

	public GUISkin skin;

	string		_headerString = "<>";

	bool		_simulateHide;

	public bool	showing
	{
		get
		{
			return _showing;
		}
	}

	public StringBuilder	stringBuilder = new StringBuilder (100);

	void LateUpdate ()
	{
		// 4 touches works sometime better than showing when 5 fingers are present, especially when they are going
		// off the screen
		if ((Input.touchCount > 4 && enabled) || Input.GetKeyDown (KeyCode.D) || _simulateHide)
		{
			// _pressed stays true while five or more touches or the D key are held, so the panel
			// flips once per press and not every frame. A pending Hide skips this check and forces
			// the panel closed.
			if (!_pressed || _simulateHide)
			{
				_showing = !_showing;
				if (_simulateHide)
				{
					_showing = false;
					_simulateHide = false;
				}
				_pressed = true;
			}
		}
		else
			_pressed = false;

		for (int i=0; i<_tweakedValues.Count; i++)
		{
			Parameter	p = _tweakedValues[i];

			// A parameter not painted for more than 0.1 seconds is removed, so callers must paint
			// it every frame to keep it listed.
			if (Time.time - p.lastCalled > 0.1f)
			{
				_toRemove.Add (p);
			}
		}

		// Removal happens in this second pass because removing items while indexing _tweakedValues
		// above would skip entries.
		for (int i=0; i<_toRemove.Count; i++)
		{
			Parameter	p = _toRemove[i];
			_tweakedValues.Remove (p);
		}

		if (_toRemove.Count > 0)
			_toRemove.Clear ();
	
	}

	public void Show ()
	{
		_showing = true;
	}

	public void Hide ()
	{
		// Only sets a flag, and the panel closes in the next LateUpdate.
		_simulateHide = true;
	}

	public void ClearParameters ()
	{
		_tweakedValues.Clear ();
	}

	void OnGUI ()
	{
		if (!_showing)
			return;

		GUISkin		cachedSkin = GUI.skin;
		GUI.skin = skin;
		Vector2		mult = Vector3.one;

		// In landscape the panel fills the right half of the screen. In portrait it spans the full
		// width.
		if (Screen.width > Screen.height)
		{
			mult.x = 0.5f;
		}

		// Font size is 5% of screen width, halved in landscape, so a 1080-wide portrait screen
		// gives 54.
		skin.button.fontSize = (int)(Screen.width * 0.05f * mult.x);
		skin.toggle.fontSize = (int)(Screen.width * 0.05f * mult.x);

		Rect	rect = new Rect (new Vector2 (Screen.width * (1f - mult.x), 0f), new Vector2 (Screen.width * mult.x, Screen.height));

		// FloatParameter reads this width to size its label button.
		width = rect.width;

		GUILayout.BeginArea (rect);

		_scroll = GUILayout.BeginScrollView (_scroll);

		if (!_parametersAreFolded)
		{
			if (GUILayout.Button (" - "))
				_parametersAreFolded = true;

			foreach (Parameter p in _tweakedValues)
			{
				GUILayout.Space (Screen.height / 50);
				GUILayout.BeginHorizontal ();

				string	parameterName = p.name;
			
				// Names that begin with the header marker are drawn as plain labels with the
				// marker removed, and this is how PaintHeader entries appear.
				if (parameterName.StartsWith (_headerString))
					GUILayout.Label (parameterName.Replace (_headerString, string.Empty));
				else
					p.OnGUI ();
				GUILayout.EndHorizontal ();
			}
		}
		else
		{
			if (GUILayout.Button (" + "))
				_parametersAreFolded = false;
		}
		GUILayout.EndScrollView ();
		GUILayout.EndArea ();

		GUI.skin = cachedSkin;
	}

	bool TryGetValue (string id, out Parameter param)
	{
		for (int i=0; i<_tweakedValues.Count; i++)
		{
			param = _tweakedValues[i];
			if (param.id == Shader.PropertyToID (id))
			{
				// Finding a parameter refreshes its timestamp, and that keeps it from being
				// removed in LateUpdate.
				param.Timestamp ();
				return true;
			}
		}
		param = null;
		return false;
	}

	void UpdateIntParameter (string id, string displayName, int maxVal)
	{
		for (int i=0; i<_tweakedValues.Count; i++)
		{
			if (_tweakedValues[i].id == Shader.PropertyToID (id))
			{
				IntParameter	p = _tweakedValues[i] as IntParameter;
				p.displayName = displayName;
				p.max = maxVal;
				return;
			}
		}
	}

	List<Parameter>	_toRemove = new List<Parameter>();

	public	void	PaintHeader (string header)
	{
		// Registers a FloatParameter under the marked name, which OnGUI shows only as a label.
		PaintParameter (_headerString + header, 0f, 0f, 0f);
	}

	public T PaintParameter <T> (string name, T value) where T : struct, System.IConvertible
	{
		Parameter	p;

		if (!TryGetValue (name, out p))
		{
			p = new EnumParameter<T> (name, value);
			_tweakedValues.Add (p);
		}

		return (p as EnumParameter<T>).value;
	}

	public T PaintParameterList <T> (string name, T value) where T : struct, System.IConvertible
	{
		Parameter	p;

		if (!TryGetValue (name, out p))
		{
			p = new EnumParameterList<T> (name, value);
			_tweakedValues.Add (p);
		}

		return (p as EnumParameter<T>).value;
	}

	public int PaintParameterList (string name, string[] values, int selectedValue)
	{
		Parameter	param;

		if (!TryGetValue (name, out param))
		{
			param = new ArrayParamaterList (name, values, selectedValue);
			_tweakedValues.Add (param);
		}

		return (param as ArrayParamaterList).value;
	}

	public bool PaintParameter (string name, bool value)
	{
		Parameter	param;

		if (!TryGetValue (name, out param))
		{
			param = new BoolParameter (name, value);
			_tweakedValues.Add (param);
		}

		return (param as BoolParameter).value;
	}

	public int PaintParamter (string name, string displayName, int value, int max)
	{
		Parameter	p;

		if (!TryGetValue (name, out p))
		{
			p = new IntParameter (name, displayName, value, max);
			_tweakedValues.Add (p);
		}
		else
		{
			// An existing int parameter keeps its value but takes the newest display name and max
			// on each call.
			UpdateIntParameter (name, displayName, max);
		}

		return (p as IntParameter).value;
	}

	public float PaintParameter (string name, float value, float min, float max)
	{
		Parameter	param;

		if (!TryGetValue (name, out param))
		{
			param = new FloatParameter (name, value, min, max);
			_tweakedValues.Add (param);
		}

		return (param as FloatParameter).value;
	}
}
