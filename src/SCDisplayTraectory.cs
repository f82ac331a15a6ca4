/*
 * Draws four saved trajectories as editor gizmos around this object: entries 1 and 3 of the loaded
 * list in red, and entries 0 and 2 in green. They are read from xml/traectories.xml under the
 * persistent data path and normalized once on load. OnDrawGizmos retries the load while min or max
 * is still unset, so the file can appear after the scene opens.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

[ExecuteInEditMode]
public class SCDisplayTraectory : MonoBehaviour {
	Traectory min;
	Traectory min1;
	Traectory max;
	Traectory max1;

	private void Start() {
		TryToLoad();
	}

	private void TryToLoad() {
		Traectories traectoriesTmp = new Traectories();
		// With no file, all four stay null and drawing is skipped; a loaded file must hold at
		// least four entries for the indexing below.
		if(File.Exists(Application.persistentDataPath + "/xml/traectories.xml")) {
			traectoriesTmp = Traectories.Load(Application.persistentDataPath + "/xml/traectories.xml");
			min = traectoriesTmp.traectories[0];
			min1 = traectoriesTmp.traectories[2];
			max = traectoriesTmp.traectories[1];
			max1 = traectoriesTmp.traectories[3];

			min.Normalize();
			max.Normalize();
			min1.Normalize();
			max1.Normalize();
		}
	}

	private void OnDrawGizmos() {
		if(max == null || min == null) {
			TryToLoad();
		}
		if(max == null || min == null) {
			return;
		}
		Gizmos.color = Color.red;
		// Each path with n points draws n - 1 segments, so 5 points give 4 lines; the points are
		// offset by the object's position, so the drawing moves with it.
		for(int x = 0; x < max.points.Length-1; x++) {
			Vector3 start = new Vector3(max.points[x].x, max.points[x].y, 0.0f);
			Vector3 end = new Vector3(max.points[x+1].x, max.points[x+1].y, 0.0f);
			Gizmos.DrawLine(start + gameObject.transform.position, end + gameObject.transform.position);
		}
		for(int x = 0; x < max1.points.Length-1; x++) {
			Vector3 start = new Vector3(max1.points[x].x, max1.points[x].y, 0.0f);
			Vector3 end = new Vector3(max1.points[x+1].x, max1.points[x+1].y, 0.0f);
			Gizmos.DrawLine(start + gameObject.transform.position, end + gameObject.transform.position);
		}

		Gizmos.color = Color.green;
		for(int x = 0; x < min.points.Length-1; x++) {
			Vector3 start = new Vector3(min.points[x].x, min.points[x].y, 0.0f);
			Vector3 end = new Vector3(min.points[x+1].x, min.points[x+1].y, 0.0f);
			Gizmos.DrawLine(start + gameObject.transform.position, end + gameObject.transform.position);
		}
		for(int x = 0; x < min1.points.Length-1; x++) {
			Vector3 start = new Vector3(min1.points[x].x, min1.points[x].y, 0.0f);
			Vector3 end = new Vector3(min1.points[x+1].x, min1.points[x+1].y, 0.0f);
			Gizmos.DrawLine(start + gameObject.transform.position, end + gameObject.transform.position);
		}
	}
}
