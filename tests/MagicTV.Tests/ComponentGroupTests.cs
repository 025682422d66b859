/*
 * Checks the groups that prepare, play and combine their members, using two scene tasks:
 * HalfStepTask, which gets ready a frame after prepare and gains 0.5 progress per playing frame,
 * and InstantTask, which finishes on its first Play. Readiness is tested with a DeviceFileInfoJson
 * that reads a revision file from DataPath over several frames, alongside a FakeDeviceFileInfo.
 * Playing order, pause, stop and replay are read from a shared log, and weighted progress is read
 * from the group.
 */
using System.Collections.Generic;
using System.IO;
using ARM.abstracts;
using ARM.animation;
using ARM.components;
using MagicTV.globals;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The component groups that prepare, play and sum the progress of their members.
	/// </summary>
	public class ComponentGroupTests : EngineTest
	{
		/// <summary>A scene task: ready one frame after prepare; once playing it advances by half each frame, then
		/// completes and finishes. Play and completion are written to the shared log.</summary>
		class HalfStepTask : ProgressEventsAbstract
		{
			public List<string> log;
			/// <summary>
			/// Set by prepare and cleared by the next Update, which raises ready; this one-frame
			/// lag is what lets the tests see a group that is not yet ready.
			/// </summary>
			bool preparing;

			public override void prepare() { preparing = true; }

			public override void Play()
			{
				base.Play();
				log?.Add(name);
			}

			void Update()
			{
				if (preparing) {
					preparing = false;
					RaiseComponentIsReady();
				} else if (_isPlaying) {
					// Two playing frames take progress from 0 to 0.5 to 1; the second also
					// completes and finishes, and it clears _isPlaying first so that later frames
					// do nothing.
					RaiseProgress(_currentProgress + 0.5f);
					if (_currentProgress >= 1f) {
						_isPlaying = false;
						log?.Add(name + " done");
						RaiseComplete();
						RaiseOnFinishedEventHandler();
					}
				}
			}
		}

		/// <summary>A member that finishes as soon as it is first played.</summary>
		class InstantTask : GenericStartableComponentControllAbstract
		{
			public override void prepare() { RaiseComponentIsReady(); }
			/// <summary>
			/// This task logs nothing, so in the sequence test it shows up only as a's finish being
			/// followed directly by b.
			/// </summary>
			public override void Play() { if (!isFinished()) RaiseOnFinishedEventHandler(); }
		}

		static HalfStepTask Task(string name, List<string> log = null, float weight = 1)
		{
			HalfStepTask task = new GameObject(name).AddComponent<HalfStepTask>();
			task.log = log;
			task.weight = weight;
			return task;
		}

		/// <summary>A DeviceFileInfoJson with a saved revision, which gets ready only after reading it over frames.</summary>
		DeviceFileInfoJson SlowDeviceFileInfo()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "deviceInfo"));
			// The saved revision is "1" with empty bundles and metadata; the readiness test reads
			// that revision back.
			File.WriteAllText(Path.Combine(DataPath, "deviceInfo", "revision.json"), "{\"revision\":\"1\",\"bundles\":[],\"metadata\":[]}");
			return new GameObject("deviceFileInfo").AddComponent<DeviceFileInfoJson>();
		}

		[Fact]
		public void GroupIsReadyOnceWhenItsLastMemberIsReady()
		{
			DeviceFileInfoJson slow = SlowDeviceFileInfo();
			FakeDeviceFileInfo quick = new GameObject("fake").AddComponent<FakeDeviceFileInfo>();
			GroupComponentsManager group = new GroupComponentsManager();
			int readies = 0;
			group.AddCompoentIsReadyEventHandler(() => readies++);
			group.SetComponents(slow, quick);
			group.prepare();
			// quick is ready at once but slow is not, so the group is not ready until slow
			// finishes reading within the frames RunUntil allows.
			Assert.True(quick.isComponentIsReady());
			Assert.False(group.isComponentIsReady());
			Assert.True(Host.RunUntil(group.isComponentIsReady, 10));
			// The group raises ready once, only when its last member gets ready.
			Assert.Equal(1, readies);
			Assert.Equal("1", slow.getCurrentRevision().revision);

			// A group whose members were set empty, or never set, counts as ready.
			GroupComponentsManager empty = new GroupComponentsManager();
			empty.SetComponents();
			Assert.True(empty.isComponentIsReady());
			GroupComponentsManager unset = new GroupComponentsManager();
			unset.prepare();
			Assert.True(unset.isComponentIsReady());
		}

		[Fact]
		public void StarterPreparesItsListAndIsReadyWhenAllAre()
		{
			FakeDeviceFileInfo ready = new GameObject("fake").AddComponent<FakeDeviceFileInfo>();
			ready.prepare();
			DeviceFileInfoJson slow = SlowDeviceFileInfo();
			ComponentsStarter starter = new GameObject("starter").AddComponent<ComponentsStarter>();
			starter.componentsToInit.Add(ready);
			// Both componentsToInit and AddComponent supply members; ready was already prepared
			// beforehand.
			starter.AddComponent(slow);
			starter.prepare();
			Assert.False(starter.isComponentIsReady());
			Assert.True(Host.RunUntil(starter.isComponentIsReady, 10));
			Assert.True(slow.isComponentIsReady());
			// slow is ready by now, so a starter holding only slow is ready right after prepare.
			ComponentsStarter allReady = new GameObject("allReady").AddComponent<ComponentsStarter>();
			allReady.AddComponent(slow);
			allReady.prepare();
			Assert.True(allReady.isComponentIsReady());
		}

		[Fact]
		public void StartableGroupPreparesThenPlaysItsMembersOneAfterAnother()
		{
			List<string> log = new List<string>();
			GroupStartableComponentsManager group = new GameObject("group").AddComponent<GroupStartableComponentsManager>();
			group.SetComponents(new GenericStartableComponentControllAbstract[] { Task("a", log), new GameObject("now").AddComponent<InstantTask>(), Task("b", log) });
			group.AddOnFinishedEventHandler(() => log.Add("group done"));
			// Play only starts preparing, so nothing is logged yet. Then a plays for two frames,
			// InstantTask finishes inside its Play, b plays, and the group finishes once, after b.
			group.Play();
			Assert.Empty(log);
			Host.Run(10);
			Assert.Equal(new[] { "a", "a done", "b", "b done", "group done" }, log);
			Assert.True(group.isFinished());
		}

		[Fact]
		public void StartableGroupPausesAndStopsThePlayingMember_PlayResumesIt_AndPlaysAgainAfterFinishing()
		{
			List<string> log = new List<string>();
			GroupStartableComponentsManager group = new GameObject("group").AddComponent<GroupStartableComponentsManager>();
			group.SetComponents(new GenericStartableComponentControllAbstract[] { Task("a", log), Task("b", log) });
			group.AddOnFinishedEventHandler(() => log.Add("group done"));
			group.Play();
			Host.Run(2);
			group.Pause();
			Host.Run(3);
			// a was played and took its first half step before Pause; while paused it does not
			// advance.
			Assert.Equal(new[] { "a" }, log);
			// Play resumes a instead of restarting the list, which logs a again; one frame
			// completes a and starts b, and Stop then halts b.
			group.Play();
			Host.Step();
			group.Stop();
			Host.Run(3);
			Assert.Equal(new[] { "a", "a", "a done", "b" }, log);
			// Play after Stop resumes b, and b finishes the group; a Play after the group has
			// finished runs the whole list again from a.
			group.Play();
			Host.Run(3);
			group.Play();
			Host.Run(6);
			Assert.Equal("a,a,a done,b,b,b done,group done,a,a done,b,b done,group done", string.Join(",", log));
		}

		[Fact]
		public void ProgressGroupSumsWeightedProgressAndCompletesWithItsLastMember()
		{
			HalfStepTask light = Task("light", weight: 0.75f);
			HalfStepTask heavy = Task("heavy", weight: 5f);
			GroupProgressComponentsManager group = new GameObject("group").AddComponent<GroupProgressComponentsManager>();
			group.SetProgressComponents(new ProgressEventsAbstract[] { light, heavy });
			int completes = 0;
			group.AddCompleteEventhandler(() => completes++);
			// heavy's weight of 5 reads back as 0.5, while light keeps 0.75.
			Assert.Equal(0.5f, heavy.weight);
			Host.Step();
			Assert.True(light.isComponentIsReady() && heavy.isComponentIsReady());
			light.Play();
			heavy.Play();
			Host.Step();
			// After one playing frame each member is at 0.5, so the sum is 0.75 * 0.5 + 0.5 * 0.5
			// = 0.625. The next frame brings both to 1, and the group reports exactly 1 and
			// completes once.
			Assert.Equal(0.75f * 0.5f + 0.5f * 0.5f, group.GetCurrentProgress(), 4);
			Assert.False(group.isComplete());
			Host.Step();
			Assert.Equal(1f, group.GetCurrentProgress());
			Assert.True(group.isComplete());
			Assert.Equal(1, completes);
		}
	}
}
