// Stand-in for the 2DxFX sprite effects: components that hold their settings; nothing is drawn.
using UnityEngine;

public class _2dxFX_Fire : MonoBehaviour { }

public class _2dxFX_ColorChange : MonoBehaviour
{
	public float _Tolerance;
}

public class _2dxFX_Shiny_Reflect : MonoBehaviour { }
