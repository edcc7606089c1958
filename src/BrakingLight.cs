using UnityEngine;

public class BrakingLight : MonoBehaviour
{
    /// <summary>
    /// Renderer is shown only while the brake input is held.
    /// </summary>
    public BrakesABS carBrakes;
    
    private Renderer m_Renderer;
    
    // Start is called before the first frame update
    void Start()
    {
        // Fetch the Renderer component from the GameObject
        m_Renderer = GetComponent<Renderer> ();
    }

    // Update is called once per frame
    void Update()
    {
        //Set the GameObject's Renderer state
        m_Renderer.enabled = carBrakes.currentBrakePower > 0f;
      
    }
}
