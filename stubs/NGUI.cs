// Stand-in for NGUI, the widget kit: widgets that hold what the game sets on them, and UICamera's
// raycast against the colliders that an NGUI camera sees. Not NGUI.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UI2DSprite : UIWidget { }

public class UIButton : MonoBehaviour
{
	public string normalSprite = "";
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

/// <summary>Sits beside a Camera; widgets are the colliders on the layers that camera draws.</summary>
public class UICamera : MonoBehaviour
{
	public static RaycastHit lastHit;

	public static bool Raycast(Vector3 inPos)
	{
		foreach (UICamera ui in Object.FindObjectsOfType(typeof(UICamera)))
		{
			Camera cam = ui.GetComponent<Camera>();
			if (cam && cam.enabled && Physics.Raycast(cam.ScreenPointToRay(inPos), out lastHit, float.PositiveInfinity, cam.cullingMask)) return true;
		}
		lastHit = default;
		return false;
	}
}
