/*
 * Lays out one item of a cyclic carousel from the FloydSelector given to SetSelector, which must
 * be set first because every derived property reads it. SetInitialPosition and Move keep internalX
 * wrapped into 0..ringSize and call RefreshPosition. RefreshPosition turns that into a signed
 * offset from centre, then sets local position, scale and sibling index from it. While the
 * selector is loading or unloading and its animator is running, that layout is blended or pushed
 * outward.
 */
using TaldeDex;
using UnityEngine;

public class BubbleMover : MonoBehaviour {
	FloydSelector selector;
	private float internalX; //0 .. ringSize, posicao no sistema que contem os objetos ciclicos
	private int externalOrder;

	public float GetInternalX() {
		return internalX;
	}

	public void SetSelector(FloydSelector s){
		selector = s;
	}

	float ringSize {
		get
		{
			return selector.ringSize;
		}
	}

	float itemsDisplacement {
		get
		{
			return selector.publicID;
		}
	}

	float centralDistanceFactor {
		get
		{
			return selector.publicIDF;
		}
	}

	SelectorAnimator selectorAnimator {
		get
		{
			return selector.selectorAnimator;
		}
	}

	bool loadAnimation {
		get
		{
			return selector.state == FloydSelector.State.Loading;
		}
	}

	bool unloadAnimation {
		get
		{
			return selector.state == FloydSelector.State.Unloading;
		}
	}

	int[] selectionsOrder {
		get
		{
			return selector.GetSelectionsOrder();
		}
	}

	public void SetInitialPosition(int order, float absoluteX) { //recebe a posicao relativa de cada item cíclico
		externalOrder = order;
		internalX = order * itemsDisplacement + absoluteX;
		// C# % keeps the dividend's sign, so a negative remainder is lifted by one ring: ringSize
		// 10 and internalX -3 give 7.
		internalX = internalX % ringSize + (internalX < 0f ? ringSize : 0f);
		RefreshPosition();
	}
	
	public void Move(float amount) {
		internalX = (internalX + amount) % ringSize;
		if (internalX < 0f) {
			internalX += ringSize;
		}
		RefreshPosition();
	}

	private void RefreshPosition() {
		float roundedInternalX = Mathf.Round(internalX);
        // Rounded positions at or past half the ring count as negative, so the centre sits at 0
        // with neighbours on both sides: ringSize 10 maps 7 to -3 and 4 to 4.
        float xNormalized = roundedInternalX >= ringSize / 2 ? roundedInternalX - ringSize : roundedInternalX;
		RefreshBasePositionAndScale(xNormalized);
		if (loadAnimation && selectorAnimator.IsAnimating()) {
			AdjustLoadAnimation();
		} else if (unloadAnimation && selectorAnimator.IsAnimating()) {
			AdjustUnloadAnimation();
		}
        RefreshOrder(xNormalized);
    }

	private void RefreshBasePositionAndScale(float x) {
		// Within half a spacing of centre the offset is stretched by centralDistanceFactor, and
		// beyond that a fixed shift keeps the two pieces joined: spacing 2 and factor 3 give 1.5
		// for x 0.5 and 3 for x 1.
		Vector3 position = Vector3.right * (Mathf.Abs(x) < itemsDisplacement / 2f ? centralDistanceFactor * x : x + itemsDisplacement / 2f * (centralDistanceFactor - 1f) * Mathf.Sign(x));
		transform.localPosition = position;
		// Full size at centre, shrinking by one per spacing away, never below 0.4.
		transform.localScale = Vector3.one * Mathf.Clamp(1f - Mathf.Abs(x / itemsDisplacement), 0.4f, 1f);
	}

	private void AdjustLoadAnimation() {
		// The load value t for this item's slot in the selection order moves it from dispY above
		// centre (t 0) to its base layout (t 1) and scales it by t.
		float order = this.selectorAnimator.GetLoadQuadTime(this.selectionsOrder[this.externalOrder]);
		Vector3 dest = Vector3.up * this.selectorAnimator.GetDispY() * (1f - this.selectorAnimator.GetLoadQuadTime(this.selectionsOrder[this.externalOrder]));
		float scale =  this.selectorAnimator.GetLoadQuadTime(this.selectionsOrder[this.externalOrder]);
		transform.localPosition = transform.localPosition * order + dest;
		transform.localScale *= scale;
	}

	private void AdjustUnloadAnimation() {
		// The factor is 1 at t 0 and about 3.59 at t 1.
		float scale = Mathf.Pow(this.selectorAnimator.GetUnloadTime() * 1.1f, 10) + 1;
		transform.localPosition *= scale;
	}

	private void RefreshOrder(float x) {
		float position = x / itemsDisplacement;
		float doubledDistance = Mathf.Abs(Mathf.Round(position)) * 2;
		float roundingOffset = Mathf.Round(position) - position;
		// Nearer items get higher sibling indices and draw on top, and the left side ranks one
		// above the right: ring 10 and spacing 2 give index 4 at centre, 3 at -1 and 2 at 1.
		int baseIndex = Mathf.RoundToInt(ringSize / itemsDisplacement) - Mathf.RoundToInt(doubledDistance);
		int sideOffset;
		if ((Mathf.Sign(position) == Mathf.Sign(roundingOffset) && roundingOffset != 0f) || (roundingOffset == 0f && position < 0f)) {
			sideOffset = 1;
		} else {
			sideOffset = 0;
		}
		int siblingIndex = baseIndex + sideOffset;
		this.transform.SetSiblingIndex(siblingIndex - 1);
	}
}
