/*
 * Component that publishes itself through the static Instance field and supplies its name and game
 * object for configuration, while its configByString, Reset and LateUpdate do nothing.
 */
using UnityEngine;

public class StaticPinchCameraZoomFilter : MonoBehaviour, ConfigurableListenerEventInterface
{

    public static StaticPinchCameraZoomFilter Instance;

    public GameObject CameraToPinchControl;

    public float ZoomTotal;

    public float ZoomPinch;
    public float ZoomBonus;
    public float InitalCamerasDistance;

    public StaticPinchCameraZoomFilter()
    {
       // Each construction overwrites Instance, so it refers to the most recently created
       // component.
       Instance = this;
    }
    void LateUpdate()
    {

    }

    #region Configurable Listener Event

    public string getUniqueName()
    {
        return this.gameObject.name;
    }

    public void configByString(string metadata)
    {
    }


    public void Reset()
    {
    }

    public GameObject getGameObjectReference()
    {
        return this.gameObject;
    }
    #endregion
}
