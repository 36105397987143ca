/*
 * Two-step help panel: enabling always starts at step 1, HelpStep02 switches to step 2, and Close
 * hides the panel.
 */
using UnityEngine;

public class HelpScreen : MonoBehaviour 
{
    public GameObject HelpScreenStep01;
    public GameObject HelpScreenStep02;

    public void HelpStep02()
    {
        HelpScreenStep01.SetActive(false);
        HelpScreenStep02.SetActive(true);
    }

    public void OnEnable()
    {
        HelpScreenStep01.SetActive(true);
        HelpScreenStep02.SetActive(false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}
}
