/*
 * Draws an immediate-mode debug menu once activated, either through turnOn or when the AR tracker
 * reports the "debug" track. Start collects every on/off and configurable component beneath
 * gameObjectsToFind, indexes them by unique name, and subscribes to the track events. OnGUI then
 * draws whichever window currentWindow names, from the root menu down to a single component's
 * on/off toggle. saveHistory pushes window names onto historyWindows and HistoryBack pops them,
 * with this object's own name standing for the root window.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MagicTV.abstracts;
using MagicTV.globals.events;
using MagicTV.globals;

public class DebugsConfigGui : MonoBehaviour, OnOffListenerEventInterface
{
	public bool _active = false;
	
	
	
	/// <summary>
	/// Stack of visited window names; whenever it is not empty, its last entry equals
	/// currentWindow.
	/// </summary>
	protected List<string> historyWindows = new List<string> ();
	
	protected string currentWindow;
	
	protected List<ConfigurableListenerEventInterface> configurables = new List<ConfigurableListenerEventInterface> ();
	protected List<OnOffListenerEventInterface> onOffs = new List<OnOffListenerEventInterface> ();
	
	/// <summary>
	/// Keyed by getUniqueName; Dictionary.Add throws if two found components share a name, which
	/// would stop Start partway.
	/// </summary>
	public Dictionary<string, ConfigurableListenerEventInterface> _configurableComponents = new Dictionary<string, ConfigurableListenerEventInterface> ();
	
	public Dictionary<string, OnOffListenerEventInterface> _onOffs = new Dictionary<string, OnOffListenerEventInterface> ();
	
	public List<GameObject> DebugOnOffComponents = new List<GameObject> ();
	public List<GameObject> DebugConfigurableComponents = new List<GameObject> ();
	
	//MUST FIND COMPONENTS BEFORE SETTING ON
	public GameObject[] gameObjectsToFind;

	protected bool _hasConfigurablesDebug = false;
	protected bool _hasOnOffsDebug = false;

	protected string[] _buttonsOnsNames;
	protected string[] _buttonsConfigNames;

	// Use this for initialization
	void Start ()
	{
		// The root window is named after this object, so a component with the same name would be
		// taken for the root; such components are skipped below.
		currentWindow = getUniqueName ();

		foreach (GameObject gameObjectToFind in gameObjectsToFind) {
			ConfigurableListenerEventInterface[] _arrayComponents;
			_arrayComponents = gameObjectToFind.GetComponentsInChildren<ConfigurableListenerEventInterface> ();
			if (_arrayComponents.Length > 0) {
				configurables.AddRange (_arrayComponents);
			}
		}

		List<string> _tempListButtons = new List<string> ();
		// Set to true whenever anything was found, even if every match is later skipped for having
		// this object's name.
		if (configurables != null && configurables.Count > 0) {
			_hasConfigurablesDebug = true;

			foreach (ConfigurableListenerEventInterface _component in configurables) {
				
				// Skips this menu itself, and anything named like it, so it cannot list or toggle
				// itself.
				if (_component.getUniqueName () == getUniqueName ()) {
					continue;
				}
				_tempListButtons.Add (_component.getUniqueName ());
				_configurableComponents.Add (_component.getUniqueName (), _component);

				DebugConfigurableComponents.Add (_component.getGameObjectReference ());
			}
		}
		
		_buttonsConfigNames = _tempListButtons.ToArray ();
		// ToArray has already copied the config names, so clearing lets the same list gather the
		// on/off names.
		_tempListButtons.Clear ();

		foreach (GameObject gameObjectToFind in gameObjectsToFind) {
			OnOffListenerEventInterface[] _arrayComponents;
			_arrayComponents = gameObjectToFind.GetComponentsInChildren<OnOffListenerEventInterface> ();
			if (_arrayComponents.Length > 0) {
				onOffs.AddRange (_arrayComponents);
			}
		}	
		
		if (onOffs != null && onOffs.Count > 0) {
			_hasOnOffsDebug = true;

			foreach (OnOffListenerEventInterface _component in onOffs) {
				
				if (_component.getUniqueName () == getUniqueName ()) {
					continue;
				}
				_tempListButtons.Add (_component.getUniqueName ());
				_onOffs.Add (_component.getUniqueName (), _component);

				DebugOnOffComponents.Add (_component.getGameObjectReference ());
			}
		}
		
		_buttonsOnsNames = _tempListButtons.ToArray ();

		
		// Detecting the "debug" track turns the menu on; trackOut does nothing, so losing the
		// track leaves it on.
		AppRootEvents.GetInstance ().GetAR ().onTrackIn += new AREvents.OnStringEvent (trackIn);
		AppRootEvents.GetInstance ().GetAR ().onTrackOut += new AREvents.OnStringEvent (trackOut);
	}
	
	void trackIn (string s)
	{
		if (s == "debug") {
			_active = true;
		}
	}
	

	void trackOut (string s)
	{
		if (s == "debug") {
		}
	}

	bool _isRootWindow;
	

	void OnGUI ()
	{		
		if (!_active) {
			return;
		}

		_isRootWindow = (currentWindow == this.getUniqueName ()) ? true : false;

		GUILayout.Label ("[ " + currentWindow + " ]");
		
		if (_isRootWindow) {
			showRootWindow ();		
			return;
		} else {
			// Every non-root window gets a back button; pressing it pops one level and ends
			// drawing for this frame.
			if (GUILayout.Button ("VOLTAR")) {
				HistoryBack ();			
				return;
			} else {

				// The on/off windows are drawn here and return; the configs window and the
				// configurable components' windows go on to the branch below.
				if (_hasOnOffsDebug && (currentWindow == "onOffs" || _onOffs.ContainsKey (currentWindow))) {
					if (currentWindow == "onOffs") {
						showOnOffDebugButton ();
					} else if (_onOffs.ContainsKey (currentWindow)) {
						OnOffListenerEventInterface _currentObject = _onOffs [currentWindow];
						if (_currentObject.isActive ()) {
							if (GUILayout.Button (_currentObject.getUniqueName () + "[TURN OFF]")) {
								_currentObject.turnOff ();
							}
						} else {
							if (GUILayout.Button (_currentObject.getUniqueName () + "[TURN ON]")) {
								_currentObject.turnOn ();
							}
						}
					}
					return;

					//NOT AN ON OFF WINDOW, DEBUG ONLY CONFIGURABLE OBJECTS
				} else if (_hasConfigurablesDebug) {
					if (currentWindow == "configs") {
						showConfigurablesDebugButton ();
						return;
					} else {
						// A configurable component's window draws only the title and the back
						// button.
						if (_configurableComponents.ContainsKey (currentWindow)) {
							return;
						}
					}
				}
			}			
		}
		
		// Only windows matching none of the cases above reach this button, which clears the
		// history and returns to the root.
		if (GUILayout.Button ("BACK ALL")) {
			currentWindow = getUniqueName ();
			historyWindows.Clear ();
		}
	}
	
	void showRootWindow ()
	{
		if (_hasOnOffsDebug) {
			if (GUILayout.Button ("OnOffs (" + _onOffs.Count + ") ")) {
				saveHistory ("onOffs");
			}
		}
		
		if (_hasConfigurablesDebug) {
			if (GUILayout.Button ("Configs (" + _configurableComponents.Count + ") ")) {
				saveHistory ("configs");
			}
		}
	}
	
	void showConfigurablesDebugButton ()
	{
		// Lists every found configurable, including any left out of _configurableComponents; break
		// ends the loop after a press because the window has already changed.
		foreach (ConfigurableListenerEventInterface item in configurables) {
			if (GUILayout.Button (item.getUniqueName () + " [conf]")) {
				saveHistory (item.getUniqueName ());
				break;
			}
		}
	}
	
	void showOnOffDebugButton ()
	{
		// Passing -1 preselects no cell, so a non-negative result means a cell was clicked this
		// frame; the names are laid out in two columns.
		int selGridInt = GUILayout.SelectionGrid (-1, _buttonsOnsNames, 2);
		if (selGridInt >= 0 && _onOffs.ContainsKey (_buttonsOnsNames [selGridInt])) {
			saveHistory (_onOffs [_buttonsOnsNames [selGridInt]].getUniqueName ());
		}
	}

	#region DebugConfigurable

	public string getUniqueName ()
	{
		return gameObject.name;
	}
	
	public void turnOn ()
	{
		_active = true;
	}
	
	public void turnOff ()
	{
		_active = false;
	}
	
	public void ResetOnOff ()
	{
	}
	
	public GameObject getGameObjectReference ()
	{
		return gameObject;
	}

	#endregion


	protected void saveHistory (string current)
	{
		historyWindows.Add (current);
		currentWindow = current;
	}
	
	protected void HistoryBack ()
	{
		
		// The root is never on the stack, so with one entry or fewer, going back means the root;
		// e.g. after root, onOffs, X, back gives onOffs and back again gives root.
		if (historyWindows.Count <= 1) {
			historyWindows.Clear ();
			currentWindow = getUniqueName ();
			return;
		}
		
		historyWindows.RemoveAt (historyWindows.Count - 1);
		
		currentWindow = historyWindows [historyWindows.Count - 1];
	}

	public bool isActive ()
	{
		return _active;
	}
}
