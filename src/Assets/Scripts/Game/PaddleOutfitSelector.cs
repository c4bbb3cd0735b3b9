/*
 * In Awake, keeps only the outfit at index Outfit active and deactivates every other one; when
 * Randomize is set, the index is picked at random first.
 */
using UnityEngine;

public class PaddleOutfitSelector : MonoBehaviour {

	public GameObject[] Outfits;
	public int Outfit;
	public bool Randomize;

	void Awake(){
		if (Randomize) {
			Outfit = Random.Range (0, Outfits.Length);
		}
		for (int i = 0; i < Outfits.Length; i++) {
			Outfits [i].SetActive (i == Outfit);
		}
	}

}
