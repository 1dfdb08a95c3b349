using UnityEngine;

/// <summary>
/// Shared top bar; each panel shows the widgets it needs above its own depth.
/// </summary>
public class KMButtonsPanel : MonoBehaviour
{
    public enum Widget
    {
        BACK,
        COINS,
        LOGOUT,
        SKIP,
        SHOP,
        GET_COINS
    }

    private static KMButtonsPanel _instance;

    /// <summary>
    /// One panel per Widget, in the enum's order.
    /// </summary>
    public UIPanel[] _widgets;

    /// <summary>
    /// The bar is often inactive, where FindObjectOfType cannot see it, so Awake keeps it.
    /// </summary>
    public static KMButtonsPanel instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<KMButtonsPanel>();
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    public void Init()
    {
        foreach (UIPanel widget in _widgets)
        {
            NGUITools.SetActive(widget.gameObject, false);
        }
    }

    public void ShowWidget(Widget widget, int depth)
    {
        UIPanel panel = _widgets[(int)widget];
        NGUITools.SetActive(panel.gameObject, true);
        panel.depth = depth + 1;
    }

    public void HideWidget(Widget widget)
    {
        NGUITools.SetActive(_widgets[(int)widget].gameObject, false);
    }

    /// <summary>
    /// BACK button.
    /// </summary>
    public void BackToParentPanel()
    {
        KMTweenedPanel parentPanel = KMPanelController.instance.actualPanel.parentPanel;
        if (parentPanel != null)
        {
            parentPanel.ShowPanel();
            KMSoundFXPlayer.instance.ButtonClicked();
        }
    }
}
