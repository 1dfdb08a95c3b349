// Stand-in for NGUI: UIGrid, UIScrollView, UIToggle, UIProgressBar, UICamera, UISpriteAnimation, UIButtonMessage.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 200f;
    public bool repositionNow;

    /// <summary>Lays the active children out in a column, in name order.</summary>
    public void Reposition()
    {
        repositionNow = false;
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }
        children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < children.Count; i++)
        {
            children[i].localPosition = new Vector3(0f, -i * cellHeight, 0f);
        }
    }

    private void Update()
    {
        if (repositionNow)
        {
            Reposition();
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public float scrollAmount;

    /// <summary>
    /// Only zeroes a number, and Scroll only adds to it; nothing moves, unlike NGUI, where both
    /// move the scrolled content.
    /// </summary>
    public void ResetPosition()
    {
        scrollAmount = 0f;
    }

    public void Scroll(float delta)
    {
        scrollAmount += delta;
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>Toggles sharing a non-zero group: at most one of them is on.</summary>
    public int group;
    [SerializeField] private bool mValue;

    public bool value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            if (value && group != 0)
            {
                foreach (UIToggle other in FindObjectsOfType(typeof(UIToggle)))
                {
                    if (other != this && other.group == group)
                    {
                        other.mValue = false;
                    }
                }
            }
        }
    }
}

public class UIProgressBar : MonoBehaviour
{
    /// <summary>
    /// A plain field with no clamping or display, unlike NGUI, whose setter clamps the value to
    /// 0..1 and redraws the bar.
    /// </summary>
    public float value;
}

public class UICamera : MonoBehaviour
{
    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;
    public bool useController = true;
}

/// <summary>Plays frames at framesPerSecond on the unscaled clock.</summary>
public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public bool loop = true;
    [SerializeField] private int mFrames = 1;
    [SerializeField] private int mIndex;
    [SerializeField] private float mTime;
    [SerializeField] private bool mActive = true;

    public int frames
    {
        get { return mFrames; }
        set { mFrames = value; }
    }

    public bool isPlaying
    {
        get { return mActive; }
    }

    public void Reset()
    {
        mActive = true;
        mIndex = 0;
        mTime = 0f;
    }

    private void Update()
    {
        if (!mActive || mFrames < 1 || framesPerSecond <= 0)
        {
            return;
        }
        float rate = 1f / framesPerSecond;
        mTime += Time.unscaledDeltaTime;
        while (mActive && mTime >= rate)
        {
            mTime -= rate;
            if (++mIndex >= mFrames)
            {
                mIndex = 0;
                mActive = loop;
            }
        }
    }
}

/// <summary>The plain button the scene wires taps with; the player decides whether a tap may happen.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnPress, OnRelease }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;

    /// <summary>
    /// Runs only when called, and trigger is never read; NGUI's UIButtonMessage reacts to the
    /// events its trigger names.
    /// </summary>
    public void Send()
    {
        UIToggle toggle = GetComponent<UIToggle>();
        if (toggle != null)
        {
            toggle.value = toggle.group != 0 || !toggle.value;
        }
        if (string.IsNullOrEmpty(functionName))
        {
            return;
        }
        // As NGUI's button event delegates do, the method is called on the target's scripts
        // directly, so a button can show a panel that is still inactive.
        foreach (MonoBehaviour script in (target != null ? target : gameObject).GetComponents<MonoBehaviour>())
        {
            for (System.Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                System.Reflection.MethodInfo method = type.GetMethod(functionName, System.Reflection.BindingFlags.Instance
                    | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(script, null);
                    break;
                }
            }
        }
    }
}
