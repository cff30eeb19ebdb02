/*
 * Keeps a spell marker under the mouse on a horizontal plane. When the left button is released, it
 * damages each enemy-tagged object within a sphere sized by its x scale, then destroys itself one
 * frame later. _active stops a second cast.
 */
using UnityEngine;
using System.Collections;

public class Spell : MonoBehaviour
{
	Transform tr;
	bool _active;
	/// <summary>
	/// With normal up and distance -0.1, the plane lies at height 0.1.
	/// </summary>
	Plane spellLevel = new Plane(Vector3.up, -0.1f);

	void Start()
	{
		tr = transform;
	}

	IEnumerator Cast()
	{
		_active = true;
		// The radius is half the x scale, so a scale of 2 gives a radius of 1.
		Collider[] hitColliders = Physics.OverlapSphere (transform.position, 0.5f * transform.localScale.x);
		for (int i = 0; i < hitColliders.Length; i++) {
			GameObject other = hitColliders[i].gameObject;
			
			if(other.CompareTag("Enemy"))
			{
				Enemy enemy = other.GetComponent<Enemy>();
				enemy.TakeDamage(3.0f);				
			}
		}
		yield return null;
		Destroy(gameObject);
	}
	
	void Update ()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);   
		float enter = 0.0f;
		spellLevel.Raycast(ray, out enter);
		tr.position = ray.GetPoint(enter);

		if (!_active && Input.GetMouseButtonUp (0)) {
			StartCoroutine(Cast ());
		}
	}
}
