/*
 * Tests the wizard's page models by building page XML with Page, driving a single page or a whole
 * Scenario, and checking what they report or write. Two process-wide environment variables steer
 * the device layer: SVIUSB20_BOARD picks the board it answers as, and SVIUSB20_FLASH names the
 * folder where written images appear. Static state on SVIBoard, CurrentUpdateTarget and
 * UpdateData, is shared by every test, so each test that reads it sets it first. Pages that check
 * the board on a timer are observed through Eventually or an event wait, never by reading once.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using SVIUpdate.M;
using SVIUpdate.SVIUSB;
using Xunit;

namespace SVIUpdate.Tests
{
	/// <summary>
	/// One test a job of the wizard, through the page models loaded from XML shaped like the pages
	/// of src/V/MainWindow.cs, with the board's stand-in (stubs/sviusb20) in place of the device.
	/// </summary>
	public sealed class WizardTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own folder named by a
		/// GUID in "N" form, which is 32 hex digits with no hyphens.
		/// </summary>
		readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public WizardTests()
		{
			Directory.CreateDirectory(folder);
			// With no board set, the device reports none until a test sets one, and the power test
			// relies on this.
			Environment.SetEnvironmentVariable("SVIUSB20_BOARD", null);
			Environment.SetEnvironmentVariable("SVIUSB20_FLASH", folder);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("SVIUSB20_BOARD", null);
			Environment.SetEnvironmentVariable("SVIUSB20_FLASH", null);
			// A recursive delete also removes the image files the tests wrote.
			Directory.Delete(folder, true);
		}

		/// <summary>
		/// Builds the element name from the full type name under SVIUpdate.M, because Scenario
		/// resolves page types from it. For example, Page("NavigationPage", 2) gives an element
		/// numbered 2 whose Home, Prev and Next states can all be taken, plus any extra content.
		/// </summary>
		static XElement Page(string type, int no, params object[] content)
		{
			return new XElement("SVIUpdate.M." + type, new XAttribute("No", no), new XAttribute("Summary", "ページ" + no), new XAttribute("Hint", ""), new XAttribute("HasTask", "True"),
				new XElement("TransitionState",
					new XElement("State", new XAttribute("Name", "Home"), new XAttribute("Label", "ホーム"), new XAttribute("CanGo", "True")),
					new XElement("State", new XAttribute("Name", "Prev"), new XAttribute("Label", "前へ"), new XAttribute("CanGo", "True")),
					new XElement("State", new XAttribute("Name", "Next"), new XAttribute("Label", "次へ"), new XAttribute("CanGo", "True"))),
				content);
		}

		/// <summary>
		/// Polls by wall-clock time every 10 ms for up to 5 s. It returns false on timeout, so a
		/// failed wait fails the assert instead of hanging.
		/// </summary>
		static bool Eventually(Func<bool> condition)
		{
			var deadline = DateTime.Now.AddSeconds(5);
			while (!condition())
			{
				if (DateTime.Now > deadline)
					return false;
				Thread.Sleep(10);
			}
			return true;
		}

		[Fact]
		public void ScenarioMovesThroughItsPagesAndExitsAfterTheLast()
		{
			var scenario = new Scenario(new XElement("Scenario", new XElement("Pages", Page("NavigationPage", 1), Page("NavigationPage", 2), Page("NavigationPage", 3))));
			var exited = false;
			scenario.Exit += () => exited = true;

			// The Scenario starts at index 0, and two steps reach index 2, which is page No 3.
			scenario.GoNext();
			scenario.GoNext();
			Assert.Equal(2, scenario.SelectedIndex);
			Assert.Equal(3, scenario.SelectedItem.No);
			Assert.False(exited);
			// Stepping past the last page raises Exit and leaves the index at 2.
			scenario.GoNext();
			Assert.True(exited);
			Assert.Equal(2, scenario.SelectedIndex);
			scenario.GoPrev();
			Assert.Equal(1, scenario.SelectedIndex);
			scenario.GoHome();
			// Only the final index is checked, so these two calls do not show which of them moved
			// to 0.
			scenario.GoPrev();
			Assert.Equal(0, scenario.SelectedIndex);

			// Assert.Throws needs the exact type, so the constructor must throw a plain Exception
			// whose message carries the full type name.
			var error = Assert.Throws<Exception>(() => new Scenario(new XElement("Scenario", new XElement("Pages", Page("NoSuchPage", 1)))));
			Assert.Contains("SVIUpdate.M.NoSuchPage", error.Message);
		}

		[Fact]
		public void PowerOnPageLetsTheUserGoOnOnlyWhileTheBoardAnswers()
		{
			var page = new PowerConfirmationPage();
			page.Load(Page("PowerConfirmationPage", 4, new XAttribute("Target", "On")));
			// Activate starts the periodic board check. With no board, a tick turns Next off, and
			// setting "5" lets a later tick turn it on.
			page.Activate();
			try
			{
				Assert.True(Eventually(() => !page.CanGoNext));
				Assert.True(page.IsIncomplete);
				Environment.SetEnvironmentVariable("SVIUSB20_BOARD", "5");
				Assert.True(Eventually(() => page.CanGoNext));
			}
			finally
			{
				// Deactivating in finally stops the ticks even when an assert fails.
				page.Deactivate();
			}

			// A tick slower than 500 ms, here through a slow subscriber, does not overlap the next.
			var running = 0;
			var overlapped = false;
			page.PropertyChanged += (sender, e) => {
				if (e.PropertyName != "CanGoNext")
					return;
				// Interlocked keeps the count right across threads, and any moment with two calls
				// inside sets overlapped.
				overlapped |= Interlocked.Increment(ref running) > 1;
				Thread.Sleep(700);
				Interlocked.Decrement(ref running);
			};
			page.Activate();
			Thread.Sleep(2500);
			page.Deactivate();
			Assert.False(overlapped);
		}

		/// <summary>
		/// A scenario of a first page, page 5 and page 6 moved onto page 5 with the given board,
		/// returned once the mode page's first tick has set every panel's IsEnabled.
		/// </summary>
		static Scenario AtModePage(string board)
		{
			// The board must be set before the Scenario exists, because the mode page reads it on
			// its first tick.
			Environment.SetEnvironmentVariable("SVIUSB20_BOARD", board);
			var scenario = new Scenario(new XElement("Scenario", new XElement("Pages", Page("NavigationPage", 1),
				Page("ModeSelectionPage", 5, new XElement("ModeSet",
					new XElement("Set", new XAttribute("BoardName", "SVI-??"), new XAttribute("Mode", "00000")),
					new XElement("Set", new XAttribute("BoardName", "SVI-03"), new XAttribute("Mode", "11100")),
					new XElement("Set", new XAttribute("BoardName", "SVI-04"), new XAttribute("Mode", "11000")),
					new XElement("Set", new XAttribute("BoardName", "SVI-05"), new XAttribute("Mode", "11100")),
					new XElement("Set", new XAttribute("BoardName", "SVI-06"), new XAttribute("Mode", "11110")),
					new XElement("Panel", new XAttribute("UpdateTarget", "Firmware"), new XAttribute("Text", "ファームウェア アップデート")),
					new XElement("Panel", new XAttribute("UpdateTarget", "Fpga"), new XAttribute("Text", "FPGA アップデート")),
					new XElement("Panel", new XAttribute("UpdateTarget", "Pll"), new XAttribute("Text", "PLL アップデート")),
					new XElement("Panel", new XAttribute("UpdateTarget", "FX3"), new XAttribute("Text", "FX3 アップデート")),
					new XElement("Panel", new XAttribute("UpdateTarget", "Relocation"), new XAttribute("Text", "動的再配置 アップデート")))),
				Page("FileSelectionPage", 6))));
			var settled = new ManualResetEventSlim();
			((ModeSelectionPage)scenario.Pages[1]).ModeSet.Last().PropertyChanged += (sender, e) => { if (e.PropertyName == "IsEnabled") settled.Set(); };
			scenario.GoNext();
			// The wait times out after 5000 ms and fails the test instead of blocking.
			Assert.True(settled.Wait(5000));
			return scenario;
		}

		[Fact]
		public void ModePageOffersTheModesOfTheDetectedBoard()
		{
			// The hex form "0x05" also resolves to SVI-05.
			var scenario = AtModePage("0x05");
			var page = (ModeSelectionPage)scenario.SelectedItem;
			Assert.Equal("SVI-05", page.BoardName);
			Assert.Equal("Firmware,Fpga,Pll", string.Join(",", page.ModeSet.Where(m => m.IsEnabled).Select(m => m.UpdateTarget)));
			Assert.False(page.CanGoNext);
			// Selecting index 1, the Fpga panel, enables Next, and moving on copies that target
			// into SVIBoard.
			page.ModeSet[1].IsSelected = true;
			Assert.True(page.CanGoNext);
			scenario.GoNext();
			Assert.Equal(SVIBoard.UpdateTarget.Fpga, SVIBoard.CurrentUpdateTarget);

			// Both no board and a board with no Set row fall back to the SVI-?? row, whose "00000"
			// enables nothing and leaves the target Unknown.
			foreach (var board in new[] { null, "7" })
			{
				scenario = AtModePage(board);
				page = (ModeSelectionPage)scenario.SelectedItem;
				Assert.Equal("SVI-??", page.BoardName);
				Assert.DoesNotContain(page.ModeSet, m => m.IsEnabled);
				scenario.GoNext();
				Assert.Equal(SVIBoard.UpdateTarget.Unknown, SVIBoard.CurrentUpdateTarget);
			}
		}

		[Fact]
		public void FilePageTakesOnlyAnExistingImageNamedForTheTarget()
		{
			// The bytes include 0x00 and 0xFF so the comparison shows the content is read
			// unchanged.
			var image = new byte[] { 0x12, 0x00, 0xFF, 0x34 };
			File.WriteAllBytes(Path.Combine(folder, "s12fw3.bin"), image);
			File.WriteAllBytes(Path.Combine(folder, "s12fpga3.bin"), image);
			SVIBoard.CurrentUpdateTarget = SVIBoard.UpdateTarget.Firmware;
			// Clearing the data first proves that the accepted file is what fills it.
			SVIBoard.UpdateData = null;
			var page = new FileSelectionPage();
			page.Load(Page("FileSelectionPage", 6));
			page.Activate();
			Assert.False(page.CanGoNext);

			page.FileName = Path.Combine(folder, "s12fw3.bin");
			Assert.True(page.CanGoNext);
			Assert.Equal(image, SVIBoard.UpdateData);
			// A file that can only be read, here because another reader holds it, is taken too.
			using (File.OpenRead(Path.Combine(folder, "s12fw3.bin")))
			{
				// Clearing the name first makes the same path a new value, so it is checked again.
				page.FileName = "";
				page.FileName = Path.Combine(folder, "s12fw3.bin");
				Assert.True(page.CanGoNext);
			}
			page.FileName = Path.Combine(folder, "s12fpga3.bin");
			// The fpga image is rejected while the target is Firmware, and s13fw3.bin was never
			// written.
			Assert.False(page.CanGoNext);
			page.FileName = Path.Combine(folder, "s13fw3.bin");
			Assert.False(page.CanGoNext);
		}

		[Fact]
		public void UpdateWritesTheImageToTheBoard()
		{
			Environment.SetEnvironmentVariable("SVIUSB20_BOARD", "5");
			CAPI.Init();
			try
			{
				// Open returns 1 on success for the board set to "5".
				Assert.Equal(1u, CAPI.Open(SVIBoard.ApplicationType));
				SVIBoard.UpdateData = new byte[] { 0x01, 0x02, 0x00, 0xFE };
				SVIBoard.CurrentUpdateTarget = SVIBoard.UpdateTarget.Pll;
				Assert.Equal(1u, SVIBoard.Update());
				// A Pll update writes exactly the given bytes to pll.bin in the flash folder.
				Assert.Equal(SVIBoard.UpdateData, File.ReadAllBytes(Path.Combine(folder, "pll.bin")));

				SVIBoard.CurrentUpdateTarget = SVIBoard.UpdateTarget.FX3;
				// An FX3 target makes Update throw a plain Exception.
				Assert.Throws<Exception>(() => SVIBoard.Update());
			}
			finally
			{
				// Close and End undo Open and Init in reverse order, even after a failed assert.
				CAPI.Close(SVIBoard.ApplicationType);
				CAPI.End();
			}
		}
	}
}
