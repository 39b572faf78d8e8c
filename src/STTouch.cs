using UnityEngine;
using System;

public class STTouch
{
	public int Index;
	public Vector2 Position;
	public Vector2 PrevPosition;
	public Vector2 StartPosition;
	public STTouchState State;
	public int FramesDown;
	public float StartTime;
	public bool Used;
	public int HolderLayer;
	
	public object UserData;
	
	// static variables
	
	// Time under which a tap is considered a tap
	static public float timeForTap = 0.2f;


	public STTouch()
	{
		this.Index = 0;
		this.Position = Vector2.zero;
		this.PrevPosition = Vector2.zero;
		this.State = STTouchState.Release;
		this.Used = false;
	}
	
	// Position in DIP units
	public Vector2 DIPos()
	{
		return ComputeDIPos(Position);
	}
	
	// Convert Pixels to DI Units
	public Vector2 ComputeDIPos(Vector3 pos)
	{
		// With unknown DPI, pixels are returned unchanged.
		if (Screen.dpi == 0)
			return pos;
		
		// 160 DPI is one unit per pixel; at 320 DPI, 100 pixels become 50 units.
		float scaler = Screen.dpi / 160.0f;
		
		return new Vector2(pos.x / scaler, pos.y / scaler);
	}
			
	// Project the screen point onto a plane D units in front of the main camera.
	// Return the position on the plane in world coordinates.
	public Vector3 ScreenPositionAtZ (float z, Camera camera)
	{
		Vector3 result_pos;
		// Depth is the camera's z minus z, so it matches distance to the plane only for a camera
		// looking down +z from a lower z.
		Vector3 screen_point = new Vector3(Position.x, Position.y, camera.transform.position.z - z);
		result_pos = camera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
	
	// Project the screen point onto a world plane D units in front of the main camera.
	// Return the position on this plane.
	public Vector3 ScreenPositionAtPosition (Vector3 pos, Camera camera)
	{
		Vector3 result_pos;
		// Uses straight-line distance to pos as depth, which equals depth along the view only when
		// pos is on the view axis.
		Vector3 screen_point = new Vector3(Position.x, Position.y, Vector3.Distance(camera.transform.position, pos));
		result_pos = camera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
			
	// Project the screen point onto a plane D units in front of the main camera.
	// Return the position on the plane in world coordinates.
	public Vector3 ScreenPositionAtZ (float z)
	{
		Vector3 result_pos;
		Vector3 screen_point = new Vector3(Position.x, Position.y, SimplyTouch.Instance.MainCamera.transform.position.z - z);
		result_pos = SimplyTouch.Instance.MainCamera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
			
	// Return a world point D units in front of the camera, based on a screen position
	public static Vector3 ScreenPositionAtZ (Vector3 screenPos, float z)
	{
		Vector3 result_pos;
		Vector3 screen_point = new Vector3(screenPos.x, screenPos.y, SimplyTouch.Instance.MainCamera.transform.position.z - z);
		result_pos = SimplyTouch.Instance.MainCamera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
			
	// Project the screen point onto a plane at the specified depth in front of the main camera.
	// Return the position on the plane in world coordinates.
	public Vector3 ScreenPositionAtDepth (float depth, Camera camera)
	{
		Vector3 result_pos;
		Vector3 screen_point = new Vector3(Position.x, Position.y, depth);
		result_pos = camera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
	
	// Project the screen point onto a plane D units in front of the main camera.
	// Return the position on the plane in world coordinates.
	public Vector3 ScreenPositionAtDepth (float depth)
	{
		Vector3 result_pos;
		Vector3 screen_point = new Vector3(Position.x, Position.y, depth);
		result_pos = SimplyTouch.Instance.MainCamera.ScreenToWorldPoint(screen_point);
		return result_pos;
	}
	
	// Convert the position to a 3D ray
	public Ray ToRay()
	{
		return SimplyTouch.Instance.MainCamera.ScreenPointToRay(Position);
	}
	
	// convert the screen space to a worldspace ray
	public Ray ToRay(Camera cam)
	{
		return cam.ScreenPointToRay(Position);
	}
			
	// Project the screen point onto a plane at the specified depth in front of the main camera.
	// Return the position on the plane in world coordinates.
	public Vector3 ScreenPositionAtDepthOnPlane (float depth)
	{
		Plane plane = new Plane(Vector3.forward, new Vector3(0,0,depth));
		Ray ray = SimplyTouch.Instance.MainCamera.ScreenPointToRay(Position);
		float dist;
		// If the ray misses the plane, dist is not a hit distance and the point returned is not on
		// the plane.
		plane.Raycast(ray, out dist);
		return ray.GetPoint(dist);
	}
	
	public Vector3 ScreenPositionAtDepthOnPlane (float depth, Camera cam)
	{
		Plane plane = new Plane(Vector3.forward, new Vector3(0,0,depth));
		Ray ray = cam.ScreenPointToRay(Position);
		float dist;
		plane.Raycast(ray, out dist);
		return ray.GetPoint(dist);
	}
	
	// Project the screen point onto a plane, and return the position
	public Vector3 ScreenPositionOnPlane (Plane plane)
	{
		Ray ray = SimplyTouch.Instance.MainCamera.ScreenPointToRay(Position);
		float dist;
		plane.Raycast(ray, out dist);
		return ray.GetPoint(dist);
	}
	
	/// <summary>
	/// A tap is a touch younger than timeForTap that moved under 30 DIP; slides need over 60 DIP in
	/// the same time, and moves between 30 and 60 are neither.
	/// </summary>
	public bool Tapped { get { return (Time.time - StartTime < timeForTap) && (Vector2.Distance (ComputeDIPos (StartPosition), DIPos ()) < 30f); } }
	public bool Slided { get { return (Time.time - StartTime < timeForTap) && (Vector2.Distance (ComputeDIPos (StartPosition), DIPos ()) > 60f); } }
	public bool VerticallySlided { get { return (Time.time - StartTime < timeForTap) && (Mathf.Abs (ComputeDIPos (StartPosition).y - DIPos ().y) > 60f); } }
	public bool HorizontallySlided { get { return (Time.time - StartTime < timeForTap) && (Mathf.Abs (ComputeDIPos (StartPosition).x - DIPos ().x) > 60f); } }
}
