/*
 * Each time this object is enabled, the packs panel is shown and the free-coins panel is hidden.
 */
using UnityEngine;

public class KMChooseCoinsPanel : MonoBehaviour
{
	public UIPanel _packsPanel;
    public UIPanel _freeCoinsPanel;

    UIPanel _activePanel;

    void OnEnable()
    {
        _packsPanel.gameObject.SetActive(true);
        _freeCoinsPanel.gameObject.SetActive(false);
    }
}
