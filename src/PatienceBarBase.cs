/*
 * Base for patience displays: it stores the current level, and subclasses override ChangeLevel and
 * SetProgress to draw it, since SetProgress does nothing here.
 */
using UnityEngine;

public class PatienceBarBase : MonoBehaviour
{
    protected int _patienceLevel;
    public int PatienceLevel
    {
        get {
            return _patienceLevel;
        }
    }

    public virtual void ChangeLevel(int level)
    {
        _patienceLevel = level;
    }

    public virtual void SetProgress(float percentage)
    {
        
    }
}
