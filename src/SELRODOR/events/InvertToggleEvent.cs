/*
 * Mirrors another toggle inverted: its on raises this object's off and its off raises on; the link
 * is made in Start only when toggle is set.
 */
using UnityEngine;
using ARM.abstracts;

namespace SELRODOR.events{
	public class InvertToggleEvent : ToggleOnOffAbstract
	{
		public ToggleOnOffAbstract toggle;

		// Use this for initialization
		void Start () {
			if(toggle!=null){
				toggle.addTurnOnChange(new ToggleOnOffAbstract.TurnChange(onTurnOffEvent)); 
				toggle.addTurnOffChange(new ToggleOnOffAbstract.TurnChange(onTurnOnEvent));
			}
		}
		

	}
}
