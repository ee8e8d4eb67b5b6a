/*
 * Copies the Inspector-set sorting layer and order onto this object's renderer at Start.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour {

	public string sortingLayerName;
	public int sortingOrder;
	// Use this for initialization
	void Start () {
		renderer.sortingLayerName = sortingLayerName;
		renderer.sortingOrder = sortingOrder;
	}
}
