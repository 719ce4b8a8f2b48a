/*
 * Publishes the scene's store UI object into the shared State during Awake.
 */
using UnityEngine;

public class HudReferences : MonoBehaviour
{
	[SerializeField] GameObject store_ui;

	void Awake() {
		State.StoreUI = store_ui;
	}
}
