/*
 * Shows a ground marker made of segments that pulse one after another. Place snaps it onto the
 * ground below a point, facing the surface normal. AnimateSegments scales and plays each segment
 * 0.3 seconds apart and loops until Hide sets isHidden. Show re-enables the segments and restarts
 * the loop only if it has exited.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructablePointer : MonoBehaviour {
	
	public List<GameObject> segments;
	public GameObject scaler;
	
	bool isHidden = false;
	/// <summary>
	/// True while AnimateSegments runs, so Show does not start a second loop.
	/// </summary>
	bool playing = false;
	
	void Start () {
		SetSegmentsColor(PopUp.darkOrange);
		
		StartCoroutine(AnimateSegments());
		
		scaler.animation.Play();
	}
	
	void Update () {
	}
	
	public void Place(Vector3 position) {
		
		transform.position = position;
		RaycastHit hit = CandyCave.world.GetInfoAtPoint(transform.position);
		if (hit.collider != null) {
	        // Points the forward axis along the surface normal and lifts the marker 0.05 above the
	        // hit point.
	        transform.rotation = Quaternion.LookRotation(hit.normal * 100);
			transform.position = new Vector3(transform.position.x, hit.point.y + 0.05f, transform.position.z);
		}
		
	}
	
	public void Show() {
		isHidden = false;
		foreach (GameObject segment in segments) {
			segment.renderer.enabled = true;
		}
		
		scaler.animation.Play();
		
		if (!playing) {
			StartCoroutine(AnimateSegments());
		}
	}
	
	public void Hide() {
		isHidden = true;
		foreach (GameObject segment in segments) {
			segment.renderer.enabled = false;
		}
		
		scaler.animation.Stop();
	}
	
	public void SetSegmentsColor(Color32 color) {
		
		foreach (GameObject segment in segments) {
			Mesh mesh = segment.GetComponentInChildren<MeshFilter>().mesh;
			// Every vertex gets the same color.
			Color32[] newColors = new Color32[mesh.vertices.Length];
			
			for (var i = 0; i < newColors.Length; i++) {
				newColors[i] = color;
			}
			
			mesh.colors32 = newColors;
		}
		
	}
	
	public IEnumerator AnimateSegments() {
		while (gameObject != null && !isHidden) {
			playing = true;
			int i = 1;
			foreach (GameObject segment in segments) {
	
				if (isHidden) {
					break;	
				}
				else 
				{
					// Segments grow along the pointer, from just above 0.7 to 0.9 at the last one.
					float t = Mathf.Clamp01((float)i / segments.Count);
					// With four segments, the scales are 0.75, 0.8, 0.85 and 0.9.
					float scale = Mathf.Lerp(0.7f, 0.9f, t);
					segment.transform.localScale = new Vector3(scale, scale, scale + 0.0001f);
					segment.animation.Play();
					yield return new WaitForSeconds(0.3f);
					i++;
				}
			}
		}
		
		playing = false;
	}
}
