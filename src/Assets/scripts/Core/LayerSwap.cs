/*
 * Swaps the object's layer to m_NewLayer once m_Timer seconds have passed after starting. Starting
 * happens on enable when m_PlayOnStart is set, or through StartTimer. Disabling restores the
 * original layer and resets the clock, so the next enable runs the timer again.
 */
using UnityEngine;

public class LayerSwap : MonoBehaviour {

	public string m_NewLayer;
	public float m_Timer;
	
	public bool m_PlayOnStart;
	private bool m_Started;
	private string m_OriginalLayer;
	private float m_Clock;
	
	private bool m_Swapped;
	
	void OnDisable() {
		m_Started = false;
		m_Clock = 0;
		if (m_Swapped) {
			gameObject.layer = LayerMask.NameToLayer(m_OriginalLayer);
		}
		m_Swapped = false;
	}
	
	void OnEnable() {
		if (m_PlayOnStart) {
			m_Started = true;
		}
	}
	
	void Update() {
		if (m_Started) {
			if (!m_Swapped) {
				m_Clock += Time.deltaTime;
				if (m_Clock > m_Timer) {
					// The original layer is recorded only at swap time, so OnDisable restores it
					// only after a swap has happened.
					m_OriginalLayer = LayerMask.LayerToName(gameObject.layer);
					gameObject.layer = LayerMask.NameToLayer(m_NewLayer);
					m_Swapped = true;
				}
			}
		}
	}
	
	public void StartTimer()
	{
		m_Started = true;
	}
}
