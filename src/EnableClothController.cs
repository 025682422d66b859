/*
 * Holds a Cloth reference and turns that component on when EnableCloth is called.
 */
using UnityEngine;

public class EnableClothController : MonoBehaviour
{
	public Cloth cloth;
	
	public EnableClothController ()
	{
	}

	public void EnableCloth ()
	{
		cloth.enabled = true;
	}
}
