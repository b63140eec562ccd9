/*
 * Shows one GameObject at a time from steps, tracking it and its index. Start takes the first
 * object that is already active as the current step. NextStep, PrevStep and SetStep activate the
 * new step before deactivating the old one. With isRecycle set, moving past either end wraps
 * around; otherwise the index is clamped and nothing changes.
 */
using UnityEngine;

public class StepCollect : MonoBehaviour
{
    public GameObject[] steps;
    /// <summary>
    /// Stays null if no step is active at Start, while m_stepIndex stays 0.
    /// </summary>
    GameObject m_active;
    int m_stepIndex;
    public bool isRecycle;

    public GameObject active
    {
        get { return m_active; }
    }

    public int stepIndex
    {
        get { return m_stepIndex; }
    }

    void Start()
    {
        for (int i = 0; i < steps.Length; i++)
        {
            if (steps[i].activeSelf)
            {
                m_active = steps[i];
                m_stepIndex = i;
                break;
            }
        }
    }

    public void NextStep()
    {
        m_stepIndex++;

        if (this.isRecycle)
        {
            // With 3 steps, NextStep from index 2 wraps to 0.
            if (m_stepIndex >= steps.Length)
            {
                m_stepIndex = 0;
            }
        }
        else
        {
            if (m_stepIndex >= steps.Length)
            {
                // Returns before any toggling, so the last step stays shown.
                m_stepIndex = steps.Length - 1;
                return;
            }
        }

        var s = steps[m_stepIndex];
        s.SetActive(true);

        if (m_active)
            m_active.SetActive(false);

        m_active = s;
    }

    public void PrevStep()
    {
        m_stepIndex--;

        if (this.isRecycle)
        {
            if (m_stepIndex < 0)
            {
                // Stepping back from index 0 wraps to the last step.
                m_stepIndex = steps.Length - 1;
            }
        }
        else
        {
            if (m_stepIndex < 0)
            {
                m_stepIndex = 0;
                return;
            }
        }

        var s = steps[m_stepIndex];
        s.SetActive(true);

        if (m_active)
            m_active.SetActive(false);

        m_active = s;
    }

    public void SetStep(int index)
    {
        // The index is not range-checked, so it must lie within steps.
        if (m_stepIndex == index)
            return;

        m_stepIndex = index;

        var s = steps[m_stepIndex];
        s.SetActive(true);

        if (m_active)
            m_active.SetActive(false);

        m_active = s;
    }

    public bool IsOver()
    {
        // With 3 steps, index 2 gives true and index 1 gives false.
        if (m_stepIndex + 1 >= steps.Length || m_stepIndex < 0)
        {
            return true;
        }

        return false;
    }
}
