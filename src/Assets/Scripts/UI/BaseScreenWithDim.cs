/*
 * Adds a dim overlay image and a stored colour on top of the panel screen base.
 */
using UnityEngine.UI;

public class BaseScreenWithDim : BaseScreenWithPanel
{
    public Image Dim;
    public UnityEngine.Color DimColor;
}
