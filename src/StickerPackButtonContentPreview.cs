/*
 * Fills a sticker-pack button's preview with one prefab per pack in the box, which is looked up by
 * the parent button's pack type. Packs are placed from rarest to most common, each shifted by one
 * more step of incrementalOffset.
 */
using UnityEngine;


public class StickerPackButtonContentPreview : MonoBehaviour {

	[SerializeField] private Transform previewPatent;
	[Space]
	[SerializeField] private GameObject regularPackPrefab;
	[SerializeField] private GameObject specialPackPrefab;
	[SerializeField] private GameObject magicPackPrefab;
	[SerializeField] private GameObject ultraPackPrefab;
	[SerializeField] private Vector3 incrementalOffset = Vector3.zero;

	private void Start () {
		StickerPack.PackType packType = GetComponentInParent<BuyBoosterPackButton>().GetPackType();
		GeneratePreview(packType);
	}

	private void GeneratePreview(StickerPack.PackType packType){
		StickerPackBoxInfo boxInfo = Singleton<StickerManager>.GetInstance().GetBoxDescriptionInfo(packType);

		// The index carries across the four calls, so offsets continue between types: 1 ultra and
		// 2 regular packs land at 0, 1 and 2 offset steps.
		int index = 0;
		index = GeneratePacks(ultraPackPrefab, boxInfo.ultraPacksAmount, index);
		index = GeneratePacks(magicPackPrefab, boxInfo.magicPacksAmount, index);
		index = GeneratePacks(specialPackPrefab, boxInfo.specialPacksAmount, index);
		index = GeneratePacks(regularPackPrefab, boxInfo.regularPacksAmount, index);
	}

	private int GeneratePacks(GameObject prefab, int amount, int index){
		for(int i=0; i < amount; i++){
			GameObject packInstance = Instantiate(prefab) as GameObject;
			packInstance.transform.SetParent(previewPatent);
			packInstance.transform.localPosition = Vector3.zero + (incrementalOffset *index);
			packInstance.transform.localRotation = Quaternion.identity;
			packInstance.transform.localScale = Vector3.one;
			// Each new pack becomes the first sibling, so packs created later (the more common
			// ones) come first in sibling order and the ultra pack comes last.
			packInstance.transform.SetAsFirstSibling();
			index += 1;
		}
		return index;
	}

}
