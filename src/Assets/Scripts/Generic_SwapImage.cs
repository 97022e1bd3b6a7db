using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Generic_SwapImage : MonoBehaviour
{
    public Sprite locked;
    public Sprite unlocked;

    private Image m_image;

    void Awake()
    {
        m_image = GetComponent<Image>();
        m_image.sprite = locked;
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Unlock()
    {
        m_image.sprite = unlocked;
    }
}
