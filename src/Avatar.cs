using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's model: a body with a slot per armour type, a right hand and a health bar, all plain GameObjects.
/// A hat hides the hair.
/// </summary>
public class Avatar : MonoBehaviour {
	public GameObject body;
	public Transform rightHand;
	public float skintone;

	Transform[] slots = new Transform[8];
	GameObject health;

	public bool shouldShowHair {
		get { return slots[(int)ArmorType.Hat].childCount == 0; }
	}

	void Awake() {
		// Parts already present (a copy of a built avatar) are reused.
		body = Part("body", transform).gameObject;
		if (body.animation == null) {
			body.AddComponent<Animation>();
		}
		if (body.renderer == null) {
			AddRenderer(body);
		}
		rightHand = Part("rightHand", body.transform);
		for (int i = 0; i < slots.Length; i++) {
			slots[i] = Part(((ArmorType)i).ToString(), body.transform);
		}
		health = Part("health", transform).gameObject;
	}

	Transform Part(string partName, Transform parent) {
		for (int i = 0; i < parent.childCount; i++) {
			if (parent.GetChild(i).name == partName) {
				return parent.GetChild(i);
			}
		}
		Transform part = new GameObject(partName).transform;
		part.parent = parent;
		part.localPosition = Vector3.zero;
		return part;
	}

	static void AddRenderer(GameObject part) {
		part.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
	}

	public void HideHealth() {
		health.SetActive(false);
	}

	/// <summary>
	/// Makes the clip of that name the body's current clip and plays it.
	/// </summary>
	public void Play(string anim) {
		Animation clips = body.animation;
		if (clips.GetClip(anim) == null) {
			AnimationClip clip = new AnimationClip();
			clip.name = anim;
			clips.AddClip(clip, anim);
		}
		clips.clip = clips.GetClip(anim);
		clips.Play(anim);
	}

	public void AttachEquipment(List<InventoryItem> items) {
		foreach (InventoryItem item in items) {
			Attach(item);
		}
	}

	/// <summary>
	/// Shows the item in its slot (a weapon in the right hand), replacing what was there. Hair takes the item's tint.
	/// </summary>
	public void Attach(InventoryItem item) {
		if (item == null) {
			return;
		}
		Transform slot = (item.type == ItemType.Melee || item.type == ItemType.Wand) ? rightHand : slots[(int)item.description.armorType];
		Clear(slot);
		AddRenderer(Part(item.id, slot).gameObject);
		if (slot == slots[(int)ArmorType.Hair]) {
			UpdateHairColor(item.tint);
		}
		ShowHair();
	}

	public void Detach(ArmorType slot) {
		Clear(slots[(int)slot]);
	}

	public void Clear(Transform slot) {
		while (slot.childCount > 0) {
			GameObject part = slot.GetChild(0).gameObject;
			part.transform.parent = null;
			Destroy(part);
		}
		ShowHair();
	}

	void ShowHair() {
		slots[(int)ArmorType.Hair].gameObject.SetActive(shouldShowHair);
	}

	public void UpdateSkintone(float t) {
		skintone = t;
		body.renderer.material.color = CandyCave.GetSkintone(t);
	}

	public void UpdateHairColor(Color c) {
		Transform hair = slots[(int)ArmorType.Hair];
		for (int i = 0; i < hair.childCount; i++) {
			hair.GetChild(i).renderer.material.color = c;
		}
	}
}
