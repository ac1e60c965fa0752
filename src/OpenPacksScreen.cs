/*
 * Lists how many packs of each kind have been opened, read once in Start from the sticker manager;
 * the close button destroys the screen.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class OpenPacksScreen : MonoBehaviour
{
	[SerializeField]
	private Text packsText;

	public void CloseBtnPressed()
	{
		Object.Destroy(base.gameObject);
	}

	private void Start()
	{
		// Indexed by the pack-type keys 4, 11, 0, 1, 2 and 3. A missing key throws
		// KeyNotFoundException, and the text is then never set.
		System.Collections.Generic.Dictionary<int, int> openedPacksInfo = Singleton<StickerManager>.GetInstance().GetOpenedPacksInfo();
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.AppendLine("Free packs: " + openedPacksInfo[4]);
		stringBuilder.AppendLine("Friend packs: " + openedPacksInfo[11]);
		stringBuilder.AppendLine("Regular packs: " + openedPacksInfo[0]);
		stringBuilder.AppendLine("Special packs: " + openedPacksInfo[1]);
		stringBuilder.AppendLine("Magic packs: " + openedPacksInfo[2]);
		stringBuilder.AppendLine("Ultra packs: " + openedPacksInfo[3]);
		packsText.text = stringBuilder.ToString();
	}
}
