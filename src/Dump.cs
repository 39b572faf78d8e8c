/*
 * Logs a Transform hierarchy depth-first: DumpGameObject pushes each node's name onto the shared
 * names stack, logs that node's path and component types, recurses into its children, then pops.
 * The names array holds 128 entries, so a hierarchy may be at most 128 levels deep. Reset clears
 * both names and depth.
 */
using UnityEngine;
using System.Text;

public static class Dump {

	static string[] names;

	static int depth=0;

	public static void DumpGameObject(Transform transform){
		
		names[depth]=transform.name;
		depth++;
		
		DumpComponent(transform);
		
		int i;
		for (i = 0; i < transform.childCount; i++) {
		
			DumpGameObject(transform.GetChild(i));
		
		}
		depth--;
	}

	static void DumpComponent(Transform transform){
		
		string path = buildPath();

		StringBuilder buf = new StringBuilder ();

		buf.Append (path);

		Component[] components = transform.GetComponents<Component> ();

		int i;

		for (i=0; i<components.Length; i++) {
            buf.Append ("\n");
			buf.Append (components [i].GetType());

		}
		Debug.Log (buf.ToString ());
	}

	static string buildPath(){
		StringBuilder buf = new StringBuilder ();
		int i;
		for (i=0; i<depth; i++) {
			buf.Append ("/");
			buf.Append (names [i]);
		}
		return buf.ToString ();
	}

	static Dump(){
		names=new string[128];
	}

	public static void Reset() {
		names=new string[128];
		depth=0;
	}
}
