/*
 * Captures the scene's ambient, reflection and halo settings at Start and lets string configs
 * change them one at a time. configByString takes the setting name and dispatches by reflection to
 * the matching Config_ method, which parses and clamps the value. Reset writes every captured
 * value back. Update lets the inspector replay DebugMetadata.
 */
using System;
using UnityEngine;
using MelneRa.SimpleEvents;
using System.Reflection;
using System.Globalization;

/// <summary>
/// Applies scene lighting settings from "setting|value" strings (a colour's value is "r|g|b") by
/// calling the public method named Config_ plus setting.
/// </summary>
public class RenderSettiongsConfig : MonoBehaviour,ConfigurableListenerEventInterface 
{

	/// <summary>
	/// These are filled by Start and written back by Reset. A colour config that does not parse
	/// also falls back to the captured colour.
	/// </summary>
	public float _initialAmbientIntensity;
	
	public Color _initialAmbientSkyColor;
	public Color _initialAmbientEquatorColor;
	public Color _initialAmbientLight;
	public Color _initialAmbientGroundColor;
	
	public float _initialReflectionIntensity;
	public int _initialReflectionBounces;
	
	public float _initialHaloStrength;
	
	private bool _initialRead;
	
	
	void Start()
	{
		_initialAmbientIntensity = RenderSettings.ambientIntensity;
		
		_initialAmbientSkyColor = RenderSettings.ambientSkyColor;
		_initialAmbientEquatorColor = RenderSettings.ambientEquatorColor;
		_initialAmbientLight = RenderSettings.ambientLight;
		_initialAmbientGroundColor = RenderSettings.ambientGroundColor;
		
		_initialReflectionIntensity = RenderSettings.reflectionIntensity;
		_initialReflectionBounces = RenderSettings.reflectionBounces;
		
		_initialHaloStrength = RenderSettings.haloStrength;
		_initialRead = true;
	}
	

	public string DebugMetadata;
	public bool DebugSendNow;

	/// <summary>
	/// Ticking DebugSendNow in the inspector sends DebugMetadata once; the flag is cleared first so
	/// it fires only a single time.
	/// </summary>
	void Update ()
	{
		if(DebugSendNow)
		{
			DebugSendNow = false;
			
			configByString(DebugMetadata);
		}
	}
	
	public string getUniqueName()
	{
		return gameObject.name;
	}
	
	
	public void configByString(string metadata)
	{
		
		
		if (metadata == string.Empty || metadata == null) 
		{
			return;
		}
		
		
		// parse[0] is the setting name and the remaining fields are rejoined with "|", so
		// "ambientLight|1|0.5|0" passes "1|0.5|0" to Config_ambientLight.
		var parse = PipeToList.Parse (metadata);
		
		if (parse.Count < 2) 
		{
			return;
		}
		
		var nameCofig = parse[0];
		var value = string.Join("|", parse.GetRange(1, parse.Count - 1).ToArray());

		
		if (nameCofig != string.Empty) 
		{
			// GetMethod matches public methods by exact, case-sensitive name; an unknown setting
			// returns null and is ignored.
			MethodInfo  methodTeste = this.GetType ().GetMethod ("Config_"+nameCofig);

			Debug.LogError("metadata : "+metadata+ " : "+methodTeste);
			
			if (methodTeste == null)
			{
				return;
			}
			
			try
			{
						
						Debug.LogError("chamando metodo passando "+value+"  ... e o methodo é Config_"+nameCofig);				
						
						methodTeste.Invoke(this, new object[] {value});
			}catch(UnityException)
			{
				Debug.LogError("erro ao configurar GlobalConfig ");
			}
			
		}
		
	}
	
	public void Config_ambientSkyColor(string value)
	{
		
		RenderSettings.ambientSkyColor = getColorByString(value,_initialAmbientSkyColor);
		
	}
	
	
	public void Config_ambientEquatorColor(string value)
	{
		
		RenderSettings.ambientEquatorColor = getColorByString(value,_initialAmbientEquatorColor);
		
	}
	
	
	public void Config_ambientLight(string value)
	{
		
		RenderSettings.ambientLight = getColorByString(value,_initialAmbientLight);
		
	}
	
	
	public void Config_ambientGroundColor(string value)
	{
		
		RenderSettings.ambientGroundColor = getColorByString(value,_initialAmbientGroundColor);
		
	}
	
	/// <summary>
	/// Clamped to 0..1, so "1.7" gives 1 and "abc" gives 0.
	/// </summary>
	public void Config_ambientIntensity(string value)
	{
		
		RenderSettings.ambientIntensity = getMaxMinFloat(value,0,1f);
		
	}
	
	
	
	public void Config_reflectionIntensity(string value)
	{
		
		RenderSettings.reflectionIntensity = getMaxMinFloat(value,0,1f);
		
	}
	
	public void Config_haloStrength(string value)
	{
		
		RenderSettings.haloStrength = getMaxMinFloat(value,0,1f);
		
	}
	
	/// <summary>
	/// Clamped to 1..5, so "9" becomes 5. A value that is not an integer leaves the setting
	/// unchanged, whereas the float settings fall to 0.
	/// </summary>
	public void Config_reflectionBounces(string value)
	{
		int valueInt;
		
		if(!int.TryParse(value,out valueInt))
		{
			return;
		}
		
		if(valueInt>5)
		{
			valueInt =  5;
		}
		
		if(valueInt<1)
		{
			valueInt =  1;
		}
		
		RenderSettings.reflectionBounces= valueInt;
		
	}
	

	public void Reset()
	{
		// Before Start has read the scene's values (the editor calls Reset when the component is
		// added) there is nothing to restore.
		if(!_initialRead)
			return;
		
		RenderSettings.ambientIntensity = _initialAmbientIntensity;
		
		RenderSettings.ambientSkyColor= _initialAmbientSkyColor;
		RenderSettings.ambientEquatorColor = _initialAmbientEquatorColor;
		RenderSettings.ambientLight = _initialAmbientLight;
		RenderSettings.ambientGroundColor = _initialAmbientGroundColor;
		
		RenderSettings.reflectionIntensity = _initialReflectionIntensity;
		RenderSettings.reflectionBounces = _initialReflectionBounces;
		
		RenderSettings.haloStrength = _initialHaloStrength;
	}
	
	public GameObject getGameObjectReference()
	{
		return this.gameObject;
	}
	
	/// <summary>
	/// Parses with the invariant culture and without thousands separators, so "0.5" works while
	/// "0,5" fails and returns min.
	/// </summary>
	protected float getMaxMinFloat(string value,float min,float max)
	{
		float valueFloat;
		
		if(!float.TryParse(value,NumberStyles.Float,CultureInfo.InvariantCulture,out valueFloat))
		
		{
			return min;
		}
		
		if(valueFloat>max)
		{
			valueFloat =  max;
		}
		
		if(valueFloat<min)
		{
			valueFloat =  min;
		}
			
		return valueFloat;
	}
	
	/// <summary>
	/// The vector's x, y and z become red, green and blue with alpha 1; an unparsable string
	/// returns defaultColor.
	/// </summary>
	protected Color getColorByString(string colorString,Color defaultColor)
	{
		var parse = PipeToVector3.Parse(colorString);
		
		if(parse==null)
		{
			return defaultColor;
		}
		
		var vec = parse.Value;
		
		return new Color(vec.x,vec.y,vec.z,1);
		
	}

	
}
