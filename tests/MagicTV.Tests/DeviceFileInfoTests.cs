/*
 * Tests that drive a DeviceFileInfoJson through prepare, revision and url commits, Save, delete
 * and a reload from deviceInfo/revision.json under DataPath, and also cover FakeDeviceFileInfo and
 * the text form of a ReturnDataVO. Small builders make url, file, bundle and revision value
 * objects. Each bundle gets one TrackingID metadata entry, which is what getBundles on the json
 * component matches. CommitTwoRevisions sets up two revisions with cached urls between them, and
 * three tests inspect that shared case. A second instance made in the same test shares nothing in
 * memory with the first, so it sees only what was saved to the file.
 */
using System.IO;
using System.Linq;
using MagicTV.globals;
using MagicTV.utils;
using MagicTV.vo;
using UnityEngine;
using Xunit;

namespace MagicTV.Tests
{
	/// <summary>
	/// The device's record of the content revision: DeviceFileInfoJson (revision.json) and FakeDeviceFileInfo.
	/// </summary>
	public class DeviceFileInfoTests : EngineTest
	{
		/// <summary>
		/// Each url gets a loopback address ending in its id and an empty local_url, so a non-empty
		/// local_url later shows that a cached path was carried over.
		/// </summary>
		static UrlInfoVO Url(string id, string fileId, string md5)
		{
			return new UrlInfoVO { id = id, bundle_file_id = fileId, md5 = md5, url = "http://127.0.0.1/" + id, local_url = "" };
		}

		static FileVO File(string id, string type, params UrlInfoVO[] urls)
		{
			return new FileVO { id = id, type = type, urls = urls };
		}

		/// <summary>
		/// getBundles matches the TrackingID value given here, not the bundle id or context, which
		/// is why getBundles("ctx") comes back empty.
		/// </summary>
		static BundleVO Bundle(string id, string context, string trackingId, string metaId, params FileVO[] files)
		{
			return new BundleVO { id = id, context = context, files = files,
				metadata = new[] { new MetadataVO { id = metaId, key = "TrackingID", value = trackingId } } };
		}

		static ResultRevisionVO Revision(string revision, params BundleVO[] bundles)
		{
			return new ResultRevisionVO { revision = revision, bundles = bundles, metadata = new MetadataVO[0] };
		}

		static DeviceFileInfoJson NewInfo()
		{
			return new GameObject("deviceFileInfo").AddComponent<DeviceFileInfoJson>();
		}

		static UrlInfoVO Find(DeviceFileInfoJson info, string id)
		{
			return info.getAllUrlInfoVO().Single(u => u.id == id);
		}

		/// <summary>Revision 1 (u1, u2 in f1; u3 in f2) with u1 and u2 cached, then revision 2 committed: u1 unchanged,
		/// u2 with a new md5, u3 no longer listed, and an image file f3 added.</summary>
		static DeviceFileInfoJson CommitTwoRevisions()
		{
			DeviceFileInfoJson info = NewInfo();
			info.prepare();
			info.commit(Revision("1",
				Bundle("b1", "ctx", "alvo1", "m1", File("f1", "tracking.zip", Url("u1", "f1", "a"), Url("u2", "f1", "b"))),
				Bundle("b2", "ctx", "alvo2", "m2", File("f2", "tracking.zip", Url("u3", "f2", "c")))));
			// Clones are given a local path and cached status, then committed back one url at a
			// time. u3 is left out, so it is still uncached when revision 2 drops it. ToArray
			// takes the list before any commit runs.
			foreach (UrlInfoVO u in info.getAllUrlInfoVO().Where(u => u.id != "u3").Select(u => u.Clone()).ToArray()) {
				u.local_url = "bundles/ctx/" + u.id;
				u.status = DeviceCacheFileManager.STATUS_CACHED;
				Assert.True(info.commit(u).success);
			}
			// Revision 2 keeps u1's md5 a, changes u2's from b to B, lists f2 without urls and
			// adds u4 in the image file f3.
			info.commit(Revision("2",
				Bundle("b1", "ctx", "alvo1", "m1", File("f1", "tracking.zip", Url("u1", "f1", "a"), Url("u2", "f1", "B"))),
				Bundle("b2", "ctx", "alvo2", "m2", File("f2", "tracking.zip")),
				Bundle("b3", "ctx", "alvo3", "m3", File("f3", "image", Url("u4", "f3", "d")))));
			return info;
		}

