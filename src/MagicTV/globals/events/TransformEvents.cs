using System;
using MagicTV.abstracts;

namespace MagicTV.globals.events
{
	/// <summary>
	/// Which bundle and presentation the transform tools act on: the first bundle of the image
	/// being played. The last values raised are kept.
	/// </summary>
	public static class TransformEvents
	{
		public static int bundleID;
		public static MelneRaAbstract melneRa;

		public static event Action<int> onBundleID;
		public static event Action<MelneRaAbstract> onMelneRa;

		public static void RaiseBundleID(int bundleId)
		{
			bundleID = bundleId;
			if(onBundleID != null)
				onBundleID(bundleId);
		}

		public static void RaiseMelneRa(MelneRaAbstract melneRaToTransform)
		{
			melneRa = melneRaToTransform;
			if(onMelneRa != null)
				onMelneRa(melneRaToTransform);
		}

		/// <summary>
		/// Forgets the kept values and the listeners.
		/// </summary>
		public static void Clear()
		{
			bundleID = 0;
			melneRa = null;
			onBundleID = null;
			onMelneRa = null;
		}
	}
}
