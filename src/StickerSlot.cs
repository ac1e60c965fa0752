/*
 * Represents one album slot for a sticker kind, deriving whether it is pasted, owned or
 * unavailable from StickerManager and enabling its collider only when pasted. Awake must run
 * before Initialize, which reads the manager and the collider Awake caches.
 */
using UnityEngine;
using System;

public class StickerSlot : MonoBehaviour {
	
	public enum Status {
		Pasted, Available, Unavailable
	}
	
	private const string STICKER_PASTE_SFX_EVENT = "ui_album_paste";
	
	public Sticker kind;
	
	[HideInInspector]
	public Status status;
	
	[HideInInspector]
	public Vector3 artScale;
	
	private SpriteRenderer spriteRenderer;
	
	private StickerManager stickerManager;
	
	private Collider localCollider;

	[SerializeField]
	private bool manageCollider = true;
	
	public void Initialize() {
		RetrieveStatus();
		RefreshArtScale();
		RefreshArt();
		RefreshCollider();
	}
	
	private void Awake() {
		spriteRenderer = GetComponentInChildren<SpriteRenderer>();
		stickerManager = Singleton<StickerManager>.GetInstance();
		localCollider = GetComponent<Collider>();
	}
	
	private void RetrieveStatus() {
		bool isPasted = stickerManager.IsPasted(kind);
		bool isOwned = stickerManager.IsOwned(kind);
		
		// Pasted takes priority over owned.
		status =
			isPasted ? Status.Pasted :
				isOwned ? Status.Available : Status.Unavailable;
	}
	
	private void RefreshArt() {
	}
	
	private void RefreshCollider() {
		if (manageCollider) {
			localCollider.enabled = (status == Status.Pasted);
		}
	}
	
	/// <summary>
	/// Multiplies local scales from the sprite up to the root: a sprite at 2 under a parent at 0.5
	/// gives 1.
	/// </summary>
	private void RefreshArtScale() {
		artScale = Vector3.one;
		
		Transform aux;
		
		if (spriteRenderer) {
			aux = spriteRenderer.transform;
		} else {
			aux = transform;
		}
		
		while (aux != null) {
			artScale.x *= aux.localScale.x;
			artScale.y *= aux.localScale.y;
			artScale.z *= aux.localScale.z;
			aux = aux.parent;
		}
	}
	
	public void Paste() {
		// Unavailable slots stay as they are and play no sound.
		if (status == Status.Unavailable) {
			return;
		}
		
		WwiseEventManager.SendSFXEvent(STICKER_PASTE_SFX_EVENT, this.gameObject, true);
		
		status = Status.Pasted;
		RefreshArt();
		RefreshCollider();
	}

	/// <summary>
	/// The same seed id gives the same picks, and picks may repeat; an empty selection throws on
	/// indexing.
	/// </summary>
	public static void SetupRandomStickers(StickerSlot[] slots, Sticker[] selection, string seedId) {
		var rngA = new System.Random(Singleton<Seeder>.GetInstance().GetSeed(seedId)); 
		foreach (StickerSlot s in slots) {
			s.kind = selection[rngA.Next(0, selection.Length)];
			s.Initialize();
		}
	}
}
