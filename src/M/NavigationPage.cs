/*
 * Holds one navigation page's state from an XML element. Load stores the element and copies each
 * transition's CanGo flag into notifying properties. Labels, Summary, Hint and HasTask are re-read
 * from the XML on every get. Activate and Deactivate are empty hooks for derived pages.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Xml.Linq;

namespace SVIUpdate.M
{
	public class NavigationPage : ViewModelBase
	{
		/// <summary>
		/// Null until Load runs, so every XML-backed property throws if read earlier.
		/// </summary>
		protected XElement Xml { get; private set; }

		public int No
		{
			get
			{
				// The int cast throws when the No attribute is missing.
				return (int)Xml.Attribute("No");
			}
		}

		public bool CanGoHome
		{
			get
			{
				return GetValue(() => CanGoHome);
			}
			set
			{
				SetValue(() => CanGoHome, value);
			}
		}

		public bool CanGoPrev
		{
			get
			{
				return GetValue(() => CanGoPrev);
			}
			set
			{
				SetValue(() => CanGoPrev, value);
			}
		}

		public bool CanGoNext
		{
			get
			{
				return GetValue(() => CanGoNext);
			}
			set
			{
				SetValue(() => CanGoNext, value);
				// IsIncomplete is derived from CanGoNext, so its change is raised here too for
				// bindings.
				OnPropertyChanged(() => IsIncomplete);
			}
		}

		public string HomeText
		{
			get
			{
				// Takes the first TransitionState child whose Name is "Home"; First throws if
				// there is none, and a missing Label yields null.
				return (string)Xml.Element("TransitionState").Elements().Where(xml => xml.Attribute("Name").Value == "Home").First().Attribute("Label");
			}
		}

		public string PrevText
		{
			get
			{
				return (string)Xml.Element("TransitionState").Elements().Where(xml => xml.Attribute("Name").Value == "Prev").First().Attribute("Label");
			}
		}

		public string NextText
		{
			get
			{
				return (string)Xml.Element("TransitionState").Elements().Where(xml => xml.Attribute("Name").Value == "Next").First().Attribute("Label");
			}
		}

		public bool IsIncomplete
		{
			get
			{
				return !CanGoNext;
			}
		}

		public string Summary
		{
			get
			{
				return (string)Xml.Attribute("Summary");
			}
		}

		public string Hint
		{
			get
			{
				return (string)Xml.Attribute("Hint");
			}
		}

		public bool HasTask
		{
			get
			{
				// The bool cast throws when HasTask is absent.
				return (bool)Xml.Attribute("HasTask");
			}
		}

		public virtual void Load(XElement xml)
		{
			this.Xml = xml;
			// Each of Home, Prev and Next must exist with a CanGo attribute, and every child needs
			// a Name; setting through the properties raises PropertyChanged for each flag.
			this.CanGoHome = (bool)xml.Element("TransitionState").Elements().Where(stateXml => stateXml.Attribute("Name").Value == "Home").First().Attribute("CanGo");
			this.CanGoPrev = (bool)xml.Element("TransitionState").Elements().Where(stateXml => stateXml.Attribute("Name").Value == "Prev").First().Attribute("CanGo");
			this.CanGoNext = (bool)xml.Element("TransitionState").Elements().Where(stateXml => stateXml.Attribute("Name").Value == "Next").First().Attribute("CanGo");
		}

		public virtual void Activate()
		{
		}

		public virtual void Deactivate()
		{
		}
	}
}
