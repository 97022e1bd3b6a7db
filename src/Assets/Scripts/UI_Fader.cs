/*
 * Drives a black overlay Image. The FadeIn coroutine lowers its alpha from 1 to 0 over fadeLength
 * seconds, FadeOut raises it from 0 to 1, and while faded out and idle, Update holds alpha at 1.
 * The two flags let a fade start only from the opposite settled state and never while another fade
 * runs. Callers must run these through StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UI_Fader : MonoBehaviour
{
    public float fadeLength = 2f;

    private float m_alpha = 0f;
    /// <summary>
    /// Starts faded out, so the image is opaque black until FadeIn runs.
    /// </summary>
    private bool m_isFadedOut = true, m_isFading = false;
    
    void Start()
    {
    }

    void Update()
    {
        if (!m_isFading && m_isFadedOut)
        {
            m_alpha = 1f;
            GetComponent<Image>().color = new Color(0, 0, 0, m_alpha);
        }
    }

    public IEnumerator FadeIn()
    {
        if (!m_isFading && m_isFadedOut)
        {
            m_isFadedOut = false;
            m_isFading = true;

            float fadeStartTime = Time.timeSinceLevelLoad;
            float fadeEndTime = fadeStartTime + fadeLength;

            // Fade in/out the animation
            while (m_isFading)
            {
                // Elapsed fraction: with fadeLength 2, 1 s in gives 0.5 and an alpha of 0.5; Lerp
                // clamps values past 1.
                float fadeFraction = (Time.timeSinceLevelLoad - fadeStartTime) / fadeLength;

                m_alpha = Mathf.Lerp(1f, 0f, fadeFraction);

                // The frame that passes the end time still writes the color, so the fade ends on
                // its clamped final alpha.
                if (Time.timeSinceLevelLoad > fadeEndTime)
                {
                    m_isFading = false;
                }

                GetComponent<Image>().color = new Color(0, 0, 0, m_alpha);

                yield return null;
            }
        }

        yield return null;
    }

    public IEnumerator FadeOut()
    {
        if (!m_isFading && !m_isFadedOut)
        {
            // m_isFadedOut flips at the start, so Update's hold at 1 applies only once the loop
            // has cleared m_isFading.
            m_isFadedOut = true;
            m_isFading = true;

            float fadeStartTime = Time.timeSinceLevelLoad;
            float fadeEndTime = fadeStartTime + fadeLength;

            // Fade in/out the animation
            while (m_isFading)
            {
                float fadeFraction = (Time.timeSinceLevelLoad - fadeStartTime) / fadeLength;

                m_alpha = Mathf.Lerp(0f, 1f, fadeFraction);

                if (Time.timeSinceLevelLoad > fadeEndTime)
                {
                    m_isFading = false;
                }

                GetComponent<Image>().color = new Color(0, 0, 0, m_alpha);

                yield return null;
            }
        }

        yield return null;
    }
}
