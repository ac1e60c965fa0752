// Stands in for the Unity engine: UnityEngine.UI.Graphic, the base of the UI's drawn elements.
// Nothing is drawn; it keeps its colour, material and raycast flag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		private static Material s_DefaultUI;

		[SerializeField] private Material m_Material;
		[SerializeField] private Color m_Color = Color.white;
		[SerializeField] private bool m_RaycastTarget = true;

		// The material shared by every graphic that has none of its own.
		private static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null)
				{
					s_DefaultUI = new Material();
					s_DefaultUI.name = "Default UI Material";
				}
				return s_DefaultUI;
			}
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public Material material
		{
			get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
			set { m_Material = value; }
		}

		public bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// Fades the alpha the canvas draws with, which nothing reads here: drawing only.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
		}

		public virtual void SetNativeSize()
		{
		}
	}
}
