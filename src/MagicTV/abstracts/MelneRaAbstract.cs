using UnityEngine;
using ARM.abstracts.components;
using MagicTV.vo;
using MagicTV.utils;
using MagicTV.globals.events.analytics;

namespace MagicTV.abstracts
{
	/// <summary>
	/// A presentation built from a bundle: Run and Stop call the subclass' DoRun and DoStop.
	/// </summary>
	public abstract class MelneRaAbstract : GeneralComponentsAbstract
	{
		protected BundleVO _vo;
		protected MelneRaAnalytics _analytics;

		public void Run()
		{
			DoRun();
		}

		public void Stop()
		{
			DoStop();
		}

		public abstract void DoRun();

		public abstract void DoStop();

		public virtual void SetBundleVO(BundleVO bundle)
		{
			_vo = bundle;
		}

		public abstract void Dispose();

		public abstract string GetMelneRaName();

		public void SetAnalytics(MelneRaAnalytics analytics)
		{
			_analytics = analytics;
		}

		/// <summary>
		/// Applies the TransformPosition, TransformRotation (Euler angles) and TransformScale
		/// metadata, each "x|y|z", to the local transform; a missing or malformed value is left as
		/// it is.
		/// </summary>
		protected void transformFromVO(BundleVO bundle)
		{
			if(bundle == null || bundle.metadata == null)
				return;

			Vector3? position = readVector("TransformPosition", bundle);
			if(position.HasValue)
				transform.localPosition = position.Value;

			Vector3? rotation = readVector("TransformRotation", bundle);
			if(rotation.HasValue)
				transform.localRotation = Quaternion.Euler(rotation.Value);

			Vector3? scale = readVector("TransformScale", bundle);
			if(scale.HasValue)
				transform.localScale = scale.Value;
		}

		private Vector3? readVector(string key, BundleVO bundle)
		{
			string value = BundleHelper.GetMetadataSingleValueByKey(key, bundle.metadata);
			if(string.IsNullOrEmpty(value))
				return null;
			return PipeToVector3.Parse(value);
		}
	}
}
