// Replacement for NGUI's UIButton (its onClick delegates run on click), its button helpers UIButtonColor,
// UIButtonScale, UIPlayAnimation and UIPlayTween, and its cameras UIDraggableCamera, UIDragCamera and
// WindowAutoYaw (global namespace, as NGUI's). Nothing is animated;
// UIPlayTween on click shows its tweenTarget where that is inactive (NGUI's enable-then-play).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    private void OnClick()
    {
        if (enabled)
            foreach (var d in onClick.ToArray())
                d.Execute();
    }
}

public class UIButtonColor : MonoBehaviour
{
}

public class UIButtonScale : MonoBehaviour
{
}

public class UIPlayAnimation : MonoBehaviour
{
}

public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;

    private void OnClick()
    {
        if (enabled && tweenTarget != null && !tweenTarget.activeSelf)
            tweenTarget.SetActive(true);
    }
}

public class UIDraggableCamera : MonoBehaviour
{
}

public class UIDragCamera : MonoBehaviour
{
    public UIDraggableCamera draggableCamera;
}

public class WindowAutoYaw : MonoBehaviour
{
    public Camera uiCamera;
}
