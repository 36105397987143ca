// Replacement for NGUI's widgets UILabel, UISprite, UITexture and UIPanel (global namespace, as NGUI's):
// the state the game sets, nothing drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
    public Color color = new Color(1f, 1f, 1f, 1f);
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;

    public void MakePixelPerfect()
    {
    }
}

public class UIPanel : MonoBehaviour
{
    private float _alpha = 1f;

    public float alpha
    {
        get { return _alpha; }
        set { _alpha = System.Math.Clamp(value, 0f, 1f); }
    }
}
