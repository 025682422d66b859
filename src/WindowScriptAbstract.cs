using UnityEngine;

/// <summary>
/// A window of WindowControlListScript: drawn with GUI while visible.
/// </summary>
public abstract class WindowScriptAbstract : MonoBehaviour
{
	public bool visible;

	public void Show()
	{
		visible = true;
	}

	public void Hide()
	{
		visible = false;
	}
}
