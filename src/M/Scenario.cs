using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace SVIUpdate.M
{
	public sealed class Scenario : ViewModelBase
	{
		XElement Xml { get; set; }
		private Assembly assembly { get { return Assembly.GetAssembly(typeof(Scenario)); } }

		public string ApplicationTitle { get { return this.SoftwareName + " - Version " + this.Version; } }

		public string SoftwareName { get { return this.assembly.GetCustomAttributes(true).OfType<AssemblyProductAttribute>().First().Product; } }

		public string Version { get { return this.assembly.GetCustomAttributes(true).OfType<AssemblyFileVersionAttribute>().First().Version; } }

		public string Company { get { return this.assembly.GetCustomAttributes(true).OfType<AssemblyCompanyAttribute>().First().Company; } }

		public string Copyright { get { return this.assembly.GetCustomAttributes(true).OfType<AssemblyCopyrightAttribute>().First().Copyright; } }

		public string OverviewFinishMessage { get { return (string)Xml.Attribute("OverviewFinishMessage"); } }

		public string TaskCompleteMessage { get { return (string)Xml.Attribute("TaskCompleteMessage"); } }

		public event Action Exit;
		public ObservableCollection<NavigationPage> Pages { get; private set; }

		public int SelectedIndex
		{
			get { return GetValue(()=> SelectedIndex); }
			private set
			{
				SelectedItem.Deactivate();
				SetValue(()=> SelectedIndex, value);
				OnPropertyChanged(()=> SelectedItem);
				SelectedItem.Activate();
			}
		}
		public NavigationPage SelectedItem { get { return Pages[SelectedIndex]; } }

		public Scenario(XElement xml)
		{
			Xml = xml;
			Pages = new ObservableCollection<NavigationPage>(xml.Element("Pages").Elements().Select(
				pageXml => {
					var class_name = pageXml.Name.LocalName;
					// Assembly.CreateInstance needs the namespace-qualified type name, so the
					// element must be named like SVIUpdate.M.ModeSelectionPage.
					var page = assembly.CreateInstance(class_name) as NavigationPage;
					if (page == null)
						throw new Exception(string.Format("class `{0}` not found.", class_name));
					page.Load(pageXml);
					return page;
				}));

			if (Pages.Count != 0)
				SelectedIndex = 0;

			// The empty handler keeps Exit from being null when GoNext raises it.
			Exit += ()=> {};
		}
		public void GoHome()
		{
			SelectedIndex = 0;
		}
		public void GoPrev()
		{
			if (SelectedIndex != 0)
				SelectedIndex -= 1;
		}
		public void GoNext()
		{
			if (SelectedIndex == Pages.Count - 1)
				this.Exit();
			else
				SelectedIndex += 1;
		}
	}
}
