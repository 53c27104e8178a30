using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Text text;
    public float deltaTime;

    // Use this for initialization
    void Start () {
        text.color = Color.green;
    }
	
	// Update is called once per frame
	void Update () {
        // Moving average with weight 0.1. It starts from 0, so the first readings show far above
        // the real rate.
        deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;

        float fps = 1.0f / this.deltaTime;
        text.text = Mathf.Ceil(fps).ToString();
    }
}
