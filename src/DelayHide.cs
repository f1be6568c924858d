/*
 * Deactivates its GameObject DelayTime seconds after being enabled; re-enabling while that hide is
 * pending does not restart the timer.
 */
using UnityEngine;

public class DelayHide : MonoBehaviour
{
	public float DelayTime = 3f;

	private void OnEnable()
	{
		if (base.IsInvoking("HideObj"))
		{
			return;
		}
		base.Invoke("HideObj", this.DelayTime);
	}

	private void HideObj()
	{
		base.gameObject.SetActive(false);
	}
}