		[Fact]
		public void SavedRevisionIsReadBackAtStartAndIndexedByTrackingId()
		{
			DeviceFileInfoJson first = NewInfo();
			first.prepare();
			Assert.True(first.isComponentIsReady());
			// Before any revision exists, a url commit has nothing to attach to and fails.
			Assert.False(first.commit(Url("u1", "f1", "a")).success);
			// b1 and b2 share alvo1, so getBundles must return both, in revision order.
			first.commit(Revision("7",
				Bundle("b1", "ctx", "alvo1", "m1", File("f1", "image", Url("u1", "f1", "a"))),
				Bundle("b2", "ctx", "alvo1", "m2", File("f2", "image")),
				Bundle("b3", "ctx", "alvo2", "m3", File("f3", "image"))));
			first.Save();
			Assert.True(System.IO.File.Exists(Path.Combine(DataPath, "deviceInfo", "revision.json")));

			DeviceFileInfoJson next = NewInfo();
			next.prepare();
			// With a saved file, prepare does not finish at once, so the test runs the host until
			// ready, with a limit of 10.
			Assert.False(next.isComponentIsReady());
			Assert.True(Host.RunUntil(next.isComponentIsReady, 10));
			Assert.Same(next, AppRoot.deviceFileInfo);
			Assert.Equal("7", next.getCurrentRevision().revision);
			Assert.Equal(new[] { "b1", "b2" }, next.getBundles("alvo1").Select(b => b.id));
			Assert.Equal(new[] { "b3" }, next.getBundles("alvo2").Select(b => b.id));
			Assert.Empty(next.getBundles("ctx"));
			Assert.Equal("http://127.0.0.1/u1", Find(next, "u1").url);
			next.Save();
			// After Save, tracks holds each tracking id once, alvo1 included despite its two
			// bundles.
			Assert.Equal(new[] { "alvo1", "alvo2" }, next.tracks);
		}

		[Fact]
		public void CommitKeepsCachedUrlsWithTheSameMd5AndMarksDroppedOnesForDeletion()
		{
			DeviceFileInfoJson info = CommitTwoRevisions();
			Assert.Equal("2", info.getCurrentRevision().revision);
			// u1 kept md5 a, so its cached path and status survive. u2's md5 changed, so it is
			// back to an empty path and status 0, to be fetched again.
			Assert.Equal("bundles/ctx/u1", Find(info, "u1").local_url);
			Assert.Equal(DeviceCacheFileManager.STATUS_CACHED, Find(info, "u1").status);
			Assert.Equal("", Find(info, "u2").local_url);
			Assert.Equal(0, Find(info, "u2").status);
			// u3 stays under f2 even though revision 2 lists no url there, with status -1 marking
			// it for deletion.
			UrlInfoVO dropped = info.getCurrentRevision().bundles[1].files[0].urls.Single();
			Assert.Equal("u3", dropped.id);
			Assert.Equal(-1, dropped.status);
			Assert.Equal(new[] { "u3" }, info.getUrlInfoVOToDelete().Select(u => u.id));
			Assert.Equal(new[] { "u1" }, info.getCachedUrlInfoVO().Select(u => u.id));

			// A file listed under two bundles: its url id twice.
			info.commit(Revision("3", Bundle("b1", "ctx", "alvo1", "m1", File("f1", "tracking.zip", Url("u1", "f1", "a"))),
				Bundle("b4", "ctx", "alvo4", "m4", File("f1", "tracking.zip", Url("u1", "f1", "a")))));
			Assert.Equal("bundles/ctx/u1", info.getCurrentRevision().bundles[1].files[0].urls[0].local_url);
		}

