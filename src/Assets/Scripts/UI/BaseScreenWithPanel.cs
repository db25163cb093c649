/*
 * Screen base with a Panel image; its virtual Awake finds the ReferenceManager, so overrides must
 * call it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaseScreenWithPanel : MonoBehaviour
{
    public Image Panel;

    protected ReferenceManager _referenceManager;

    public virtual void Awake()
    {
        _referenceManager = FindObjectOfType<ReferenceManager>();
    }
}
