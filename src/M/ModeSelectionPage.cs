/*
 * Lets the user choose which part of the connected board to update. Load builds one Mode per Panel
 * element. Each timer tick reads the connected board type into BoardName, whose setter enables
 * each mode from the matching Set element's Mode string. Enabling changes clear all selections and
 * selection changes set CanGoNext. Deactivate writes the chosen target to
 * SVIBoard.CurrentUpdateTarget, which FileSelectionPage uses to match file names.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

using SVIUpdate.Utility;

namespace SVIUpdate.M
{
	public sealed class ModeSelectionPage : AbstractTimerPage
	{
		public sealed class Mode : ViewModelBase
		{
			public SVIBoard.UpdateTarget UpdateTarget
			{
				get { return GetValue(()=> UpdateTarget); }
				set { SetValue(()=> UpdateTarget, value); }
			}

			public string Text
			{
				get { return GetValue(()=> Text); }
				set { SetValue(()=> Text, value); }
			}

			public bool IsEnabled
			{
				get { return GetValue(()=> IsEnabled); }
				set { SetValue(()=> IsEnabled, value); }
			}

			public bool IsSelected
			{
				get { return GetValue(()=> IsSelected); }
				set { SetValue(()=> IsSelected, value); }
			}
		}

		public ObservableCollection<Mode> ModeSet { get; private set; }

		public string BoardName
		{
			get { return GetValue(()=> BoardName); }
			private set
			{
				// Returning on an unchanged name keeps repeated timer ticks from re-applying the
				// flags, which would clear the user's selection each time.
				if (value == BoardName)
					return;

				SetValue(()=> BoardName, value);
				// Character i of the Mode string enables ModeSet[i], so "101" enables the first
				// and third modes. First throws when no Set has this BoardName, and the string
				// must be at least as long as ModeSet.
				var modeString = (string)Xml.Element("ModeSet").Elements("Set")
					.First(xml => (string)xml.Attribute("BoardName") == BoardName).Attribute("Mode");
				foreach (var index in Enumerable.Range(0, ModeSet.Count))
					ModeSet[index].IsEnabled = (modeString[index] == '1');
			}
		}

		protected override System.Action TimerService
		{
			get { return ()=> {
				var board_type = SVIBoard.ConnectedBoardType;
				// Board type 10 becomes "SVI-0A"; Unknown becomes "SVI-??", which also needs its
				// own Set entry.
				BoardName = (board_type == SVIBoard.BoardType.Unknown) ? "SVI-??" : string.Format("SVI-{0:X2}", (int)board_type);
			}; }
		}

		public override void Load(XElement xml)
		{
			base.Load(xml);
			ModeSet = new ObservableCollection<Mode>(
				Xml.Element("ModeSet").Elements("Panel").Select(
				panelXml => {
					// Enum.Parse throws if the UpdateTarget attribute names no
					// SVIBoard.UpdateTarget member.
					var mode = new Mode() { UpdateTarget = (SVIBoard.UpdateTarget)System.Enum.Parse(typeof(SVIBoard.UpdateTarget), (string)panelXml.Attribute("UpdateTarget")), Text = (string)panelXml.Attribute("Text"), IsEnabled = false, IsSelected = false };
					mode.PropertyChanged += (sender, e) => {
						switch (e.PropertyName)
						{
							case "IsEnabled": ModeSet.Each(m => m.IsSelected = false); break;
							case "IsSelected": CanGoNext = ModeSet.Any(m => m.IsSelected); break;
						}
					};
					return mode;
				})
			);
		}
		public override void Activate()
		{
			base.Activate();
			foreach (var item in ModeSet)
				item.IsSelected = false;
		}
		public override void Deactivate()
		{
			// Appending a selected Unknown mode lets First succeed when nothing is selected, so
			// the result is then Unknown.
			var items = ModeSet.Concat(new[] { new Mode() { UpdateTarget = SVIBoard.UpdateTarget.Unknown, IsSelected = true } });
			SVIBoard.CurrentUpdateTarget = items.First(m => m.IsSelected).UpdateTarget;
			base.Deactivate();
		}
	}
}
