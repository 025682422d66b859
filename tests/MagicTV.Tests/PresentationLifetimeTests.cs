/*
 * Exercises the play and ready callbacks of the timed-view base classes through two small
 * subclasses, and the GarbageCollector's rules for hiding presentations that stay idle or exceed
 * its count. Slide and Clip expose the protected raise methods, so a test can fire ready, start
 * and finish at chosen moments. NewCollector sets tolerance and maxItens directly on a fresh
 * component. Host.Run and Host.Step then advance time in steps of 0.1, so a presentation's idle
 * time can be compared with the tolerance frame by frame.
 */
using ARM.animation;
using MagicTV.in_apps;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The play/stop state of timed views and the GarbageCollector that hides idle presentations.
	/// </summary>
	public class PresentationLifetimeTests : EngineTest
	{
		class Slide : ViewTimeControllAbstract
		{
			public int hides;
			/// <summary>
			/// Counts hides so a test can see exactly when, and how often, the collector hid a
			/// slide.
			/// </summary>
			public override void Hide() { hides++; }
			public void Loaded() { RaiseOnReady(); }
			public void Ended() { _onFinished(); }
		}

		class Clip : GenericTimeControllAbstract
		{
			public void Started() { _onStart(); }
			public void Ended() { _onFinished(); }
		}

		static Slide NewSlide(string name)
		{
			return new GameObject(name).AddComponent<Slide>();
		}

		static GarbageCollector NewCollector(float tolerance, int maxItens)
		{
			GarbageCollector collector = new GameObject("gc").AddComponent<GarbageCollector>();
			collector.tolerance = tolerance;
			collector.maxItens = maxItens;
			return collector;
		}

		[Fact]
		public void TimedViewsTrackPlayingAndTellReadyStartAndFinish()
		{
			string heard = "";
			Clip clip = new GameObject("clip").AddComponent<Clip>();
			clip.onStart += () => heard += "start ";
			clip.onFinished += () => heard += "clip end ";
			// Play alone does not raise onStart; only Started does, which is why heard holds a
			// single start although Play is called twice.
			clip.Play();
			clip.Started();
			Assert.True(clip.isPlaying());
			clip.Pause();
			Assert.False(clip.isPlaying());
			clip.Play();
			// Stop after a second Play leaves isPlaying false, and Ended raises onFinished even
			// though the clip is no longer playing.
			clip.Stop();
			Assert.False(clip.isPlaying());
			clip.Ended();

			Slide slide = NewSlide("slide");
			// The handler reads isReady as it runs, so "ready" in heard shows the flag is already
			// true when the ready callbacks fire.
			slide.AddOnReady(() => heard += (slide.isReady ? "ready " : "not ready "));
			slide.onFinished += () => heard += "slide end";
			Assert.False(slide.isReady);
			slide.Loaded();
			slide.Play();
			Assert.True(slide.isPlaying());
			slide.Stop();
			Assert.False(slide.isPlaying());
			slide.Ended();
			Assert.Equal("start clip end ready slide end", heard);
		}

		[Fact]
		public void IdlePresentationsAreHiddenOnePerFrameAndReAddingRestartsTheirTime()
		{
			// Tolerance 0.95 with steps of 0.1: after nine steps (0.9) no slide has passed it; the
			// tenth step takes a and b to 1.0, yet only a is hidden that frame and b on the next,
			// one per frame.
			GarbageCollector collector = NewCollector(0.95f, 4);
			Slide a = NewSlide("a"), b = NewSlide("b"), c = NewSlide("c");
			collector.AddToIncinerationList(a);
			collector.AddToIncinerationList(b);
			collector.AddToIncinerationList(c);
			Host.Run(9, 0.1f);
			Assert.Equal(0, a.hides + b.hides + c.hides);
			// Re-adding c restarts its idle time, so it needs ten more steps of 0.1 (to 1.0)
			// before it passes 0.95 again.
			collector.AddToIncinerationList(c);
			Host.Step(0.1f);
			Assert.Equal(1, a.hides);
			Assert.Equal(0, b.hides);
			// A hidden presentation leaves the collector, so getPresentation by its name returns
			// null.
			Assert.Null(collector.getPresentation("a"));
			Assert.Same(b, collector.getPresentation("b"));
			Host.Step(0.1f);
			Assert.Equal(1, b.hides);
			Host.Run(7, 0.1f);
			Assert.Equal(0, c.hides);
			Host.Step(0.1f);
			Assert.Equal(1, c.hides);
			Assert.Empty(collector._presentations);
		}

		[Fact]
		public void ANewPresentationBeyondTheCapHidesTheOldestAndZeroToleranceKeepsThem()
		{
			// Zero tolerance turns off idle hiding (a hundred frames pass with no hide), while
			// maxItens 2 still caps the count.
			GarbageCollector collector = NewCollector(0f, 2);
			Slide a = NewSlide("a"), b = NewSlide("b"), c = NewSlide("c");
			collector.AddToIncinerationList(a);
			collector.AddToIncinerationList(b);
			// Adding b a second time does not count twice: a is kept until a third distinct slide
			// arrives.
			collector.AddToIncinerationList(b);
			Assert.Equal(0, a.hides);
			// The third slide exceeds the cap of two, so the oldest, a, is hidden at once, without
			// any frame passing.
			collector.AddToIncinerationList(c);
			Assert.Equal(1, a.hides);
			Assert.Null(collector.getPresentation("a"));
			Host.Run(100);
			Assert.Same(b, collector.getPresentation("b"));
			Assert.Same(c, collector.getPresentation("c"));
			Assert.Equal(0, b.hides + c.hides);
			// Destroying b's object makes getPresentation report null for it as well.
			Object.DestroyImmediate(b.gameObject);
			Assert.Null(collector.getPresentation("b"));
		}
	}
}
