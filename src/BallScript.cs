/*
 * Spin adds a SpinBalls component to the ball. Dissolve starts a coroutine that raises an amount
 * from 0 toward 1 at DissolveSpeed per second and then deactivates the ball.
 */
using System.Collections;
using UnityEngine;

public class BallScript : MonoBehaviour
{
    public string BallNumber;
    public Color DissolveEmissionColor;
    public Texture2D DissolvePattern;
    public Shader DissolveShader;
    public float DissolveSpeed = 0.1f;

    public void Spin()
    {
        gameObject.AddComponent<SpinBalls>();
    }

    public void Dissolve()
    {
        StartCoroutine(DissolveEffect());
    }

    private IEnumerator DissolveEffect()
    {
        var amount = 0f;
        while (amount < 1f)
        {
            // At the default 0.1 per second, the ball stays active for about 10 seconds.
            amount += Time.deltaTime * DissolveSpeed;
            yield return null;
        }
        gameObject.SetActive(false);
    }
}
