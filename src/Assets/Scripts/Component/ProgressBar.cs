/*
 * Mirrors a 0–1 progress value onto a filled Image. ExecuteInEditMode makes Start run in the
 * editor too, which switches the image to Filled.
 */
using UnityEngine;
using UnityEngine.UI;



[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour
{
    public Image bar;

    [Range(0.0f, 1.0f)]
    [SerializeField]
    float m_progress;

  
    public float progress
    {
        get { return m_progress; }
        set
        {
            // Only a changed value updates fillAmount.
            if (m_progress != value)
            {
                m_progress = value;
                UpdateProgress();
            }
        }
    }
    

	// Use this for initialization
	void Start () {
        if(bar)
            bar.type = Image.Type.Filled;
	}
	
	void UpdateProgress(){
        if(bar)
            bar.fillAmount = progress;
    }
}
