// Stand-in for TextMesh Pro (TMPro.TextMeshPro): a text component that keeps its text, colour and size.
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected Color m_fontColor = Color.white;
		[SerializeField] protected float m_fontSize = 36f;

		public string text { get { return m_text; } set { m_text = value ?? ""; } }
		public Color color { get { return m_fontColor; } set { m_fontColor = value; } }
		public float alpha { get { return m_fontColor.a; } set { Color c = m_fontColor; c.a = value; m_fontColor = c; } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
	}
}
