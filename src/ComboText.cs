/*
 * Shows one pooled combo number. Init sets the count and gives it and the panel's label the same
 * tint, and OnDeactive reports back to ComboTextPanel before hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboText : MonoBehaviour
{
	public Text text;

	Color m_TextColor = new Color(1.0f, 0.3f, 0.3f);
	ComboTextPanel m_Panel;

	public void Init(int combo, ComboTextPanel panel)
	{
		m_Panel = panel;
		text.text = combo.ToString();

		transform.SetParent(transform.parent, false);
		transform.localPosition = Vector3.zero;

		// Green drops by 0.1 per combo, so combo 3 gives 0.7 and the color shifts toward red.
		m_TextColor.g = 1.0f - combo * 0.1f;
		text.color = m_TextColor;
        
		gameObject.SetActive(true);

		panel.comboText.color = m_TextColor;
	}

	public void OnDeactive()
	{
		m_Panel.ComboTextDeactived();
		gameObject.SetActive(false);
	}
}
