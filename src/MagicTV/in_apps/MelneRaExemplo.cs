/*
 * Abstract MelneRaAbstract subclass whose prepare, DoRun and DoStop do nothing until a subclass
 * overrides them.
 */
using UnityEngine;

namespace MagicTV.in_apps
{
	public abstract class MelneRaExemplo : MagicTV.abstracts.MelneRaAbstract
	{
		protected MelneRaExemplo()
		{
			
		}
		
		public override void prepare ()
		{
			
		}

		public override void DoRun ()
		{
			
		}
		
		public override void DoStop ()
		{
		
		}
	}
}
