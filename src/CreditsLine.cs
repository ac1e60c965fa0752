/*
 * Animates one credits line from its start position for lifeTime seconds, then destroys it.
 * Position moves linearly by speed. The x and y scale, the x rotation and the text alpha follow
 * curves sampled at timer/lifeTime. All of it runs on time scaled by the owning Credits'
 * TimeScaler.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsLine : MonoBehaviour
{
	[SerializeField] private float lifeTime;
	[SerializeField] private AnimationCurve xScaleCurve;
	[SerializeField] private AnimationCurve yScaleCurve;
	[SerializeField] private AnimationCurve angleCurve;
	[SerializeField] private AnimationCurve alphaCurve;
	private Vector3 startPosition = Vector3.zero;
	[SerializeField] private Vector3 speed = Vector3.zero;

	private Text text;
	private float timer;

	private Credits credits;

	void Update()
	{
		timer += Time.deltaTime * credits.TimeScaler;
		
		transform.localPosition = startPosition + speed * timer;
		
		Vector3 scale = transform.localScale;
		scale.x = xScaleCurve.Evaluate(timer/lifeTime);
		scale.y = yScaleCurve.Evaluate(timer/lifeTime);
		transform.localScale = scale;
		
		Vector3 euler = transform.localEulerAngles;
		euler.x = angleCurve.Evaluate(timer/lifeTime);
		transform.localEulerAngles = euler;
		
		Color color = text.color;
		color.a = alphaCurve.Evaluate(timer/lifeTime);
		text.color = color;
		
		if(timer > lifeTime)
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Must run before the first Update, which reads text and credits; Credits calls it right after
	/// instantiation.
	/// </summary>
	public void Initialize(Credits credits, string line)
	{
		startPosition = transform.localPosition;

		text = GetComponent<Text> ();
		text.text = line;
		this.credits = credits;
	}
}
