using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MagicTV.Tests
{
	/// <summary>
	/// Gives each test an empty scene and its own data folder.
	/// </summary>
	public abstract class EngineTest : IDisposable
	{
		protected readonly string DataPath;

		protected EngineTest()
		{
			Host.Reset();
			Host.Quiet = true;
			MagicTV.globals.events.AppRootEvents.ClearInstances();
			DataPath = Path.Combine(Path.GetTempPath(), "magictv-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Host.DataPath = DataPath;
		}

		public void Dispose()
		{
			Host.Reset();
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
