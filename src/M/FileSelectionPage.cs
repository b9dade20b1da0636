/*
 * Checks a user-chosen update image and loads its bytes for the board. SelectFile shows a file
 * dialog on a separate STA thread and assigns the chosen path to FileName. The change handler
 * installed in Load then checks that the file exists and that its name fits the pattern for
 * SVIBoard.CurrentUpdateTarget, reads the whole file into SVIBoard.UpdateData and sets CanGoNext.
 * Activate clears FileName each time the page is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

using Microsoft.Win32;

namespace SVIUpdate.M
{
	public sealed class FileSelectionPage : NavigationPage
	{
		public string FileName
		{
			get { return GetValue(()=> FileName); }
			set { SetValue(()=> FileName, value); }
		}
		public override void Load(XElement xml)
		{
			base.Load(xml);
			// Next stays disabled until a chosen file passes the checks below.
			CanGoNext = false;
			PropertyChanged += (sender, e) => {
				if (e.PropertyName != "FileName")
					return;

				var pattern = ((Func<string>)(()=> {
					switch (SVIBoard.CurrentUpdateTarget)
					{
						case SVIBoard.UpdateTarget.Unknown: return "--error--";
						case SVIBoard.UpdateTarget.Firmware: return "fw";
						case SVIBoard.UpdateTarget.Fpga: return "fpga";
						case SVIBoard.UpdateTarget.Pll: return "pll";
						case SVIBoard.UpdateTarget.FX3: return "fx";
						default: return null;
					}
				}))();

				// The target's token must sit between two digit runs, so for Fpga a path ending in
				// s12fpga3.bin matches; the pattern is not anchored and can match anywhere in the
				// full path.
				CanGoNext = File.Exists(FileName) && Regex.IsMatch(FileName, @"s\d+" + pattern + @"\d+\.bin");
				if (CanGoNext)
				{
					try 
					{
						using (var reader = new BinaryReader(new FileStream(FileName, FileMode.Open, FileAccess.Read)))
						{
							IList<byte> result = new List<byte>();
							while (true)
							{
								// Bytes are read one at a time until EndOfStreamException, and
								// only then is UpdateData replaced; any other failure lands in the
								// outer catch.
								try { result.Add(reader.ReadByte()); }
								catch (EndOfStreamException) { SVIBoard.UpdateData = result.ToArray(); break; }
							}
						}
					}
					catch { CanGoNext = false; }
				}
			};
		}
		public override void Activate()
		{
			base.Activate();
			FileName = "";
		}
		public void SelectFile()
		{
			// The dialog runs on its own single-threaded apartment thread, which ends when the dialog
			// closes; the chosen path is assigned to FileName from that thread.
			var thread = new Thread(()=> {
				var dialog = new OpenFileDialog();
				dialog.CheckFileExists = true;
				dialog.CheckPathExists = true;
				dialog.DefaultExt = "bin";
				dialog.Multiselect = false;
				if (dialog.ShowDialog() == true)
					FileName = dialog.FileName;
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}
	}
}
