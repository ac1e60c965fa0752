/*
 * Shows one sticker amount and its type name in two text fields, both set through Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerContent : MonoBehaviour {

    [SerializeField] private Text amount;
    [SerializeField] private Text stickerType;

	public void Initialize(string amount, string type)
    {
        this.amount.text = amount;
        this.stickerType.text = type;
    }
}
