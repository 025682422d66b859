/*
 * Routes named scene events from bundle metadata to registered listeners. A single instance,
 * recorded by its constructor, is reached through GetInstance. Listeners subscribe to an
 * EventNames value with either a string-argument or a parameterless delegate, and
 * treatToRaiseEvents turns "Name|argument" strings into calls to the matching raise method. The
 * event kinds are split between the two delegate styles, so registering or raising a kind with the
 * other style does nothing. RESET has its own subscription path through AddToResetList.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace MelneRa
{
    public class MelneRaEventDispatcher: MonoBehaviour
    {

        protected Dictionary<EventNames, MelneRaEventDispatcherOnOff> eventDictionary;

        private static MelneRaEventDispatcher _instance; 

        public MelneRaEventDispatcher()
        {
            eventDictionary = new Dictionary<EventNames, MelneRaEventDispatcherOnOff>();
            // The constructor stores itself, so GetInstance returns the most recently constructed
            // dispatcher, or null before any exists.
            _instance = this;
        }

        public static MelneRaEventDispatcher GetInstance()
        {
            return _instance;
        }
        
        /// <summary>
        /// OnOff delegates take no arguments; WithString delegates receive the text that follows
        /// the event name.
        /// </summary>
        public delegate void MelneRaEventDispatcherOnOff();
        public delegate void MelneRaEventDispatcherWithString(string metadado);

        public enum EventNames
        {
            FIXED_CAMERA,
            FIXED_GROUP_OF_PRESENTATIONS,
            LIGHT,
            DETACHED_FROM_TRACKING,
            LOCK_SCREEN_ORIENTATION_PORTRAIT,
            LOCK_SCREEN_ORIENTATION_LANDSCAPE,
            GIROSCOPE_INCLINATION,
            GIROSCOPE_INCLINATION_CONFIGURABLE,
            CAMERA_DISTANCE_CONFIG,
            GENERIC,
            /// <summary>
            /// Unknown names map to NOT_FOUND, and neither raise method dispatches it.
            /// </summary>
            NOT_FOUND,
            RESET,
	
        }

        public EventNames getEventNameByString(string eventName)
        {
            // Matching is exact and case-sensitive, so "light" or "fixedcamera" map to NOT_FOUND.
            switch(eventName)
	        {
			    case "FixedCamera":
				    return EventNames.FIXED_CAMERA;
			    case "FixedPresentationGroup":
				    return EventNames.FIXED_GROUP_OF_PRESENTATIONS;
			    case "Light":
				    return EventNames.LIGHT;
			    case "DetachedFromTracking":
				    return EventNames.DETACHED_FROM_TRACKING;
			    case "LockScreeenOrientationPortrait":
				    return EventNames.LOCK_SCREEN_ORIENTATION_PORTRAIT;
			    case "LockScreenLandscape":
				    return EventNames.LOCK_SCREEN_ORIENTATION_LANDSCAPE;
			    case "Bussola":
				    return EventNames.GIROSCOPE_INCLINATION;
			    case "BussolaConfig":
				    return EventNames.GIROSCOPE_INCLINATION_CONFIGURABLE;
			    case "CameraDistance":
				    return EventNames.CAMERA_DISTANCE_CONFIG;
                case "Generic":
				    return EventNames.GENERIC;
                case "Reset":
				    return EventNames.RESET;
		
			    default:
				    return EventNames.NOT_FOUND;
            }
        }

        /// <summary>
        /// One multicast field per event kind; each field stays null until its first listener is
        /// added.
        /// </summary>
        protected MelneRaEventDispatcherWithString actionReferenceGIROSCOPE_INCLINATION_CONFIGURABLE;
        protected MelneRaEventDispatcherWithString actionReferenceFIXED_CAMERA;
        protected MelneRaEventDispatcherWithString actionReferenceDETACHED_FROM_TRACKING;
        protected MelneRaEventDispatcherWithString actionReferenceCAMERA_DISTANCE_CONFIG;
        protected MelneRaEventDispatcherWithString actionReferenceGENERIC;
        protected MelneRaEventDispatcherOnOff actionReferenceFIXED_GROUP_OF_PRESENTATIONS;
        protected MelneRaEventDispatcherOnOff actionReferenceLIGHT;
        protected MelneRaEventDispatcherOnOff actionReferenceRESET;
        protected MelneRaEventDispatcherOnOff actionReferenceLOCK_SCREEN_ORIENTATION_PORTRAIT;
        protected MelneRaEventDispatcherOnOff actionReferenceLOCK_SCREEN_ORIENTATION_LANDSCAPE;
        protected MelneRaEventDispatcherOnOff actionReferenceNOT_FOUND;
        protected MelneRaEventDispatcherOnOff actionReferenceGIROSCOPE_INCLINATION;

        /// <summary>
        /// Only GIROSCOPE_INCLINATION_CONFIGURABLE, FIXED_CAMERA, DETACHED_FROM_TRACKING,
        /// CAMERA_DISTANCE_CONFIG and GENERIC accept a string listener, and any other name is
        /// ignored without error. Adding the same delegate twice makes it run twice per raise.
        /// </summary>
        public void AddEventListener(EventNames eventName, MelneRaEventDispatcherWithString action)
        {
            if (eventName == EventNames.GIROSCOPE_INCLINATION_CONFIGURABLE)
            {
                actionReferenceGIROSCOPE_INCLINATION_CONFIGURABLE += action;
            }
            if (eventName == EventNames.FIXED_CAMERA)
            {
                actionReferenceFIXED_CAMERA += action;
            }
            if (eventName == EventNames.DETACHED_FROM_TRACKING)
            {
                actionReferenceDETACHED_FROM_TRACKING += action;
            }
            if (eventName == EventNames.CAMERA_DISTANCE_CONFIG)
            {
                actionReferenceCAMERA_DISTANCE_CONFIG += action;
            }
            if (eventName == EventNames.GENERIC)
            {
                actionReferenceGENERIC += action;
            }

        }

        /// <summary>
        /// Only FIXED_GROUP_OF_PRESENTATIONS, LIGHT, the two orientation locks and
        /// GIROSCOPE_INCLINATION accept a parameterless listener here. RESET listeners must go
        /// through AddToResetList.
        /// </summary>
        public void AddEventListener(EventNames eventName, MelneRaEventDispatcherOnOff action)
        {
            if (eventName == EventNames.FIXED_GROUP_OF_PRESENTATIONS)
            {
                actionReferenceFIXED_GROUP_OF_PRESENTATIONS += action;
            }
            if (eventName == EventNames.LIGHT)
            {
                actionReferenceLIGHT += action;
            }
            if (eventName == EventNames.LOCK_SCREEN_ORIENTATION_LANDSCAPE)
            {
                actionReferenceLOCK_SCREEN_ORIENTATION_LANDSCAPE += action;
            }
            if (eventName == EventNames.LOCK_SCREEN_ORIENTATION_PORTRAIT)
            {
                actionReferenceLOCK_SCREEN_ORIENTATION_PORTRAIT += action;
            }
            if (eventName == EventNames.GIROSCOPE_INCLINATION)
            {
                actionReferenceGIROSCOPE_INCLINATION += action;
            }
            

        }

        /// <summary>
        /// Raising a parameterless kind here does nothing: "Light|on" reaches this overload with
        /// LIGHT, and no listener runs.
        /// </summary>
        public void raiseMelneRaEvent(EventNames eventName, string metadado)
        {
            // The null checks make raising an event with no listeners a no-op.
            if (eventName == EventNames.GIROSCOPE_INCLINATION_CONFIGURABLE)
            {
                
                if(actionReferenceGIROSCOPE_INCLINATION_CONFIGURABLE != null)
                    actionReferenceGIROSCOPE_INCLINATION_CONFIGURABLE(metadado);
            }
            if (eventName == EventNames.FIXED_CAMERA)
            {
                
                if(actionReferenceFIXED_CAMERA != null)
                    actionReferenceFIXED_CAMERA(metadado);
            }
            if (eventName == EventNames.DETACHED_FROM_TRACKING)
            {
                if(actionReferenceDETACHED_FROM_TRACKING != null) 
                    actionReferenceDETACHED_FROM_TRACKING(metadado);
            }
            if (eventName == EventNames.CAMERA_DISTANCE_CONFIG)
            {
                if(actionReferenceCAMERA_DISTANCE_CONFIG != null) 
                    actionReferenceCAMERA_DISTANCE_CONFIG(metadado);
            }
            if (eventName == EventNames.GENERIC)
            {
                if(actionReferenceGENERIC != null) 
                    actionReferenceGENERIC(metadado);
            }
        }

        public void raiseMelneRaEvent(EventNames eventName)
        {
            if (eventName == EventNames.FIXED_GROUP_OF_PRESENTATIONS)
            {
                if(actionReferenceFIXED_GROUP_OF_PRESENTATIONS != null) 
                    actionReferenceFIXED_GROUP_OF_PRESENTATIONS();
            }
            if (eventName == EventNames.LIGHT)
            {
                if(actionReferenceLIGHT != null) 
                    actionReferenceLIGHT();
            }
            if (eventName == EventNames.LOCK_SCREEN_ORIENTATION_PORTRAIT)
            {
                if(actionReferenceLOCK_SCREEN_ORIENTATION_PORTRAIT != null) 
                    actionReferenceLOCK_SCREEN_ORIENTATION_PORTRAIT();
            }
            if (eventName == EventNames.LOCK_SCREEN_ORIENTATION_LANDSCAPE)
            {
                if(actionReferenceLOCK_SCREEN_ORIENTATION_LANDSCAPE != null) 
                    actionReferenceLOCK_SCREEN_ORIENTATION_LANDSCAPE();
            }
            if (eventName == EventNames.GIROSCOPE_INCLINATION)
            {
                if(actionReferenceGIROSCOPE_INCLINATION != null) 
                    actionReferenceGIROSCOPE_INCLINATION();
            }
            // RESET is the only kind forwarded to another method.
            if (eventName == EventNames.RESET)
                raiseReset();

        }

        public void treatToRaiseEvents(List<string> metadatas)
        {
            char[] separator = {'|'};
            // Entries are raised one at a time in list order, and each reaches its listeners
            // before the next entry is parsed.
            foreach (string eventValue in metadatas)
            {
                // Split always yields at least one part, so parts[0] exists. "Light" alone gives
                // one part and takes the parameterless path.
                string[] parts = eventValue.Split(separator);

                string eventName = parts[0];
                
                if (parts.Count() == 1)
                {
                    raiseMelneRaEvent(getEventNameByString(eventName));
                    Debug.LogWarning(" MelneRaEventDispatcher : raiseSemString " + eventName);
                }
                else
                    if (parts.Count() > 1)
                    {
                        // Everything after the first bar is rejoined with bars, so the argument
                        // may itself contain them. "CameraDistance|1.5|2" raises
                        // CAMERA_DISTANCE_CONFIG with "1.5|2", and "Generic|" raises GENERIC with
                        // an empty string.
                        List<string> arguments = parts.ToList();
                        arguments.RemoveAt(0);

                        string argument = string.Join(new string(separator), arguments.ToArray());

                        raiseMelneRaEvent(getEventNameByString(eventName), argument);

                        Debug.LogWarning(" MelneRaEventDispatcher : raiseCOMSTRING " + eventName + " metadata: " + argument);

                    }
            }
        }

        public void AddToResetList(MelneRaEventDispatcherOnOff action)
        {
            // The only way to subscribe to RESET. raiseReset then calls these listeners in the
            // order they were added.
            actionReferenceRESET += action;
        }

        /// <summary>
        /// Called by MelneRaManager.Reset before a new target's events are raised, so listeners can
        /// clear earlier state.
        /// </summary>
        public void raiseReset()
        {
            if (actionReferenceRESET != null)
                actionReferenceRESET();
        }

    }
}
