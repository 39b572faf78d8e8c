/*
 * Shows frame rate as a graph by writing it into the numbered float properties of the renderer's
 * material. One point is written every updateFrame frames, and the index wraps after graphPoints.
 * The static active flag must be true before Awake, or the renderer and the component are both
 * switched off. A tweak parameter toggles the renderer while running.
 */
using UnityEngine;
using System.Text;

public class VertGraphUpdater : MonoBehaviour
{ 
    public int graphPoints = 99;
    public int updateFrame = 5;
    public string arrayName = "_GraphArray";

    private int[] graphIDs;
	new private Renderer renderer;
	static public bool active = false;
	private Material mat;
	private int graphIndex = 0;
	private float frameTime = 0f;
	private string paramID = "Graph";

	private bool showGraph = true;

	void Awake()
	{
		renderer = this.GetComponent<Renderer>();

		if (!active)
		{
			renderer.enabled = false;
			enabled = false;
			return;
		}
		else
		{
			this.enabled = true;
		}
	}

	void Start()
	{
		// Reading renderer.material makes an instance for this renderer, so the shared material is
		// not changed.
		mat = renderer.material;
		renderer.enabled = showGraph;

		//set up IDs
		graphIDs = new int[graphPoints];
		StringBuilder array_name = new StringBuilder(100);

		for (int i = 0; i < graphPoints; i++)
		{
			array_name.Append(arrayName);
			array_name.Append(i);
			// With the defaults the names run from "_GraphArray0" to "_GraphArray98". They are
			// turned into IDs once here so Update avoids string lookups.
			graphIDs[i] = Shader.PropertyToID(array_name.ToString());
			array_name.Length = 0;
		}
	}

	void Update()
	{
		bool tweakedShowGraph = SingleBehaviour<ParameterTweaker>.Instance.PaintParameter(paramID, showGraph);

		if (tweakedShowGraph != showGraph)
		{
			if (tweakedShowGraph == false && showGraph == true)
			{
				showGraph = false;					
				renderer.enabled = false;
			}
			else if (tweakedShowGraph == true && showGraph == false)
			{
				showGraph = true;
				renderer.enabled = true;
			}
		}

		//limit ID
		if (graphIndex >= graphPoints)
		{
			// Wraps before the write so graphIDs[graphIndex] stays in range.
			graphIndex = 0;
		}

		//continue increasing frameTime at FPS
		frameTime += Time.deltaTime;

		// With updateFrame 5, this fires when frameCount % 5 is 4, which is once every five
		// frames.
		if ((Time.frameCount % updateFrame) == updateFrame - 1)
		{
			// This averages the frame time over the window. For example, five frames summing to
			// 0.1 s give 1/(0.1/5) = 50 fps.
			float latestFrame = 1 / (frameTime/updateFrame);
			mat.SetFloat(graphIDs[graphIndex], latestFrame);
			//reset frametime
			frameTime = 0f;
			graphIndex++;
		}
	} 
}
