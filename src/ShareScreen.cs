/*
 * Share screen that fills labels with the current level, the avatar count and a world badge, and
 * shows recorded thumbnails as a sprite. NextThumb cycles through the thumbnails. TakeScreenshot
 * hands the share off to the platform service and then plays the clean-photo animation.
 */
using UnityEngine;
using UnityEngine.UI;
using TaldeDex;

public class ShareScreen : MonoBehaviour {
	[SerializeField] private Text zoneLabel;
	[SerializeField] private Text avatarNbr;
	[SerializeField] private Image screenshotImage;
	[SerializeField] private WorldLabel worldLabel;

	private const string NUMBER_FORMAT = "0";
	private static int cleanPhotoHash = Animator.StringToHash("CleanPhoto");

	private Animator animator;
	private EveryplayThumbnailPool thumbnailPool;
	private LevelInfo info;
	private int currentThumb;

	private void Awake(){
		animator = GetComponent<Animator>();
		thumbnailPool = FindObjectOfType<EveryplayThumbnailPool>();
		info = Singleton<LevelInfo>.GetInstance();
	}

	private void Start(){
		float currentRatio = (float)Screen.width/(float)Screen.height;
		// Stretches the image vertically by the screen ratio relative to 9:16: 1080x1920 gives
		// 0.5625/0.5625 = 1 (no change), while 1080x2160 gives 0.5/0.5625, about 0.89.
		screenshotImage.transform.localScale = Vector3.one+Vector3.up*(currentRatio/(9f/16f)-1f);

		zoneLabel.text = string.Format("{0} {1:D2}", info.GetLevelLabelName(), info.GetLevelLabelNumber());
		avatarNbr.text = Singleton<AvatarSpawner>.GetInstance().spawnedAvatars.ToString(NUMBER_FORMAT);
		worldLabel.ConfigureWorldLabel(info.GetLevelType(), info.IsBossLevel(), info.InTutorial());
		// Starts two below the count so the NextThumb call shows the last thumbnail: with 5
		// thumbnails this is 3, and NextThumb moves it to 4; with 1 it is -1, and (−1+1)%1 gives
		// 0.
		currentThumb = thumbnailPool.availableThumbnailCount-2;
		NextThumb();
	}

	public void TakeScreenshot(){
		Services.GetInstance().ShareScreenshot(() => {
			animator.SetTrigger(cleanPhotoHash);
		});
	}

	public void ExitScreen(){
		GetComponent<ScreenController>().Destroy();
	}

	public void NextThumb(){
		// Thumbnails change only when some exist, quality is HD and recording is supported;
		// otherwise the sprite stays as it is.
		if(thumbnailPool.availableThumbnailCount > 0 && QualitySelector.IsHD() && Everyplay.IsRecordingSupported()){
			currentThumb = (currentThumb+1) % thumbnailPool.availableThumbnailCount;
			Texture2D image = thumbnailPool.thumbnailTextures[currentThumb];
			screenshotImage.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), Vector2.zero);
		}
	}
}