		[Fact]
		public void UncachedRevisionHoldsOnlyTrackingZipUrlsStillToFetch()
		{
			// Only b1 remains, holding u2. u1 is cached, u3 is marked for deletion, and u4 belongs
			// to an image file rather than a tracking.zip one.
			ResultRevisionVO uncached = CommitTwoRevisions().getUncachedRevision();
			Assert.Equal("2", uncached.revision);
			BundleVO bundle = Assert.Single(uncached.bundles);
			Assert.Equal("b1", bundle.id);
			Assert.Equal(new[] { "u2" }, bundle.files.Single().urls.Select(u => u.id));
			Assert.Equal("alvo1", bundle.metadata.Single().value);
		}

		[Fact]
		public void DeletingTheMarkedUrlsRemovesThemAndSavesTheRevision()
		{
			DeviceFileInfoJson info = CommitTwoRevisions();
			// Deleting an empty list fails and writes no file.
			Assert.False(info.delete(new UrlInfoVO[0]).success);
			Assert.False(System.IO.File.Exists(Path.Combine(DataPath, "deviceInfo", "revision.json")));
			Assert.True(info.delete(info.getUrlInfoVOToDelete()).success);
			Assert.Empty(info.getCurrentRevision().bundles[1].files[0].urls);

			// A fresh instance reads the saved revision: u3 is gone, while b2 stays under alvo2
			// with an empty f2.
			DeviceFileInfoJson next = NewInfo();
			next.prepare();
			Assert.True(Host.RunUntil(next.isComponentIsReady, 10));
			Assert.Equal(new[] { "u1", "u2", "u4" }, next.getAllUrlInfoVO().Select(u => u.id));
			Assert.Equal(new[] { "b2" }, next.getBundles("alvo2").Select(b => b.id));
		}

		[Fact]
		public void AnUnreadableSavedRevisionStillEndsPrepareWithoutARevision()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "deviceInfo"));
			System.IO.File.WriteAllText(Path.Combine(DataPath, "deviceInfo", "revision.json"), "{ not json");
			DeviceFileInfoJson info = NewInfo();
			int readies = 0;
			info.AddCompoentIsReadyEventHandler(() => readies++);
			info.prepare();
			// The second prepare arrives while the first is still reading and is refused with an
			// error log.
			info.prepare();
			Assert.Contains("ERROR DeviceFileInfoJson . Prepare Allready Called", Host.Logs);
			// The unreadable file still raises ready exactly once and leaves no current revision.
			Host.Run(3);
			Assert.Equal(1, readies);
			Assert.Null(info.getCurrentRevision());
			// Once the first prepare has ended, prepare may run again, and it raises ready a
			// second time.
			info.prepare();
			Assert.Equal(2, readies);
		}

		[Fact]
		public void AResultsTextHoldsTheRowsOfItsTable()
		{
			var table = new System.Data.DataTable();
			table.Columns.Add("id", typeof(int));
			table.Rows.Add(7);
			// Each DataTable row becomes an array of its values, so one row holding 7 gives [[7]].
			Assert.Contains("\"result\":[[7]]", new ReturnDataVO { success = true, result = table }.ToString());
		}

		[Fact]
		public void FakeDeviceFileInfoFindsBundlesByContextAndIsCachedOnceTheFirstBundleFolderExists()
		{
			FakeDeviceFileInfo fake = new GameObject("fake").AddComponent<FakeDeviceFileInfo>();
			fake.prepare();
			Assert.True(fake.isComponentIsReady());
			Assert.Same(fake, AppRoot.deviceFileInfo);
			// These bundles have no files. The fake's getBundles matches context, so b1 and b3 are
			// found for magic.
			ResultRevisionVO revision = Revision("3",
				Bundle("b1", "magic", "alvo1", "m1"), Bundle("b2", "other", "alvo1", "m2"), Bundle("b3", "magic", "alvo2", "m3"));
			Assert.True(fake.commit(revision).success);
			Assert.Equal(new[] { "b1", "b3" }, fake.getBundles("magic").Select(b => b.id));
			Assert.Same(revision, fake.getUncachedRevision());
			// Until the local folder of the first bundle, b1 in magic, exists, the whole committed
			// revision counts as uncached; after that the result is null.
			Directory.CreateDirectory(BundleHelper.GetBundleLocalPath("magic", "b1"));
			Assert.Null(fake.getUncachedRevision());
		}
	}
}
