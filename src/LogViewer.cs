using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
 
/// <summary>
/// Collects log messages from any thread and turns them into UI entries on the main thread.
/// </summary>
public class LogViewer : MonoBehaviour 
{
 
	public GameObject canvas;
	public RectTransform	Content;
	public Sprite			Log, Warning, Error;
	public GameObject LogEntryPrefab;
 
	public Text				StackTraceText;
 
	public Toggle toggleOpen;
	public GameObject contentGroup;

	ContentSizeFitter sizeFitter;
 
	/// <summary>
	/// The three lists stay index-aligned: entry i uses logList[i], stackList[i] and typeList[i].
	/// </summary>
	List<string> logList = new List<string>();
	List<string> stackList = new List<string>();
	List<LogType> typeList = new List<LogType>();

	public static bool isEnabled = false;
 
	void Awake()
	{
		sizeFitter = Content.GetComponent<ContentSizeFitter>();
	}
 
	/// <summary>
	/// Count of list items already turned into UI entries.
	/// </summary>
	int entries = 0;
 
	void Update () 
	{
		bool toOpen = false;

		// Builds every message that arrived since the last frame, so one frame may create many
		// entries. Read under the lock HandleLog adds under, so the three lists stay aligned.
		lock(_lockObject)
		while(entries < logList.Count)
		{
 
			GameObject logEntryObj = Instantiate(LogEntryPrefab);
			LogEntry entry = logEntryObj.GetComponent<LogEntry>();
 
			bool isError = false;
			Sprite sprite = null;
 
			if (typeList[entries] == LogType.Log)
			{
				sprite = Log;
			}
			else if (typeList[entries] == LogType.Warning)
			{
				sprite = Warning;
			}
			else
			{
				// Errors, asserts and exceptions all fall here and open the console.
				sprite = Error;
				isError = true;
				toOpen = true;
			}
 
			entry.Setup(logList[entries], sprite, isError, StackTraceText, stackList[entries]);
			logEntryObj.transform.SetParent(Content, false);
 
			entries++;
 
			// Only the last entry of the batch is selected and scrolled to, so layout work happens
			// once per frame.
			if (entries >= logList.Count)
			{
				// Last entry is selected and we update the text
				entry.SetStackTraceText();
 
				// Forces the size fitter to recompute so sizeDelta includes the new entries before
				// scrolling.
				sizeFitter.SetLayoutVertical();
				Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, Content.sizeDelta.y + 100.0f);

				if (toOpen)
				{
					toggleOpen.isOn = true;
					contentGroup.SetActive(true);
				}
			}
		}
			
		// Mirrors the panel state for other code that reads the static flag.
		isEnabled = contentGroup.activeSelf;
	}
 
	void OnEnable(){
		// The threaded event fires for logs from any thread, hence the lock in HandleLog and Update.
		Application.logMessageReceivedThreaded += HandleLog;
	}

	void OnDisable(){
		Application.logMessageReceivedThreaded -= HandleLog;
	}

	/// <summary>
	/// Static, so one lock is shared by all viewers.
	/// </summary>
	static readonly object _lockObject = new object ();

 	void HandleLog(string logString, string stackTrace, LogType type)
	{
		lock(_lockObject) {
			logList.Add(logString);
			stackList.Add(stackTrace);
			typeList.Add(type);
		}
	}
 
}
