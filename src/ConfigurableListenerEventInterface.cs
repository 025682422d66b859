using UnityEngine;

/// <summary>
/// A scene component that can be found by its unique name, configured from a metadata string and
/// reset to its starting values.
/// </summary>
public interface ConfigurableListenerEventInterface
{
	string getUniqueName();

	void configByString(string metadata);

	void Reset();

	GameObject getGameObjectReference();
}
