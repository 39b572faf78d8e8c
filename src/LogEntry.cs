/*
 * Shows one log line with an icon and an error tint, and keeps its stack trace as bulleted lines.
 * Setup must run first because it stores the shared Text. Selecting an entry writes its trace into
 * that shared Text and shows its outline. Only one entry is selected at a time, tracked by a
 * static field.
 */
using UnityEngine;
using UnityEngine.UI;
 
public class LogEntry : MonoBehaviour 
{
 
	public Color errorColor;
 
	public Image background;
	public Image image;
	public Text text;
 
	private Text stackTraceText;
 
	private string stackTraceString;
 
	private	Outline selectionOutline;
 
	public static LogEntry selectedLogEntry;
 
	private	void	Awake()
	{
		selectionOutline = GetComponent<Outline>();
	}
 
	public void Setup(string text, Sprite sprite, bool error, Text stackTraceText, string newStackTraceString)
	{
		this.text.text = text;
		image.sprite = sprite;
 
		// Non-error entries keep the prefab's background colour.
		if (error)
			background.color = errorColor;
 
		this.stackTraceText = stackTraceText;
 
		// Strip off the "\r\n" at the end
		newStackTraceString = newStackTraceString.TrimEnd(new char[] { '\r','\n' });
 
		// The default multi-line behviour makes this look really ugly, so we'll just prefix each line with a bullet
		stackTraceString = newStackTraceString.Replace("\n","\n" + bulletPrefix);
		// For example, "a\nb" becomes "• a\n• b".
		stackTraceString = bulletPrefix + stackTraceString;
	}
 
	static string bulletPrefix = '•' + " ";
 
	public void	SetStackTraceText()
	{
		if (selectedLogEntry != null)
		{
			selectedLogEntry.Deselect();
		}
 
		selectedLogEntry = this;
		stackTraceText.text = stackTraceString;
 
		// Color is a struct, so it is copied, changed and assigned back. An alpha of 0.5 shows the
		// outline and 0 hides it.
		Color col = selectionOutline.effectColor;
		col.a = 0.5f;
		selectionOutline.effectColor = col;
	}
 
	public void Deselect()
	{
		Color col = selectionOutline.effectColor;
		col.a = 0.0f;
		selectionOutline.effectColor = col;
	}
 
}
