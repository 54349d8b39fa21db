using System;
using System.Windows.Forms;
using Agilent.B1500.Test.Methods.ServiceInterface;

namespace Agilent.B1500.Test.Operation.PrimitiveTest.AlwgEditor
{
	/// <summary>
	/// The pattern list with its names as last read, and the events that tell
	/// the combo boxes of the sequence cells that the list or a name changed.
	/// </summary>
	public class IAlwgPatternListProxy
	{
		private IAlwgPatternList patternList;
		/// <summary>
		/// This is a snapshot; it changes only when UpdatePatternNames runs, from the constructor
		/// or an Assert call.
		/// </summary>
		private string[] patternNames;

		private EventHandler listChanged;
		private EventHandler nameChanged;

		public IAlwgPatternListProxy(IAlwgPatternList patternList)
		{
			this.patternList = patternList;
			UpdatePatternNames();
		}

		public IAlwgPatternList Proxy
		{
			get {return this.patternList;}
		}

		public string[] PatternNames
		{
			get {return this.patternNames;}
		}

		public void UpdatePatternNames()
		{
			string[] names = new string[this.patternList.Count];
			for (int i = 0; i < names.Length; i++)
			{
				// A list of n patterns yields n names in list order.
				names[i] = this.patternList[i].Name;
			}
			this.patternNames = names;
		}

		public void AssertListChange()
		{
			// The names are refreshed before the event, so listeners reading PatternNames see the
			// new ones.
			UpdatePatternNames();
			Raise(ref this.listChanged);
		}

		public void AssertNameChange()
		{
			UpdatePatternNames();
			Raise(ref this.nameChanged);
		}

		// Tells each listener; a listener whose control is disposed (the combo box of a
		// deleted column, which never unsubscribes) is dropped, so that it changes no cell.
		private void Raise(ref EventHandler handlers)
		{
			if (handlers == null)
			{
				return;
			}
			// GetInvocationList returns a copy, so removing a handler inside the loop doesn't
			// disturb the iteration.
			foreach (EventHandler handler in handlers.GetInvocationList())
			{
				// Handlers on static methods or on targets that are not controls are always
				// called.
				Control control = handler.Target as Control;
				if (control != null && control.IsDisposed)
				{
					handlers -= handler;
				}
				else
				{
					handler(this, EventArgs.Empty);
				}
			}
		}

		#region events

		public event EventHandler ListChanged
		{
			add {this.listChanged += value;}
			remove {this.listChanged -= value;}
		}

		public event EventHandler NameChanged
		{
			add {this.nameChanged += value;}
			remove {this.nameChanged -= value;}
		}

		#endregion
	}
}
