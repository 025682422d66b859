using UnityEngine;

/// <summary>
/// A scene component that can be found by its unique name and switched on and off.
/// </summary>
public interface OnOffListenerEventInterface
{
	string getUniqueName();

	void turnOn();

	void turnOff();

	void ResetOnOff();

	bool isActive();

	GameObject getGameObjectReference();
}
