/*
 * Spins one slot-machine reel with iTween to the angle of a requested item. When the reel numbered
 * 3 stops, it sends messageName to messageTarget.
 */
using UnityEngine;

public class Slot : MonoBehaviour {

	public GameObject messageTarget;
	public string messageName;
	
	public int slotNumber = 1;
	public int spinCount = 5;
	public float spinTime = 1.5f;

	private float degree = 0f;

	public void Awake() {
	}

	public void spin(SlotItemType slotItemType) {
		degree = 0;
		// Items sit 45 degrees apart, slotItem1 at 0 through slotItem8 at 315; any other value
		// keeps 0.
		if(slotItemType == SlotItemType.slotItem1) {
			degree = 0;
		} else if(slotItemType == SlotItemType.slotItem2) {
			degree = 45;
		} else if(slotItemType == SlotItemType.slotItem3) {
			degree = 90;
		} else if(slotItemType == SlotItemType.slotItem4) {
			degree = 135;
		} else if(slotItemType == SlotItemType.slotItem5) {
			degree = 180;
		} else if(slotItemType == SlotItemType.slotItem6) {
			degree = 225;
		} else if(slotItemType == SlotItemType.slotItem7) {
			degree = 270;
		} else if(slotItemType == SlotItemType.slotItem8) {
			degree = 315;
		}


		float spinTime = this.spinTime;
		// Reels 2 and 3 run 0.4 s and 0.8 s longer, so with the default 1.5 s they stop at 1.9 s
		// and 2.3 s.
		if(slotNumber == 2) {
			spinTime += 0.4f;
		} else if(slotNumber == 3) {
			spinTime += 0.8f;
		}

		// With spinCount 5 and slotItem3, x goes to 90 - 1800 = -1710, five full backward turns
		// landing on 90.
		iTween.RotateTo(gameObject,
			iTween.Hash(
				"x", degree - 360*spinCount,
				"easeType", "easeOutQuint",
				"time", spinTime,
				"oncomplete", "onComplete"));
	}

	private void onComplete() {
		// Only reel 3 reports, since its longer spin makes it finish last.
		if(slotNumber == 3 && messageTarget != null && messageName != null) {
			messageTarget.SendMessage(messageName);
		}
	}

	private void changeRotation(float degree) {
		Vector3 vector = transform.rotation.eulerAngles;
		if(degree < 0f) {
			degree = vector.x;
		}
		transform.rotation = Quaternion.Euler(degree, 0f, 270f);
	}
}
